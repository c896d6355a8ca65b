/*
 * Declares a component with no behavior of its own.
 */
using UnityEngine;

public class ViewAdButton : MonoBehaviour
{
}
