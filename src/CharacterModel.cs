/*
 * A spinning preview model that can be selected. Start reads its unlocked flag from PlayerPrefs
 * under its Name and caches its starting scale and rotation, and Update then spins unlocked models
 * about y. Selector scripts reparent the model first and then send CharacterSelected or
 * CharacterDeselected. Those restart the coroutines that slide it to its new parent and grow or
 * shrink it.
 */
using UnityEngine;
using System.Collections;

public class CharacterModel : MonoBehaviour {
    private const float rotationSpeed = 60f;
    private const float movementSpeed = 15f;
    private const float scaleSpeed = 5f;
    private Vector3 scale;

    public string Name;
    public int Price;
    bool isUnlocked;
    public bool IsUnlocked { get { return this.isUnlocked; } }

    private Vector3 rotation;
    private bool isChaseObject;
    private bool isSelected;

    void Start() {
        // A stored 1 under this model's Name marks it as bought, which also sets its Price to
        // zero.
        if(PlayerPrefs.GetInt(Name, 0) == 1) {
            isUnlocked = true;
            Price = 0;
        }
        // Models whose parent is tagged ChaseObject stop spinning while selected.
        if (this.transform.parent.tag == "ChaseObject")
        {
            isChaseObject = true;
        }
        this.scale = this.transform.localScale;
        this.rotation = this.transform.eulerAngles;
    }

    void Update() {
        // Turns 60 degrees per second and wraps back under 360, so 359 plus 2 becomes 1.
        rotation.y += Time.deltaTime * CharacterModel.rotationSpeed;
        if (this.rotation.y >= 360f) {
            this.rotation.y -= 360f;
        }
        // Locked models never spin. A selected chase object stays at the zero local angles set in
        // CharacterSelected.
        if (isUnlocked == true) {
            if (this.isChaseObject == true) {
                if (this.isSelected == false)
                    this.transform.eulerAngles = this.rotation;
            }
            else
                this.transform.eulerAngles = this.rotation;
        }
    }

    public void UnlockCharacter() {
        isUnlocked = true;
        Price = 0;
    }

    void CharacterSelected() {
        this.isSelected = true;
        if (this.isChaseObject == true)
        {
            this.transform.localEulerAngles = Vector3.zero;
        }
        // Stopping first keeps a scale coroutine that is still running from working against the
        // new one.
        StopAllCoroutines();
        StartCoroutine(this.MoveToTarget());
        StartCoroutine(this.ScaleUp());
    }

    void CharacterDeselected() {
        this.isSelected = false;
        StopAllCoroutines();
        StartCoroutine(this.MoveToTarget());
        StartCoroutine(this.ScaleDown());

    }

    private System.Collections.IEnumerator MoveToTarget() {
        // Each fixed step closes 15 times the fixed step's share of the gap to the parent, for
        // example 30 percent at 0.02 s. It then snaps into place once within 0.1.
        while (Mathf.Abs(Vector3.Distance(this.transform.position, this.transform.parent.position)) > 0.1f) {
            this.transform.position += (this.transform.parent.position - this.transform.position) * Time.fixedDeltaTime * CharacterModel.movementSpeed;
            yield return new WaitForFixedUpdate();
        }
        this.transform.position = this.transform.parent.position;
    }

    private System.Collections.IEnumerator ScaleUp() {
        // Grows every axis by 5 per second until x reaches 1.5, so the last step may overshoot
        // slightly. ScaleDown mirrors this down to 1.
        while (this.scale.x < 1.5f) {
            this.scale.x += Time.fixedDeltaTime * CharacterModel.scaleSpeed;
            this.scale.y += Time.fixedDeltaTime * CharacterModel.scaleSpeed;
            this.scale.z += Time.fixedDeltaTime * CharacterModel.scaleSpeed;
            this.transform.localScale = this.scale;
            yield return new WaitForFixedUpdate();
        }
    }

    private System.Collections.IEnumerator ScaleDown() {
        while (this.scale.x > 1f) {
            this.scale.x -= Time.fixedDeltaTime * CharacterModel.scaleSpeed;
            this.scale.y -= Time.fixedDeltaTime * CharacterModel.scaleSpeed;
            this.scale.z -= Time.fixedDeltaTime * CharacterModel.scaleSpeed;
            this.transform.localScale = this.scale;
            yield return new WaitForFixedUpdate();
        }
    }
}
