/*
 * Inspector data for one purchasable item: display name, item identifier and cost.
 */
using UnityEngine;

public class InAppPurchaseInfo : MonoBehaviour 
{
	public string Name;
	public string ItemID;
	public float Cost;
}
