using UnityEngine;
public class PetrolController : EnemyController1
{

    // Use this for initialization
    void Awake()
    {
        
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.localPosition.y <= CarParams.ENEMY_MIN_Y_TO_REMOVE || transform.localPosition.y >= CarParams.ENEMY_MAX_Y_TO_REMOVE)
        {
            Destroy(this.gameObject);
            return;
        }
        // Moves at road speed minus ENEMY_SPEED, so it scrolls slower than the road as if driving
        // ahead.
        transform.Translate(0, -(CarParams.speed- CarParams.ENEMY_SPEED) * Time.deltaTime, 0);
    }

	void OnTriggerEnter2D(Collider2D other)
	{
		// Any contact except an object tagged "orb" removes the pickup.
		if (!other.tag.Equals ("orb")) {
			Destroy (this.gameObject);
		}

    }
}
