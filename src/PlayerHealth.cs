/*
 * Tracks one fighter's health, for both the human player and enemies. TakeDamage subtracts damage,
 * knocks the body away from the bullet and plays hit effects. When health reaches zero it runs the
 * death sequence and credits the attacker through LevelUp. Death removes the fighter from
 * EnemyManager's list, then a coroutine shows two particle objects and deactivates the object
 * three seconds later. LevelUp restores health up to the maximum and shortens the attack cooldown
 * on PlayerAttack or EnemyAttack. Human fighters also update PlayerEffects UI and shake the
 * camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    public float MaxHealth = 100;
    public float CurrentHealth;
    public float Force=300;
    public float TorquForce=10;
    /// <summary>
    /// Health bonus per level, multiplied by the new level in LevelUp.
    /// </summary>
    float ExtraHP=20;

    PlayerEffects playerEffects;

    Rigidbody rig;
    Animator anim;
    AudioSource source;
    float minPitch = .95f, maxPitch = 1.05f;
    float minVolume = .8f, maxVolume = 1;

    public bool IsHuman;

    /// <summary>
    /// Start does not set this; while it is false, TakeDamage and LevelUp do nothing.
    /// </summary>
    public bool IsAlive;
    public ParticleSystem HittedParticle;

    public AudioClip HittedClip, DiedClip;
    public GameObject DiedParticle, DiedParticleBomb;

    public int CurrentLevel;

    void Start()
    {
        anim = GetComponent<Animator>();
        source = GetComponent<AudioSource>();
        rig = GetComponent<Rigidbody>();
        CurrentHealth = MaxHealth;
        if (IsHuman)
        {
            playerEffects = GetComponent<PlayerEffects>();
            playerEffects.SetSlide(MaxHealth);

        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void TakeDamage(float Damage,float MaxDamage,Vector3 BulletPos,PlayerHealth thatplayerHealth)
    {
        if (!IsAlive)
        {
            return;
        }

        CurrentHealth -= Damage;
        ThrownAway(Damage, MaxDamage, BulletPos);
        HittedParticle.Play();
        PlayAudio(HittedClip);
        if (IsHuman)
        {
            playerEffects.UpdateUI(CurrentHealth);
            StartCoroutine(CameraShaker.Instance.Shake(.1f,.1f));
        }
        if (CurrentHealth <= 0)
        {
            Died();
            // LevelUp ignores the credit if the attacker is this same object or is already dead.
            thatplayerHealth.LevelUp(this);
        }
    }
    void ThrownAway(float Damage,float MaxDamage, Vector3 BulletPos)
    {
        // Scales the push from 1 up to 2 as damage nears MaxDamage; for example, 25 of 50 gives
        // 1.5.
        float NewForce = 1 + (Damage / MaxDamage);
        Vector3 throwas = transform.position - BulletPos;
        // Flattened so the push is horizontal; it is not normalized, so the push grows with the
        // distance from the bullet.
        throwas.y = 0;
        rig.AddForce(Force * throwas * NewForce, ForceMode.Acceleration);
        // The integer max is exclusive, so x is -1, 0 or 1 and the extra force randomly goes up,
        // down or is absent.
        int x=Random.Range(-1, 2);
        rig.AddForce(TorquForce * transform.up*NewForce*x, ForceMode.Force);
    }
    void Died()
    {
        IsAlive = false;
        // Half-3D blend and near-top priority make the death sound easier to hear.
        source.spatialBlend = .5f;
        source.priority = 1;
        EnemyManager.Instance.PlayersHealths.Remove(this);
        StartCoroutine(DiedCor());
    }
    IEnumerator DiedCor()
    {
        DiedParticle.SetActive(true);
        yield return new WaitForSeconds(1);
        DiedParticleBomb.SetActive(true);
        PlayAudio(DiedClip);
        yield return new WaitForSeconds(2);
        gameObject.SetActive(false);
    }
    public void LevelUp(PlayerHealth thatplayerHealth)
    {
        if (!IsAlive || thatplayerHealth.gameObject==gameObject)
            return;
        CurrentLevel++;
        anim.SetInteger("Level", CurrentLevel);
        // For example, reaching level 2 adds 20 * 2 = 40, and the total is then clamped to
        // MaxHealth.
        CurrentHealth += ExtraHP*CurrentLevel;
        if (CurrentHealth>MaxHealth)
        {
            CurrentHealth = MaxHealth;
        }
        if (IsHuman)
        {
            PlayerAttack playerAttack = GetComponent<PlayerAttack>();
            StartCoroutine(playerEffects.ShowPlusOne());
            playerEffects.UpdateUI(CurrentHealth);
            // Only levels 1 and 2 change the cooldown; higher levels keep the level-3 value.
            if (CurrentLevel == 1)
            {
                playerAttack.CoolDownTime = playerAttack.CoolDownTimeLevel2;
            }
            else if (CurrentLevel == 2)
            {
                playerAttack.CoolDownTime = playerAttack.CoolDownTimeLevel3;
            }
        }
        else
        {
            EnemyAttack enemyAttack = GetComponent<EnemyAttack>();

            if (CurrentLevel == 1)
            {
                enemyAttack.CoolDownTime = enemyAttack.CoolDownTimeLevel2;
            }
            else if (CurrentLevel == 2)
            {
                enemyAttack.CoolDownTime = enemyAttack.CoolDownTimeLevel3;
            }
        }
    }
    public void PlayAudio(AudioClip clip)
    {
        // A single AudioSource is shared, so a new clip cuts off the one that is playing.
        source.clip = clip;
        source.pitch = Random.Range(minPitch, maxPitch);
        source.volume = Random.Range(minVolume, maxVolume);
        source.Play();
    }
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag(Tags.Player))
        {
            Rigidbody rigidbodyfOther;
            rigidbodyfOther = collision.gameObject.GetComponent<Rigidbody>();
            // Reuses the pitch range (0.95 to 1.05) as a random strength factor.
            float NewForce = Random.Range(minPitch, maxPitch);
            // Not normalized, so the push scales with the distance between the two centres.
            Vector3 throwas = collision.transform.position - transform.position;
            rigidbodyfOther.AddForce(Force * throwas * NewForce, ForceMode.Force);
            if (!HittedParticle.isPlaying)
            {
                HittedParticle.Play();
            }
        }
    }
}
