/*
 * Picks one of four flight directions at random, places the object on the matching side of the
 * camera, turns it to face its path and moves it at FlightSpeed each frame. It is removed after
 * three seconds spent out of view.
 */
using UnityEngine;

public class FlyingObject : MonoBehaviour
{
    private const float deathTime = 3;

    enum FlightDirection { NorthWest, NorthEast, SouthWest, SouthEast };

    private FlightDirection direction;

    public float YLevel;
    public float MinX;
    public float FlightSpeed;

    private Vector3 position;
    private Vector3 directionVector;

    private bool isVisible;
    private float deathTimer;

    void Start()
    {
        this.isVisible = false;

        this.direction = (FlightDirection)Random.Range(0, 4);

        // Each case pairs a world vector with the y rotation facing it: +z at 0, +x at 90, −x at
        // 270 and −z at 180. +z and −x start on the east side, and +x and −z on the west.
        switch (this.direction)
        {
            case FlightDirection.NorthWest:
                SetRandomEastPosition();
                this.directionVector = new Vector3(0f, 0f, 1f);
                this.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                break;

            case FlightDirection.NorthEast:
                this.directionVector = new Vector3(1f, 0f, 0f);
                this.transform.eulerAngles = new Vector3(0f, 90f, 0f);
                SetRandomWestPosition();
                break;

            case FlightDirection.SouthWest:
                this.directionVector = new Vector3(-1f, 0f, 0f);
                this.transform.eulerAngles = new Vector3(0f, 270f, 0f);
                SetRandomEastPosition();
                break;

            case FlightDirection.SouthEast:
                this.directionVector = new Vector3(0f, 0f, -1f);
                this.transform.eulerAngles = new Vector3(0f, 180f, 0f);
                SetRandomWestPosition();
                break;
        }
    }

    void SetRandomEastPosition()
    {
        this.position = Camera.main.transform.position;

        // With MinX 5 and a modifier of 10, x moves by +10 and z by −5.
        float modifier = Random.Range(this.MinX, this.MinX + 15f);
        this.position.x += modifier;
        this.position.y += this.YLevel;
        this.position.z += modifier - 15f;

        this.transform.position = position;
    }

    void SetRandomWestPosition()
    {
        this.position = Camera.main.transform.position;

        // The range is passed from MinX down toward MinX−15; a modifier of −5 moves x by −5 and z
        // by +10.
        float modifier = Random.Range(this.MinX, this.MinX - 15f);
        this.position.x += modifier;
        this.position.y += this.YLevel;
        this.position.z += modifier + 15f;

        this.transform.position = position;
    }

    void Update()
    {
        this.transform.position += this.directionVector * this.FlightSpeed * Time.deltaTime;

        // isVisible starts false, so an object that is never seen is destroyed 3 seconds after
        // spawning.
        if (!this.isVisible)
        {
            this.deathTimer += Time.deltaTime;

            if (this.deathTimer > FlyingObject.deathTime)
            {
                Destroy(this.gameObject);
            }
        }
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
