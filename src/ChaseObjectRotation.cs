using UnityEngine;

/// <summary>
/// Receives SetUnlocked from the chase-object selector on the same object: turns its BoneRotation,
/// and with it the picked chase object, only while that object is unlocked.
/// </summary>
public class ChaseObjectRotation : MonoBehaviour {
    private const float rotationSpeed = 60f;

    private bool isUnlocked;

    void SetUnlocked(bool unlocked) {
        this.isUnlocked = unlocked;
    }

    void Update() {
        if (this.isUnlocked == true) {
            this.GetComponent<ChaseObjectSelect>().BoneRotation.Rotate(0f, Time.deltaTime * ChaseObjectRotation.rotationSpeed, 0f);
        }
    }
}
