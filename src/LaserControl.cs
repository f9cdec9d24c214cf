using UnityEngine;

public class LaserControl : MonoBehaviour
{
    private bool destroy;

    private void ShootLaser()
    {
        
    }

    private void DestroyEnemies()
    {
        // Opens the window in which enemies inside the beam die.
        destroy = true;
        GetComponent<Animator>().SetBool("Start", false);
    }

    private void CannotDestroy()
    {
        destroy = false;
    }

    private void CanMove()
    {
        FindObjectOfType<GiraldeitorController>().CANMOVE();
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Uses Stay rather than Enter, so enemies already inside when the window opens are still
    /// caught. An enemy already dead stays inside until it despawns, and is not killed again.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {

        if (other.GetComponent<EnemyObject>()!=null && destroy && other.GetComponent<EnemyObject>().Alive())
        {
            other.GetComponent<EnemyObject>().LaserKill();            
        }
    }
}
