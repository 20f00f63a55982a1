/*
 * Runs the home screen: it loads saved settings, handles sprite buttons for start, rate, control
 * type, sound, sharing and earning coins, and shows an exit dialog. Update turns raw mouse input
 * into clicks with a press-then-release rule. It dispatches to handlers that change GameParams and
 * save at once. The share and coin buttons drive Facebook SDK chains (init, then login, then a
 * feed post or app request), and their callbacks report through sliding toast messages. Invites
 * add coins for each newly invited friend and remember the invited ids, so later requests leave
 * those friends out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class HomeController : MonoBehaviour
{

    public GameObject startBt;
    public GameObject rateBt;
	public GameObject tiltBt;
	public GameObject touchBt;
	public GameObject fbBt;
	public GameObject soundBt;
	public GameObject addCoinBt;
	public GameObject noticeObj;
	public GameObject noticeText;
	public GameObject noticeBorder;
    public GameObject hand;
	public GameObject startText;
	public GameObject rateText;
	public GameObject totalCoinText;
	public GameObject exitDialog;
	public GameObject yesBt;
	public GameObject noBt;

	public Sprite soundOn;
	public Sprite soundOff;

    /// <summary>
    /// The button that took the current press. A click fires only when the release lands on this
    /// same object, and the field is cleared on every release.
    /// </summary>
    private GameObject selectedObj;

    /// <summary>
    /// Rest positions captured in Start. Each release moves every button back to them, undoing the
    /// press offset.
    /// </summary>
    private Vector3 startPos;
    private Vector3 ratePos;
	private Vector3 tiltPos;
	private Vector3 touchPos;
	private Vector3 fbPos;
	private Vector3 soundPos;
	private Vector3 addCoinPos;
	private Vector3 yesPos;
	private Vector3 noPos;

	private AudioSource btClick;

	/// <summary>
	/// When set, CallFBShareFeed passes FeedProperties to the feed dialog; otherwise it passes
	/// null.
	/// </summary>
	public bool IncludeFeedProperties;

	/// <summary>
	/// Raw text, or error text, of the latest Facebook login result, set by both login callbacks.
	/// </summary>
	protected string lastResponse = string.Empty;

	private System.Collections.Generic.Dictionary<string, string[]> FeedProperties = new System.Collections.Generic.Dictionary<string, string[]>();

	/// <summary>
	/// Runs before Start, so the saved sound, control type and coin values are loaded before Start
	/// draws the buttons from them.
	/// </summary>
	void Awake(){
		GameParams.GetSaveData();
		AdmobUtils.showAdmobBanner();
	}
	void Start ()
    {
        // Keeps the device screen from dimming or sleeping while the app runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        startPos = startBt.transform.localPosition;
        ratePos = rateBt.transform.localPosition;
		tiltPos = tiltBt.transform.localPosition;
		touchPos = touchBt.transform.localPosition;
		fbPos = fbBt.transform.localPosition;
		soundPos = soundBt.transform.localPosition;
		addCoinPos = addCoinBt.transform.localPosition;
		yesPos = yesBt.transform.localPosition;
		noPos = noBt.transform.localPosition;

		btClick = GetComponent<AudioSource> ();

		UpdateControlTypeBt();
		UpdateSoundBt ();
		UpdateTotalCoin ();
    }
    void Update()
    {
		// Escape, which is also the Android back key, shows or hides the exit dialog.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// if exit clicked
			exitDialog.SetActive(!(exitDialog.activeSelf));
		}else if (Input.GetMouseButtonDown(0)){
            // A zero-length RaycastAll at the world point returns every 2D collider under the tap,
            // and the first matching button wins.
            Vector3 tap = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D[] hits = Physics2D.RaycastAll(tap, Vector2.zero);
            foreach (RaycastHit2D hit in hits)
            {
                if (hit.collider != null)
                {
                    GameObject go=hit.collider.gameObject;
					// While the dialog is shown, only its yes and no buttons can be pressed, so
					// the menu underneath stops reacting.
					if (exitDialog.activeSelf){ //exit dialog
						if (go==yesBt || go==noBt){
							selectedObj=go;
							// Shifts the pressed button 0.02 right and down as press feedback,
							// undone on release.
							go.transform.Translate(0.02f,-0.02f,0);
							return;
						}
					}else{
						if (go == startBt || go == rateBt || go == tiltBt || go == touchBt || go == fbBt || go == soundBt || go==addCoinBt)
						{
							selectedObj = go;
							go.transform.Translate(0.02f, -0.02f, 0);
							return;
						}
					}
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // Every button is restored before the release is tested, so no button stays offset
            // even when the release misses.
            startBt.transform.localPosition = startPos;
            rateBt.transform.localPosition = ratePos;
			tiltBt.transform.localPosition = tiltPos;
			touchBt.transform.localPosition = touchPos;
			fbBt.transform.localPosition = fbPos; 
			soundBt.transform.localPosition = soundPos;
			addCoinBt.transform.localPosition = addCoinPos;
			yesBt.transform.localPosition = yesPos;
			noBt.transform.localPosition = noPos;


            Vector3 tap = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D[] hits = Physics2D.RaycastAll(tap, Vector2.zero);
            foreach (RaycastHit2D hit in hits)
            {
                if (hit.collider != null)
                {
                    // A click needs the release hit and the earlier press on the same button, so
                    // dragging off a button cancels it.
                    if (hit.collider.gameObject == startBt && selectedObj == startBt)
                    {
                        OnStartClick();
						selectedObj=null;
                    }
                    else if (hit.collider.gameObject == rateBt && selectedObj == rateBt)
                    {
                        OnRateClick();
						selectedObj=null;
                    }
					else if (hit.collider.gameObject == tiltBt && selectedObj == tiltBt)
					{
						OnTiltClick();
						selectedObj=null;
					}
					else if (hit.collider.gameObject == touchBt && selectedObj == touchBt)
					{
						OnTouchClick();
						selectedObj=null;
					}
					else if (hit.collider.gameObject == fbBt && selectedObj == fbBt)
					{
						OnFBClick();
						selectedObj=null;
					}
					else if (hit.collider.gameObject == soundBt && selectedObj == soundBt)
					{
						OnSoundClick();
						selectedObj=null;
					}
					else if (hit.collider.gameObject == addCoinBt && selectedObj == addCoinBt)
					{
						OnAddCoinClick();
						selectedObj=null;
					}
					else if (hit.collider.gameObject == yesBt && selectedObj == yesBt)
					{
						OnYesClick();
						selectedObj=null;
					}
					else if (hit.collider.gameObject == noBt && selectedObj == noBt)
					{
						OnNoClick();
						selectedObj=null;
					}
                }
            }
			// Cleared even when nothing matched, so an old press cannot trigger on a later
			// release.
			selectedObj=null;
        }
    }

	/// <summary>
	/// The scene load happens at the end of the flicker coroutine, so the feedback plays before the
	/// scene changes.
	/// </summary>
	private void OnStartClick()
    {
        GameParams.PlaySound(btClick);
        StartCoroutine(FlickBtSched(true));
        
    }

    private void OnRateClick()
    {
        GameParams.PlaySound(btClick);
        StartCoroutine(FlickBtSched(false));

    }

	private void OnTiltClick()
	{
		GameParams.PlaySound(btClick);
		// The change takes effect in GameParams at once, is saved, and both buttons are recoloured
		// to show the choice.
		GameParams.controlType = GameParams.TILT;
		GameParams.SaveControlType ();
		UpdateControlTypeBt ();
	}
	private void OnTouchClick()
	{
		GameParams.PlaySound(btClick);
		GameParams.controlType = GameParams.TOUCH;
		GameParams.SaveControlType ();
		UpdateControlTypeBt ();
	}

	private void OnFBClick(){
		GameParams.PlaySound (btClick);


		// Picks where the share chain starts. If already logged in, it posts the feed at once. If
		// the SDK is not initialised, it goes init, login, then feed. If initialised but logged
		// out, it skips init.
		if (FB.IsLoggedIn) {
			CallFBShareFeed();
		} else if (!FB.IsInitialized) {
			CallFBShareInit();
		} else if (!FB.IsLoggedIn) {
			CallFBShareLogin();
		}
	}
	private void OnSoundClick(){
		GameParams.PlaySound (btClick);
		GameParams.sound=!(GameParams.sound);
		GameParams.SaveSound ();
		UpdateSoundBt ();
	}
	private void OnAddCoinClick(){
		GameParams.PlaySound (btClick);


		// Same chain as sharing but ending in the invite request: init, login, then
		// InviteFacebook.
		if (FB.IsLoggedIn) {
			InviteFacebook ();
		} else if (!FB.IsInitialized) {
			CallFBInit();
		} else if (!FB.IsLoggedIn) {
			CallFBLogin();
		}
	}

	private void OnYesClick(){
		GameParams.PlaySound(btClick);
		Application.OpenURL("market://details?id=com.classic.roadracing");
	}

	private void OnNoClick(){
		GameParams.PlaySound(btClick);
		Application.Quit();
	}

	/// <summary>
	/// Moves the pointer hand beside the chosen button and turns its label off and on three times
	/// with five 0.1 s waits, about 0.5 s, before acting.
	/// </summary>
	private IEnumerator FlickBtSched(bool isStart)
    {
        if (isStart)
        {
            hand.transform.localPosition = new Vector3(-1.5f, -1.13f, 0);
			startText.SetActive (false);
			yield return new WaitForSeconds(0.1f);
			startText.SetActive (true);
			yield return new WaitForSeconds(0.1f);
			startText.SetActive (false);
			yield return new WaitForSeconds(0.1f);
			startText.SetActive (true);
			yield return new WaitForSeconds(0.1f);
			startText.SetActive (false);
			yield return new WaitForSeconds(0.1f);
			startText.SetActive (true);

			// Leaves the home scene for the game scene once the flicker finishes.
			Application.LoadLevel(GameParams.GAME_SCENE);
       }else{
			hand.transform.localPosition = new Vector3(-1.5f, -2.08f, 0);
			rateText.SetActive (false);
			yield return new WaitForSeconds(0.1f);
			rateText.SetActive (true);
			yield return new WaitForSeconds(0.1f);
			rateText.SetActive (false);
			yield return new WaitForSeconds(0.1f);
			rateText.SetActive (true);
			yield return new WaitForSeconds(0.1f);
			rateText.SetActive (false);
			yield return new WaitForSeconds(0.1f);
			rateText.SetActive (true);

			Application.OpenURL("market://details?id=com.classic.roadracing");
		}
    }



    /// <summary>
    /// Shows go at origin for 2 seconds, then lerps it to target over overTime seconds (0.3 s for
    /// toasts). It snaps to target in case the last frame fell short, then deactivates the object.
    /// </summary>
    IEnumerator FadeOut(GameObject go,float overTime, Vector3 origin, Vector3 target)
    {
		go.transform.localPosition = origin;
		yield return new WaitForSeconds (2);
        float time = Time.time;
        while (Time.time < time+overTime)
        {
			Vector3 pos = Vector3.Lerp(origin, target, (Time.time - time)/ (overTime));
			go.transform.localPosition = pos;
            yield return null;
        }
		go.transform.localPosition = target;

		go.SetActive (false);
    }

	private void UpdateSoundBt(){
		soundBt.GetComponent<SpriteRenderer>().sprite = (GameParams.sound) ? (soundOn) : (soundOff);
	}
	/// <summary>
	/// Tints the active mode's button green and turns the other white; any value other than TOUCH
	/// shows tilt as active.
	/// </summary>
	private void UpdateControlTypeBt(){
		if (GameParams.controlType==GameParams.TOUCH) {
			tiltBt.GetComponent<SpriteRenderer> ().color = Color.white;
			touchBt.GetComponent<SpriteRenderer> ().color = new Color (0, 1, 0.627451f);
		} else {
			touchBt.GetComponent<SpriteRenderer> ().color = Color.white;
			tiltBt.GetComponent<SpriteRenderer> ().color = new Color (0, 1, 0.627451f);
		}
	}
	private void UpdateTotalCoin(){
		totalCoinText.GetComponent<TextMesh>().text = string.Empty + GameParams.coin;
	}

	/// <summary>
	/// Red-tinted toast: sets the text and border colour and shows the notice. FadeOut then slides
	/// it to x 7.21 after 2 s and hides it.
	/// </summary>
	void ToastFailed(string message){
		noticeText.GetComponent<TextMesh>().text=message;
		noticeText.GetComponent<TextMesh> ().color = new Color (1,0.52156866f,0.52156866f);
		noticeBorder.GetComponent<SpriteRenderer> ().color = new Color (1,0.52156866f,0.52156866f);
		noticeObj.SetActive(true);
		StartCoroutine(FadeOut(noticeObj,0.3f,Vector3.zero,new Vector3(7.21f,0,0)));
	}

	/// <summary>
	/// Same as ToastFailed, with a cyan tint for success.
	/// </summary>
	void ToastSuccess(string message){
		noticeText.GetComponent<TextMesh>().text=message;
		noticeText.GetComponent<TextMesh> ().color = new Color (0.2f,1,0.92156863f);
		noticeBorder.GetComponent<SpriteRenderer> ().color = new Color (0.2f,1,0.92156863f);
		noticeObj.SetActive(true);
		StartCoroutine(FadeOut(noticeObj,0.3f,Vector3.zero,new Vector3(7.21f,0,0)));
	}



	private void CallFBInit()
	{
		// OnInitComplete goes on to login, and OnHideUnity is called when the SDK hides or shows
		// the game.
		FB.Init(this.OnInitComplete, new Facebook.HideUnityDelegate(this.OnHideUnity));
	}
	
	private void OnInitComplete()
	{
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		
		CallFBLogin();
	}
	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
		// Turns off the colliders of the seven menu buttons while the game is hidden, so raycasts
		// cannot hit them, and turns them back on when it returns.
		if (!isGameShown)
		{
			startBt.GetComponent<Collider2D>().enabled = false;
			rateBt.GetComponent<Collider2D>().enabled = false;
			tiltBt.GetComponent<Collider2D>().enabled = false;
			touchBt.GetComponent<Collider2D>().enabled = false;
			fbBt.GetComponent<Collider2D>().enabled = false;
			soundBt.GetComponent<Collider2D>().enabled = false;
			addCoinBt.GetComponent<Collider2D>().enabled = false;
		}
		else
		{
			startBt.GetComponent<Collider2D>().enabled = true;
			rateBt.GetComponent<Collider2D>().enabled = true;
			tiltBt.GetComponent<Collider2D>().enabled = true;
			touchBt.GetComponent<Collider2D>().enabled = true;
			fbBt.GetComponent<Collider2D>().enabled = true;
			soundBt.GetComponent<Collider2D>().enabled = true;
			addCoinBt.GetComponent<Collider2D>().enabled = true;
		}
	}

	private void CallFBLogin()
	{
		FB.Login("public_profile,email,user_friends", LoginCallback);
	}
	
	private void CallFBLoginForPublish()
	{
		// It is generally good behavior to split asking for read and publish
		// permissions rather than ask for them all at once.
		FB.Login("publish_actions", LoginCallback);
	}
	
	/// <summary>
	/// Login counts as successful only with no error, FB.IsLoggedIn true, and is_logged_in true in
	/// the result JSON. Success goes straight to the invite dialog.
	/// </summary>
	void LoginCallback(FBResult result)
	{

		Debug.Log(result.Text);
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
			
			SimpleJSON.JSONNode jsonResponse = ProcessDataFromServer(result.Text);
			if (jsonResponse != null)
			{
				bool is_logged_in=jsonResponse["is_logged_in"].AsBool;

				if (is_logged_in){
					InviteFacebook();
				}
				else
				{
					ToastFailed("Facebook login failed!");
				}
			}
		}
	}


    private void CallFBLogout()
    {
        FB.Logout();
    }

	/// <summary>
	/// Asks for friends who don't use the app yet. It passes fbList as the ids to leave out and 15
	/// as the recipient limit, and InviteCallback handles the result.
	/// </summary>
	void InviteFacebook(){

		FB.AppRequest (
			"Play game NES Road Fighter",
			null,
			new List<object>(){"app_non_users"},
			GameParams.fbList.ToArray(),
			15,
			string.Empty,
			null,
			InviteCallback
		);
	}
	/// <summary>
	/// A response with an 'error' node counts as a failure, and one with no ids in its 'to' array
	/// counts as cancelled.
	/// </summary>
	void InviteCallback(FBResult result)
	{
		if (result.Error != null)
		{
			ToastFailed("Facebook invite failed!");
		}
		else
		{
			SimpleJSON.JSONNode jsonResponse = ProcessDataFromServer(result.Text);
			if (jsonResponse != null)
			{
				SimpleJSON.JSONNode errorResponse = jsonResponse["error"];
				if (errorResponse != null)
				{
					ToastFailed("Facebook invite failed!");
				}
				else
				{
					SimpleJSON.JSONArray datas = jsonResponse["to"].AsArray;
					if (datas.Count>0){

						int numNewInvites=0;
						List<string> newWholeList=new List<string>();
						// Works on a copy, so the stored list changes only when at least one new
						// id is found.
						for (int i=0;i<GameParams.fbList.Count;i++){
							newWholeList.Add(GameParams.fbList[i]);
						}
						for (int j=0;j<datas.Count;j++){
							// Each id is checked against the growing list, so an id repeated in
							// the same response is counted once.
							string invitedId=datas[j].Value.Trim();
							if (!newWholeList.Contains(invitedId)){
								numNewInvites++;
								newWholeList.Add(invitedId);
							}
						}
						if (numNewInvites>0){
							// Two coins per new friend; for example, 3 new invites give 3 × 2 = 6
							// coins.
							int coinResult=numNewInvites*GameParams.COINS_PER_FRIEND;
							ToastSuccess(string.Empty+numNewInvites+" new users invited. "+coinResult+" coins added!");
							GameParams.coin+=coinResult;
							totalCoinText.GetComponent<TextMesh>().text = string.Empty + GameParams.coin;

							// Keeps at most EXCLUDE_SIZE_LIST (50) ids, the newest ones. For
							// example, 48 stored plus 5 new gives 53 ids: i=1 copies index 52 to
							// slot 49, and i=50 copies index 3 to slot 0, so the three oldest are
							// dropped.
							if (newWholeList.Count<=GameParams.EXCLUDE_SIZE_LIST){
								GameParams.fbList.Clear();
								GameParams.fbList.AddRange(newWholeList);
							}else{
								string[] fbArray = new string[GameParams.EXCLUDE_SIZE_LIST];
								for (int i=1;i<=GameParams.EXCLUDE_SIZE_LIST;i++){
									fbArray[GameParams.EXCLUDE_SIZE_LIST-i]=newWholeList[newWholeList.Count-i];
								}
								GameParams.fbList.Clear();
								GameParams.fbList.AddRange(fbArray);
							}

							// Sets the expiry five days ahead, then saves the list, expiry and
							// coins together so they stay in step across restarts.
							GameParams.expire_at=DateTime.Now.Add(GameParams.CACHED_TIME);
							GameParams.SaveFbList();
							GameParams.SaveExpire();
							GameParams.SaveCoin();
						}else{
							ToastFailed("Invited already! Try with others");
						}
					}else{
						ToastFailed("Facebook invite cancelled!");
					}
				}
			}
		}
	}

	
	/// <summary>
	/// Returns the parsed JSON, or null when the text is null or empty or parsing gives null;
	/// callers skip their success path on null.
	/// </summary>
	public SimpleJSON.JSONNode ProcessDataFromServer(string data)
	{
		if (!string.IsNullOrEmpty(data))
		{
			Debug.Log(data);
			
			SimpleJSON.JSONNode jsonResponse = SimpleJSON.JSONNode.Parse(data);
			
			Debug.Log(jsonResponse);
			
			if (jsonResponse != null)
			{
				return jsonResponse;
			}
		}
		
		return null;
	}


	//Initial FB
	private void CallFBShareInit()
	{
		FB.Init(this.OnShareInitComplete, new Facebook.HideUnityDelegate(this.OnHideUnity));
	}
	
	private void OnShareInitComplete()
	{
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		
		CallFBShareLogin();
	}

	//Login FB
	private void CallFBShareLogin()
	{
		FB.Login("public_profile,email,user_friends", LoginShareCallback);
	}
	
	private void CallFBShareLoginForPublish()
	{
		// It is generally good behavior to split asking for read and publish
		// permissions rather than ask for them all at once.
		FB.Login("publish_actions", LoginShareCallback);
	}
	
	//After FB login
	void LoginShareCallback(FBResult result)
	{		
		// Unlike LoginCallback, failures here show no toast and only record the response; the feed
		// is posted only when the JSON says is_logged_in.
		if (result.Error != null)
		{
			lastResponse = "Error Response:\n" + result.Error;
		}
		else if (!FB.IsLoggedIn)
		{
			lastResponse = result.Text;
		}
		else
		{
			lastResponse = result.Text;
			
			SimpleJSON.JSONNode jsonResponse = ProcessDataFromServer(result.Text);
			if (jsonResponse != null)
			{
				bool is_logged_in=jsonResponse["is_logged_in"].AsBool;
				
				if (is_logged_in)
				{							
					CallFBShareFeed();
				}
			}
		}
	}


	//After FB login -> feed
	private void CallFBShareFeed()
	{
		System.Collections.Generic.Dictionary<string, string[]> confirmedProperties = null;
		if (this.IncludeFeedProperties)
		{
			confirmedProperties = this.FeedProperties;
		}

			FB.Feed(
				string.Empty,
				"https://play.google.com/store/apps/details?id=com.classic.roadracing",
				"Classic Road Racing",
				"Classic Road Racing for Mobile!",
				"Play Classic Road Racing Free on Mobile now!",
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				confirmedProperties,
				null
				);
	}

}
