/*
 * Restart shows the screen loader and sets its End animator flag.
 */
using UnityEngine;
public class MenuOptions : MonoBehaviour
{
    public Animator ScreenLoader;
    public void Restart()
    {
        ScreenLoader.gameObject.SetActive(true);
        ScreenLoader.SetBool("End", true);
    }
}
