/*
 * Runs one round as three phases in sequence. First it spawns the human and enemy shooters and
 * counts down, then it waits while more than one shooter remains, then it shows the result and the
 * next panel. Every spawned shooter's PlayerHealth goes into EnemyManager.PlayersHealths, the list
 * the later phases read. Shooters spawn with IsAlive false and are released together at Go.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public TextMeshProUGUI CountingText;
    public List<Transform> Points;
    float waitTime = 1f;

    EnemyManager enemyManager;

    public GameObject Player, Enemy;
    WaitForSeconds TimeBetweenLabs;
    public GameObject NextPanal;
    public TextMeshProUGUI TheResultText;

    private void Awake()
    {
        enemyManager = GetComponent<EnemyManager>();
        // One cached one-second wait serves every pause in the round.
        TimeBetweenLabs = new WaitForSeconds(waitTime);
        StartCoroutine(GameLoop());
    }
    IEnumerator GameLoop()
    {
        yield return StartCoroutine(StartGameLoop());
        yield return StartCoroutine(PlayingGameLoop());
        yield return StartCoroutine(EndGameLoop());
    }

    IEnumerator StartGameLoop()
    {

        CreatePlayers();

        CountingText.text = 3.ToString();

        yield return TimeBetweenLabs;

        CountingText.text = 2.ToString();

        yield return TimeBetweenLabs;

        CountingText.text = 1.ToString();

        yield return TimeBetweenLabs;

        CountingText.text = "Go !";

        for (int i = 0; i < enemyManager.PlayersHealths.Count; i++)
        {
            enemyManager.PlayersHealths[i].IsAlive = true;
        }

        yield return TimeBetweenLabs;

        CountingText.text = "";
    }

    private void CreatePlayers()
    {
        // The human takes a random point first, so it sits at index 0 of PlayersHealths.
        int x = Random.Range(0, Points.Count);
        GameObject _Player = Instantiate(Player, Points[x].position, Points[x].rotation);
        enemyManager.PlayersHealths.Add(_Player.GetComponent<PlayerHealth>());
        // Removing used points keeps two shooters from sharing a spot, and the list is empty
        // afterwards.
        Points.Remove(Points[x]);

        // The bound i is fixed before the loop, so every remaining point gets one enemy even as
        // Points shrinks. For example, 4 points give 1 human and 3 enemies.
        for (int i = Points.Count, j = 0; j < i; j++)
        {
            int y = Random.Range(0, Points.Count);
            GameObject _Player2 = Instantiate(Enemy, Points[y].position, Points[y].rotation);
            enemyManager.PlayersHealths.Add(_Player2.GetComponent<PlayerHealth>());
            Points.Remove(Points[y]);
        }

        for (int i = 0; i < enemyManager.PlayersHealths.Count; i++)
        {
            enemyManager.PlayersHealths[i].IsAlive = false;
        }

    }

    IEnumerator PlayingGameLoop()
    {
        // Polls every frame until at most one entry is left in the list.
        while (enemyManager.PlayersHealths.Count > 1)
        {
            yield return null;
        }
    }

    IEnumerator EndGameLoop()
    {
        // An empty list means the last two fell together, so the human lost too.
        if (enemyManager.PlayersHealths.Count > 0 && enemyManager.PlayersHealths[0].IsHuman)
        {
            TheResultText.text = "You Won !";
        }
        else
        {
            TheResultText.text = "You Lost !";
        }
        ControlCheeringSounds.Instance.WhenFinished();

        // Three one-second waits keep the result on screen for three seconds before the next panel
        // appears.
        yield return TimeBetweenLabs;
        yield return TimeBetweenLabs;
        yield return TimeBetweenLabs;

        NextPanal.SetActive(true);
    }

}
