using System.Collections;
using UnityEngine;

/// <summary>
/// Scene singleton on the camera: shakes it around its place.
/// </summary>
public class CameraShaker : MonoBehaviour
{
    public static CameraShaker Instance;

    Vector3 OriginalPos;

    private void Awake()
    {
        Instance = this;
        OriginalPos = transform.localPosition;
    }

    public IEnumerator Shake(float duration, float magnitude)
    {
        float Timing = 0;
        while (Timing < duration)
        {
            transform.localPosition = OriginalPos + new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude), 0);
            Timing += Time.deltaTime;
            yield return null;
        }
        // Back to the place kept in Awake, so overlapping shakes do not shift it.
        transform.localPosition = OriginalPos;
    }
}
