/*
 * Starts the duck at a fixed offset above and beside the camera and moves it toward −x and +z at
 * about 1.41 units per second, since the direction vector is not normalized.
 */
using UnityEngine;

public class EvilDuck : MonoBehaviour
{
    private Vector3 position;
    private Vector3 direction;

    void Start()
    {
        this.position = Camera.main.transform.position;
        this.position.y += 2.5f;
        this.position.x += 8f;
        this.position.z += -8f;

        this.transform.position = this.position;

        this.direction = new Vector3(-1f, 0, 1f);
    }

    void Update()
    {
        this.position += this.direction * Time.deltaTime;
        this.transform.position = position;
    }
}
