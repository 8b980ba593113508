/*
 * Picks one of three difficulty levels at random when the object wakes. It copies that level's
 * tuning into the sibling EnemyMovement and EnemyAttack components. Because Awake runs before
 * those components' Start, EnemyMovement schedules its random shots with the interval already
 * chosen here. EnemyMovement also reads EnemyLvl every second to decide how often the AI may fire
 * at a spotted player.
 */
using UnityEngine;

public class EnemyLevel : MonoBehaviour
{   
    public enum Level { Easy,Medium,Hard };
    public Level EnemyLvl;

    /// <summary>
    /// Radius of the sphere cast used to spot a player; Easy uses the widest, 0.5.
    /// </summary>
    public float EasyRadius = 0.5f;
    public float EasyMinChargingSeconds = 0.5f;
    public float EasyMaxChargingSeconds = 1.5f;
    /// <summary>
    /// Range in seconds from which the interval between untargeted random shots is drawn.
    /// </summary>
    public float EasyMinRandomHit = 10;
    public float EasyMaxRandomHit = 20;

    public float MediumRadius = 0.3f;
    public float MediumMinChargingSeconds = 0.2f;
    public float MediumMaxChargingSeconds = 2;
    public float MediumMinRandomHit = 15;
    public float MediumMaxRandomHit = 25;

    public float HardRadius = 0.1f;
    public float HardMinChargingSeconds = 0.2f;
    public float HardMaxChargingSeconds = 2;
    public float HardMinRandomHit = 20;
    public float HardMaxRandomHit = 30;

    EnemyAttack enemyAttack;
    EnemyMovement enemyMovement;

    private void Awake()
    {
        enemyAttack = GetComponent<EnemyAttack>();
        enemyMovement = GetComponent<EnemyMovement>();

        // The integer Random.Range excludes its upper bound, so 0, 1 and 2 each come up one time
        // in three and the default branch is never reached.
        switch (Random.Range(0, 3))
        {
            case 0:
                EnemyLvl = Level.Easy;
                break;
            case 1:
                EnemyLvl = Level.Medium;
                break;
            case 2:
                EnemyLvl = Level.Hard;
                break;
            default:
                break;
        }
        // Must come after the two GetComponent calls, since it writes into both components.
        WhatToChangeWithLevel();
    }

    private void WhatToChangeWithLevel()
    {
        // Each level sets the same five values; a level that skipped one would leave that
        // component's inspector default in place.
        switch (EnemyLvl)
        {
            case Level.Easy:
                enemyMovement.RadiusVision = EasyRadius;
                enemyMovement.MinTimeToRandomShoot = EasyMinRandomHit;
                enemyMovement.MaxTimeToRandomShoot = EasyMaxRandomHit;
                enemyAttack.minTime = EasyMinChargingSeconds;
                enemyAttack.MaxTime = EasyMaxChargingSeconds;
                break;
            case Level.Medium:
                enemyMovement.RadiusVision = MediumRadius;
                enemyMovement.MinTimeToRandomShoot = MediumMinRandomHit;
                enemyMovement.MaxTimeToRandomShoot = MediumMaxRandomHit;
                enemyAttack.minTime = MediumMinChargingSeconds;
                enemyAttack.MaxTime = MediumMaxChargingSeconds;
                break;
            case Level.Hard:
                enemyMovement.RadiusVision = HardRadius;
                enemyMovement.MinTimeToRandomShoot = HardMinRandomHit;
                enemyMovement.MaxTimeToRandomShoot = HardMaxRandomHit;
                enemyAttack.minTime = HardMinChargingSeconds;
                enemyAttack.MaxTime = HardMaxChargingSeconds;
                break;
            default:
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
