/*
 * Runs one play session of a vertical driving game: each frame it scrolls two road segments down
 * by the car's speed, adds the same distance to a shared counter, spawns enemies in stacked pairs
 * above the highest one, and manages a low-fuel warning. When the distance counter passes a
 * threshold, the stage advances and a transition segment is slotted in at the next segment change,
 * after which the new section's pair of segments loops. A pause/game-over layer made of sprite
 * buttons is driven by raycasts, and a handler fires only when press and release hit the same
 * button. Much of the state is static in GameParams and CarParams (distance S, seconds, score,
 * coin), so the exit and replay handlers reset it before loading a scene. Coins are spent on
 * revivals and earned through Facebook invites, whose replies are parsed with SimpleJSON and saved
 * through GameParams.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class GameController : MonoBehaviour
{
 
    /// <summary>
    /// Each section has two alternating segments, for example one1 and one2; the later sections'
    /// segments are only activated after their section's transition segment has been placed.
    /// </summary>
    public GameObject one1;
    public GameObject one2;
    public GameObject two1;
    public GameObject two2;
    public GameObject three1;
    public GameObject three2;
    public GameObject four1;
    public GameObject four2;
    /// <summary>
    /// Transition segments, each placed once by its MoveToRound method when a stage change is
    /// pending; the next two segment changes then bring in the following section's pair.
    /// </summary>
    public GameObject one2two;
    public GameObject two2three;
    public GameObject three2four;
    public GameObject four2one;
    public GameObject pauseLayer;
    public GameObject continueBt;
    public GameObject exitBt;
    public GameObject againBt;
    public GameObject saveMeBt;
    public GameObject addCoinBt;
    public GameObject pauseText;
    public GameObject gameoverText;
    public GameObject timeText;
    public GameObject scoreText;
    public GameObject bestText;
    public GameObject totalCoinText;
    public GameObject saveMeCoinText;
    public GameObject noticeText;
    public GameObject player;
    public GameObject miniCar;
    public GameObject noticeObj;
    public GameObject noticeBorder;
    public GameObject scoreObj;
    public GameObject pauseBg;
    /// <summary>
    /// Prefabs indexed by RandomEnemy's return value, so the array needs entries 0 through 9; entry
    /// 0 is also used for the very first spawn.
    /// </summary>
    public GameObject[] enemys;
    public GameObject passRoundText;

    /// <summary>
    /// Resting positions of the buttons, restored on every mouse release to undo the pressed
    /// offset; exitPos is re-captured whenever the layer layout moves the exit button.
    /// </summary>
    private Vector3 continuePos;
    private Vector3 exitPos;
    private Vector3 againPos;
    private Vector3 saveMePos;
    private Vector3 addCoinPos;
    /// <summary>
    /// Button hit by the last mouse press; a release runs a handler only if it lands on this same
    /// object.
    /// </summary>
    private GameObject selectedObj;

    /// <summary>
    /// maptail is always the most recently placed segment, sitting Y_DISTANCE above maphead;
    /// GenEnemy and the lane helpers check maptail to choose between the wider and narrower road
    /// widths.
    /// </summary>
    private GameObject maphead;
    private GameObject maptail;
    /// <summary>
    /// Topmost spawned enemy. GenEnemy stacks new pairs relative to it and starts over at the top
    /// when it is null, which under Unity's equality rules includes a destroyed object.
    /// </summary>
    private GameObject lastEnemy;
    /// <summary>
    /// Number of completed passes through all four stages; each pass shortens enemy spacing by 0.1
    /// and raises CarParams.MAX_SPEED by 1.
    /// </summary>
    private int round;
    /// <summary>
    /// Current stage, 0 to 3, also used as the index into roundList.
    /// </summary>
    private int stage;

    private RoundParams roundParams;
    private RoundParams[] roundList;
    private AudioSource boomSound;
    private AudioSource petrolLowSound;
    private AudioSource passRoundSound;
    private AudioSource gameoverSound;
    private AudioSource clickSound;
    private static float PASS_ROUND_Y = -1.81f;
    /// <summary>
    /// Set by UpdateMiniCar once the distance threshold is crossed; MapUpdate consumes it at the
    /// next segment change, and the MoveToRound methods clear it.
    /// </summary>
    private bool changedStage;
    private bool canMove = true;
    /// <summary>
    /// Revivals bought in this scene; revival number n+1 costs (n+1)*5 coins.
    /// </summary>
    private int saveMeCount;

    //round param
    private int normalNum;
    /// <summary>
    /// Quota counters for RandomEnemy, compared against the current roundParams limits; each is
    /// reset only after it is full and a different kind has been picked.
    /// </summary>
    private int mediumAndHardNum;
    /// <summary>
    /// Picks since the last forced index 8; RandomEnemy forces index 8 when this reaches
    /// roundParams.numNeedToPetrol.
    /// </summary>
    private int numNeedToPetrol;
    
    protected string lastResponse = string.Empty;

    void Awake()
    {
        // Loads the interstitial ahead of time so ShowPauseLayer can display it when the game is
        // paused or over.
        if (!AdmobUtils.isInterstitialLoaded())
        {
            AdmobUtils.loadInterstitial();
        }
    }

    // Use this for initialization
    void Start()
    {
        // Play starts on the first section with one2 as the upper segment, so the first segment
        // change moves one1 above it.
        maphead = one1;
        maptail = one2;

        // Captured before any press can nudge the buttons, so these are the true resting
        // positions.
        this.continuePos = continueBt.transform.localPosition;
        this.exitPos = exitBt.transform.localPosition;
        this.againPos = againBt.transform.localPosition;
        this.saveMePos = saveMeBt.transform.localPosition;
        this.addCoinPos = addCoinBt.transform.localPosition;

        // The order of the AudioSource components on this object matters: boom, low fuel, pass
        // round, game over, click; at least five are required.
        AudioSource[] sounds = this.GetComponents<AudioSource>();
        boomSound = sounds[0];
        petrolLowSound = sounds[1];
        passRoundSound = sounds[2];
        gameoverSound = sounds[3];
        clickSound = sounds[4];

        // Laps after the first use round1, which UpdateMiniCar swaps in once stage wraps from 3 to
        // 0.
        this.roundList = GameParams.round0;
        this.roundParams = roundList[0];
    }

    // Update is called once per frame
    void Update()
    {
        // Escape is handled before anything else and ends the frame, so a back press never also
        // counts as a button click.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackClick();
            return;
        }

        // Buttons are checked even when there is no player, so the layer stays usable.
        CheckBtClick();

        // Without a player, scrolling, spawning and the fuel warning all stop.
        if (player == null)
        {
            return;
        }

        MapUpdate();
        GenEnemy();
        AnnounceLowPetrol();
    }

    /// <summary>
    /// Implements press-then-release buttons: a press records the button and nudges it, and a
    /// release restores every button and fires the handler only for a button matching the press.
    /// Nothing happens while the pause layer is hidden.
    /// </summary>
    void CheckBtClick()
    {
        if (!pauseLayer.activeSelf)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // A zero-direction raycast works as a point test, and RaycastAll returns every
            // collider under the pointer, so overlapping sprites such as the background do not
            // block the buttons.
            Vector3 fingerPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D[] hits = Physics2D.RaycastAll(fingerPos, Vector2.zero);
            
            foreach (RaycastHit2D hit in hits)
            {
                if (hit.collider != null)
                {
                    GameObject obj = hit.collider.gameObject;
                    if (obj == continueBt
                        || obj == exitBt
                        || obj == againBt
                        || obj == saveMeBt
                        || obj == addCoinBt)
                    {
                        this.selectedObj = obj;
                        // Moves the button 0.03 right and 0.03 down as the pressed look; the
                        // mouse-up branch puts it back.
                        obj.transform.Translate(new Vector3(0.03f, -0.03f, 0f));
                        break;
                    }
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // All buttons are restored regardless of which was pressed, since selectedObj is not
            // used to choose one.
            this.continueBt.transform.localPosition = this.continuePos;
            this.exitBt.transform.localPosition = this.exitPos;
            this.againBt.transform.localPosition = this.againPos;
            this.saveMeBt.transform.localPosition = this.saveMePos;
            this.addCoinBt.transform.localPosition = this.addCoinPos;

            Vector3 fingerPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D[] hits = Physics2D.RaycastAll(fingerPos, Vector2.zero);

            foreach (RaycastHit2D hit in hits)
            {
                if (hit.collider != null)
                {
                    // Releasing over a different button than the one pressed, or outside any
                    // button, runs nothing, which cancels the press.
                    if (hit.collider.gameObject == this.continueBt &&
                        this.selectedObj == this.continueBt)
                    {
                        OnContinueClick();
                    }
                    else if (hit.collider.gameObject == this.exitBt &&
                        this.selectedObj == this.exitBt)
                    {
                        OnExitClick();
                    }
                    else if (hit.collider.gameObject == this.againBt &&
                        this.selectedObj == this.againBt)
                    {
                        OnAgainClick();
                    }
                    else if (hit.collider.gameObject == this.saveMeBt &&
                        this.selectedObj == this.saveMeBt)
                    {
                        OnSaveMeClick();
                    }
                    else if (hit.collider.gameObject == this.addCoinBt &&
                        this.selectedObj == this.addCoinBt)
                    {
                        OnAddCoinClick();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The first enemy is always enemys[0] at y 6.5. After that, every time the topmost enemy falls
    /// to y 3.2 or below, two more are stacked above it and the upper one becomes lastEnemy, so
    /// spawning pauses until that one falls too.
    /// </summary>
    void GenEnemy()
    {
        if (lastEnemy == null)
        {
            Vector3 pos;
            // The first section's pair and the transition segment into it use the wider range
            // -0.95 to 1.5; every other segment uses -0.57 to 1.45.
            if (maptail == one1 || maptail == one2 || maptail == four2one)
            {
                pos = new Vector3(UnityEngine.Random.Range(-0.95f, 1.5f), 6.5f, -2);
                lastEnemy = (GameObject)Instantiate(enemys[0], pos, enemys[0].transform.rotation);
            }
            else
            {
                pos = new Vector3(UnityEngine.Random.Range(-0.57f, 1.45f), 6.5f, -2);
                lastEnemy = (GameObject)Instantiate(enemys[0], pos, enemys[0].transform.rotation);
            }

            lastEnemy.GetComponent<EnemyController1>().Referrer(this, player);
        }
        else
        {
            // Worked example at round 0: last enemy at 3.2, h = 3.1 places the next at 6.3, w =
            // 1.8 places the one after at 8.1, and nothing more spawns until that one drops to
            // 3.2.
            if (lastEnemy.transform.localPosition.y <= (2.5f + 0.7f))
            {
                Vector2 xRange;
                float h;
                float w;
                if (maptail == one1 || maptail == one2 || maptail == four2one)
                {
                    xRange = new Vector2(-0.95f, 1.5f);
                    // Both gaps shrink by 0.1 per round; at round 2, h falls within 2.8 to 3.0 and
                    // w within 1.3 to 1.8.
                    h = UnityEngine.Random.Range(3.0f, 3.2f) - round * 0.1f;
                    w = UnityEngine.Random.Range(1.5f, 2.0f) - round * 0.1f;
                }
                else
                {
                    xRange = new Vector2(-0.57f, 1.45f);
                    h = UnityEngine.Random.Range(3.0f, 3.2f) - round * 0.1f;
                    w = UnityEngine.Random.Range(1.5f, 2.0f) - round * 0.1f;
                }

                Vector3 pos = new Vector3(UnityEngine.Random.Range(xRange.x, xRange.y), lastEnemy.transform.localPosition.y + h, -2);
                GameObject obj = enemys[RandomEnemy()];
                lastEnemy = (GameObject) Instantiate(obj, pos, obj.transform.rotation);
                // Every spawned enemy receives this controller and the player through Referrer.
                lastEnemy.GetComponent<EnemyController1>().Referrer(this, player);

                // The second enemy is placed relative to the one just spawned, so the pair is
                // stacked, and lastEnemy ends up on the upper one.
                pos = new Vector3(UnityEngine.Random.Range(xRange.x, xRange.y), lastEnemy.transform.localPosition.y + w, -2);
                GameObject xobj = enemys[RandomEnemy()];
                lastEnemy = (GameObject)Instantiate(xobj, pos, xobj.transform.rotation);
                lastEnemy.GetComponent<EnemyController1>().Referrer(this, player);
            }
        }
    }
  
   

    /// <summary>
    /// Advances the stage when the distance S passes S_TO_PASS. After stage 3 it wraps to 0,
    /// switches to the round1 list, raises max speed and counts a round. S and the timer are reset,
    /// so the mini car's y = MINI_CAR_START_Y + MINI_DELTA * S returns to the start at each stage.
    /// </summary>
    void UpdateMiniCar()
    {
        if (GameParams.S > GameParams.S_TO_PASS)
        {
            // Only the flag and counters change here; roundParams and the road switch later in
            // MapUpdate, when the transition segment appears.
            changedStage = true;
            stage++;

            if (stage == 4)
            {
                stage = 0;
                roundList = GameParams.round1;
                CarParams.MAX_SPEED += 1;
                round++;
            }

            GameParams.S = 0;
            GameParams.seconds = 100;
        }

        float mY = (GameParams.MINI_CAR_START_Y + GameParams.MINI_DELTA * GameParams.S);
        miniCar.transform.localPosition = new Vector3(miniCar.transform.localPosition.x, mY, miniCar.transform.localPosition.z);
    }

    void MapUpdate()
    {
        // Frame distance is speed times frame time, for example 18 * 0.02 = 0.36 units, and the
        // same amount is added to S and subtracted from both segments' y.
        float delta = CarParams.speed * Time.deltaTime;
        GameParams.S += delta;
        UpdateMiniCar();

        Vector3 pos = new Vector3(0, -delta, 0);

        maphead.transform.Translate(pos);
        maptail.transform.Translate(pos);

        // Segments change only when the upper segment reaches MAP_MIN_Y. The branches are checked
        // in order: a pending stage change first, then the two follow-ups to a transition segment,
        // then a plain swap.
        if (maptail.transform.localPosition.y <= GameParams.MAP_MIN_Y)
        {
            // stage has already been incremented, so stage 1 here means leaving the first section;
            // each stage change also plays the pass sound, adds 3 coins and shows the pass text.
            if (stage == 1 && changedStage)
            {
                MoveToRound2();
                roundParams = roundList[stage];
                GameParams.PlaySound(passRoundSound, 0f);

                //add more coin
                GameParams.coin += 3;
                Instantiate(passRoundText, new Vector3(0f, PASS_ROUND_Y, -4), passRoundText.transform.rotation);

            }else if (stage == 2 && changedStage)
            {
                MoveToRound3();
                roundParams = roundList[stage];
                GameParams.PlaySound(passRoundSound, 0f);

                //add more coin
                GameParams.coin += 3;
                Instantiate(passRoundText, new Vector3(0f, PASS_ROUND_Y, -4), passRoundText.transform.rotation);

            }else if (stage == 3 && changedStage)
            {
                MoveToRound4();
                roundParams = roundList[stage];
                GameParams.PlaySound(passRoundSound, 0f);

                //add more coin
                GameParams.coin += 3;
                Instantiate(passRoundText, new Vector3(0f, PASS_ROUND_Y, -4), passRoundText.transform.rotation);

            }else if (stage == 0 && changedStage)
            {
                MoveToRound1();
                roundParams = roundList[stage];
                GameParams.PlaySound(passRoundSound, 0f);

                //add more coin
                GameParams.coin += 3;
                Instantiate(passRoundText, new Vector3(0f, PASS_ROUND_Y, -4), passRoundText.transform.rotation);

            }else if (maptail == one2two)
            {
                two1.SetActive(true);
                two1.transform.localPosition = new Vector3(two1.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, two1.transform.localPosition.z);
                maphead.SetActive(false);
                maphead = maptail;
                maptail = two1;

            }
            else if (maphead == one2two)
            {
                two2.SetActive(true);
                two2.transform.localPosition = new Vector3(two2.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, two2.transform.localPosition.z);
                maphead.SetActive(false);
                maphead = maptail;
                maptail = two2;
            }
            else if (maptail == two2three)
            {
                three1.SetActive(true);
                three1.transform.localPosition = new Vector3(three1.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, three1.transform.localPosition.z);
                maphead.SetActive(false);
                maphead = maptail;
                maptail = three1;
            }
            else if (maphead == two2three)
            {
                three2.SetActive(true);
                three2.transform.localPosition = new Vector3(three2.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, three2.transform.localPosition.z);
                maphead.SetActive(false);
                maphead = maptail;
                maptail = three2;
            }
            else if (maptail == three2four)
            {
                four1.SetActive(true);
                four1.transform.localPosition = new Vector3(four1.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, four1.transform.localPosition.z);
                maphead.SetActive(false);
                maphead = maptail;
                maptail = four1;
            }
            else if (maphead == three2four)
            {
                four2.SetActive(true);
                four2.transform.localPosition = new Vector3(four2.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, four2.transform.localPosition.z);
                maphead.SetActive(false);
                maphead = maptail;
                maptail = four2;
            }
            else if (maptail == four2one)
            {
                one1.SetActive(true);
                one1.transform.localPosition = new Vector3(one1.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, one1.transform.localPosition.z);
                maphead.SetActive(false);
                maphead = maptail;
                maptail = one1;
            }
            else if (maphead == four2one)
            {
                one2.SetActive(true);
                one2.transform.localPosition = new Vector3(one2.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, one2.transform.localPosition.z);
                maphead.SetActive(false);
                maphead = maptail;
                maptail = one2;
            }
            else
            {
                // Plain loop: the lower segment is moved back above the upper one and the roles
                // swap, with no activation changes.
                maphead.transform.localPosition = new Vector3(maphead.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, maphead.transform.localPosition.z);
                SwapHeadTail();
            }
        }
    }

    /// <summary>
    /// Each MoveToRound method clears the pending flag, activates its transition segment above the
    /// upper one and hides the lower one, which stays inactive until the loop comes back to that
    /// section.
    /// </summary>
    void MoveToRound2()
    {
        changedStage = false;       
        one2two.SetActive(true);
        one2two.transform.localPosition = new Vector3(one2two.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, one2two.transform.localPosition.z);
        maphead.SetActive(false);
        maphead = maptail;
        maptail = one2two;
    }

    void MoveToRound3()
    {
        changedStage = false;        
        two2three.SetActive(true);
        two2three.transform.localPosition = new Vector3(two2three.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, two2three.transform.localPosition.z);
        maphead.SetActive(false);
        maphead = maptail;
        maptail = two2three;
    }

    void MoveToRound4()
    {
        changedStage = false;
        three2four.SetActive(true);
        three2four.transform.localPosition = new Vector3(three2four.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, three2four.transform.localPosition.z);
        maphead.SetActive(false);
        maphead = maptail;
        maptail = three2four;
    }

    void MoveToRound1()
    {
        changedStage = false;
        four2one.SetActive(true);
        four2one.transform.localPosition = new Vector3(four2one.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, four2one.transform.localPosition.z);
        maphead.SetActive(false);
        maphead = maptail;
        maptail = four2one;
    }

    void SwapHeadTail()
    {
        GameObject tempObj = maphead;
        maphead = maptail;
        maptail = tempObj;
    }

    /// <summary>
    /// Returns an index into enemys. A forced index 8 comes first, then the normal quota (0 or 3)
    /// with an 80% chance while it has room, then the medium/hard quota (1, 2, 4 or 5) the same
    /// way, and otherwise one roll is compared against cumulative percentage bands. Anything past
    /// all bands gives 9.
    /// </summary>
    int RandomEnemy()
    {
        //random petrol must have
        if (numNeedToPetrol >= roundParams.numNeedToPetrol)
        {
            numNeedToPetrol = 0;
            return 8;
        }
        numNeedToPetrol++;


        float ra1 = UnityEngine.Random.value;
        float ra2 = UnityEngine.Random.value;

        // ra1 and ra2 are independent rolls, so even with room in both quotas roughly 4% of picks
        // (0.2 * 0.2) skip both and fall through to the weighted bands.
        if (normalNum < roundParams.normalNum && ra1 <= 0.8f)
        {
            normalNum++;

            int enemy = UnityEngine.Random.Range(0, 2);
            if (enemy == 0)
            {
                return 0;
            }

            return 3;
        }

        if (mediumAndHardNum < roundParams.mediumHardNum && ra2 <= 0.8f)
        {
            mediumAndHardNum++;

            // The normal quota refills only after it is full and some other kind is picked; a
            // partly used quota keeps its count.
            if (normalNum >= roundParams.normalNum)
            {
                normalNum = 0;
            }

            int enemy = UnityEngine.Random.Range(0, 4);
            if (enemy == 0)
            {
                return 1;
            }

            if (enemy == 1)
            {
                return 2;
            }

            if (enemy == 2)
            {
                return 4;
            }

            return 5;
        }

        // A single roll tested against running sums; with normalPercent 0.5 and mediumPercent 0.2,
        // ra = 0.6 misses the first band (≤0.5) and lands in the medium one (≤0.7).
        float ra = UnityEngine.Random.value;
        float percent = roundParams.normalPercent;
        if(ra<= percent) 
        {
            // The normal band adds to normalNum even past its quota; that counter is reset the
            // next time a non-normal kind is picked.
            normalNum++;

            if (mediumAndHardNum >= roundParams.mediumHardNum)
            {
                mediumAndHardNum = 0;
            }

            int enemy = UnityEngine.Random.Range(0, 2);
            if (enemy == 0)
            {
                return 0;
            }

            return 3;
        }

        percent += roundParams.mediumPercent;
        if (ra <= percent)
        {
            if (normalNum >= roundParams.normalNum)
            {
                normalNum = 0;
            }

            mediumAndHardNum++;

            int enemy = UnityEngine.Random.Range(0, 2);
            if (enemy == 0)
            {
                return 1;
            }

            return 4;
        }

        percent += roundParams.hardPercent;
        if (ra <= percent)
        {
            if (normalNum >= roundParams.normalNum)
            {
                normalNum = 0;
            }

            mediumAndHardNum++;

            int enemy = UnityEngine.Random.Range(0, 2);
            if (enemy == 0)
            {
                return 2;
            }

            return 5;
        }

        percent += roundParams.struckPercent;
        if (ra <= percent)
        {
            if (normalNum >= roundParams.normalNum)
            {
                normalNum = 0;
            }

            if (mediumAndHardNum >= roundParams.mediumHardNum)
            {
                mediumAndHardNum = 0;
            }
            
            int enemy = UnityEngine.Random.Range(0, 2);
            if (enemy == 0)
            {
                return 6;
            }
            return 7;
        }

        percent += roundParams.petrolPercent;
        if (ra <= percent)
        {
            if (normalNum >= roundParams.normalNum)
            {
                normalNum = 0;
            }

            if (mediumAndHardNum >= roundParams.mediumHardNum)
            {
                mediumAndHardNum = 0;
            }

            return 8;
        }

        if (normalNum >= roundParams.normalNum)
        {
            normalNum = 0;
        }
        if (mediumAndHardNum >= roundParams.mediumHardNum)
        {
            mediumAndHardNum = 0;
        }

        // Reached only when the roll exceeds the sum of all five percentages.
        return 9;
    }


    /// <summary>
    /// Returns a random sideways offset that points away from a nearby edge of the road: from the
    /// left edge the x is positive, from the right edge negative, and in between its sign is
    /// random. The y and z values are fixed and differ between the first section's pair and all
    /// other segments.
    /// </summary>
    public Vector3 TargetDistanceMove(float x)
    {
        if (maptail == one1 || maptail == one2)
        {
            if (x <= -0.48f)
            {
                return new Vector3(UnityEngine.Random.Range(0.75f, 1.9f), -1.11f, 1.65f);
            }
            else if (x >= 1.02f)
            {
                return new Vector3(UnityEngine.Random.Range(-1.9f, -0.75f), -1.11f, 1.65f);
            }
            int i = UnityEngine.Random.Range(0, 2);
            // The middle case on the first section uses y -1.15, while the edge cases use -1.11.
            return new Vector3((i == 0 ? 1f : -1f) * UnityEngine.Random.Range(0.75f, 1.9f), -1.15f, 1.65f);
        }

        if (x <= -0.16f)
        {
            return new Vector3(UnityEngine.Random.Range(0.8f, 1.42f), -0.65f, 1.52f);
        }
        else if (x >= 1.08f)
        {
            return new Vector3(UnityEngine.Random.Range(-1.42f, -0.8f), -0.65f, 1.52f);
        }
        int k = UnityEngine.Random.Range(0, 2);
        return new Vector3((k == 0 ? 1f : -1f) * UnityEngine.Random.Range(0.8f, 1.42f), -0.65f, 1.52f);
    }

    /// <summary>
    /// Ignores x and always returns a positive offset, using the same ranges and constants as the
    /// edge cases of TargetDistanceMove.
    /// </summary>
    public Vector3 DistanceAndRange(float x)
    {
        if (maptail == one1 || maptail == one2)
        {
            return new Vector3(UnityEngine.Random.Range(0.75f, 1.9f), -1.11f, 1.65f);
        }

        return new Vector3(UnityEngine.Random.Range(0.8f, 1.42f), -0.65f, 1.52f);
    }

    void AnnounceLowPetrol()
    {
        // With sound turned off nothing runs, so the timer color is never changed either.
        if (!GameParams.sound)
        {
            return;
        }

        // The warning sound stops whenever time is frozen, so it does not play over the pause or
        // game-over screen, and the timer goes back to white; both start again if fuel is still low.
        if (Time.timeScale == 0)
        {
            if (petrolLowSound.isPlaying)
            {
                petrolLowSound.Stop();
                timeText.GetComponent<TextMesh>().color = Color.white;
            }
        }
        else if (GameParams.seconds > 0 && GameParams.seconds < 10)
        {
            if (!petrolLowSound.isPlaying)
            {
                timeText.GetComponent<TextMesh>().color = new Color(0, 1, 0.8352941f);
                petrolLowSound.Play();
            }
        }
        else if (petrolLowSound.isPlaying)
        {
            petrolLowSound.Stop();
            timeText.GetComponent<TextMesh>().color = Color.white;
        }
    }

    /// <summary>
    /// Lets other objects play the boom sound through this controller.
    /// </summary>
    public void BoomPlayer()
    {
        GameParams.PlaySound(boomSound, 0f);
    }

    /// <summary>
    /// Sets the game-over flag before building the layer, then freezes time; Update still runs at
    /// timeScale 0, so the layer's buttons stay clickable.
    /// </summary>
    public void GameOver()
    {
        GameParams.isGameOver = true;
        ShowPauseLayer(false);
        Time.timeScale = 0;

        // SendMessage calls these methods by name on the player's components; with default options
        // Unity logs an error if no component has them.
        player.SendMessage("StopEngineSound");
        player.SendMessage("StopStartSound");
        GameParams.PlaySound(gameoverSound, 0f);
    }


    /// <summary>
    /// During game over Escape exits; while playing it pauses; when already paused it does nothing.
    /// </summary>
    void OnBackClick()
    {
        if (GameParams.isGameOver)
        {
            OnExitClick();
        }
        else if (!this.pauseLayer.activeSelf)
        {
            Time.timeScale = 0;
            player.SendMessage("StopStartSound");
            player.SendMessage("StopEngineSound");
            ShowPauseLayer(true);
        }
    }

    /// <summary>
    /// Time scale goes back to 1 and the engine sounds restart.
    /// </summary>
    void OnContinueClick()
    {
        GameParams.PlaySound(clickSound, 0f);
        this.pauseLayer.SetActive(false);
        player.SendMessage("PlayEngineSound");
        player.SendMessage("PlayStartSound");
        Time.timeScale = 1;
    }

    /// <summary>
    /// Static values persist across scene loads, so they are reset here; MAX_SPEED back to 18
    /// undoes the per-round increases, while instance fields such as round and stage start fresh
    /// with the new scene.
    /// </summary>
    void OnExitClick()
    {
        GameParams.PlaySound(clickSound, 0f);
        Time.timeScale = 1;
        GameParams.seconds = 100;
        GameParams.score = 0;
        GameParams.S = 0;
        CarParams.MAX_SPEED = 18;
        GameParams.isGameOver = false;
        GameParams.finishStartSound = false;

        Application.LoadLevel(GameParams.HOME_SCENE);
    }
    
    /// <summary>
    /// Same reset as exit, but reloads the current scene instead of going home.
    /// </summary>
    void OnAgainClick()
    {
        GameParams.PlaySound(clickSound, 0f);
        Time.timeScale = 1;
        GameParams.seconds = 100;
        GameParams.score = 0;
        GameParams.S = 0;
        CarParams.MAX_SPEED = 18;
        GameParams.isGameOver = false;
        GameParams.finishStartSound = false;

        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Revival cost grows with use: 5 coins the first time, 10 the second, 15 the third. With too
    /// few coins only a toast is shown and the game stays frozen.
    /// </summary>
    void OnSaveMeClick()
    {
        GameParams.PlaySound(clickSound, 0f);
        if(GameParams.coin < (saveMeCount+1) * 5)
        {
            //failed msg
            ToastFailed("Not enough coins! Please \"Add coin\"");
            return;
        }

        Time.timeScale = 1;
        GameParams.coin -= (saveMeCount+1) * 5;
        saveMeCount++;

        //set back 35s and make game continue
        GameParams.seconds = 35;
        GameParams.isGameOver = false;
        this.pauseLayer.SetActive(false);
        player.SendMessage("PlayEngineSound");
        player.SendMessage("PlayStartSound");
        player.SendMessage("StartCountDown");
    }

    /// <summary>
    /// Logged in goes straight to inviting. Not initialized starts init, whose callback logs in and
    /// then invites. Initialized but logged out goes straight to login, whose callback invites.
    /// </summary>
    void OnAddCoinClick()
    {
        GameParams.PlaySound(clickSound, 0f);

        //login and invite facebook friends
        if (FB.IsLoggedIn)
        {
            InviteFacebook();
        }
        else if (!FB.IsInitialized)
        {
            CallFBInit();
        }
        else if (!FB.IsLoggedIn)
        {
            CallFBLogin();
        }
    }

    /// <summary>
    /// isPause true builds the pause layout; false builds the game-over layout with score, best
    /// score and revival cost. The ad call also differs: pause uses the play-count variant and game
    /// over shows the interstitial directly.
    /// </summary>
    void ShowPauseLayer(bool isPause)
    {
        if (isPause)
        {
            AdmobUtils.showInterstitialByPlayCount();
            this.continueBt.SetActive(true);
            this.againBt.SetActive(false);
            this.pauseText.SetActive(true);
            this.gameoverText.SetActive(false);
            this.saveMeBt.SetActive(false);
            this.scoreObj.SetActive(false);
            this.pauseBg.transform.localScale = new Vector3(pauseBg.transform.localScale.x, 7.0f, pauseBg.transform.localScale.z);
            this.exitBt.transform.localPosition = new Vector3(exitBt.transform.localPosition.x, -0.56f, exitBt.transform.localPosition.z);
        }
        else
        {
            AdmobUtils.showInterstitial();
            this.continueBt.SetActive(false);
            this.againBt.SetActive(true);
            this.pauseText.SetActive(false);
            this.gameoverText.SetActive(true);
            this.saveMeBt.SetActive(true);
            this.scoreObj.SetActive(true);
            this.pauseBg.transform.localScale = new Vector3(pauseBg.transform.localScale.x, 10.77f, pauseBg.transform.localScale.z);
            this.exitBt.transform.localPosition = new Vector3(exitBt.transform.localPosition.x, -1.5f, exitBt.transform.localPosition.z);
            
            //update high score            
            if (GameParams.score > GameParams.bestScore)
            {
                GameParams.bestScore = GameParams.score;
                GameParams.SaveBestScore();
            }
            

            // D6 pads to six digits, so 1234 shows as 001234.
            this.scoreText.GetComponent<TextMesh>().text = GameParams.score.ToString("D6");
            this.bestText.GetComponent<TextMesh>().text = GameParams.bestScore.ToString("D6");
            // Same formula as the cost check in OnSaveMeClick: with two revivals used it shows 15.
            saveMeCoinText.GetComponent<TextMesh>().text = "" + (saveMeCount * 5 + 5);
        }

        // The exit button was just moved, so its new spot becomes the position restored on mouse
        // release.
        this.exitPos = exitBt.transform.localPosition;    
        totalCoinText.GetComponent<TextMesh>().text = "" + GameParams.coin;
        // Hides any toast left over from earlier clicks before the layer is shown.
        noticeObj.SetActive(false);
        this.pauseLayer.SetActive(true);
    }

    void ToastFailed(string message)
    {
        noticeText.GetComponent<TextMesh>().text = message;

        //red 255, 133, 133
        noticeText.GetComponent<TextMesh>().color = new Color(1f, 0.52156866f, 0.52156866f);
        noticeBorder.GetComponent<SpriteRenderer>().color = new Color(1f, 0.52156866f, 0.52156866f);

        noticeObj.SetActive(true);
    }

    void ToastSuccess(string message)
    {
        noticeText.GetComponent<TextMesh>().text = message;

        noticeText.GetComponent<TextMesh>().color = new Color(0.2f, 1f, 0.92156863f);
        noticeBorder.GetComponent<SpriteRenderer>().color = new Color(0.2f, 1f, 0.92156863f);

        noticeObj.SetActive(true);
    }

    /// <summary>
    /// OnHideUnity is passed as the callback for when the game is hidden behind Facebook dialogs or
    /// shown again.
    /// </summary>
    void CallFBInit()
    {
        FB.Init(OnInitComplete, OnHideUnity);
    }


    void OnInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);

        //AFTER INIT, login to get sign info
        CallFBLogin();
    }

    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);

        // Turns off the button colliders while the game is hidden, so CheckBtClick's raycasts
        // cannot hit them under a dialog.
        if (!isGameShown)
        {
            addCoinBt.collider2D.enabled = false;
            saveMeBt.collider2D.enabled = false;
            againBt.collider2D.enabled = false;
            exitBt.collider2D.enabled = false;
            continueBt.collider2D.enabled = false;
        }
        else
        {
            addCoinBt.collider2D.enabled = true;
            saveMeBt.collider2D.enabled = true;
            againBt.collider2D.enabled = true;
            exitBt.collider2D.enabled = true;
            continueBt.collider2D.enabled = true;
        }
    }

    void CallFBLogin()
    {
        // Read permissions, including the friend list.
        FB.Login("public_profile,email,user_friends", LoginCallback);
    }

    void CallFBLoginForPublish()
    {
        FB.Login("publish_actions", LoginCallback);
    }

    void LoginCallback(FBResult result)
    {
        Debug.Log(result.Text);

        // An SDK error or a still-logged-out state gives a failure toast; if the reply text is
        // empty, nothing happens at all.
        if (result.Error != null)
        {
            ToastFailed("Facebook login failed!");
        }
        else if (!FB.IsLoggedIn)
        {
            ToastFailed("Facebook login failed!");
        }
        else
        {
            lastResponse = result.Text;

            JSONNode responseObject = ProcessDataFromServer(result.Text);
            if (responseObject != null)
            {
                // Login counts as successful only when the reply's is_logged_in field is true.
                bool isLoggedIn = responseObject["is_logged_in"].AsBool;
                if (isLoggedIn)
                {
                    //invite
                    InviteFacebook();
                }
                else
                {
                    ToastFailed("Facebook login failed!");
                }
            }
        }
    }

    void CallFBLogout()
    {
        FB.Logout();
    }
    
    private void InviteFacebook()
    {
        // Asks the SDK for an app request to app non-users, excluding the ids already in
        // GameParams.fbList, with at most 15 recipients.
        FB.AppRequest(
            "Play game NES Road Fighter",
            null,
            new List<object>() { "app_non_users" },
            GameParams.fbList.ToArray(),
            15,
            string.Empty,
            null,
            InviteCallback
        );

    }


    /// <summary>
    /// Rewards coins only for invited ids that are new. Failure toasts are shown for an SDK error,
    /// an error field in the reply, an empty recipient list, or only repeat ids.
    /// </summary>
    void InviteCallback(FBResult result)
    {
        if (result.Error != null)
        {
            ToastFailed("Facebook invite failed!");
        }
        else
        {
            JSONNode responseObject = ProcessDataFromServer(result.Text);
            if (responseObject != null)
            {
                JSONNode errorResponse = responseObject["error"];

                // SimpleJSON's indexer returns a placeholder for a missing key that compares equal
                // to null, so this branch runs only when the reply contains an error field.
                if (errorResponse != null)
                {
                    ToastFailed("Facebook invite failed!");
                }
                else
                {
                    JSONArray datas = responseObject["to"].AsArray;
                    if (datas.Count > 0)
                    {
                        int numNewInvites = 0;
                        List<string> newUserList = new List<string>();
                        for (int k = 0; k < GameParams.fbList.Count; k++)
                        {
                            newUserList.Add(GameParams.fbList[k]);
                        }

                        // Adding each new id to the list also drops duplicates inside the reply:
                        // with fbList [A, B] and to [B, C, C], only C is counted, giving one new
                        // invite.
                        for (int k = 0; k < datas.Count; k++)
                        {
                            string invitedId = datas[k].Value.Trim();
                            if (!newUserList.Contains(invitedId))
                            {
                                numNewInvites++;
                                newUserList.Add(invitedId);
                            }
                        }

                        if (numNewInvites > 0)
                        {
                            // The reward is per new invite: 3 new ids give 3 * COINS_PER_FRIEND
                            // coins.
                            int coinResult = numNewInvites * GameParams.COINS_PER_FRIEND;
                            ToastSuccess("" + numNewInvites + " new users invited. " + coinResult + " coins added!");

                            GameParams.coin += coinResult;
                            totalCoinText.GetComponent<TextMesh>().text = "" + GameParams.coin;

                            // The saved list is capped at EXCLUDE_SIZE_LIST and keeps the newest
                            // ids in order: with a cap of 3, [A, B, C, D, E] becomes [C, D, E].
                            if (newUserList.Count <= GameParams.EXCLUDE_SIZE_LIST)
                            {
                                GameParams.fbList.Clear();
                                GameParams.fbList.AddRange(newUserList);
                            }
                            else//save only the last values
                            {
                                
                                string[] fbArray = new string[GameParams.EXCLUDE_SIZE_LIST];
                                for (int k = 1; k <= GameParams.EXCLUDE_SIZE_LIST; k++)
                                {
                                    fbArray[GameParams.EXCLUDE_SIZE_LIST - k] = newUserList[newUserList.Count - k];
                                }

                                GameParams.fbList.Clear();
                                GameParams.fbList.AddRange(fbArray);
                            }

                            // Records an expiry time for the cached invite list, CACHED_TIME from
                            // now in local time.
                            GameParams.expire_at = DateTime.Now.Add(GameParams.CACHED_TIME);

                            // The list, its expiry and the new coin total are saved together and
                            // only when coins were awarded.
                            GameParams.SaveFbList();
                            GameParams.SaveExpire();
                            GameParams.SaveCoin();
                        }
                        else
                        {
                            ToastFailed("Invited already! Try with others");
                        }
                    }
                    else
                    {
                        ToastFailed("Facebook invite cancelled!");
                    }
                }
            }
        }
    }


    
    //Server stuffs
    public JSONNode ProcessDataFromServer(string data)
    {
        // Returns null for a null or empty reply and otherwise the parsed node, so both callbacks
        // can test a single null to skip an unusable reply.
        if(!string.IsNullOrEmpty(data))
        {
            Debug.Log(data);
            
            JSONNode node = JSONNode.Parse(data);
            Debug.Log(node);
            if (node != null)
            {
                return node;
            }

        }
        return null;
    }

}
