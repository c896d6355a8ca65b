/*
 * Counts platform jumps during a run as a singleton score shown with up to three digit objects,
 * and reports achievements at set scores. On the screenshot capture event it detaches from its
 * parent and, each frame, eases its position, rotation and scale toward a point 10 units above the
 * player, a 90 degree yaw and a scale of 8.
 */
using UnityEngine;

public class Score : MonoBehaviour 
{
	public Digit OnesDigit;
	public Digit TensDigit;
	public Digit HundredsDigit;
	
	public static Score Instance;

	
	private int score;
	
	private bool isTransitioningOut = false;
	
	private Vector3 currentPosition;
	private Vector3 targetPosition;
	
	private Vector3 currentRotation;
	private Vector3 targetRotation;
	
	private Vector3 currentScale;
	private Vector3 targetScale;
	public float TransitionOutSpeed;
	
	public int ScoreValue
	{
		get
		{
			return score;
		}
	}
	
	void Awake()
	{
		Instance = this;
		score = 0;
		EnableDigits();
	}
	
	void OnEnable()
	{
		Corgi.OnPlatformJump += IncreaseScore;
		CaptureScreenshot.OnCaptureScreenshot += TransitionOut;
	}
	
	void OnDisable()
	{
		Corgi.OnPlatformJump -= IncreaseScore;
		CaptureScreenshot.OnCaptureScreenshot -= TransitionOut;
	}
	
	void TransitionOut()
	{
		transform.parent = null;
		
		isTransitioningOut = true;
		
		currentPosition = transform.position;
		currentRotation = transform.eulerAngles;
		
		// Pitch and roll are zeroed so that only yaw eases toward the 90 degree target.
		currentRotation.x = 0.0f;
		currentRotation.z = 0.0f;
		
		currentScale = transform.localScale;
		
		targetPosition = GameObject.FindGameObjectWithTag("Player").transform.position;
		targetPosition.y += 10.0f;
		
		targetRotation = new Vector3(0.0f, 90.0f, 0.0f);
		
		targetScale = new Vector3(8.0f, 8.0f, 8.0f);

	}
	
	void IncreaseScore()
	{		
		score++;
		
		// Each report fires when the score first equals 1, 10, 20, 30, 40 or 50, always with 100
		// percent progress.
		if(score == 1)
		{
			LeaderboardsAndAchievements.Instance.ReportAchievements("Achievement0", 100.0f);
		}
		
		if(score == 10)
		{
			LeaderboardsAndAchievements.Instance.ReportAchievements("Achievement1", 100.0f);
		}
		
		if(score == 20)
		{
			LeaderboardsAndAchievements.Instance.ReportAchievements("Achievement2", 100.0f);
		}
		
		if(score == 30)
		{
			LeaderboardsAndAchievements.Instance.ReportAchievements("Achievement3", 100.0f);
		}
		
		if(score == 40)
		{
			LeaderboardsAndAchievements.Instance.ReportAchievements("Achievement4", 100.0f);
		}
		
		if(score == 50)
		{
			LeaderboardsAndAchievements.Instance.ReportAchievements("Achievement5", 100.0f);
		}
		
		EnableDigits();
	}
	
	void Update() 
	{
		if(isTransitioningOut)
		{
			Vector3 transitionOutDeltaVector = targetPosition - currentPosition;
			Vector3 transitionOutDeltaRotationVector = targetRotation - currentRotation;
			Vector3 transitionOutDeltaScaleVector = targetScale - currentScale;
			
			// Each frame moves a fraction TransitionOutSpeed * deltaTime of the remaining gap, an
			// ease that only approaches the targets; e.g. speed 2 at 60 frames per second closes
			// about 3.3 percent per frame.
			currentPosition += transitionOutDeltaVector * TransitionOutSpeed * Time.deltaTime;
			currentRotation += transitionOutDeltaRotationVector * TransitionOutSpeed * Time.deltaTime;
			currentScale += transitionOutDeltaScaleVector * TransitionOutSpeed * Time.deltaTime;
			
			transform.position = currentPosition;
			transform.eulerAngles = currentRotation;
			transform.localScale = currentScale;
		}
	}
	
	private void EnableDigits()
	{
		// Digits come from the decimal places, e.g. 347 gives ones 7, tens 4 and hundreds 3.
		int ones = score % 10;
		int tens = Mathf.FloorToInt((score % 100) / 10.0f);
		int hundreds = Mathf.FloorToInt((score % 1000) / 100.0f);
		
		// Below 10 only the ones digit changes; from 10 the tens object is activated and two
		// digits sit 0.55 apart, from 100 three digits sit 0.55 apart centred on tens, and from
		// 1000 nothing is updated.
		if(score < 10)
		{
			OnesDigit.EnableDigit(ones);
		}
		else if(score < 100)
		{
			OnesDigit.EnableDigit(ones);

			TensDigit.gameObject.SetActive(true);
			TensDigit.EnableDigit(tens);

			OnesDigit.transform.localPosition = new Vector3(0.275f, 0.0f, 0.0f);
			TensDigit.transform.localPosition = new Vector3(-0.275f, 0.0f, 0.0f);
		}
		else if(score < 1000)
		{
			OnesDigit.EnableDigit(ones);
			
			TensDigit.gameObject.SetActive(true);
			TensDigit.EnableDigit(tens);
			
			TensDigit.gameObject.SetActive(true);
			TensDigit.EnableDigit(tens);
			
			HundredsDigit.gameObject.SetActive(true);
			HundredsDigit.EnableDigit(hundreds);
			
			OnesDigit.transform.localPosition = new Vector3(0.55f, 0.0f, 0.0f);
			TensDigit.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			HundredsDigit.transform.localPosition = new Vector3(-0.55f, 0.0f, 0.0f);
		}
	}
}
