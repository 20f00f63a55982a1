using UnityEngine;
using System.Collections;

/// <summary>
/// The player's car: the start sound, then the engine and the fuel count-down; speeds up to
/// MAX_SPEED and steers by touch or tilt, kept on the road; petrol refills, a crash stops it.
/// </summary>
public class CarController : MonoBehaviour
{
    public GameController gameController;
    public GameObject timeText;
    public GameObject speedText;

    private AudioSource startSound;
    private AudioSource engineSound;

    void Start()
    {
        // The order of the AudioSource components on this object matters: start, engine.
        AudioSource[] sounds = GetComponents<AudioSource>();
        startSound = sounds[0];
        engineSound = sounds[1];

        CarParams.speed = 0;
        StartCoroutine(StartSched());
    }

    private IEnumerator StartSched()
    {
        PlayStartSound();
        yield return new WaitForSeconds(CarParams.START_SOUND_TIME);
        StopStartSound();
        GameParams.finishStartSound = true;
        PlayEngineSound();
        StartCountDown();
    }

    void Update()
    {
        if (GameParams.finishStartSound)
        {
            CarParams.speed = Mathf.Min(CarParams.speed + CarParams.ACCELERATION * Time.deltaTime, CarParams.MAX_SPEED);
        }

        float x = transform.localPosition.x;
        if (GameParams.controlType == GameParams.TOUCH)
        {
            // Moves toward the held touch, at most TOUCH_STEER_SPEED per second.
            if (Input.GetMouseButton(0))
            {
                float step = CarParams.TOUCH_STEER_SPEED * Time.deltaTime;
                x += Mathf.Clamp(Camera.main.ScreenToWorldPoint(Input.mousePosition).x - x, -step, step);
            }
        }
        else
        {
            x += Input.acceleration.x * CarParams.TILT_STEER_SPEED * Time.deltaTime;
        }
        transform.localPosition = new Vector3(Mathf.Clamp(x, CarParams.MIN_X, CarParams.MAX_X), transform.localPosition.y, transform.localPosition.z);

        timeText.GetComponent<TextMesh>().text = "" + GameParams.seconds;
        speedText.GetComponent<TextMesh>().text = "" + (int)(CarParams.speed / CarParams.MAX_SPEED * GameParams.displaySpeed);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag.Equals("petrol"))
        {
            GameParams.seconds = 100;
        }
        else if (other.tag.Equals("enemy"))
        {
            gameController.BoomPlayer();
            CarParams.speed = 0;
        }
    }

    /// <summary>One fuel every timePerSecond seconds; the game is over at 0.</summary>
    void StartCountDown()
    {
        StartCoroutine(CountDownSched());
    }

    private IEnumerator CountDownSched()
    {
        while (GameParams.seconds > 0)
        {
            yield return new WaitForSeconds(GameParams.timePerSecond);
            GameParams.seconds--;
        }
        gameController.GameOver();
    }

    /// <summary>The start sound only plays until it has finished once, the engine only after.</summary>
    void PlayStartSound()
    {
        if (!GameParams.finishStartSound)
        {
            GameParams.PlaySound(startSound);
        }
    }

    void PlayEngineSound()
    {
        if (GameParams.finishStartSound)
        {
            GameParams.PlaySound(engineSound);
        }
    }

    void StopStartSound()
    {
        startSound.Stop();
    }

    void StopEngineSound()
    {
        engineSound.Stop();
    }
}
