/*
 * Provides handlers that reload the scene at build index 1 or hide this object, and a coroutine
 * that hides it after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    void Start()
    {
    }
    IEnumerator StartCor()
    {
        yield return new WaitForSeconds(1);
        gameObject.SetActive(false);
    }
    public void Restart()
    {
        SceneManager.LoadScene(1);
    }
    public void TurnOff()
    {
        gameObject.SetActive(false);
    }
}
