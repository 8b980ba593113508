/*
 * Drives one charged shot for an AI shooter. A coroutine picks a random charge length and
 * brightens a light while the charge builds. It then fires a bullet, pushes the body back with
 * recoil and starts a cooldown. EnemyMovement sets its IsShooting flag before starting Charging,
 * and Shoot clears that flag. CanShoot stays false until the cooldown ends. EnemyLevel writes
 * minTime and MaxTime, the range the charge length is drawn from.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class EnemyAttack : MonoBehaviour
{
    public float MaxChargeTime = 2f;
    public float CoolDownTime = 0.8f;

    public float CoolDownTimeLevel2 = 0.6f;
    public float CoolDownTimeLevel3 = 0.4f;

    public bool CanShoot = true;
    public float BaseChargeTime = 0;                 // sec

    public ParticleSystem ChargeParticle;
    public Light ChargeLight;


    //Atack

    WaitForSeconds CoolDownWaitForSeconds;

    public Transform BulletTransform;

    public GameObject BulletPrefab;

    public ParticleSystem ShootPartical;


    public AudioClip ShootClip;
    public AudioClip MaxShootClip;
    public AudioClip ReadyToShootClip;


    Rigidbody rig;
    private EnemyMovement enemyMovement;
    PlayerHealth playerHealth;

    public float ChargeTime;

    public float minTime = 0.2f;
    public float MaxTime = 2f;

    string Pressed = "Pressed";
    public Animator ButtonAnimator;

    // Start is called before the first frame update
    void Start()
    {
        CoolDownWaitForSeconds = new WaitForSeconds(CoolDownTime);
        enemyMovement = GetComponent<EnemyMovement>();
        playerHealth = GetComponent<PlayerHealth>();
        rig = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public IEnumerator Charging()
    {
        // Float Random.Range includes both ends, so with the Easy values 0.5 and 1.5 a charge
        // lasts between those two lengths in seconds.
        ChargeTime = Random.Range(minTime, MaxTime);

        if (!ChargeParticle.gameObject.activeSelf)
        {
            ChargeParticle.gameObject.SetActive(true);
            ButtonAnimator.SetBool(Pressed, true);
        }

        while (BaseChargeTime < ChargeTime)
        {
            // The light scales against MaxChargeTime, not the drawn ChargeTime, so a 1.2 s charge
            // with MaxChargeTime 2 ends near intensity 2.8 rather than 4.
            ChargeLight.intensity = Mathf.Lerp(1, 4, BaseChargeTime / MaxChargeTime);
            BaseChargeTime += Time.deltaTime;
            yield return null;
        }

        Shoot();
    }

    public void Shoot()
    {
        // Skips a shot with no charge built up, such as a call made right after the previous shot
        // reset BaseChargeTime.
        if (BaseChargeTime == 0) return;

        enemyMovement.source.Stop();

        // The louder clip plays when the charge ended within 0.5 s of MaxChargeTime. With 2, a
        // charge of 1.5 s or more qualifies and 1.2 s does not.
        if (Mathf.Abs(BaseChargeTime - MaxChargeTime) <= 0.5f)
            enemyMovement.PlayAudio(MaxShootClip);
        else
            enemyMovement.PlayAudio(ShootClip);


        ChargeParticle.gameObject.SetActive(false);

        GameObject Bullet = Instantiate(BulletPrefab,BulletTransform.position, BulletTransform.rotation);
        BulletMovement _BulletMovement = Bullet.GetComponent<BulletMovement>();
        _BulletMovement.playerHealth = playerHealth;
        _BulletMovement.Fire(BaseChargeTime);

        // Mathf.Lerp clamps its fraction to 0..1, so the push is between 1.3 and 2.5 times
        // BasicForce, directed opposite the barrel.
        float x = Mathf.Lerp(1.3f, 2.5f, BaseChargeTime / _BulletMovement.Timing);
        rig.AddForce(_BulletMovement.BasicForce * x * -BulletTransform.forward);

        // Levels 1 and 2 copy the bullet's second and third damage sets; any other level keeps the
        // prefab's values.
        switch (playerHealth.CurrentLevel)
        {
            case 1:
                _BulletMovement.MaxDamage = _BulletMovement.MaxDamage2;
                _BulletMovement.CurrentDamage = _BulletMovement.CurrentDamage2;
                _BulletMovement.Factor1 = _BulletMovement.Factor2;
                break;
            case 2:
                _BulletMovement.MaxDamage = _BulletMovement.MaxDamage3;
                _BulletMovement.CurrentDamage = _BulletMovement.CurrentDamage3;
                _BulletMovement.Factor1 = _BulletMovement.Factor3;
                break;
        }

        ButtonAnimator.SetBool(Pressed, false);
        // Spawned under the muzzle to take its position, then detached so the effect stays put if
        // the shooter moves. The scale is reset to the prefab's because unparenting keeps the
        // world scale.
        GameObject PB = Instantiate(ShootPartical.gameObject, BulletTransform.transform);
        PB.transform.position = BulletTransform.position;
        PB.transform.SetParent(null);
        PB.transform.localScale = ShootPartical.transform.localScale;

        // Clearing the shared flag and the charge lets EnemyMovement start a new charge once the
        // cooldown gives CanShoot back.
        enemyMovement.IsShooting = false;
        BaseChargeTime = 0;
        StartCoroutine(ShootCoolDown());
    }

    /// <summary>
    /// Blocks shooting for CoolDownTime seconds, then plays the ready sound through EnemyMovement's
    /// single audio source.
    /// </summary>
    IEnumerator ShootCoolDown()
    {
        CanShoot = false;
        yield return new WaitForSeconds(CoolDownTime);
        CanShoot = true;
        enemyMovement.PlayAudio(ReadyToShootClip);
    }

}
