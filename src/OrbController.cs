/*
 * Moves this object down at CarParams.speed per second, destroys it once its local y leaves the
 * removal range, and ignores trigger contacts.
 */
using UnityEngine;

public class OrbController : EnemyController1
{

    // Update is called once per frame
    void Update()
    {
        if (transform.localPosition.y <= CarParams.ENEMY_MIN_Y_TO_REMOVE || transform.localPosition.y >= CarParams.ENEMY_MAX_Y_TO_REMOVE)
        {
            Destroy(this.gameObject);
            return;
        }
        transform.Translate(0, -CarParams.speed * Time.deltaTime, 0);
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
       
    }
}
