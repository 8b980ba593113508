/*
 * Forwards UI press and release events to the first PlayerMovement found in the scene at Start.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    PlayerMovement playerMovement;
    void Start()
    {
        playerMovement = FindObjectOfType<PlayerMovement>();
    }
    public void KeyPressed()
    {
        playerMovement.KeyPressed();
    }
    public void KeyUnPressed()
    {
        playerMovement.KeyUnPressed();
    }
}
