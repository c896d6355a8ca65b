/*
 * While playing, sets the AudioSource pitch to Time.timeScale, so the sound slows and speeds with
 * game time.
 */
using UnityEngine;

public class AudioSourceTimeScaled : MonoBehaviour
{
	void Update()
	{
		if (GetComponent<AudioSource>().isPlaying)
		{
			GetComponent<AudioSource>().pitch = Time.timeScale;
		}
	}
}
