/*
 * Loads the build's first scene when this object's collider is clicked.
 */
using UnityEngine;

public class BackButton : MonoBehaviour
{
    void OnMouseUpAsButton()
    {
        Application.LoadLevel(0);
    }
}
