/*
 * Runs the AI shooter's decisions: it spins the gun, watches for a player with a sphere cast down
 * the barrel, and also fires at random intervals. In both cases it starts EnemyAttack's charge
 * coroutine. IsShooting is shared with EnemyAttack: it is set here when a charge begins and
 * cleared there when the shot leaves, and while it is set the spin slows down. A roll every
 * second, weighted by the EnemyLevel difficulty, decides whether a spotted player may be fired at.
 */
using UnityEngine;

public class EnemyMovement : MonoBehaviour
{
    public Transform ObjectToRotate;
    float minPitch = 0.95f, maxPitch = 1.05f;
    float minVolume = 0.8f, maxVolume = 1f;

    public float MaxRotateSpeed = 5f, RotateSpeed = 5;
    public float NotRotateSpeed;

    public bool IsShooting;

    EnemyAttack enemyAttack;
    EnemyLevel enemyLevel;
    PlayerHealth playerHealth;


    [HideInInspector]
    public AudioSource source = null;
    public AudioClip ChargingClip;

    public LayerMask PlayerLayer;
    public Transform BulletTransform;


    public float Distance = 50;
    public float RadiusVision = 0.3f;

    public float MinTimeToRandomShoot = 15, MaxTimeToRandomShoot = 25;

    public float MaxDistanceFromNearestPlayer = 1;

    public bool AICanShoot;

    // Start is called before the first frame update
    void Start()
    {
        playerHealth = GetComponent<PlayerHealth>();
        enemyAttack = GetComponent<EnemyAttack>();
        enemyLevel = GetComponent<EnemyLevel>();
        source = GetComponent<AudioSource>();
        // ChangeState runs at once and then every second.
        InvokeRepeating("ChangeState", 0, 1);
        // The first delay and the repeat interval are each drawn once, so this object's
        // random-shot rhythm stays fixed. EnemyLevel has already set the range in Awake.
        InvokeRepeating("RandomHit", Random.Range(MinTimeToRandomShoot, MaxTimeToRandomShoot), Random.Range(MinTimeToRandomShoot, MaxTimeToRandomShoot));
    }

    void ChangeState()
    {
        switch (enemyLevel.EnemyLvl)
        {
            case EnemyLevel.Level.Easy:
                // Integer Random.Range gives 0, 1 or 2, so Easy may fire in one second out of
                // three, and Medium in one out of two.
                AICanShoot = Random.Range(0, 3) != 0 ? false : true;
                break;
            case EnemyLevel.Level.Medium:
                AICanShoot = Random.Range(0, 2) != 0 ? false : true;
                break;
            case EnemyLevel.Level.Hard:
                // Hard is allowed on both 0 and 1, two seconds out of three.
                AICanShoot = Random.Range(0, 3) > 1 ? false : true;
                break;
            default:
                break;
        }
    }

    void RandomHit()
    {
        // GameManager keeps IsAlive false during the countdown, so no random shot starts before
        // Go.
        if (!playerHealth.IsAlive) return;
        if (IsShooting) return;
        if (!enemyAttack.CanShoot) return;

        IsShooting = true;

        PlayAudio(ChargingClip);

        StartCoroutine(enemyAttack.Charging());

    }


    void Update()
    {
        if (!playerHealth.IsAlive) return;

        Shoot();
    }

    private void FixedUpdate()
    {
        // Checks health rather than IsAlive, so the gun already spins during the countdown.
        if (playerHealth.CurrentHealth <= 0) return;

        Rotate();
    }

    void Rotate()
    {
        // In FixedUpdate, Time.deltaTime is the fixed step. With 0.02 s each step keeps 60% of the
        // speed: 5, 3, 1.8. RotateSpeed copies it so the spin-up after the shot starts from the
        // slowed speed.
        if (IsShooting)
        {
            ObjectToRotate.Rotate(0, 0, NotRotateSpeed);
            NotRotateSpeed = Mathf.Lerp(NotRotateSpeed, 0, Time.deltaTime * 20);
            RotateSpeed = NotRotateSpeed;
            return;
        }
        ObjectToRotate.Rotate(0, 0, RotateSpeed);
        RotateSpeed = Mathf.Lerp(RotateSpeed, MaxRotateSpeed, Time.deltaTime * 20);
        // Resetting NotRotateSpeed makes the next charge slow down from full speed.
        NotRotateSpeed = MaxRotateSpeed;
    }

    void Shoot()
    {
        if (IsShooting) return;
        if (!enemyAttack.CanShoot) return;
        RaycastHit hit;

        // A hit alone is not enough; the AICanShoot value from the latest ChangeState roll must
        // also be true.
        if (Physics.SphereCast(BulletTransform.position, RadiusVision, BulletTransform.forward, out hit, Distance, PlayerLayer) && AICanShoot)
        {
            IsShooting = true;

            PlayAudio(ChargingClip);

            StartCoroutine(enemyAttack.Charging());

        }
    }

    public void PlayAudio(AudioClip clip)
    {
        // One source plays everything, so a new clip cuts off the previous one; pitch and volume
        // vary slightly with each play.
        source.clip = clip;
        source.pitch = Random.Range(minPitch, maxPitch);
        source.volume = Random.Range(minVolume, maxVolume);
        source.Play();
    }


}
