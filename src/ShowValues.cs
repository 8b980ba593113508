/*
 * Shows a floating number: ShowValue detaches CanvasGO and starts a coroutine that shows "-Value",
 * drifts this object upward for ValueTime seconds, then destroys its parent.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ShowValues : MonoBehaviour
{
    public int Value = 1;
    public TextMeshProUGUI ValueText;
    [SerializeField] private float ValueTime = 0.50f;
    public Transform CanvasGO;

    public void ShowValue()
    {
        // Detached, CanvasGO no longer follows its former parent's movement.
        CanvasGO.SetParent(null);
        StartCoroutine(ShowValueCor());
    }

    private IEnumerator ShowValueCor()
    {
        ValueText.text = "-" + Value;
        gameObject.SetActive(true);
        float Timing = 0;
        while (Timing < ValueTime)
        {
            // Moves one unit per second along local up, so the default 0.5 s rises about half a
            // unit.
            gameObject.transform.position += gameObject.transform.up * Time.deltaTime;
            Timing += Time.deltaTime;
            yield return null;
        }
        Destroy(gameObject.transform.parent.gameObject);
    }
}
