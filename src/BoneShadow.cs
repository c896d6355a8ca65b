/*
 * Pins the shadow to the height it had on Awake while keeping whatever x and z it moves to,
 * applied in LateUpdate after other movement.
 */
using UnityEngine;

public class BoneShadow : MonoBehaviour
{
	private Vector3 currentPosition;
	private float constYPosition;

	void Awake()
	{
		this.constYPosition = this.transform.position.y;
	}

	void LateUpdate()
	{
		this.currentPosition = this.transform.position;
		this.currentPosition.y = this.constYPosition;
		this.transform.position = this.currentPosition;
	}
}
