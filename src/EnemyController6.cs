using UnityEngine;
using System.Collections;

public class EnemyController6 : EnemyController1 {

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
            Destroy (this.gameObject);
        } else {
            this.transform.Translate (0, -(CarParams.speed - CarParams.ENEMY_SPEED) * Time.deltaTime, 0);
            
            if (hasMoveLeftRight == false) {
                
                if (_player != null) {
                    if (this.transform.localPosition.y <= _player.transform.localPosition.y + 3.8f) {
                        hasMoveLeftRight = true;
                        
                        // Steer toward the player's side. The car moves right by distanceAndRange.x
                        // when it is left of the player, and left by distanceAndRange.x otherwise.
                        if(this.transform.localPosition.x < _player.transform.localPosition.x){
                            Vector3 distanceAndRange = _gameController.DistanceAndRange (this.transform.localPosition.x);
                            // distanceAndRange.z caps the rightward move, so the car never moves past
                            // that bound.
                            float target = Mathf.Min(this.transform.localPosition.x + distanceAndRange.x,
                                                          distanceAndRange.z);
                            StartCoroutine(MoveLeftRight(target));
                        }
                        else
                        {
                            Vector3 distanceAndRange = _gameController.DistanceAndRange (this.transform.localPosition.x);
                            // distanceAndRange.y floors the leftward move. For example, x=1,
                            // distanceAndRange.x=2, distanceAndRange.y=-1 gives max(-1,-1)=-1.
                            float target = Mathf.Max(this.transform.localPosition.x - distanceAndRange.x,
                                                          distanceAndRange.y);
                            StartCoroutine(MoveLeftRight(target));
                        }
                    }
                }
            }
        }
    }
    
    IEnumerator MoveLeftRight(float target) {
        float startX = this.transform.localPosition.x;
        
        // The move runs at 2 units per second, so 3 units take 1.5 seconds.
        float overTime = Mathf.Abs(target - startX) / 2.0f;
        
        float time = Time.time;
        while(Time.time<time + overTime && inImpact == false){
            float x = Mathf.Lerp(startX, target, (Time.time - time) / overTime);
            this.transform.localPosition = new Vector3(x, this.transform.localPosition.y, this.transform.localPosition.z);
            
            yield return null;
        }
        // Snap to the exact target, since Lerp on the last frame may stop short. Skip the snap if
        // an impact ended the move.
        if(inImpact == false)this.transform.localPosition = new Vector3(target, this.transform.localPosition.y, this.transform.localPosition.z);
    }
}
