/*
 * On player contact, shows sparks, pushes the player's rigidbody off the wall by a randomly scaled
 * force, and plays one of two hit clips with random pitch and volume.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class WallBounce : MonoBehaviour
{
    private AudioSource source;
    [SerializeField] private float Force = 300f;
    private float min = 1;
    private float max = 1.5f;
    private float minPitch = 0.95f;
    private float maxPitch = 1.05f;
    private float minVolume = 0.6f;
    private float maxVolume = 0.8f;
    public AudioClip HitLaserClip, HitLaserClip2;
    public GameObject Sparks;

    private void Awake()
    {
        // Needs an AudioSource on the same object.
        source = GetComponent<AudioSource>();
    }
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag(Tags.Player))
        {
            // Sparks that are already active keep their current position.
            if (!Sparks.activeSelf)
            {
                Sparks.SetActive(true);
                Sparks.transform.position = collision.GetContact(0).point;
            }

            Rigidbody rb = collision.gameObject.GetComponent<Rigidbody>();
            // The up component is velocity's cosine with up, from -1 to 1; velocity straight along
            // up gives up + right before normalizing.
            Vector3 dotproduct = (Vector3.Dot(rb.velocity, transform.up) * transform.up / rb.velocity.magnitude + transform.right);

            float Multiplier = Random.Range(min, max);
            rb.AddForce((Force * (dotproduct / dotproduct.magnitude)) * Multiplier, ForceMode.Force);
            // Multipliers above 1.25, the upper half of 1 to 1.5, play HitLaserClip; the rest play
            // HitLaserClip2.
            if (Multiplier > 1.25)
            {
                PlayAudio(HitLaserClip);
                return;
            }
            PlayAudio(HitLaserClip2);
        }
    }
    /// <summary>
    /// Plays Audio Clip On Run Time
    /// </summary>
    public void PlayAudio(AudioClip clip)
    {
        source.clip = clip;
        source.pitch = Random.Range(minPitch, maxPitch);
        source.volume = Random.Range(minVolume, maxVolume);
        source.Play();
    }
}
