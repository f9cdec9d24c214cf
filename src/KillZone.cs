/*
 * Whenever an enemy enters this trigger, it calls Kill on the object that Manager.GetGiraldeitor
 * returns.
 */
using UnityEngine;

public class KillZone : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        EnemyObject enemigo = other.GetComponent<EnemyObject>();

        if (enemigo != null)
        {
            Manager.Instance.GetGiraldeitor().Kill();
        }
    }


}
