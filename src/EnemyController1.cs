using UnityEngine;

/// <summary>
/// The plain traffic car, and the base of the other traffic: it scrolls down at the player's
/// speed minus its own, scores once when passed and is removed past either bound.
/// </summary>
public class EnemyController1 : MonoBehaviour
{
    protected GameController _gameController;
    protected GameObject _player;
    protected bool hasMoveLeftRight;
    protected bool inImpact;
    private bool hasAddScore;

    public void Referrer(GameController gameController, GameObject player)
    {
        _gameController = gameController;
        _player = player;
    }

    protected void AddScore()
    {
        if (!hasAddScore)
        {
            hasAddScore = true;
            GameParams.score++;
        }
    }

    void Update()
    {
        if (transform.localPosition.y <= CarParams.Y_TO_ADD_SCORE)
        {
            AddScore();
        }

        if (transform.localPosition.y <= CarParams.ENEMY_MIN_Y_TO_REMOVE || transform.localPosition.y >= CarParams.ENEMY_MAX_Y_TO_REMOVE)
        {
            Destroy(this.gameObject);
        }
        else
        {
            transform.Translate(0, -(CarParams.speed - CarParams.ENEMY_SPEED) * Time.deltaTime, 0);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject == _player)
        {
            inImpact = true;
        }
    }
}
