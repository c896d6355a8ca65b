/*
 * Opens the native leaderboard through the shared singleton when clicked.
 */
using UnityEngine;

public class LeaderboardButton : MonoBehaviour
{
	void OnMouseUpAsButton ()
	{		
		//Show native leaderboard.
		LeaderboardsAndAchievements.Instance.ShowLeaderboard();	
	}
}
