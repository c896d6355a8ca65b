/*
 * Destroys its own object on the first frame its AudioSource is not playing.
 */
using UnityEngine;

public class AudioSourceInstance : MonoBehaviour
{
	void Update()
	{
		if (!GetComponent<AudioSource>().isPlaying)
		{
			Destroy (gameObject);
		}
	}
}
