/*
 * Checks the game's features end to end: each test starts from the fresh program Play builds,
 * drives it with text commands such as play, keys, wait and laser, and asserts on scene objects,
 * score, audio and saved prefs. Where movement is measured over frames, the assertions allow a
 * tolerance.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, each played as the program joins the scripts.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void Start_loads_the_menu_and_plays_its_music()
    {
        // Level 1 is the menu and level 2 the game scene, as the later tests confirm.
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal("MenuMusic", Audio.clip.name);
        Assert.True(Audio.isPlaying && Audio.loop);
    }

    [Fact]
    public void New_game_clears_the_run_and_shows_level_1_from_the_json()
    {
        // Killing one enemy and going back through the menu leaves score and laser charge
        // non-zero, so the new game has something to clear.
        StartGame();
        Enemies[0].Kill();
        Do("menu");
        Do("play");

        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal("LEVEL 1", Scene.levelPanel.level.text);
        // Time stands still while the level panel shows; after 1.5 s it hides and the scale is
        // back to 1.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, M.GetScore());
        Assert.Equal(0, M.GetLaserCount());
        Assert.Equal("GameMusic", Audio.clip.name);
        Assert.Equal(16, Enemies.Count);
        var row0 = Row(Scene.enemySocket.Row0);
        // Rounding to two places absorbs float error in the summed parent and local positions.
        Assert.Equal(new[] { -2.5f, -1.1f, -0.4f, 1.0f }, row0.Select(e => (float)System.Math.Round(e.transform.position.x, 2)));
        Assert.All(row0, e => Assert.Equal("Enemy2", e.GetComponent<SpriteRenderer>().sprite.name));
        Assert.All(Row(Scene.enemySocket.Row2), e => Assert.Equal("Enemy0", e.GetComponent<SpriteRenderer>().sprite.name));

        Do("wait 1.5");
        Assert.False(Scene.levelPanel.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(3, Hearts);
    }

    [Fact]
    public void The_formation_steps_aside_and_at_a_wall_steps_down_and_reverses()
    {
        StartGame();
        // The rightmost enemy of the top row is tracked, so it is the one nearest the right wall.
        var moves = Track(Row(Scene.enemySocket.Row0).Last(), 6).Select(m => m.at).ToList();

        // Eight side steps of the collider's half width, then the wall: one step down, then back.
        for (int i = 1; i <= 8; i++)
            Assert.Equal(0.3f, moves[i].x - moves[i - 1].x, 3);
        // Move 9 is the step down: x stays, y drops by 0.3; move 10 is the first step back to the
        // left.
        Assert.Equal(moves[8].x, moves[9].x);
        Assert.Equal(-0.3f, moves[9].y - moves[8].y, 3);
        Assert.Equal(-0.3f, moves[10].x - moves[9].x, 3);
    }

    [Fact]
    public void The_ship_moves_by_keys_touch_tilt_and_arrows_between_the_walls()
    {
        StartGame();
        // One second of D moves about 3 units; three seconds of LeftArrow stop exactly at -4, the
        // left limit.
        Assert.Equal(3f, Moved("keys D 1"), 1);
        Do("keys LeftArrow 3");
        Assert.Equal(-4f, Ship.transform.position.x);

        // The assertions tie the codes to inputs: 1 follows drags and ignores tilt, 2 follows
        // tilt, 0 follows the on-screen arrows.
        Do("control 1");
        Assert.Equal(3f, Moved("drag 200 1"), 0);
        Assert.Equal(0f, Moved("tilt 0.5 0.5"), 1);
        Do("control 2");
        Assert.True(Moved("tilt 0.5 0.5") > 2);
        Do("control 0");
        Assert.Equal(-3f, Moved("arrow left 1"), 0);

        // The chosen control survives leaving through the menu and starting again.
        Do("control 1");
        Do("menu");
        Do("play");
        Assert.Equal(1, M.controlCode);
    }

    [Fact]
    public void The_ship_fires_pooled_bullets_that_the_top_wall_removes()
    {
        StartGame();
        Do("keys A 3");
        Do("keys Space 1");
        var bullets = Object.FindObjectsOfType<BulletObject>().Where(b => !b.isEnemy).ToList();
        // One second of Space fires two player bullets.
        Assert.Equal(2, bullets.Count);
        Assert.Equal("PLAYER_SHOT", Audio.played.Last().name);

        // After 2 s at least one bullet is still flying; by 5 s the top wall has switched all of
        // them off.
        Do("wait 2");
        Assert.Contains(bullets, b => b.gameObject.activeSelf && !b.isEnemy);
        Do("wait 3");
        Assert.DoesNotContain(bullets, b => b.gameObject.activeSelf && !b.isEnemy);
    }

    [Fact]
    public void Enemies_fire_a_bullet_look_by_speed_and_hits_cost_hearts()
    {
        StartGame();
        Do("keys A 3");
        Do("wait 3");
        var looks = new Dictionary<string, float>();
        foreach (var bullet in Object.FindObjectsOfType<BulletObject>().Where(b => b.isEnemy))
        {
            float y = bullet.transform.position.y;
            Engine.Step();
            // Speed is the drop over one frame divided by the frame time; the dictionary keeps one
            // sample per bullet look, the last one found.
            looks[bullet.GetComponent<Animator>().runtimeAnimatorController.name] = (float)((y - bullet.transform.position.y) / Engine.FrameTime);
        }
        Assert.Equal(1.5f, looks["ShotEnemy"], 2);
        Assert.Equal(2.5f, looks["ShotDouble"], 2);
        Assert.Equal(3f, looks["ShotPower"], 2);

        Hit(Ship, true);
        Assert.Equal(2, Hearts);
        Assert.Equal("PLAYER_DAMAGE", Audio.played.Last().name);
    }

    [Fact]
    public void A_shot_kills_an_enemy_for_its_score_and_laser_charge_and_it_despawns()
    {
        StartGame();
        Do("keys Space 0.5");
        Do("wait 4");

        // Half a second of fire from the start position kills one enemy within 4 s, worth 10
        // points and a tenth of the laser bar.
        Assert.Equal(15, Enemies.Count);
        Assert.Equal(10, M.GetScore());
        Assert.Equal(0.1f, M.GetLaserCount(), 3);
        // FindObjectsOfType counts only active objects, so 15 here shows the dead enemy's object
        // was switched off.
        Assert.Equal(15, Object.FindObjectsOfType<EnemyObject>().Length);
    }

    [Fact]
    public void The_laser_charges_by_kills_then_its_beam_kills_a_column_and_drains_the_bar()
    {
        StartGame();
        Assert.Equal("the laser button is off", Do("laser"));
        // The enemies sharing the smallest x form the leftmost column, which the beam should
        // clear.
        var column = Enemies.Where(e => e.transform.position.x == Enemies.Min(o => o.transform.position.x)).ToList();
        // Ten kills at 0.1 charge each fill the bar.
        foreach (var e in Enemies.Except(column).Take(10))
            e.Kill();
        Do("wait 7");
        var bar = Object.FindObjectOfType<UnityEngine.UI.Slider>();
        Assert.True(bar.value >= 1);

        int score = M.GetScore();
        var at = Ship.transform.position;
        float beamX = column[0].transform.position.x;
        Ship.transform.position = new Vector3(beamX, at.y, at.z);
        // The command now succeeds instead of answering that the button is off.
        Assert.StartsWith("scene 2", Do("laser"));
        Do("keys D 0.5");
        // The ship is held in place while the beam fires.
        Assert.Equal(beamX, Ship.transform.position.x, 3);
        Assert.All(column, e => Assert.False(e.Alive()));
        // 80 is the summed score of the column's enemies.
        Assert.Equal(score + 80, M.GetScore());
        Assert.Equal(0, M.GetLaserCount());

        Do("wait 1.5");
        // Within 1.5 s the bar has drained to almost nothing and the button is off again, and the
        // ship can move once more.
        Assert.True(bar.value <= 0.05f);
        Assert.Equal("the laser button is off", Do("laser"));
        float x = Ship.transform.position.x;
        Do("keys D 0.5");
        Assert.True(Ship.transform.position.x > x + 1);
    }

    [Fact]
    public void A_cleared_level_loads_the_next_after_2_s_and_the_last_wraps_to_level_0_at_NG_2()
    {
        StartGame();
        // Enemy counts of the second, third and fourth levels; each clear waits about 2 s before
        // the next panel shows.
        foreach (var count in new[] { 22, 28, 16 })
        {
            foreach (var e in Enemies)
                e.Kill();
            Do("wait 1.9");
            Assert.False(Scene.levelPanel.gameObject.activeSelf);
            Do("wait 0.2");
            Assert.True(Scene.levelPanel.gameObject.activeSelf);
            Assert.Equal(count, Enemies.Count);
            Do("wait 1.5");
        }
        Assert.Equal("LEVEL 4", Scene.levelPanel.level.text);
        // With a full formation the fourth level turns about every 0.25 s, half the 0.5 s the
        // first level takes in RuleTests.
        Assert.All(Intervals(Track(Enemies[0], 2)), t => Assert.InRange(t, 0.24f, 0.27f));
    }

    [Fact]
    public void Body_contact_or_the_kill_zone_ends_the_game_and_the_panel_shows_score_and_record()
    {
        StartGame();
        // One kill first, so the score and the record shown are not both zero by accident.
        Enemies[0].Kill();
        int score = M.GetScore();
        Enemies[0].transform.position = Ship.transform.position;
        // Each game-over check allows 1.1 s for the panel to appear.
        Do("wait 1.1");
        Assert.True(GameOverShown);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(score.ToString(), Scene.gameOverPanel.score.text);
        Assert.Equal(score.ToString(), Scene.gameOverPanel.record.text);

        // A second game scoring 0 leaves the saved record at the first game's score.
        StartGame();
        Enemies[0].transform.position = GameObject.Find("KillZone").transform.position;
        Do("wait 1.1");
        Assert.True(GameOverShown);
        Assert.Equal("0", Scene.gameOverPanel.score.text);
        Assert.Equal(score, PlayerPrefs.GetInt("RecordScore"));
        Assert.Equal(score.ToString(), Scene.gameOverPanel.record.text);
    }

    [Fact]
    public void Pause_freezes_the_formation_and_the_ship_until_resume()
    {
        StartGame();
        Do("pause");
        Assert.True(Scene.pausePanel.gameObject.activeSelf);
        var enemy = Enemies[0];
        float x = enemy.transform.position.x;
        // While paused, keys don't move the ship and the formation holds its x.
        Assert.Equal(0f, Moved("keys D 1"));
        Do("wait 1");
        Assert.Equal(x, enemy.transform.position.x);

        Do("resume");
        Assert.False(Scene.pausePanel.gameObject.activeSelf);
        Do("wait 1");
        Assert.NotEqual(x, enemy.transform.position.x);
        Assert.True(Moved("keys D 1") > 2);

        // Resume clears an enemy that is listed but no longer alive.
        var dead = Enemies.Last();
        dead.Kill();
        M.enemyManager.AddEnemyToList(dead);
        Do("pause");
        Do("resume");
        Assert.False(Scene.pausePanel.gameObject.activeSelf);
    }

    [Fact]
    public void Sounds_play_the_music_changes_without_restarting_and_mute_silences()
    {
        // Sound index 4 is the enemy death clip.
        Do("sound 4");
        Assert.Equal("ENEMY_DEATH", Audio.played.Last().name);
        Do("music 1");
        Assert.Equal("GameMusic", Audio.clip.name);
        int played = Audio.played.Count;
        // Asking again for the music already playing, even through play, must not start it over,
        // so the played count stays the same.
        Do("music 1");
        Do("play");
        Assert.Equal(played, Audio.played.Count);

        Do("mute on");
        Assert.Equal(0, Audio.volume);
        Do("mute off");
        Assert.Equal(1, Audio.volume);
    }

    [Fact]
    public void Log_in_posts_the_record_and_shows_the_board_then_log_out()
    {
        PlayerPrefs.SetInt("RecordScore", 120);
        // Console output is captured to count how often the board line is printed; the real writer
        // is restored before asserting.
        var stdout = System.Console.Out;
        var printed = new StringWriter();
        System.Console.SetOut(printed);
        Do("login");
        Do("leaderboard");
        System.Console.SetOut(stdout);

        // Logging in posted the saved record 120 once to the platform's board.
        Assert.Equal(new long[] { 120 }, ((PlayGamesPlatform)Social.Active).boards["LEADERBOARD_ID_PLACEHOLDER"]);
        Assert.Equal(2, printed.ToString().Split("Leaderboard LEADERBOARD_ID_PLACEHOLDER: 120").Length - 1);
        Do("logout");
        Assert.False(Social.localUser.authenticated);
    }

    [Fact]
    public void Menu_leaves_the_game_for_the_menu_and_its_music()
    {
        StartGame();
        Do("pause");
        Do("menu");
        Assert.Equal(1, Application.loadedLevel);
        // Scene is null because no MainSceneElements is left once the menu scene is loaded.
        Assert.Null(Scene);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("MenuMusic", Audio.clip.name);
    }

    [Fact]
    public void ScreenFix_places_and_scales_a_HUD_item_for_the_screen()
    {
        Screen.width = 1920;
        Screen.height = 1080;
        StartGame();
        Do("wait 0.1");
        var fix = Object.FindObjectOfType<ScreenFix>().transform;
        // At 1920×1080 the item sits at x = 5 × 16 / 9 ≈ 8.889, y = 5, scaled 1.5, which is 1080 /
        // 720.
        Assert.Equal(5f * 16 / 9, fix.position.x, 3);
        Assert.Equal(5f, fix.position.y, 3);
        Assert.Equal(1.5f, fix.localScale.x);
        Assert.Equal(1.5f, fix.localScale.y);
    }

    [Fact]
    public void The_background_starts_in_the_middle_band_flows_and_wraps()
    {
        StartGame();
        var background = Object.FindObjectOfType<WrapFLow>().transform;
        float y = background.position.y;
        Assert.InRange(y, -5f, 5f);
        Do("wait 1");
        // The background moves down 1 unit per second.
        Assert.Equal(y - 1, background.position.y, 2);
        // Just above -10 it wraps to above 9 within 0.1 s.
        background.position = new Vector3(0, -9.99f, 0);
        Do("wait 0.1");
        Assert.True(background.position.y > 9);
    }
}
