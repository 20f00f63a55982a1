using UnityEngine;
using System.Collections;

public class EnemyController5 : EnemyController1 {

    // Use this for initialization
    void Awake () {
    }

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
        //if less than Y, add the score, and remove
        if (this.transform.localPosition.y <= CarParams.Y_TO_ADD_SCORE) {
            //reach Y to give score
            AddScore ();
        }

        //remove here, because the y constant is not constant, deepend on the car active
        if (this.transform.localPosition.y <= CarParams.ENEMY_MIN_Y_TO_REMOVE ||
            this.transform.localPosition.y >= CarParams.ENEMY_MAX_Y_TO_REMOVE) {
            // Past either removal bound the car is destroyed and skips this frame's movement, so
            // it never scrolls back into view.
            Destroy (this.gameObject);
        } else {
            // Cars scroll down at the player's speed minus their own, so a faster player makes
            // them approach faster.
            this.transform.Translate (0, -(CarParams.speed - CarParams.ENEMY_SPEED) * Time.deltaTime, 0);
            
            if (hasMoveLeftRight == false) {
                
                if (_player != null) {
                    if (this.transform.localPosition.y <= _player.transform.localPosition.y + 3.8f) {
                        // Set before the move starts so the sideways move happens at most once per
                        // car, even if it stays inside the trigger zone.
                        hasMoveLeftRight = true;
                        
                        Vector3 distanceAndRange = _gameController.TargetDistanceMove (this.transform.localPosition.x);
                        // Offset x plus distanceAndRange.x is clamped to [distanceAndRange.y,
                        // distanceAndRange.z]. For example, x=1, distanceAndRange=(2,-3,2) gives
                        // min(3,2)=2.
                        float target = Mathf.Clamp(this.transform.localPosition.x + distanceAndRange.x,
                                                         distanceAndRange.y,
                                                          distanceAndRange.z);
                        StartCoroutine(MoveLeftRight(target));
                    }
                }
            }
        }
    }

    IEnumerator MoveLeftRight(float target) {
        float startX = this.transform.localPosition.x;
        
        // Duration is the distance over 2, so the car moves at 2 units per second. A zero-length
        // move skips the loop.
        float overTime = Mathf.Abs(target - startX) / 2.0f;

        float time = Time.time;
        // An impact stops the move where it is and leaves x unsnapped.
        while(Time.time<time + overTime && inImpact == false){
            float x = Mathf.Lerp(startX, target, (Time.time - time) / overTime);
            this.transform.localPosition = new Vector3(x, this.transform.localPosition.y, this.transform.localPosition.z);
            
            yield return null;
        }
        if(inImpact == false)this.transform.localPosition = new Vector3(target, this.transform.localPosition.y, this.transform.localPosition.z);
    }
}
