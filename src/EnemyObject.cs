/*
 * Controls one pooled enemy: its look, shield, firing and death. EnemyFactory calls Reset, then
 * the setters, then ITSALIVE. While the enemy is alive, Update fires on a timer and EnemyManager
 * calls Move each turn. Player bullets wear down the shield and then kill the enemy, and any wall
 * contact is reported to EnemyManager. Kill and LaserKill both remove the enemy from EnemyManager
 * and add its score, but only Kill also adds laser charge.
 */
using UnityEngine;

public class EnemyObject : MonoBehaviour {

    private SpriteRenderer spriteRenderer;
    private Animator animator;
    private BoxCollider2D boxCollider;
    public GameObject shieldObject;

    private int shields;
    private float fireRate;
    private float fireFreq;
    private float bulletSpeed;
    private int scorePerKill;

    private float timeOfLastShoot;
    private bool flagWallDetected;
    private bool stepAnim;
    private bool alive = true;

    private void Awake()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        animator = GetComponent<Animator>();
        boxCollider = GetComponent<BoxCollider2D>();
    }

    internal void Reset() {
        alive = false;
        spriteRenderer.sprite = null;
        animator.runtimeAnimatorController = null;
        fireRate = 0;
        fireFreq = 0;
        bulletSpeed = 0;
        scorePerKill = 0;
        flagWallDetected = false;
        stepAnim = false;
        // Staggers the first shot: it comes fireFreq plus a random 0 to 2 seconds after spawning,
        // so a freshly loaded formation does not fire in unison.
        timeOfLastShoot = Time.time + Random.RandomRange(0f, 2f);
        SetPosition(Vector2.zero);
    }

    internal void SetBulletSpeed(float bulletSpeed) {
        this.bulletSpeed = bulletSpeed;
    }
     
    internal void SetFireRate(float fireRate) {
        this.fireRate = fireRate;
    }

    internal void SetFireFreq(float fireFreq) {
        this.fireFreq = fireFreq;
    }

    internal void SetShield(int iShield) {
        this.shields = iShield;
        // Switches the shield visual on for any positive count.
        if (shields > 0) {
            shieldObject.SetActive(true);
        }
            
    }

    internal void SetAnimator(RuntimeAnimatorController animatorModel) {
        animator.runtimeAnimatorController = animatorModel;
        animator.SetBool("Step", false);
        animator.SetBool("Dead", false);
    }

    internal void SetSprite(Sprite spriteModel) {
        spriteRenderer.sprite = spriteModel;
    }

    internal void SetPosition(Vector2 position) {
        transform.position = position;
    }

    internal void SetScore(int iScorePerKill) {
        scorePerKill = iScorePerKill;
    }

    internal void ITSALIVE() {
        alive = true;
    }

    public bool Alive() {
        return alive;
    }

    public void Move(float x, float y) {
        if (!alive) {
            return;
        }

        // Steps are measured in half collider sizes, so x = 1 moves the enemy by half the
        // collider's width.
        var deltaX = x * boxCollider.bounds.extents.x;
        var deltaY = y * boxCollider.bounds.extents.y;

        transform.Translate(deltaX, deltaY, 0f);

        stepAnim = !stepAnim;
        animator.SetBool("Step", stepAnim);
    }

    private void ShootTurn() {

        if (!alive) {
            return;
        }

        float shootChance = Random.value;

        // fireRate is a chance per turn, so 0.25 fires on about a quarter of turns.
        if (shootChance <= fireRate) {

            Manager.Instance.PlaySound((int)SOUNDS.ENEMY_SHOT);


            // The speed is truncated to an int and matched against the BULLET_SPEED values to pick
            // the bullet model, so 2.7 is treated as 2. Any other speed falls back to the ENEMY
            // bullet. Bullets start half a collider height below the enemy's centre.
            switch((int)bulletSpeed ){
                case (int)BULLET_SPEED.POWER:
                    Manager.Instance.bulletFactory.SpawnBullet((int)BULLETS.POWER, true, bulletSpeed, transform.position.x, transform.position.y - boxCollider.bounds.extents.y);
                    break;

                case (int)BULLET_SPEED.NORMAL:
                    Manager.Instance.bulletFactory.SpawnBullet((int)BULLETS.DOUBLE, true, bulletSpeed, transform.position.x, transform.position.y - boxCollider.bounds.extents.y);
                    break;

                default:
                    Manager.Instance.bulletFactory.SpawnBullet((int)BULLETS.ENEMY, true, bulletSpeed, transform.position.x, transform.position.y - boxCollider.bounds.extents.y);
                    break;

            }

        }
    }

    private void Update()
    {
        if (!alive) {
            return;
        }

        // A fireFreq of 0 turns firing off.
        if (fireFreq > 0 && Time.time >= timeOfLastShoot + fireFreq) {
            timeOfLastShoot = Time.time;
            ShootTurn();
        }
    }

    void OnTriggerEnter2D(Collider2D other) {

        if (!alive) {
            return;
        }

        BulletObject bullet = other.GetComponent<BulletObject>();
        if (bullet != null && !bullet.isEnemy) {
            bullet.Kill();
            // A shield count of n takes n+1 hits to kill. With 2, the shield hides after the
            // second hit and the enemy dies on the third; with 0, it dies on the first hit.
            shields--;
            if (shields < 1) {
                if(shieldObject.activeSelf)
                    shieldObject.SetActive(false);
            }
            if (shields < 0) {
                Kill();
            }
        }

        if (other.GetComponent<Wall>() != null) {
            Manager.Instance.enemyManager.NotifyWall();
        }
    }
    public bool CheckWallFlag()
    {
        // Reads and clears the flag, so each flag is reported to only one caller.
        bool wallFlag = flagWallDetected;
        flagWallDetected = false;
        return wallFlag;
    }

    public void Despawn()
    {
        TrashMan.despawn(gameObject);
    }

    /// <summary>
    /// Does not despawn; the enemy stays in the scene with its Dead trigger set.
    /// RemoveEnemyFromList runs before AddScore, so for the last enemy NextLevel runs before its
    /// score is added.
    /// </summary>
    public void Kill()
    {
        alive = false;
        Manager.Instance.IncreaseLaser();
        Manager.Instance.PlaySound((int)SOUNDS.ENEMY_DEATH);
        Manager.Instance.enemyManager.RemoveEnemyFromList(this);
        Manager.Instance.AddScore(scorePerKill);
        animator.SetTrigger("Dead");
    }

    /// <summary>
    /// Unlike Kill, this gives no laser charge, and it also hides the shield.
    /// </summary>
    public void LaserKill()
    {
        alive = false;
        Manager.Instance.PlaySound((int)SOUNDS.ENEMY_DEATH);
        Manager.Instance.enemyManager.RemoveEnemyFromList(this);
        Manager.Instance.AddScore(scorePerKill);
        if(shields > 0)
        {
            shieldObject.SetActive(false);
        }
        animator.SetTrigger("Dead");
    }
}
