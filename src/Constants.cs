/// <summary>
/// Indexes of Manager.sounds.
/// </summary>
public enum SOUNDS {
    PLAYER_SHOT,
    PLAYER_DAMAGE,
    PLAYER_DEATH,
    ENEMY_SHOT,
    ENEMY_DEATH,
    ENEMY_WALL
}

/// <summary>
/// Indexes of the bullet list in BulletFactoryJSON.
/// </summary>
public enum BULLETS {
    PLAYER,
    ENEMY,
    POWER,
    DOUBLE
}

/// <summary>
/// Compared with an enemy's bullet speed cut to int.
/// </summary>
public enum BULLET_SPEED {
    NORMAL = 2,
    POWER = 3
}

/// <summary>
/// The stored PlayerControl value.
/// </summary>
public enum CONTROLCODE {
    Arrow,
    Joystick,
    Accelerometer
}

/// <summary>
/// Ints, because GiraldeitorController switches an int on them. They stay the CONTROLCODE values.
/// </summary>
public class _ManualControlCode_ {
    public const int TOUCH = (int)CONTROLCODE.Joystick;
    public const int ACCELEROMETER = (int)CONTROLCODE.Accelerometer;
}
