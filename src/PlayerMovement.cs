/*
 * Drives the player's spin and its charge-and-shoot input. FixedUpdate spins ObjectToRotate every
 * step, easing toward MaxRotateSpeed while idle and toward zero while IsShooting. KeyPressed
 * starts charging if PlayerAttack allows a shot, Update then calls Charging every frame, and
 * KeyUnPressed fires the shot and shakes the camera. When shooting is not allowed, pressing Space
 * plays an empty-fire sound.
 */
using UnityEngine;
using TMPro;
public class PlayerMovement : MonoBehaviour
{
    public float MaxRotateSpeed = 5;
    public float RotateSpeed = 5;
    public Transform ObjectToRotate;
    public float NotRotateSpeed;
    PlayerAttack playerAttack;
    PlayerHealth playerHealth;
    /// <summary>
    /// While true, the spin slows toward a stop and Update keeps charging.
    /// </summary>
    public bool IsShooting;
    float minPitch = .95f, maxPitch = 1.05f;
    float minVolume = .8f, maxVolume = 1;
    [HideInInspector]public AudioSource source;
    public AudioClip ChargingClip,FireEmptyClip;
    // Start is called before the first frame update
    void Start()
    {
        playerHealth = GetComponent<PlayerHealth>();
        playerAttack = GetComponent<PlayerAttack>();
        source = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!playerHealth.IsAlive)
            return;
        Shoot();
    }
    private void FixedUpdate()
    {
        if (playerHealth.CurrentHealth>0)
        {
            Rotate();
        }
    }
    void Rotate()
    {
        if (IsShooting)
        {
            ObjectToRotate.Rotate(0, 0, NotRotateSpeed);
            // Inside FixedUpdate, deltaTime is the fixed step; at 0.02 each step closes 40% of the
            // gap, so 5 becomes 3, then 1.8.
            NotRotateSpeed = Mathf.Lerp(NotRotateSpeed, 0, Time.deltaTime * 20);
            // Copied so the idle branch resumes accelerating from the slowed speed, not from full
            // speed.
            RotateSpeed = NotRotateSpeed;
            return;
        }
        ObjectToRotate.Rotate(0, 0, RotateSpeed);
        RotateSpeed = Mathf.Lerp(RotateSpeed,MaxRotateSpeed, Time.deltaTime * 20);
        // Reset so the next charge starts slowing from full speed.
        NotRotateSpeed = MaxRotateSpeed;
    }
    void Shoot()
    {
        if (!playerAttack.CanShoot)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                PlayAudio(FireEmptyClip);
            }
            return;
        }
        if (IsShooting)
        {
            playerAttack.Charging();
        }
    }
    public void KeyPressed()
    {
        if (!playerHealth.IsAlive)
            return;
        if (!playerAttack.CanShoot)
        {
            // GetKeyDown is true only in the frame Space went down, so a UI press without Space
            // plays no sound.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                PlayAudio(FireEmptyClip);
            }
            return;
        }
        IsShooting = true;
        PlayAudio(ChargingClip);
    }
    public void KeyUnPressed()
    {
        if (!playerHealth.IsAlive)
            return;
        if (IsShooting)
        {
            StartCoroutine(CameraShaker.Instance.Shake(.1f, .05f));
            playerAttack.Shoot();
        }
    }
    public void PlayAudio(AudioClip clip)
    {
        source.clip = clip;
        source.pitch = Random.Range(minPitch, maxPitch);
        source.volume = Random.Range(minVolume, maxVolume);
        source.Play();
    }

}
