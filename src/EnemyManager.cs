/*
 * Holds scene-wide state for the fighters: a singleton that is looked up once and exposes the list
 * of PlayerHealth components still in play, plus one bundle of UI widgets for charge, health and
 * cooldown. PlayerHealth removes itself from the list when it dies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EnemyManager : MonoBehaviour
{
    private static EnemyManager instance;
    public static EnemyManager Instance
    {
        get
        {
            // Searched for only on first access, then cached, so later calls skip the scene
            // search.
            if (instance == null)
            {
                instance = FindObjectOfType<EnemyManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// PlayerHealth.Died removes each fighter as it dies.
    /// </summary>
    public List<PlayerHealth> PlayersHealths;

    public PlayerCanvasItems playerCanvasItems;
    [System.Serializable]
    public class PlayerCanvasItems
    {
        public Slider ChargeSlider;
        public Image ChargeImage;
        public Slider HealthSlider;
        public Image CoolDownImage;
        public TextMeshProUGUI CoolDownText;
        public TextMeshProUGUI Text1;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
