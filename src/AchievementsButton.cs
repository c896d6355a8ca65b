/*
 * Opens the achievements page through the shared singleton when this collider is clicked.
 */
using UnityEngine;

public class AchievementsButton : MonoBehaviour
{
	void OnMouseUpAsButton ()
	{
		LeaderboardsAndAchievements.Instance.ShowAchievements();	
	}
}
