/*
 * Runs a cloud through a state machine each frame: it fades in to 0.8 alpha, drifts along z for 30
 * seconds, fades out, then spawns the NewCloud prefab in its place and destroys itself. Start
 * places it below the camera at a random offset.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    private const float fadeSpeed = 1f;
    private const float lifeTime = 30;

    enum CloudState { FadeIn, Floating, FadeOut, SpawnNew };

    private CloudState currentState;
    private Vector3 position;
    private Color color;
    private float floatingSpeed;
    private float timer;

    public GameObject NewCloud;

    void Start()
    {
        this.position = Camera.main.transform.position;
        this.position.y -= 10f;

        float modifier = Random.Range(5f, 25f);
        this.position.x += modifier;
        // The same modifier moves x and z, so clouds start along a diagonal; for example, 10 gives
        // x +10 and z −10.
        this.position.z += modifier - 20f;

        this.transform.position = position;
        this.currentState = CloudState.FadeIn;
        this.color = new Color(1f, 1f, 1f, 0f);
        this.floatingSpeed = Random.Range(1f, 2f);
    }

    void Update()
    {
        switch (currentState)
        {
            case CloudState.FadeIn:
                this.FadeIn();
                break;

            case CloudState.Floating:
                this.Floating();
                break;

            case CloudState.FadeOut:
                this.FadeOut();
                break;

            case CloudState.SpawnNew:
                this.SpawnNew();    
                break;
        }
    }

    void FadeIn()
    {
        // At fadeSpeed 1, alpha rises by 1 per second, so reaching 0.8 takes about 0.8 seconds.
        this.color.a += Time.deltaTime * fadeSpeed;
        if (color.a > 0.8f)
        {
            this.color.a = 0.8f;
            this.currentState = CloudState.Floating;
        }

        GetComponent<Renderer>().material.color = color;
    }

    void FadeOut()
    {
        this.color.a -= Time.deltaTime * fadeSpeed;
        if (color.a < 0f)
        {
            this.color.a = 0;
            this.currentState = CloudState.SpawnNew;
        }

        GetComponent<Renderer>().material.color = color;
    }

    void Floating()
    {
        this.position.z += this.floatingSpeed * Time.deltaTime;
        this.transform.position = position;

        // timer starts at its default of 0, is never reset and counts only while floating.
        this.timer += Time.deltaTime;

        if (this.timer > Cloud.lifeTime)
        {
            this.currentState = CloudState.FadeOut;
        }
    }

    void SpawnNew()
    {
        // Runs once, since destroying this object ends its Updates.
        Instantiate(this.NewCloud, this.transform.position, this.transform.rotation);
        Destroy(this.gameObject);
    }
}
