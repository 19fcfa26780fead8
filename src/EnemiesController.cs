/*
 * Counts killed enemies; OnKillEnemy increments the count, logs the name and destroys the enemy.
 */
using UnityEngine;

public class EnemiesController : Singleton<EnemiesController>
{
    public int killed;

    public void OnKillEnemy(AbstractEnemyBehaviour enemy)
    {
        killed++;
        Debug.Log("Enemy killed: " + enemy.name);
        Destroy(enemy.gameObject);
    }
}
