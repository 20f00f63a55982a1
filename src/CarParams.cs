public class CarParams
{
    /// <summary>The player's speed; 0 at the start of a run, up to MAX_SPEED.</summary>
    public static float speed = 0;
    public static float MAX_SPEED = 18;
    /// <summary>Traffic's own speed: cars scroll down at speed - ENEMY_SPEED.</summary>
    public static float ENEMY_SPEED = 10;

    /// <summary>Below the player's car (at y -2.5): a car this low has been passed.</summary>
    public static float Y_TO_ADD_SCORE = -3.5f;
    /// <summary>Off the screen below, and above the highest spawn (about 8.4).</summary>
    public static float ENEMY_MIN_Y_TO_REMOVE = -6.5f;
    public static float ENEMY_MAX_Y_TO_REMOVE = 9f;

    /// <summary>Speed gained per second until MAX_SPEED.</summary>
    public static float ACCELERATION = 6f;
    /// <summary>Sideways speed toward a held touch, and per unit of tilt.</summary>
    public static float TOUCH_STEER_SPEED = 3f;
    public static float TILT_STEER_SPEED = 6f;
    /// <summary>The road's edges that the car is kept between.</summary>
    public static float MIN_X = -0.65f;
    public static float MAX_X = 1.52f;
    /// <summary>How long the start sound plays before the engine starts.</summary>
    public static float START_SOUND_TIME = 3f;
}
