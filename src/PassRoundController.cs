/*
 * Plays a short fade-and-rise effect once, then removes its object.
 */
using UnityEngine;
using System.Collections;

public class PassRoundController : MonoBehaviour
{
	void Start ()
	{
        StartCoroutine(LiveSched());

    }

    private IEnumerator LiveSched()
    {
		float ystart = transform.localPosition.y;
		float overTime = 1.5f;
        float time = Time.time;
        SpriteRenderer spr = GetComponent<SpriteRenderer>();
        while (Time.time < time+overTime)
        {
            // Over 1.5 s, alpha falls from 1 to 0 while y rises 3 units; at 0.75 s, alpha is 0.5
            // and y is ystart + 1.5.
            float alpha = Mathf.Lerp(1, 0, (Time.time - time) / overTime);
			float y = Mathf.Lerp (ystart, ystart+3, (Time.time - time) / overTime);
            spr.color = new Color(1, 1, 1, alpha);
			transform.localPosition=new Vector3(transform.localPosition.x,y,transform.localPosition.z);
            yield return null;
        }

		Destroy (this.gameObject);
    }
}
