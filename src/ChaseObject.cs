/*
 * Once the game starts, snaps to the tagged player, then copies only its x and z after each
 * frame's updates, keeping the starting height; Corgi casts its platform ray down from here.
 */
using UnityEngine;

public class ChaseObject : MonoBehaviour
{	
	Transform player;
	Vector3 position;

	void OnEnable()
	{
		Corgi.OnStartGame += SetPlayer;
	}

	void OnDisable()
	{
		Corgi.OnStartGame -= SetPlayer;
	}
	
	void SetPlayer ()
	{	
		player = GameObject.FindGameObjectWithTag("Player").transform;
		position = player.position;
		transform.position = position;
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		if(player != null)
		{
			position.x = player.position.x;
			position.z = player.position.z;
			transform.position = position;
		}
	}	
}
