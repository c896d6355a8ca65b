/*
 * Spawns background decoration by listening to Corgi's static events while enabled. A random flyer
 * from four prefabs appears at Start and then on every fourth platform jump, and an EvilDuck
 * appears whenever the corgi dies.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
    public GameObject Balloon;
    public GameObject FlyingPig;
    public GameObject Duck;
    public GameObject Airplane;
    public GameObject EvilDuck;

    private int spawnCount;

    void Start()
    {
        this.spawnCount = 0;

        SpawnRandomObject();
    }

    void OnEnable()
    {
        Corgi.OnPlatformJump += SpawnRandomObject;
        Corgi.OnCorgiDeath += SpawnEvilDuck;
    }

    void OnDisable()
    {
        Corgi.OnPlatformJump -= SpawnRandomObject;
        Corgi.OnCorgiDeath -= SpawnEvilDuck;
    }

    void SpawnRandomObject()
    {
        // Trace: Start spawns at count 0 and leaves 1; jumps at counts 1, 2 and 3 spawn nothing,
        // so the fourth jump spawns next.
        if (this.spawnCount % 4 == 0)
        {
            // Integer Random.Range excludes the upper bound, so 0 to 3 each pick one prefab and
            // default is never reached.
            switch (Random.Range(0, 4))
            {
                case 0:
                    Instantiate(this.Balloon);
                    break;

                case 1:
                    Instantiate(FlyingPig);
                    break;

                case 2:
                    Instantiate(Duck);
                    break;

                case 3:
                    Instantiate(Airplane);
                    break;

                default:
                    break;
            }

            this.spawnCount = 0;
        }
        this.spawnCount++;
    }

    void SpawnEvilDuck()
    {
        Instantiate(this.EvilDuck);
    }
}
