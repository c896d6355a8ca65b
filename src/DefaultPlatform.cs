/*
 * Adds a coin to about 3% of ordinary platforms before the shared platform start-up runs.
 */
using UnityEngine;

public class DefaultPlatform : Platform
{
	public GameObject Coin;

	public override void Start ()
	{
		int randomNumberToSpawnCoin = Random.Range(0, 100);
		// Three of the values 0–99 qualify, giving a 3% chance per platform.
		if(randomNumberToSpawnCoin == 4 || randomNumberToSpawnCoin == 8 || randomNumberToSpawnCoin == 86)
		{ 		
			print( randomNumberToSpawnCoin + "********************************");
			GameObject trueCoin = Instantiate(Coin) as GameObject;
			trueCoin.transform.parent = transform;
			// As a child the coin sits 0.65 units above the platform centre and moves with it.
			trueCoin.transform.localPosition = new Vector3(0, 0.65f, 0);
			trueCoin.transform.localEulerAngles = new Vector3(90, 180, 0);
		}
		base.Start();
	}
}
