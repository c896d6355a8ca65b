/*
 * Acts as the selection slot of a carousel. When a Character or InAppPurchase holder enters its
 * trigger, it moves the holder's first child under itself, updates the Name and Center labels and
 * the PlayBuy button, and tells the child it is selected. On exit it hands its own first child
 * back to the leaving holder and deselects it.
 */
using UnityEngine;

public class CharacterSelect : MonoBehaviour {

    public TextMesh Name;
    public TextMesh Center;

    public PlayBuyButton PlayBuy;

    MeshRenderer textMeshRenderer;

	// Use this for initialization
	void Start () {
        this.textMeshRenderer = this.Name.GetComponent<MeshRenderer>();
	}

    void OnTriggerEnter(Collider other) {
        if (other.tag == "Character") {
            // Assumes child 0 of the holder is the model to show.
            Transform model = other.transform.GetChild(0);
            CharacterModel cModel = model.GetComponent<CharacterModel>();
            model.parent = this.transform;

            // White for owned characters, gray for locked ones.
            if (cModel.IsUnlocked == true)
                this.textMeshRenderer.material.color = Color.white;
            else
                this.textMeshRenderer.material.color = Color.gray;

            this.Name.text = cModel.Name;
            this.Center.text = "chases";
            this.Center.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            PlayBuy.SetCharacterState(cModel);
            model.SendMessage("CharacterSelected");
        }

        if (other.tag == "InAppPurchase") {
            Transform model = other.transform.GetChild(0);
            InAppPurchaseInfo iapInfo = model.GetComponent<InAppPurchaseInfo>();
            model.parent = this.transform;
            this.Name.text = string.Empty;
            this.Center.text = "In-App Purchase:\n" + iapInfo.Name;
            this.Center.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            PlayBuy.SetIAPState(iapInfo);
            model.SendMessage("CharacterSelected");
        }

    }

    void OnTriggerExit(Collider other) {
        if (other.tag == "Character") {
            // Returns whichever model is this slot's child 0. That is the one taken in
            // OnTriggerEnter only if holders enter and leave one at a time.
            Transform model = this.transform.GetChild(0);
            model.parent = other.transform;
            model.SendMessage("CharacterDeselected");
        }
        if (other.tag == "InAppPurchase") {
            Transform iapPrefab = this.transform.GetChild(0);
            iapPrefab.parent = other.transform;
            iapPrefab.SendMessage("CharacterDeselected");
        }
    }
}
