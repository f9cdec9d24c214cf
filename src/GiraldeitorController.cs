/*
 * Controls the player's ship: movement, shooting, the laser, damage and death. Each frame Update
 * reads accelerometer or touch input according to Manager's control code, then keyboard input. All
 * of these feed one movement value that is damped and applied within the two wall objects. Shoot
 * is rate-limited, and ShootLaser freezes movement and shooting until CANMOVE, which LaserControl
 * calls when the laser ends. Enemy bullets cost a life, while touching an enemy kills at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GiraldeitorController : MonoBehaviour
{
    private const float SHOOT_DELAY = 0.5f;
    private const float SHIP_DRAG_FACTOR = 0.3f;
    private const float SHIP_SPEED = 10f;
    private const float BULLET_SPEED = 2f;

    private Animator animator;
    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Holds 1 or 0 and multiplies the movement; it is 0 while the laser is firing.
    /// </summary>
    private int canMove = 1;

    public int life;
    private bool alive;
    private bool invencible;
    private float movement;

    public Transform bulletOrigin;
    private float timeOfLastShoot;
    private GameObject wallLeft, wallRight;
    private GameObject laser;
    private GameObject joystick;

    private Touch myTouch1, myTouch2;
    private Vector2 touchOrigin1 = new Vector2(), touchEnd1 = new Vector2(), touchOrigin2 = new Vector2(), touchEnd2 = new Vector2();
    public bool onlyShoot;
    public bool moving;
    public int touches;

    private bool bWaitingDelay;


    /// <summary>
    /// Finds scene objects by name, so objects named WallLeft, WallRight and JoyStick must exist.
    /// Update reads the walls every frame.
    /// </summary>
    private void Start()
    {
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();

        wallLeft = GameObject.Find("WallLeft");
        wallRight = GameObject.Find("WallRight");
        laser = GameObject.Find("Laser");
        joystick = GameObject.Find("JoyStick");
        joystick.SetActive(false);
    }

    public void Reset()
    {
        alive= true;
        invencible = false;
        life = 3;
        canMove = 1;
        if (laser)
        {
            laser.GetComponent<Animator>().SetBool("Start", false);
            laser.GetComponent<Animator>().Play("Start", -1, 0f);
            laser.SetActive(false);
        }
    }

    public void MoveShip(float axis)
    {
        if (!alive)
            return;

        // Accumulates input and keeps it within -1 to 1. A and D held together cancel: 0 - 1 = -1,
        // then -1 + 1 = 0.
        movement = Mathf.Clamp(movement + axis, -1f, 1f);
    }

    private void Update()
    {
        // no updates if dead
        if (!alive) {
            return;
        }
        switch (Manager.Instance.controlCode)
        {
            case _ManualControlCode_.ACCELEROMETER:
                UpdateAccelerometer();
                break;
            case _ManualControlCode_.TOUCH:
                // Touch input is read only when timeScale is exactly 1, so a paused or slowed game
                // ignores touches.
                if(Time.timeScale==1)
                    UpdateTouch();
                break;
            default:
                break;
        }
        UpdateInput();

        animator.SetFloat("Movement", movement);

        // Drag is applied after the animator reads the value. Holding D gives clamp(0.3 + 1) = 1
        // each frame, damped to 0.3, so the ship moves at 0.3 * 10 = 3 units per second.
        movement = movement * SHIP_DRAG_FACTOR;
        transform.Translate(canMove*movement * SHIP_SPEED * Time.deltaTime, 0, 0);

        // simple clamp to keep inside the game for now...
        transform.position = new Vector2(
            Mathf.Clamp(transform.position.x, wallLeft.transform.position.x, wallRight.transform.position.x), 
            transform.position.y
        );
    }

    private void UpdateTouch()
    {
        // With no finger down, the joystick hides and both firing and moving stop.
        if (Input.touchCount == 0)
        {
            joystick.SetActive(false);
            joystick.transform.position = touchOrigin1;
            onlyShoot = false;
            moving = false;
        }


        if (Input.touchCount > 0)
        {
            
            // A new touch arms a 0.2 second timer. If the finger has not moved by then, Wait turns
            // on continuous firing.
            if(Input.touches[0].phase == TouchPhase.Began && !bWaitingDelay)
            {
                touchOrigin1 = Input.touches[0].position;
                bWaitingDelay = true;
                StartCoroutine( Wait(0.2f) );                

            }
                

            // Dragging cancels the pending timer and shows the joystick at the touch origin.
            if (Input.touches[0].phase == TouchPhase.Moved)
            {
                bWaitingDelay = false;
                onlyShoot = false;
                StopAllCoroutines();
                joystick.GetComponent<Image>().sprite = joystick.GetComponent<JoyStickSprites>().center;
                joystick.SetActive(true);
                joystick.transform.position = touchOrigin1;
                moving = true;
            }
                

            if (moving)
            {                
                touchEnd1 = Input.touches[0].position;
                

                // This is a 10 pixel dead zone. Past it, MoveShip clamps any offset to full speed,
                // so 50 pixels to the right acts as +1.
                if (Mathf.Abs(touchEnd1.x - touchOrigin1.x) > 10)
                {
                    if (touchEnd1.x - touchOrigin1.x > 10)
                    {
                        joystick.GetComponent<Image>().sprite = joystick.GetComponent<JoyStickSprites>().rigth;
                    }
                    else if (touchEnd1.x - touchOrigin1.x < -10)
                    {
                        joystick.GetComponent<Image>().sprite = joystick.GetComponent<JoyStickSprites>().left;
                    }

                    MoveShip(touchEnd1.x - touchOrigin1.x);
                    
                }
                else
                {
                    joystick.GetComponent<Image>().sprite = joystick.GetComponent<JoyStickSprites>().center;
                    // Back inside the dead zone the drag stops and the 0.2 second timer re-arms,
                    // so resting the finger turns into firing.
                    moving = false;
                    bWaitingDelay = true;
                    StartCoroutine(Wait(0.2f));
                }
            }

            // A second finger while steering fires, and lifting the steering finger then hides the
            // joystick.
            if(Input.touchCount > 1 && moving)
            {
                onlyShoot = true;
                if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    joystick.SetActive(false);
                    moving = false;
                }
            }
            else if(Input.touchCount == 1 && moving)
            {
                onlyShoot = false;
            }
            
        }

        if (onlyShoot)
        {
            Shoot();
        }
    }    

    IEnumerator Wait(float time)
    {
        yield return new WaitForSeconds(time);
        bWaitingDelay = false;
        onlyShoot = true;
    }

    private void UpdateAccelerometer()
    {
        // Shoot on touch to avoid accidental shots.
        if(Input.touchCount > 0)
        {
            Shoot();
        }
        // Tilt is added directly, not through MoveShip, so this path is not clamped to ±1. With
        // acceleration.x at 0.5, the value grows by 1.5 before damping.
        movement = movement + Input.acceleration.x * 3;
    }


    private void UpdateInput()
    {

        // no input if dead
        if (!alive) {
            return;
        }

        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) {
            MoveShip(-1f);
        }
        
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) {
            MoveShip(1f);
        }
        if (Input.GetKey(KeyCode.Space)) {
            Shoot();
        }
        if (Input.GetKey(KeyCode.F)) {
            ShootLaser();
        }

        
    }

    public void Shoot()
    {
        // No shots while the ship is dead or while the laser holds it.
        if (!alive || canMove==0) {
            return;
        }

        // Allows at most one bullet every 0.5 seconds, however many inputs call Shoot in a frame.
        if (Time.time >= timeOfLastShoot + SHOOT_DELAY) {
            timeOfLastShoot = Time.time;
            Manager.Instance.PlaySound((int)SOUNDS.PLAYER_SHOT);
            Manager.Instance.bulletFactory.SpawnBullet((int)BULLETS.PLAYER, false, BULLET_SPEED, bulletOrigin.position.x, bulletOrigin.position.y);
        }
    }


    public void ShootLaser()
    {
        // Needs at least one laser charge. Firing resets the count and freezes the ship until
        // CANMOVE.
        if(canMove == 1 && Manager.Instance.GetLaserCount() >=1)
        {
            laser.SetActive(true);
            laser.transform.position = bulletOrigin.transform.position;
            laser.GetComponent<Animator>().SetBool("Start", true);
            canMove = 0;
            Manager.Instance.ResetLaser();
        }
    }

    public void CANMOVE()
    {
        canMove = 1;
    }

    private void Damage()
    {
        if (invencible) {
            return;
        }

        // The ship dies only when life drops below 0, so a life of 3 absorbs three hits and the
        // fourth kills.
        life--;
        if (life < 0) {
            Kill();
        } else {
            Manager.Instance.PlaySound((int)SOUNDS.PLAYER_DAMAGE);
            animator.SetTrigger("Damage");
        }
    }

    public void Kill()
    {
        // Repeated calls after death do nothing.
        if (!alive) {
            return;
        }

        alive = false;
        Manager.Instance.PlaySound((int)SOUNDS.PLAYER_DEATH);
        animator.SetTrigger("Dead");
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        BulletObject bullet = other.GetComponent<BulletObject>();
        if (bullet != null && bullet.isEnemy) {
            bullet.Kill();
            Damage();

        } else {
            // Touching an enemy calls Kill directly, and Kill does not check invencible.
            EnemyObject enemy = other.GetComponent<EnemyObject>();
            if(enemy != null) {
                Kill();
            }
        }
    }
    public void SetInvencible(int i)
    {
        // Any positive argument turns invincibility on, and zero or a negative value turns it off.
        if (i > 0)
            invencible = true;
        else
            invencible = false;
    }

    public void CallGameOver()
    {
        Manager.Instance.GameOver();
    }

}
