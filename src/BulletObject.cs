/*
 * Moves a pooled bullet straight up or down each frame once ShotBullet has armed it, and returns
 * it to the TrashMan pool when Kill runs or it enters a Wall whose side flag is false.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class BulletObject : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private Animator animator;

    private float bulletSpeed;
    private int bulletDirection;
    private bool alive = false;
    public bool isEnemy;

    private void Awake()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Enemy bullets travel down (-1) and player bullets travel up (+1). The y scale is flipped to
    /// match, and the bullet is reparented under the game elements socket.
    /// </summary>
    public void ShotBullet(RuntimeAnimatorController model, bool isEnemy, float speed) {
        alive = true;

        this.isEnemy = isEnemy;
        animator.runtimeAnimatorController = model;

        if (isEnemy) {
            bulletDirection = -1;
        } else {
            bulletDirection = 1;
        }

        bulletSpeed = speed;
        transform.localScale = new Vector3(1f, bulletDirection, 1f);

        transform.parent = Manager.Instance.GetGameElementsSocket().transform;
    }

    private void Update()
    {
        if (!alive) {
            return;
        }

        transform.Translate(new Vector3(0f, bulletSpeed * bulletDirection * Time.deltaTime, 0f));
    }

    public void Kill()
    {
        alive = false;
        Despawn();
    }

    public void OnTriggerEnter2D(Collider2D other) {
        if (other.GetComponent<Wall>() && !other.GetComponent<Wall>().side)
            Kill();
    }

    public void Despawn()
    {
        TrashMan.despawn(gameObject);
    }
}
