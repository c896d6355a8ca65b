/*
 * Selection slot for chase objects. When a ChaseObject holder enters, its first child moves under
 * BoneRotation with zeroed angles, its name and lock state are shown, PlayBuy is set for it, and
 * it is sent CharacterSelected. On exit the model returns to the holder and is deselected.
 */
using UnityEngine;

public class ChaseObjectSelect : MonoBehaviour {
    public TextMesh Name;

    public PlayBuyButton PlayBuy;

    public Transform BoneRotation;

    MeshRenderer textMeshRenderer;

    void Start() {
        this.textMeshRenderer = this.Name.GetComponent<MeshRenderer>();
    }

    void OnTriggerEnter(Collider other) {
        if (other.tag == "ChaseObject") {
            Transform model = other.transform.GetChild(0);
            CharacterModel cModel = model.GetComponent<CharacterModel>();
            model.parent = BoneRotation;
            model.localEulerAngles = Vector3.zero;
            Name.text = cModel.Name;
            PlayBuy.SetBoneState(cModel);

            if (cModel.IsUnlocked) {
                textMeshRenderer.material.color = Color.white;
                // Sent to the components on this same GameObject, telling them whether the chosen
                // object is unlocked.
                this.SendMessage("SetUnlocked", true);
            }
            else {
                textMeshRenderer.material.color = Color.gray;
                this.SendMessage("SetUnlocked", false);
            }

            model.SendMessage("CharacterSelected");
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.tag == "ChaseObject") {
            // Takes BoneRotation's first child, assuming it is the model placed there on enter.
            Transform model = BoneRotation.GetChild(0);
            model.parent = other.transform;
            model.SendMessage("CharacterDeselected");
            // Unlocked models are re-angled every frame by their own Update, which replaces this
            // yaw.
            model.localEulerAngles = new Vector3(0f, 270f, 0f);
        }
    }

    public void DisableForIAP() {
        MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshes.Length; i++)
        {
            meshes[i].enabled = false;
        }
        Name.text = string.Empty;
    }

    public void EnableForIAP() {
        MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshes.Length; i++)
        {
            meshes[i].enabled = true;
        }

        // Restores the label from the first CharacterModel found on this object or its children;
        // if none is found the label stays empty.
        CharacterModel characterModel = this.GetComponentInChildren<CharacterModel>();
        if (characterModel != null) {
            Name.text = characterModel.Name;
        }
    }

}
