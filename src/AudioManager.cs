/*
 * Plays one-shot sounds by instantiating a prefab that carries an AudioSource, setting its clip,
 * pitch and volume, and starting it. The first instance is kept in the static Instance, and later
 * ones destroy their GameObject.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour 
{
	private static AudioManager instance;
	public GameObject AudioSourceInstance;
    public GameObject AudioSourceDontDestroy;
	
	public static AudioManager Instance
	{
		get { return instance; }
	}
	
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy (gameObject);
		}

        DontDestroyOnLoad (gameObject);
    }

    public void PlayAudioClip(AudioClip clip, float pitch = 1.0f, float volume = 0.6f)
    {
		// A null clip is logged and ignored, so no object is spawned.
		if (clip == null)
		{
			print ("MISSING CLIP");
			return;
		}

        GameObject audioGameObject = Instantiate(this.AudioSourceInstance) as GameObject;
        audioGameObject.GetComponent<AudioSource>().clip = clip;
        audioGameObject.GetComponent<AudioSource>().pitch = pitch;
        audioGameObject.GetComponent<AudioSource>().volume = volume;
        audioGameObject.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Same steps as PlayAudioClip, but spawns the AudioSourceDontDestroy prefab field instead.
    /// </summary>
    public void PlayAudioClipDontDestroy(AudioClip clip, float pitch = 1.0f, float volume = 0.6f)
    {
        if (clip == null)
        {
            print("MISSING CLIP");
            return;
        }

        GameObject audioGameObject = Instantiate(this.AudioSourceDontDestroy) as GameObject;
        audioGameObject.GetComponent<AudioSource>().clip = clip;
        audioGameObject.GetComponent<AudioSource>().pitch = pitch;
        audioGameObject.GetComponent<AudioSource>().volume = volume;
        audioGameObject.GetComponent<AudioSource>().Play();
    }
}
