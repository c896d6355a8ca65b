using UnityEngine;
using System.Collections;

public class Shutter : MonoBehaviour {

    private Renderer myRenderer;
    private Color color;

    void OnEnable()
    {
        Corgi.OnCorgiDeath += FlashScreen;
    }

    void OnDisable()
    {
        Corgi.OnCorgiDeath -= FlashScreen;
    }

	// Use this for initialization
	void Awake () {
        this.myRenderer = this.GetComponent<Renderer>();
	}

    void FlashScreen() {
        StartCoroutine(this.FlashScreenRoutine());
    }
	
    System.Collections.IEnumerator FlashScreenRoutine() {
        // The fade starts after the current frame so the flash is drawn on top of it.
        yield return new WaitForEndOfFrame();
        this.color = Color.white;
        while(this.color.a > 0f) {
            yield return new WaitForEndOfFrame();
            // Frame time times 4 fades in about 0.25 s; alpha may end slightly below zero and is
            // applied once more after the loop.
            this.color.a -= Time.deltaTime * 4f;
            this.myRenderer.material.color = this.color;
        }
        this.myRenderer.material.color = this.color;
    }
}
