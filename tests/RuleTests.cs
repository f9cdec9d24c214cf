/*
 * Checks the smaller rules the features rest on: shields, hearts and invincibility, the laser
 * charge threshold, turn timing, record keeping and posting, wall behaviour for bullets and when
 * the HUD arrows show. Each test starts from the fresh program Play builds.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void A_shield_of_2_goes_off_at_the_second_hit_and_the_enemy_dies_at_the_third()
    {
        StartGame();
        // The leftmost enemy of the top row carries a shield of 2.
        var enemy = Row(Scene.enemySocket.Row0)[0];
        Hit(enemy, false);
        Assert.True(enemy.shieldObject.activeSelf);
        Hit(enemy, false);
        Assert.False(enemy.shieldObject.activeSelf);
        Assert.True(enemy.Alive());
        Hit(enemy, false);
        Assert.False(enemy.Alive());
    }

    [Fact]
    public void The_fourth_enemy_hit_kills_the_ship_and_invincibility_ignores_hits()
    {
        StartGame();
        Do("keys A 2");
        // While invincible a hit costs no heart; passing -1 turns it off again.
        Ship.SetInvencible(1);
        Hit(Ship, true);
        Assert.Equal(3, Hearts);

        Ship.SetInvencible(-1);
        for (int i = 0; i < 3; i++)
            Hit(Ship, true);
        // Three hits empty all three hearts without ending the game; only the fourth does.
        Do("wait 1.1");
        Assert.Equal(0, Hearts);
        Assert.False(GameOverShown);
        Hit(Ship, true);
        Do("wait 1.1");
        Assert.True(GameOverShown);
    }

    [Fact]
    public void The_laser_needs_a_full_charge()
    {
        StartGame();
        foreach (var e in Enemies.Take(9))
            e.Kill();
        Ship.ShootLaser();
        // Nine kills give 0.9 charge, which the laser refuses to use: the charge stays and the
        // ship still moves.
        Assert.Equal(0.9f, M.GetLaserCount(), 3);
        Assert.True(Moved("keys D 1") > 2);
    }

    [Fact]
    public void Turn_time_shrinks_with_the_share_of_enemies_alive()
    {
        StartGame();
        var enemy = Enemies[0];
        // With all 16 enemies alive a turn takes about 0.5 s; killing 8 leaves half, and turns
        // drop to about 0.25 s.
        Assert.All(Intervals(Track(enemy, 2)), t => Assert.InRange(t, 0.49f, 0.52f));
        foreach (var e in Enemies.Where(e => e != enemy).Take(8))
            e.Kill();
        Assert.All(Intervals(Track(enemy, 2)), t => Assert.InRange(t, 0.24f, 0.27f));
    }

    [Fact]
    public void Only_a_beaten_record_is_kept_and_it_reaches_the_board_only_while_signed_in()
    {
        PlayerPrefs.SetInt("RecordScore", 10);
        Do("login");
        // Logging in posted the saved record 10 once.
        var board = ((PlayGamesPlatform)Social.Active).boards["LEADERBOARD_ID_PLACEHOLDER"];
        // One top-row kill scores 10, which only ties the record and posts nothing; two score 20,
        // which beats it and is posted.
        foreach (var (kills, posted) in new[] { (1, new long[] { 10 }), (2, new long[] { 10, 20 }) })
        {
            StartGame();
            foreach (var e in Row(Scene.enemySocket.Row2).Take(kills))
                e.Kill();
            Ship.Kill();
            Do("wait 1.1");
            Assert.Equal(posted, board);
        }
        Do("menu");
        Do("logout");
        // Logged out, 30 is still saved as the record but the board stays at 10 and 20.
        StartGame();
        foreach (var e in Row(Scene.enemySocket.Row2).Take(3))
            e.Kill();
        Ship.Kill();
        Do("wait 1.1");
        Assert.Equal(30, PlayerPrefs.GetInt("RecordScore"));
        Assert.Equal(new long[] { 10, 20 }, board);
    }

    [Fact]
    public void Side_walls_let_bullets_pass_and_other_walls_remove_them()
    {
        StartGame();
        var side = Shot(false, GameObject.Find("WallRight").transform.position);
        var top = Shot(false, GameObject.Find("WallTop").transform.position);
        var bottom = Shot(true, GameObject.Find("WallBottom").transform.position);
        // One frame is enough for the top and bottom walls to switch their bullets off while the
        // right wall lets its bullet through.
        Engine.Step();
        Assert.True(side.gameObject.activeSelf);
        Assert.False(top.gameObject.activeSelf);
        Assert.False(bottom.gameObject.activeSelf);
    }

    [Fact]
    public void Only_arrow_control_shows_the_HUD_arrows()
    {
        StartGame();
        // Going back to code 0 shows that the arrows come back once hidden.
        foreach (var (code, shown) in new[] { (0, true), (1, false), (2, false), (0, true) })
        {
            Do("control " + code);
            Assert.Equal(shown, Scene.HUD_Arrows.gameObject.activeSelf);
        }
    }
}
