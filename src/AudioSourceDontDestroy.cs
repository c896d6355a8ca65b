/*
 * Keeps a spawned sound alive across scene loads and destroys its object once its AudioSource
 * stops playing.
 */
using UnityEngine;

public class AudioSourceDontDestroy : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (!GetComponent<AudioSource>().isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
