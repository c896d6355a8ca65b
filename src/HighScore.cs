/*
 * On the corgi death event, compares the current score with the saved "HighScore", stores the
 * score if it is higher, and shows the best as "Best: n".
 */
using UnityEngine;

public class HighScore : MonoBehaviour 
{
	private TextMesh textMesh;
	
	void OnEnable()
	{
		Corgi.OnCorgiDeath += SetText;
	}
	
	void OnDisable()
	{
		Corgi.OnCorgiDeath -= SetText;
	}
		
	// Use this for initialization
	void Start ()
	{
		textMesh = GetComponent<TextMesh>();
	}
	
	void SetText()
	{
		int high = PlayerPrefs.GetInt("HighScore", 0);
		
		int scoreValue = Score.Instance.ScoreValue;
		
		if(scoreValue > high)
		{
			high = scoreValue;
			PlayerPrefs.SetInt("HighScore", high);
		}
		
		textMesh.text = "Best: " + high;
	}
}
