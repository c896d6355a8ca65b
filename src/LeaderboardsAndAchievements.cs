/*
 * Keeps one persistent object that describes one leaderboard and six achievements to the score
 * service, reports the score when the corgi dies, and opens the native pages for the buttons.
 * Sign-in starts by itself at launch only after an earlier sign-in saved a flag; otherwise a
 * button starts it, each with its own chain of init, authenticate and then report or show
 * callbacks. Nothing is reported while signed out.
 */
using UnityEngine;
using Reign;

public class LeaderboardsAndAchievements : MonoBehaviour
{
	const string leaderboardName = "High Scores";
	/// <summary>
	/// The first instance to wake; later copies destroy their own object.
	/// </summary>
	static LeaderboardsAndAchievements instance;

	ScoreDesc myScoreDesc;

	/// <summary>
	/// 1 once a button sign-in has succeeded, read at Start; saving the preference later does not
	/// change this field, so it keeps the launch value.
	/// </summary>
	int hasScoreDescInitializedEver;
	
	public static LeaderboardsAndAchievements Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake ()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
			return;
		}

		// Survives scene loads; duplicates returned above before reaching this.
		DontDestroyOnLoad(gameObject);
	}

	void OnEnable ()
	{
		Corgi.OnCorgiDeath += ReportScore;
	}

	void OnDisable ()
	{
		Corgi.OnCorgiDeath -= ReportScore;
	}
	
	// Use this for initialization
	void Start ()
	{
		// The default 0 means no earlier sign-in, so Start skips Init.
		hasScoreDescInitializedEver = PlayerPrefs.GetInt("HasScoreDescInitializedEver", 0);
		
		//leadearboard.
		LeaderboardDesc leaderboardDesc = new LeaderboardDesc();
		
		// Descending order with no decimals: higher whole-number scores rank first.
		leaderboardDesc.SortOrder = Reign.LeaderboardSortOrders.Descending;
		leaderboardDesc.ScoreFormat = Reign.LeaderbaordScoreFormats.Numeric;
		leaderboardDesc.ScoreFormat_DecimalPlaces = 0;
		// The name doubles as the ID, matching the one passed to every report and show call.
		leaderboardDesc.ID = leaderboardName;
		leaderboardDesc.Desc = leaderboardName;
		leaderboardDesc.Android_GooglePlay_ID = "YOUR_GOOGLE_PLAY_LEADERBOARD_ID";
		leaderboardDesc.Android_GameCircle_ID = string.Empty;

		LeaderboardDesc[] leaderboardDescs = {leaderboardDesc};
		
		//achievements.
		AchievementDesc[] achievementDescs = new AchievementDesc[6];
		achievementDescs[0] = new AchievementDesc();
		achievementDescs[1] = new AchievementDesc();
		achievementDescs[2] = new AchievementDesc();
		achievementDescs[3] = new AchievementDesc();
		achievementDescs[4] = new AchievementDesc();
		achievementDescs[5] = new AchievementDesc();
		
		achievementDescs[0].ID = "Achievement0";
		achievementDescs[0].Name = "First Pop Hop";
		achievementDescs[0].Desc = "Take your first jump to another platform!";
		
		achievementDescs[1].ID = "Achievement1";
		achievementDescs[1].Name = "Ten Succesful Hops";
		achievementDescs[1].Desc = "Reach a score of 10 or more.";
		
		achievementDescs[2].ID = "Achievement2";
		achievementDescs[2].Name = "Twenty Victorious Hops";
		achievementDescs[2].Desc = "Reach a score of 20 or more.";
		
		achievementDescs[3].ID = "Achievement3";
		achievementDescs[3].Name = "Thirty Triumphant Hops";
		achievementDescs[3].Desc = "Reach a score of 30 or more.";
		
		achievementDescs[4].ID = "Achievement4";
		achievementDescs[4].Name = "So Much Pop!";
		achievementDescs[4].Desc = "Reach a score of 40 or more!";
		
		achievementDescs[5].ID = "Achievement5";
		achievementDescs[5].Name = "Reach for the Top!";
		achievementDescs[5].Desc = "Reach a score of 50 or more! Don't stop until you reach the top!";

		achievementDescs[0].PercentCompletedAtValue = 0;
		achievementDescs[1].PercentCompletedAtValue = 0;
		achievementDescs[2].PercentCompletedAtValue = 0;
		achievementDescs[3].PercentCompletedAtValue = 0;
		achievementDescs[4].PercentCompletedAtValue = 0;
		achievementDescs[5].PercentCompletedAtValue = 0;

		achievementDescs[0].IsIncremental = false;
		achievementDescs[1].IsIncremental = false;
		achievementDescs[2].IsIncremental = false;
		achievementDescs[3].IsIncremental = false;
		achievementDescs[4].IsIncremental = false;
		achievementDescs[5].IsIncremental = false;
		
		achievementDescs[0].Android_GooglePlay_ID = "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_0";
		achievementDescs[1].Android_GooglePlay_ID = "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_1";
		achievementDescs[2].Android_GooglePlay_ID = "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_2";
		achievementDescs[3].Android_GooglePlay_ID = "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_3";
		achievementDescs[4].Android_GooglePlay_ID = "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_4";
		achievementDescs[5].Android_GooglePlay_ID = "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_5";

		// The same descriptor is reused by every Init, including those the buttons start.
		myScoreDesc = new ScoreDesc();
		myScoreDesc.AchievementDescs = achievementDescs;
		myScoreDesc.LeaderboardDescs = leaderboardDescs;
		myScoreDesc.Android_ScoreAPI = ScoreAPIs.GooglePlay;
		myScoreDesc.Android_GooglePlay_DisableUsernameRetrieval = false;
		
		if (hasScoreDescInitializedEver == 1)
		{
			// Automatic chain: Init, then CreatedCallback authenticates, then AuthenticateCallback
			// only logs.
			ScoreManager.Init(myScoreDesc, CreatedCallback);
		}	
	}

	/// <summary>
	/// Runs on OnCorgiDeath and sends the current score at the end of each run, but only when
	/// already signed in; otherwise nothing is sent.
	/// </summary>
	void ReportScore ()
	{
		if(ScoreManager.IsAuthenticated)
		{
			ScoreManager.ReportScore(leaderboardName, Score.Instance.ScoreValue, ReportScoreCallback);
		}
	}

	//Called everytime an achievement is earned.
	public void ReportAchievements (string id, float percentComplete)
	{
		// percentComplete goes straight to the service; no call is made while signed out.
		if(ScoreManager.IsAuthenticated)
		{
			ScoreManager.ReportAchievement(id, percentComplete, ReportAchievementCallback);
		}
	}

	/// <summary>
	/// Signed in, the page opens now; otherwise Init starts a chain ending in
	/// AuthenticateCallbackShowLeaderboard.
	/// </summary>
	public void ShowLeaderboard ()
	{		
		if (ScoreManager.IsAuthenticated == true)
		{
			//show native leaderboard view
			ScoreManager.ShowNativeScoresPage(leaderboardName, ShowNativePageCallback);
		}
		else 
		{
			ScoreManager.Init(myScoreDesc, CreatedCallbackShowLeaderboard);
		}
	}
	
	/// <summary>
	/// Same pattern as ShowLeaderboard, ending in AuthenticateCallbackShowAchievement.
	/// </summary>
	public void ShowAchievements ()
	{
		if (ScoreManager.IsAuthenticated == true)
		{
			//show native achievement view
			ScoreManager.ShowNativeAchievementsPage(ShowNativePageCallback);
		}
		else 
		{
			ScoreManager.Init(myScoreDesc, CreatedCallbackShowAchievement);
		}
	}

	#region initalize

	/// <summary>
	/// A failed Init is only logged and no sign-in is tried; the three creation callbacks differ
	/// only in which authentication callback they pass on.
	/// </summary>
	void CreatedCallback (bool success, string errorMessage)
	{
		if(!success)
		{
			Debug.Log(errorMessage);
		}
		else
		{
			ScoreManager.Authenticate(AuthenticateCallback);
		}
	}

	void CreatedCallbackShowLeaderboard (bool success, string errorMessage)
	{
		if(!success)
		{
			Debug.Log (errorMessage);
		}
		else
		{
			ScoreManager.Authenticate(AuthenticateCallbackShowLeaderboard);
		}
	}

	void CreatedCallbackShowAchievement (bool success, string errorMessage)
	{
		if(!success)
		{
			Debug.Log (errorMessage);
		}
		else
		{
			ScoreManager.Authenticate(AuthenticateCallbackShowAchievement);
		}
	}

	#endregion

	#region login

	void AuthenticateCallback (bool succeeded, string errorMessage)
	{
		Debug.Log("Authenticated: " + succeeded);
		
		// errorMessage may be null on failure, so it is logged only when present.
		if(!succeeded && errorMessage != null)
		{
			Debug.LogError(errorMessage);
		}	
	}

	void AuthenticateCallbackShowLeaderboard (bool succeeded, string errorMessage)
	{
		Debug.Log("Authenticated: " + succeeded);
		
		if(!succeeded && errorMessage != null)
		{
			Debug.LogError(errorMessage);
		}

		// After the first successful button sign-in the flag is saved and the current score sent;
		// the leaderboard then opens from the report callback. Later sign-ins open it directly.
		if(succeeded && hasScoreDescInitializedEver == 0)
		{
			// Saving the flag makes later launches sign in from Start.
			PlayerPrefs.SetInt("HasScoreDescInitializedEver", 1);
			
			ScoreManager.ReportScore(leaderboardName, Score.Instance.ScoreValue, ReportScoreCallbackShowLeaderboard);
		}
		else if(succeeded)
		{
			ScoreManager.ShowNativeScoresPage(leaderboardName, ShowNativePageCallback);
		}		
	}

	void AuthenticateCallbackShowAchievement (bool succeeded, string errorMessage)
	{
		Debug.Log("Authenticated: " + succeeded);
		
		if(!succeeded && errorMessage != null)
		{
			Debug.LogError(errorMessage);
		}
		
		// Every successful button sign-in saves the flag and opens the achievements page.
		if(succeeded)
		{
			PlayerPrefs.SetInt("HasScoreDescInitializedEver", 1);
			
			ScoreManager.ShowNativeAchievementsPage(ShowNativePageCallback);
		}	
	}

	#endregion
	
	#region report

	void ReportScoreCallback (bool succeeded, string errorMessage)
	{
		Debug.Log("Report Score Done: " + succeeded + Score.Instance.ScoreValue);
		
		if(!succeeded)
		{
			Debug.LogError(errorMessage);
		}	
	}

	/// <summary>
	/// If the report fails the leaderboard is not opened.
	/// </summary>
	void ReportScoreCallbackShowLeaderboard (bool succeeded, string errorMessage)
	{
		Debug.Log("Report Score Done: " + succeeded + Score.Instance.ScoreValue);
		
		if(!succeeded)
		{
			Debug.LogError(errorMessage);
		}
		else 
		{
			//show native leaderboard view.
			ScoreManager.ShowNativeScoresPage(leaderboardName, ShowNativePageCallback);
		}
	}

	void RequestAchievementsCallback(Achievement[] achievements, bool succeeded, string errorMessage)
	{
		if (succeeded) 
		{
			Debug.Log("Got Achievement count: " + achievements.Length);
		}
		else 
		{
			string message = "Request Achievements Error: " + errorMessage;
			Debug.LogError(message);
		}
	}
	
	void ReportAchievementCallback(bool succeeded, string errorMessage)
	{
		Debug.Log("Report Achievement Done: " + succeeded);
		
		if (!succeeded)
		{
			Debug.LogError(errorMessage);
		}
	}

	#endregion
	
	#region show view

	/// <summary>
	/// Shared by every page-open call; failures are only logged.
	/// </summary>
	void ShowNativePageCallback (bool succeeded, string errorMessage)
	{
		Debug.Log("Show Native Page: " + succeeded);
		
		if (!succeeded)
		{
			Debug.LogError(errorMessage);
		}
	}

	#endregion
}
