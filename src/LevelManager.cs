/*
 * Loads level layouts from a JSON text asset and builds each level's enemy formation. LoadLevel
 * derives the turn time from the level's base value and the NG count, then spawns an enemy for
 * every non-negative entry in the five rows. It then resets EnemyManager and gives it the new turn
 * time and enemy list. NextLevel moves to the following layout; after the last one it wraps to the
 * first with NG raised, which halves the turn time.
 */
using UnityEngine;
[System.Serializable]
public class Levels{
    public Level[] levels;
}

/// <summary>
/// Each row holds enemy type indexes, one a column; a negative entry is a gap.
/// </summary>
[System.Serializable]
public class Level{
    public int[] row0;
    public int[] row1;
    public int[] row2;
    public int[] row3;
    public int[] row4;
    /// <summary>
    /// Seconds between formation turns at full strength, before the NG scaling in LoadLevel.
    /// </summary>
    public float baseTurnTime;
}

public class LevelManager : MonoBehaviour
{
    private const float MULTIPLIER_PER_NG = 0.5f;

    private const float INITIAL_X = 0f;
    private const float INITIAL_Y = 0f;
    /// <summary>
    /// X_JUMP is the column spacing within a row. Each row's position comes from the EnemySocket
    /// row transform it is parented to.
    /// </summary>
    private const float X_JUMP = 0.7f;
    private const float Y_JUMP = -0.6f;

    Level[] levels;

    private int actualNG;
    private int actualLevel = 1;

    string levelsJson = "LevelManagerJSON";

    private void Awake() { 
        levels = ReadLevels();
    }

    public Level[] ReadLevels()
    {
        TextAsset textFile = Resources.Load(levelsJson) as TextAsset;
        Levels levels = JsonUtility.FromJson<Levels>(textFile.text);

        return levels.levels;
    }

    public void Reset()
    {
        // NG starts at 1 here, and NextLevel passes actualNG to LoadLevel, so levels reached
        // through NextLevel have their turn time scaled by at least 0.5.
        actualLevel = 0;
        actualNG = 1;
    }

    public void LoadLevel(int level, int NG)
    {
        
        Manager.Instance.joystick.transform.position = Manager.Instance.outScene;

        Manager.Instance.ShowLevelPanel();        
        Level lvl = levels[level];
        actualLevel = level;
        // Each NG halves the turn time: a base of 2 with NG 1 gives 2 * 0.5 = 1 second, and NG 2
        // gives 0.5.
        float turnTime = lvl.baseTurnTime * Mathf.Pow(MULTIPLIER_PER_NG, NG);
        GenerateLevelWithTurnTime(lvl, turnTime);
        Manager.Instance.ResetGiraldeitor();
    }

    private void GenerateLevelWithTurnTime(Level lvl, float turnTime)
    {

        EnemySocket enemySocket = Manager.Instance.GetEnemySocket(); 
        var enemiesList = new System.Collections.Generic.List<EnemyObject>();

        EnemyObject EnemySpawned;
        for (int col = 0; col < lvl.row0.Length; col++) {
            if (lvl.row0[col] >= 0) {
                EnemySpawned = Manager.Instance.enemyFactory.SpawnEnemyByType(lvl.row0[col], new Vector2(INITIAL_X, INITIAL_Y));
                EnemySpawned.transform.SetParent(enemySocket.Row0);
                // The enemy spawns at the origin and is then parented and placed locally, so
                // column 3 sits at x = 0.7 * 3 = 2.1 within its row.
                EnemySpawned.transform.localPosition = new Vector2(INITIAL_X + X_JUMP * col, INITIAL_Y);
                enemiesList.Add(EnemySpawned);
            }
        }
        for (int col = 0; col < lvl.row1.Length; col++) {
            if (lvl.row1[col] >= 0) {
                EnemySpawned = Manager.Instance.enemyFactory.SpawnEnemyByType(lvl.row1[col],new Vector2(INITIAL_X, INITIAL_Y));
                EnemySpawned.transform.SetParent(enemySocket.Row1);
                EnemySpawned.transform.localPosition = new Vector2(INITIAL_X + X_JUMP * col, INITIAL_Y);
                enemiesList.Add(EnemySpawned);
            }
        }
        for (int col = 0; col < lvl.row2.Length; col++) {
            if (lvl.row2[col] >= 0) {
                EnemySpawned = Manager.Instance.enemyFactory.SpawnEnemyByType(lvl.row2[col],new Vector2(INITIAL_X, INITIAL_Y));
                EnemySpawned.transform.SetParent(enemySocket.Row2);
                EnemySpawned.transform.localPosition = new Vector2(INITIAL_X + X_JUMP * col, INITIAL_Y);
                enemiesList.Add(EnemySpawned);
            }
        }
        for (int col = 0; col < lvl.row3.Length; col++) {
            if (lvl.row3[col] >= 0) {
                EnemySpawned = Manager.Instance.enemyFactory.SpawnEnemyByType(lvl.row3[col], new Vector2(INITIAL_X, INITIAL_Y));
                EnemySpawned.transform.SetParent(enemySocket.Row3);
                EnemySpawned.transform.localPosition = new Vector2(INITIAL_X + X_JUMP * col, INITIAL_Y);
                enemiesList.Add(EnemySpawned);
            }
        }
        for (int col = 0; col < lvl.row4.Length; col++) {
            if (lvl.row4[col] >= 0) {
                EnemySpawned = Manager.Instance.enemyFactory.SpawnEnemyByType(lvl.row4[col], new Vector2(INITIAL_X, INITIAL_Y));
                EnemySpawned.transform.SetParent(enemySocket.Row4);
                EnemySpawned.transform.localPosition = new Vector2(INITIAL_X + X_JUMP * col, INITIAL_Y);
                enemiesList.Add(EnemySpawned);
            }
        }

        // Order matters here. Reset clears the old list and sets the multiplier back to 1, and
        // AccelerateTurnTime then makes it equal to turnTime. SetEnemyList runs last: it records
        // the starting count and computes a non-zero turn time for a non-empty list, which lets
        // EnemyManager.Update start moving the formation.
        Manager.Instance.enemyManager.Reset();

        Debug.Log("TURN TIME FROM LEVEL: " + turnTime +" @ NG+" + actualNG);
        Manager.Instance.enemyManager.AccelerateTurnTime(turnTime);
        Manager.Instance.enemyManager.SetEnemyList(enemiesList);
    }

    public void NextLevel()
    {
        int nextLevel = actualLevel + 1;
        // Past the last layout, this wraps to level 0 and raises NG, so with five levels, leaving
        // level 4 loads level 0 at the next NG.
        if(nextLevel >= levels.Length)
        {
            nextLevel = 0;
            actualNG++;
        }

        LoadLevel(nextLevel, actualNG);

    }

}
