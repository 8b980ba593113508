/*
 * Drives the player's HUD on the shared canvas from EnemyManager. It covers the charge bar and its
 * red-to-green colour, the health slider, and a briefly shown text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerEffects : MonoBehaviour
{
    public Slider ChargeSlider;
    public Image ChargeImage;
    public GameObject Text1;

    public Color Red, Green;

    public Slider HealthSlider;

    public void ChargeUI(float value)
    {
        ChargeSlider.value = value;
        // Color.Lerp clamps, so 0 gives pure Red and 1 pure Green.
        ChargeImage.color = Color.Lerp(Red, Green, value);
    }

    public IEnumerator ShowPlusOne()
    {
        Text1.SetActive(true);
        yield return new WaitForSeconds(1);
        Text1.SetActive(false);
    }

    public void CoolingDown()
    {
        // Eases toward zero by a deltaTime fraction each frame, so the bar drains fast at first
        // and slows near empty.
        ChargeSlider.value = Mathf.Lerp(ChargeSlider.value, 0, Time.deltaTime);
        ChargeImage.color = Color.Lerp(Red, Green, ChargeSlider.value);
    }

    private void Start()
    {
        HealthSlider = EnemyManager.Instance.playerCanvasItems.HealthSlider;
        ChargeSlider = EnemyManager.Instance.playerCanvasItems.ChargeSlider;
        ChargeImage = EnemyManager.Instance.playerCanvasItems.ChargeImage;
        Text1 = EnemyManager.Instance.playerCanvasItems.Text1.gameObject;
    }

    /// <summary>
    /// Sets the maximum and fills the bar; later UpdateUI values are read against this maximum.
    /// </summary>
    public void SetSlide(float MaxHealth)
    {
        HealthSlider.maxValue = MaxHealth;
        HealthSlider.value = MaxHealth;
    }
    public void UpdateUI(float CurrentHealth)
    {
        HealthSlider.value = CurrentHealth;
    }



}
