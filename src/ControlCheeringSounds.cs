using UnityEngine;

/// <summary>
/// Scene singleton for the crowd: cheers when the match is over.
/// </summary>
public class ControlCheeringSounds : MonoBehaviour
{
    public static ControlCheeringSounds Instance;

    public AudioClip CheeringClip;
    AudioSource source;

    private void Awake()
    {
        Instance = this;
        source = GetComponent<AudioSource>();
    }

    public void WhenFinished()
    {
        source.clip = CheeringClip;
        source.Play();
    }
}
