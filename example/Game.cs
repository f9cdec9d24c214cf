/*
 * Runs the game from typed commands, one line at a time, with no window or player. Run splits a
 * line into words, then either sets Input's held keys, touches or acceleration, or calls a scene
 * script directly. It then steps as many engine frames as the command asks for and returns Status.
 * Start must run first, because it registers the scene builders and loads scene 0. Wait is the
 * only clock: it turns seconds into whole frames. Bad arguments return the usage text, and a
 * command used in the wrong scene returns the NotHere message.
 */
using System.Linq;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns typed commands into what a player's input or a scene's button gives, steps the frames,
/// and reads one status line from the scene.
/// </summary>
public static class Game
{
    public const string Usage = "usage: play | menu | keys A+Space 2 | wait 1 | drag 200 1 | tap 1 | tilt 0.5 1 | arrow left|right 1 | laser | pause | resume"
        + " | control 0|1|2 | mute on|off | sound N | music N | login | leaderboard | logout | quit";

    /// <summary>
    /// scene is looked up again on every use, so it is null outside the game scene and follows a
    /// reload.
    /// </summary>
    static Manager manager => Manager.Instance;
    static MainSceneElements scene => Object.FindObjectOfType<MainSceneElements>();
    /// <summary>
    /// This is the screen centre in pixels; at 1280x720 it is (640, 360).
    /// </summary>
    static Vector2 middle => new Vector2(Screen.width / 2f, Screen.height / 2f);

    public static void Start()
    {
        Scenes.Register();
        Engine.Start();
        // 0.1 s is six frames, so scene 0's scripts get Start and Update before the first Status
        // is printed.
        Wait(0.1f);
    }

    public static void Wait(float seconds, System.Action eachFrame = null)
    {
        // Seconds are rounded to whole frames: 1 s gives 60 steps, 0.1 s gives 6, and zero or a
        // negative time steps nothing.
        for (int i = 0; i < System.Math.Round(seconds / Engine.FrameTime); i++)
        {
            // The action runs before each step rather than after it, so each frame sees its
            // effect.
            eachFrame?.Invoke();
            Engine.Step();
        }
    }

