/*
 * Checks that spawning type 2 gives the Enemy2 sprite, animator and an active shield, that killing
 * it adds 50 points, and that a despawned enemy is reused for the next spawn, reconfigured as type
 * 0.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpawnTests : Play
{
    [Fact]
    public void Enemies_spawn_by_type_from_the_json_and_are_reused_from_the_pool()
    {
        StartGame();
        var enemy = M.enemyFactory.SpawnEnemyByType(2, new Vector2(0, 0));

        Assert.Equal("Enemy2", enemy.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Enemy2", enemy.GetComponent<Animator>().runtimeAnimatorController.name);
        Assert.True(enemy.shieldObject.activeSelf);
        int score = M.GetScore();
        enemy.Kill();
        Assert.Equal(score + 50, M.GetScore());

        enemy.Despawn();
        // Assert.Same compares references, so the test only passes if the pool returns the very
        // object that was just despawned.
        Assert.Same(enemy, M.enemyFactory.SpawnEnemyByType(0, new Vector2(0, 0)));
        Assert.Equal("Enemy0", enemy.GetComponent<SpriteRenderer>().sprite.name);
    }
}
