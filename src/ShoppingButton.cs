/*
 * Loads scene index 1 when this object is clicked.
 */
using UnityEngine;

public class ShoppingButton : MonoBehaviour 
{
	void OnMouseUpAsButton()
	{
		Application.LoadLevel(1);
	}
}
