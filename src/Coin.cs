/*
 * A pickup that, when an object tagged Player enters its trigger, adds one coin to the shared
 * Coins counter, plays its clip, then rises and spins for 0.6 seconds before destroying itself.
 * AddCoinTop does the same but re-parents the coin to a fixed spot relative to the main camera,
 * enlarges it and rises faster.
 */
using UnityEngine;
using System.Collections;

public class Coin : MonoBehaviour 
{
	private const float rotationSpeed = 1200.0f;
	
	public AudioClip CoinAudioClip;
	
	private float heightSpeed = 3.0f;
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			AddCoin();
		}
	}
	
	void AddCoin()
	{
		Coins.Instance.AddCoins(1);
		
		AudioManager.Instance.PlayAudioClip(CoinAudioClip, 1.0f, 0.6f);

		
		transform.position = GameObject.FindGameObjectWithTag("Player").transform.position;
		transform.position += new Vector3(0.0f, 1.0f, 0.0f);
		transform.eulerAngles = Vector3.zero;
		StartCoroutine(TransitionOut());
	}
	
	void AddCoinTop()
	{
		Coins.Instance.AddCoins(1);
		
		AudioManager.Instance.PlayAudioClip(CoinAudioClip, 1.0f, 0.6f);

		transform.parent = Camera.main.transform;
		transform.localPosition = new Vector3(6.4f, -3.0f, -30.0f);
		transform.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
		transform.localScale = new Vector3(4.0f, 4.0f, 4.0f);
		heightSpeed = 15.0f;
		StartCoroutine(TransitionOut());
	}
	
	IEnumerator TransitionOut()
	{
		// The timer advances by fixedDeltaTime once per physics step, so with the default 0.02
		// step the motion takes about 30 steps.
		float timer = 0.0f;
		
		while(timer < 0.6f)
		{
			timer += Time.fixedDeltaTime;
			
			transform.Translate(0.0f, Time.fixedDeltaTime * heightSpeed, 0.0f);
			transform.Rotate(0.0f, Time.fixedDeltaTime * rotationSpeed, 0.0f);
			
			yield return new WaitForFixedUpdate();
		}
		
		Destroy(gameObject);
	}
}
