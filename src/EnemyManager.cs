/*
 * Drives the enemy formation as a plain object, not a component, so its Update runs only when
 * something calls it. Each turn every active enemy steps sideways. Once any enemy reports a wall,
 * the next turn skips the sideways step, and the whole formation steps down and reverses instead.
 * The interval between turns scales with the share of enemies left, so the formation speeds up as
 * enemies die, and the last removal starts the next level.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager {

    private const float LATERAL_STEP = 1f;
    private const float VERTICAL_STEP = 1f;
    private const float BASE_TURN_TIME = 1f;

    private bool flagWallDetected; 

    private float currentTurnTimeMultiplier;
    private float currentTurnTime;

    // Enemy Manager State
    private int currentFacing = 1;
    private List<EnemyObject> enemiesOnScene;
    private int initialAmountOfEnemies=10;

    private float timeSinceLastTurn;

    public EnemyManager()
    {
        currentTurnTimeMultiplier = BASE_TURN_TIME; //Default value. when set per level, will start a new level turn time.
        currentTurnTime = 0f;
        enemiesOnScene = new List<EnemyObject>();
    }

    public void SetTurnTimeByEnemies(){
        // Example: a multiplier of 1, with 10 enemies at the start and 4 left, gives a turn every
        // 0.4 seconds.
        currentTurnTime = currentTurnTimeMultiplier * (enemiesOnScene.Count / ( 1f* initialAmountOfEnemies));
    }
    public void AccelerateTurnTime(float factor)
    {
        // This compounds onto the current value. LevelManager restores it to 1 through Reset
        // first, so the result equals the level's turn time.
        currentTurnTimeMultiplier = currentTurnTimeMultiplier * factor;
    }
    public void RestoreTurnTimeMultiplier()
    {
        currentTurnTimeMultiplier = BASE_TURN_TIME;
    }

    public void SetEnemyList(List<EnemyObject> enemies)
    {
        enemiesOnScene.Clear();
        enemiesOnScene.AddRange(enemies);
        initialAmountOfEnemies = enemies.Count;
        SetTurnTimeByEnemies();
    }

    public void AddEnemyToList(EnemyObject enemy)
    {
        enemiesOnScene.Add(enemy);
        SetTurnTimeByEnemies();
    }

    public void RemoveEnemyFromList(EnemyObject enemy)
    {
        enemiesOnScene.Remove(enemy);
        // When the last enemy is gone, the player becomes invincible and the next level starts,
        // and the turn time is left as it is.
        if(enemiesOnScene.Count <= 0)
        {
            Manager.Instance.GetGiraldeitor().SetInvencible(1);
            Manager.Instance.NextLevel();
        }
        else {
            SetTurnTimeByEnemies();
        }
    }

    public void NotifyWall()
    {
        flagWallDetected = true;
    }

    public void Reset()
    {
        currentFacing = 1;
        currentTurnTime = 0f;
        flagWallDetected = false;
        enemiesOnScene.Clear();
        RestoreTurnTimeMultiplier();
    }

    public void Update()
    { 
        // The turn time stays zero until an enemy list is set, so no turns happen between Reset
        // and SetEnemyList.
        if (currentTurnTime <= 0f)
            return;

        if (Time.time >= timeSinceLastTurn + currentTurnTime) {
            timeSinceLastTurn = Time.time;
            // A wall seen during the last turn suppresses this sideways step, so ProcessWall steps
            // the formation down instead.
            if (!flagWallDetected) {
                MoveEnemies();
            }

            ProcessWall();
        }
    }

    private void MoveEnemies()
    {
        for (int i=0; i < enemiesOnScene.Count; i++) {

            if (enemiesOnScene[i].gameObject && enemiesOnScene[i].gameObject.active) {
                enemiesOnScene[i].Move(LATERAL_STEP * currentFacing, 0f);
                flagWallDetected = flagWallDetected || enemiesOnScene[i].CheckWallFlag();
            }
        }
    }

    private void ProcessWall()
    {
        // if wall detected step down and reverse facing
        if (flagWallDetected) {
            Manager.Instance.PlaySound((int)SOUNDS.ENEMY_WALL);
            flagWallDetected = false;
            currentFacing = currentFacing * -1;
            for (int i = 0; i < enemiesOnScene.Count; i++) {
                if(enemiesOnScene[i].gameObject.active) enemiesOnScene[i].Move(0, -VERTICAL_STEP);
            }
        }
    }
    public void checkEnemiesInactives()
    {
        // Iterates over a copy because Kill removes the enemy from enemiesOnScene.
        foreach(EnemyObject e in enemiesOnScene.ToArray())
        {
            if (!e.Alive())
            {
                e.Kill();
            }
        }
    }
}
