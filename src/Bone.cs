/*
 * Drives a bone that orbits its parent's position once the game starts and shrinks after each
 * platform jump. Once nearly gone, it raises OnBoneDeath and destroys itself. It listens to
 * Corgi's start, jump and death events, and to the screenshot event, which destroys it. On Start
 * it grows from zero to 1.5 in a coroutine, and its shadow renderer is switched on only while a
 * downward ray finds a platform beneath.
 */
using UnityEngine;
using System.Collections;

public class Bone : MonoBehaviour
{
    public delegate void DefaultAction();

    public static event DefaultAction OnBoneDeath;

    public GameObject BoneShadow;
    public float BoneShrinkingSpeed;
    public float RotationSpeed;

    private Vector3 localScale;
    private Vector3 destinationScale;

    private bool isActive;
    private bool isShrinking;

    private const float rayDistance = 1.2f;
    /// <summary>
    /// Only bit 8 is set, so the shadow ray hits only objects on layer 8.
    /// </summary>
    private const int platformLayerMask = (1 << 8);

    /// <summary>
    /// Scales RotationSpeed: the speed methods set it to 0.5, 1 or 1.5.
    /// </summary>
    private float SpeedModification = 1f;
    
    void OnEnable()
    {
        Corgi.OnStartGame += StartMovement;
        Corgi.OnPlatformJump += ResetScale;
        Corgi.OnCorgiDeath += StopMovement;

        CaptureScreenshot.OnCaptureScreenshot += DestroyDreams;
    }
    void OnDisable()
    {
        Corgi.OnStartGame -= StartMovement;
        Corgi.OnPlatformJump -= ResetScale;
        Corgi.OnCorgiDeath -= StopMovement;

        CaptureScreenshot.OnCaptureScreenshot -= DestroyDreams;
    }
    void Start()
    {
        this.destinationScale = new Vector3(1.5f, 1.5f, 1.5f);
        StartCoroutine(this.TransitionIn());
    }

    void StartMovement()
    {
        // Snaps to full size before movement begins, whatever stage the grow-in has reached.
        this.localScale = destinationScale;
        this.transform.localScale = localScale;
        this.isActive = true;
    }

    void StopMovement()
    {
        this.isActive = false;
    }

    void DestroyDreams()
    {
        Destroy(this.gameObject);
    }

    void ResetScale()
    {
        // Each jump restores full size and turns shrinking on, so the bone shrinks again from 1.5
        // after every jump.
        this.localScale = destinationScale;
        this.transform.localScale = localScale;
        this.isShrinking = true;
    }

    void Update()
    {
        this.UpdateGroundShadow();

        // The shadow keeps updating while inactive, such as during the grow-in and after death.
        if (!this.isActive)
        {
            return;
        }

        this.transform.RotateAround(transform.parent.position, Vector3.up, RotationSpeed * this.SpeedModification * Time.deltaTime);

        this.UpdateBoneSize();
    }

    void UpdateBoneSize()
    {
        if (!this.isShrinking)
        {
            return;
        }

        // Each axis drops by BoneShrinkingSpeed per second; at 0.5 per second, a bone at 1.5 falls
        // under 0.01 in about 3 seconds.
        this.localScale -= Vector3.one * this.BoneShrinkingSpeed * Time.deltaTime;

        if (this.localScale.x < 0.01f)
        {
            this.isActive = false;

            if (Bone.OnBoneDeath != null)
            {
                Bone.OnBoneDeath();
            }

            // Destroy takes effect after the current frame, so the scale is still written below.
            Destroy(this.gameObject);
        }

        this.transform.localScale = localScale;
    }

    void UpdateGroundShadow()
    {
        RaycastHit hit;
        Ray ray = new Ray(transform.position, Vector3.down);
        
        if (Physics.Raycast(ray, out hit, rayDistance, platformLayerMask))
        {
            this.BoneShadow.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            this.BoneShadow.GetComponent<Renderer>().enabled = false;
        }
    }

    public void ReverseRotation()
    {
        this.RotationSpeed = -this.RotationSpeed;
    }

    public void HalfSpeed()
    {
        this.SpeedModification = 0.5f;
    }

    public void NormalSpeed()
    {
        this.SpeedModification = 1f;
    }

    public void SpeedUp()
    {
        this.SpeedModification = 1.5f;
    }

    IEnumerator TransitionIn()
    {
        this.localScale = Vector3.zero;
        this.transform.localScale = localScale;

        yield return new WaitForSeconds(0.6f);

        Vector3 deltaVector = destinationScale - this.transform.localScale;

        // Each step covers about 2 × fixedDeltaTime of the remaining distance, easing in; with
        // 0.02 s steps that is 4% of the gap, until it is under 0.01.
        while (this.destinationScale.x - this.localScale.x > 0.01f)
        {
            this.localScale += deltaVector * 2f * Time.fixedDeltaTime;

            this.transform.localScale = localScale;
            deltaVector = this.destinationScale - this.localScale;
            yield return new WaitForFixedUpdate();
        }

        // Snaps to the exact target, since the easing only approaches it.
        this.localScale = this.destinationScale;
        this.transform.localScale = localScale;
    }
}
