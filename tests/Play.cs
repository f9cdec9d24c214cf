/*
 * Gives every test class a freshly started program and the helpers to drive and read it: commands
 * go through Game.Run, single frames through Engine.Step, and state is read back from scene
 * objects. Tests run one at a time because the engine, the manager instance and the social
 * platform are static.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh, through the example's scenes and the engine's frame loop.
/// </summary>
public abstract class Play
{
    protected Play()
    {
        // xUnit builds a new instance per test, so this resets the saved record and undoes screen
        // sizes a test sets.
        PlayerPrefs.DeleteAll();
        Screen.width = 1280;
        Screen.height = 720;
        Game.Start();
    }

    protected static Manager M => Manager.Instance;
    protected static MainSceneElements Scene => Object.FindObjectOfType<MainSceneElements>();
    protected static GiraldeitorController Ship => Scene.giraldeitorController;
    protected static AudioSource Audio => M.audioSource;
    protected static string Do(string command) => Game.Run(command);

    /// <summary>A new game, played from when the level panel hides.</summary>
    protected static void StartGame()
    {
        Do("play");
        Do("wait 1.5");
    }

    /// <summary>
    /// Inactive objects are searched too, then filtered by their own flag and Alive(), so an enemy
    /// under an inactive parent still counts.
    /// </summary>
    protected static List<EnemyObject> Enemies =>
        Object.FindObjectsOfType<EnemyObject>(true).Where(e => e.gameObject.activeSelf && e.Alive()).ToList();

    protected static List<EnemyObject> Row(Transform row) => Enemies.Where(e => e.transform.parent == row).OrderBy(e => e.transform.position.x).ToList();

    protected static int Hearts => Object.FindObjectsOfType<LifeChecker>(true).Sum(l => l.sockets.Count(s => s.sprite == l.fullHeart));

    /// <summary>A bullet fired from the given point, at speed 1.</summary>
    protected static BulletObject Shot(bool isEnemy, Vector3 at)
    {
        // Only active bullets are listed, so a pooled bullet the spawn switches back on shows up
        // as new; Single fails unless exactly one appears.
        var before = Object.FindObjectsOfType<BulletObject>();
        M.bulletFactory.SpawnBullet((int)(isEnemy ? BULLETS.ENEMY : BULLETS.PLAYER), isEnemy, 1, at.x, at.y);
        return Object.FindObjectsOfType<BulletObject>().Except(before).Single();
    }

    protected static void Hit(Component target, bool byEnemy)
    {
        Shot(byEnemy, target.transform.position);
        // Two frames pass before the caller asserts, so the hit's effects must land within them.
        Engine.Step();
        Engine.Step();
    }

    protected static float Moved(string command)
    {
        float x = Ship.transform.position.x;
        Do(command);
        return Ship.transform.position.x - x;
    }

    protected static bool GameOverShown => Scene.gameOverPanel.gameObject.activeSelf;

    /// <summary>An enemy's positions each time it moves, with the time of the move.</summary>
    protected static List<(float time, Vector3 at)> Track(EnemyObject enemy, float seconds)
    {
        var moves = new List<(float, Vector3)> { (Time.time, enemy.transform.position) };
        // Only changes in x or y are kept, so the list holds the start plus one entry per step.
        Game.Wait(seconds, () =>
        {
            var at = enemy.transform.position;
            if (at.x != moves.Last().Item2.x || at.y != moves.Last().Item2.y)
                moves.Add((Time.time, at));
        });
        return moves;
    }

    /// <summary>
    /// The start snapshot marks when tracking began, not a move, so its interval is skipped: times
    /// 0, 0.1, 0.6, 1.1 give 0.5 and 0.5.
    /// </summary>
    protected static float[] Intervals(List<(float time, Vector3 at)> moves) =>
        moves.Skip(2).Select((m, i) => m.time - moves[i + 1].time).ToArray();
}