    /// <summary>
    /// Runs one command; returns the status line, or what stopped it.
    /// </summary>
    public static string Run(string line)
    {
        // An empty line gives no words, so w[0] throws IndexOutOfRangeException and the caller
        // gets the usage text.
        var w = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w[0])
            {
                case "play": manager.GoToGame(); Wait(0.1f); break;
                case "menu": manager.GoToMenu(); Wait(0.1f); break;
                case "wait": Wait(Number(w[1])); break;
                case "keys":
                    // Each name joined by + is parsed into a KeyCode, ignoring case. All the keys
                    // stay held for the whole wait and are then released together.
                    foreach (var key in w[1].Split('+'))
                        Input.held.Add(System.Enum.Parse<KeyCode>(key, true));
                    Wait(Number(w[2]));
                    Input.held.Clear();
                    break;
                case "drag": Touches(Number(w[1]), Number(w[2])); break;
                case "tap": Touches(0, Number(w[1])); break;
                case "tilt":
                    // Only x is tilted, and acceleration goes back to zero after the wait.
                    Input.acceleration = new Vector3(Number(w[1]), 0, 0);
                    Wait(Number(w[2]));
                    Input.acceleration = Vector3.zero;
                    break;
                case "arrow":
                    // Refused unless a game scene exists and its HUD arrow object is active.
                    if (scene == null || !scene.HUD_Arrows.gameObject.active)
                        return "the HUD arrows don't show";
                    // Any word other than left or right throws FormatException, which the catch
                    // below turns into the usage text.
                    float axis = w[1] == "left" ? -1 : w[1] == "right" ? 1 : throw new System.FormatException();
                    // For example, arrow left 1 calls MoveShip(-1) before each of 60 frames.
                    Wait(Number(w[2]), () => scene.giraldeitorController.MoveShip(axis));
                    break;
                case "laser":
                    // The button is found by the exact name Scenes gives it. If it is not
                    // interactable, the laser is treated as not ready.
                    var button = GameObject.Find("Giraldeitor_Laser_Button");
                    if (button == null || !button.GetComponent<Button>().interactable)
                        return "the laser button is off";
                    scene.giraldeitorController.ShootLaser();
                    Engine.Step();
                    break;
                // pause and resume each step one frame, so the panel change shows in the returned
                // status.
                case "pause": InGame().Pause(); Engine.Step(); break;
                case "resume": InGame().ResumePause(); Engine.Step(); break;
                case "control": InGame().changeControl(int.Parse(w[1])); break;
                case "mute": manager.ToogleMute(w[1] == "on" ? true : w[1] == "off" ? false : throw new System.FormatException()); break;
                case "sound":
                    // Menu throws NotHere outside the menu. The id is set on the component before
                    // it plays.
                    var soundButton = Menu();
                    soundButton.soundId = int.Parse(w[1]);
                    soundButton.LaunchSound();
                    break;
                case "music":
                    var musicButton = Menu();
                    musicButton.musicId = int.Parse(w[1]);
                    musicButton.LaunchMusic();
                    break;
                case "login": manager.rankingController.LogIn(); break;
                case "leaderboard": manager.rankingController.ShowLeaderBoard(); break;
                case "logout": manager.rankingController.OnLogOut(); break;
                default: return Usage;
            }
        }
        catch (System.Exception e) when (e is System.FormatException || e is System.IndexOutOfRangeException || e is System.ArgumentException)
        {
            return Usage;
        }
        catch (NotHere e)
        {
            return e.Message;
        }
        return Status();
    }

    class NotHere : System.Exception
    {
        public NotHere(string message) : base(message) { }
    }

    /// <summary>
    /// Gives the manager only while the game scene's MainSceneElements exists.
    /// </summary>
    static Manager InGame() => scene != null ? manager : throw new NotHere("only in the game scene");
    static PlaySound Menu() => Object.FindObjectOfType<PlaySound>() ?? throw new NotHere("only in the menu");

    /// <summary>
    /// Invariant culture makes "0.5" parse the same way on any machine locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// One finger down mid-screen, moved dx pixels (none for a tap), held, lifted.
    /// </summary>
    static void Touches(float dx, float seconds)
    {
        // For example, drag 200 1 gives Began at (640,360), Moved to (840,360), 60 Stationary
        // frames, Ended, and then one frame with no touch: 64 steps in all. A tap skips Moved, so
        // it takes 63.
        var to = new Vector2(middle.x + dx, middle.y);
        Touch(TouchPhase.Began, middle);
        if (dx != 0)
            Touch(TouchPhase.Moved, to);
        // This stationary touch stays set through every frame of the wait.
        Input.touches = new[] { new Touch { phase = TouchPhase.Stationary, position = to } };
        Wait(seconds);
        Touch(TouchPhase.Ended, to);
        // Clearing the touches before the last step lets scripts see the finger gone.
        Input.touches = new Touch[0];
        Engine.Step();
    }

    static void Touch(TouchPhase phase, Vector2 position)
    {
        Input.touches = new[] { new Touch { phase = phase, position = position } };
        Engine.Step();
    }

    public static string Status()
    {
        var s = scene;
        string text = "scene " + Application.loadedLevel;
        if (s != null)
        {
            // The game scene builds exactly one Slider, LifeChecker and Button, so index 0 picks
            // those; inactive ones are included.
            var slider = Object.FindObjectsOfType<Slider>(true)[0];
            var life = Object.FindObjectsOfType<LifeChecker>(true)[0];
            var laserOn = Object.FindObjectsOfType<Button>(true)[0].interactable;
            // If several panels are active, level wins over pause, and pause wins over game over.
            string panel = s.levelPanel.gameObject.activeSelf ? "level" : s.pausePanel.gameObject.activeSelf ? "pause"
                : s.gameOverPanel.gameObject.activeSelf ? "game over " + s.gameOverPanel.score.text + "/" + s.gameOverPanel.record.text : "none";
            // Hearts counts the sockets whose sprite is fullHeart. Enemies counts only the active
            // ones that report Alive.
            text += " | " + s.levelPanel.level.text
                + " | hearts " + life.sockets.Count(i => i.sprite == life.fullHeart)
                + " | laser " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) + (laserOn ? " ready" : " off")
                + " | enemies " + Object.FindObjectsOfType<EnemyObject>(true).Count(e => e.gameObject.activeSelf && e.Alive())
                + " | ship x " + s.giraldeitorController.transform.position.x.ToString("0.00", CultureInfo.InvariantCulture)
                + " | panel " + panel;
        }
        // Score, record and music show in every scene. The record is 0 when none is stored, and
        // music is marked muted only at volume exactly 0.
        return text + " | score " + manager.GetScore() + " | record " + PlayerPrefs.GetInt("RecordScore")
            + " | music " + manager.audioSource.clip.name + (manager.audioSource.volume == 0 ? " (muted)" : "");
    }
}
