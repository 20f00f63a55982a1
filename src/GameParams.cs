/*
 * Holds the game's shared settings and runtime state as static fields, and saves some of them to
 * PlayerPrefs. GetSaveData reads each stored key back into its field. Each Save method writes one
 * field and flushes PlayerPrefs at once, so a change survives an immediate exit. Other code reads
 * and writes the fields directly, for instance the home screen sets controlType, sound and coin
 * and then calls the matching Save method. PlaySound plays a clip only while the sound flag is on.
 */
using System;

using System.Collections.Generic;
using UnityEngine;
using System.Linq;
[Serializable]
public class GameParams
{
	/// <summary>
	/// Scene indices passed to Application.LoadLevel; the home screen's start button loads
	/// GAME_SCENE.
	/// </summary>
	public static int HOME_SCENE = 0;
	public static int GAME_SCENE = 1;

	/// <summary>
	/// controlType holds one of these two values; the home screen treats any value other than TOUCH
	/// as tilt.
	/// </summary>
	public static int TOUCH = 0;
	public static int TILT = 1;
	public static int controlType = TOUCH;

	public static RoundParams[] round0 = new RoundParams[]
        {
            new RoundParams(0.37f,0.25f,0.2f,0.15f,0f,0.03f,4,2,42),
            new RoundParams(0.37f,0.25f,0.2f,0.15f,0f,0.03f,4,2,41),
			new RoundParams(0.3f,0.3f,0.22f,0.15f,0f,0.03f,3,2,40),
			new RoundParams(0.3f,0.25f,0.27f,0.15f,0f,0.03f,3,2,40),
        };

	public static RoundParams[] round1 = new RoundParams[]
    {
        new RoundParams(0.25f,0.37f,0.2f,0.15f,0f,0.03f,4,2,42),
        new RoundParams(0.25f,0.37f,0.2f,0.15f,0f,0.03f,4,2,41),
		new RoundParams(0.25f,0.35f,0.22f,0.15f,0f,0.03f,3,2,40),
		new RoundParams(0.2f,0.25f,0.37f,0.15f,0f,0.03f,3,2,40),
    };

	public static float S = 0;
	public static float S_TO_PASS = 1300;
	public static float Y_DISTANCE = 22.6f;
	public static float MINI_CAR_START_Y = -3.78f;
	/// <summary>
	/// The mini car's travel from its start y up to 4, spread over S_TO_PASS units of S: (4 + 3.78)
	/// / 1300 ≈ 0.005985 per unit.
	/// </summary>
	public static float MINI_DELTA = (4f - MINI_CAR_START_Y) / S_TO_PASS;

	public static float MAP_MIN_Y = -5.6f;
	public static int COINS_PER_FRIEND=2;
	public static int EXCLUDE_SIZE_LIST=50;
	public static TimeSpan CACHED_TIME=new TimeSpan(120,0,0);//5 days
	public static DateTime expire_at=DateTime.MinValue;

	public static float displaySpeed = 400;
	public static float timePerSecond = 0.8f; // 4/5
	public static int seconds = 100;
	public static int score=0;
	public static bool isGameOver;
	public static bool finishStartSound = false;

	public static bool sound=true;
	public static int bestScore=0;

	public static int coin=5;
	public static List<string> fbList = new List<string>();

	/// <summary>
	/// PlayerPrefs keys, one per saved field; GetSaveData and the Save methods must use the same
	/// key for a value to round-trip.
	/// </summary>
	private static string SOUND_KEY="adjflakjdfadfjs.sound";
	private static string BEST_KEY="adjflakjdfadfjs.best";
	private static string CONTROL_TYPE_KEY="adjflakjdfadfjs.controltype";
	private static string FB_KEY="adjflakjdfadfjs.FB";
	private static string EXPIRE_KEY="adjflakjdfadfjs.expire";
	private static string COIN_KEY="adjflakjdfadfjs.coin";

	public static void PlaySound(AudioSource au, float delay=0){
		if (sound){
			au.PlayDelayed(delay);
		}
	}

	/// <summary>
	/// Each value is only overwritten when its key exists, so a first run keeps the field defaults.
	/// Replaces fbList, so loading again (each time the home level starts) keeps one copy of the ids.
	/// </summary>
	public static void GetSaveData(){
		
		if(PlayerPrefs.HasKey(SOUND_KEY)){
			int b = PlayerPrefs.GetInt(SOUND_KEY);
			sound=(b==0)?false:true;
		}
		if(PlayerPrefs.HasKey(BEST_KEY)){
			bestScore=PlayerPrefs.GetInt(BEST_KEY);
		}
		if(PlayerPrefs.HasKey(COIN_KEY)){
			coin=PlayerPrefs.GetInt(COIN_KEY);
		}
		if(PlayerPrefs.HasKey(CONTROL_TYPE_KEY)){
			controlType=PlayerPrefs.GetInt(CONTROL_TYPE_KEY);
		}
		if(PlayerPrefs.HasKey(FB_KEY)){
			string fb = PlayerPrefs.GetString(FB_KEY);
			// An empty saved string (no friends) gives an empty list, not one blank id.
			string[] fbArr=fb.Split (new string[]{"|"}, StringSplitOptions.RemoveEmptyEntries);
			fbList.Clear();
			fbList.AddRange(fbArr);
		}
		if(PlayerPrefs.HasKey(EXPIRE_KEY)){
			string expire = PlayerPrefs.GetString(EXPIRE_KEY);
			// The string holds the 64-bit value from DateTime.ToBinary written by SaveExpire, and
			// FromBinary restores both the ticks and the DateTimeKind.
			long expireLong=Convert.ToInt64(expire);
			expire_at=DateTime.FromBinary(expireLong);
		}
	}

	public static void SaveSound(){
		// Stored as 1 or 0; GetSaveData treats any nonzero int as on.
		int b=(sound)?(1):(0);
		PlayerPrefs.SetInt(SOUND_KEY,b);
		PlayerPrefs.Save();
	}

	public static void SaveBestScore(){
		PlayerPrefs.SetInt(BEST_KEY,bestScore);
		PlayerPrefs.Save();
	}

	public static void SaveCoin(){
		PlayerPrefs.SetInt(COIN_KEY,coin);
		PlayerPrefs.Save();
	}

	public static void SaveControlType(){
		PlayerPrefs.SetInt(CONTROL_TYPE_KEY,controlType);
		PlayerPrefs.Save();
	}

	public static void SaveFbList(){
		// Ids are joined with '|', the separator GetSaveData splits on; an empty list stores an
		// empty string.
		string fbs=string.Join("|",fbList.ToArray());
		Debug.Log (fbs);
		PlayerPrefs.SetString(FB_KEY,fbs);
		PlayerPrefs.Save();
	}

	public static void SaveExpire(){
		string expire = expire_at.ToBinary().ToString();
		PlayerPrefs.SetString(EXPIRE_KEY,expire);
		PlayerPrefs.Save();
	}
		
}
