/*
 * Moves a balloon up from a fixed offset below and beside the camera. It pops on any trigger
 * contact and is removed after spending deathTime seconds out of view.
 */
using UnityEngine;

public class Balloon : MonoBehaviour
{
    private const float deathTime = 3;

    private Vector3 position;

    public float FloatingSpeed;
    public GameObject BalloonPop;

    private bool isVisible;
    private float deathTimer;

    void Awake()
    {
        this.isVisible = false;
        this.deathTimer = 0f;

        this.position = Camera.main.transform.position;
        this.position.x += 20f;
        this.position.z += 20f;
        this.position.y -= 32f;

        this.transform.position = position;
    }

    void Update()
    {
        this.position.y += Time.deltaTime * FloatingSpeed;
        this.transform.position = position;

        // The timer runs only while off-screen and restarts each time the balloon leaves view, so
        // a balloon that never appears is removed after 3 seconds.
        if (!this.isVisible)
        {
            this.deathTimer += Time.deltaTime;

            if (this.deathTimer > Balloon.deathTime)
            {
                Destroy(this.gameObject);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // The pop effect is spawned where the balloon was and removed after 4 seconds.
        GameObject clone = Instantiate(this.BalloonPop, this.transform.position, this.transform.rotation) as GameObject;
        Destroy(clone, 4f);
        Destroy(this.gameObject);
    }

    void OnBecameInvisible()
    {
        this.isVisible = false;
        this.deathTimer = 0f;
    }

    void OnBecameVisible()
    {
        this.isVisible = true;
    }
}
