/*
 * Shared tag names, so CompareTag calls use one spelling.
 */
using UnityEngine;

public class Tags : MonoBehaviour
{
    public const string
        Bullet = "Bullet",
        Player = "Player",
        Wall = "Wall";
}
