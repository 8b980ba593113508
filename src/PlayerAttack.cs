/*
 * Handles the human shooter's charged shot. Charging is called once per frame while a charge
 * builds; it raises a light and the charge bar, and fires by itself once the charge passes
 * ChargeTime. Shoot can also be called earlier to fire whatever has built up. A shot spawns a
 * bullet, applies recoil and runs a cooldown shown on the shared player canvas. Shoot clears
 * PlayerMovement's IsShooting, and while that flag is clear Update lets the charge bar drain.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerAttack : MonoBehaviour
{
    public float ChargeTime = 3f;
    public float CoolDownTime = 0.8f;

    public float CoolDownTimeLevel2 = 0.6f;
    public float CoolDownTimeLevel3 = 0.4f;

    public bool CanShoot = true;
    public float BaseChargeTime = 0;                 // sec

    public ParticleSystem ChargeParticle;
    public Light ChargeLight;


    //ui
    public Image CoolDownImage;
    public TextMeshProUGUI CoolDownText;


    //Atack

    WaitForSeconds CoolDownWaitForSeconds;

    public Transform BulletTransform;

    public GameObject BulletPrefab;

    public ParticleSystem ShootPartical;


    public AudioClip ShootClip;
    public AudioClip MaxShootClip;
    public AudioClip ReadyToShootClip;


    Rigidbody rig;
    PlayerMovement playerMovement;
    PlayerHealth playerHealth;

    PlayerEffects playerEffects;

    string Pressed = "Pressed";
    public Animator ButtonAnimator;
    // Start is called before the first frame update
    void Start()
    {
        // UI references come from EnemyManager's shared canvas and replace any that were set in
        // the inspector.
        CoolDownImage = EnemyManager.Instance.playerCanvasItems.CoolDownImage;
        CoolDownText = EnemyManager.Instance.playerCanvasItems.CoolDownText;
        playerEffects = GetComponent<PlayerEffects>();
        playerMovement = GetComponent<PlayerMovement>();
        playerHealth = GetComponent<PlayerHealth>();
        rig = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!playerMovement.IsShooting)
        {
            // Drains the charge bar between charges.
            playerEffects.CoolingDown();
        }
    }

    public void Charging()
    {
        // Adds one frame's time, so calling this more than once in a frame would charge faster.
        BaseChargeTime += Time.deltaTime;

        if (!ChargeParticle.gameObject.activeSelf)
        {
            ChargeParticle.gameObject.SetActive(true);
            ButtonAnimator.SetBool(Pressed, true);
        }

        // The light and the bar both use the fraction of ChargeTime: after 1.5 s of 3 the light is
        // at 2.5 and the bar is half full.
        ChargeLight.intensity = Mathf.Lerp(1, 4, BaseChargeTime / ChargeTime);

        playerEffects.ChargeUI(BaseChargeTime / ChargeTime);

        // A charge past ChargeTime fires by itself, so holding longer than 3 s adds no power.
        if (BaseChargeTime > ChargeTime)
        {
            Shoot();
        }

    }

    public void Shoot()
    {
        // Ignores a shot with nothing charged, such as a release right after an auto-fire reset
        // the charge.
        if (BaseChargeTime == 0) return;

        playerMovement.source.Stop();

        // With a 3 s ChargeTime the strong clip needs at least 2.5 s of charge; an auto-fire just
        // past 3 s qualifies too.
        if (Mathf.Abs(BaseChargeTime - ChargeTime) <= 0.5f)
            playerMovement.PlayAudio(MaxShootClip);
        else
            playerMovement.PlayAudio(ShootClip);

        ChargeParticle.gameObject.SetActive(false);

        GameObject Bullet = Instantiate(BulletPrefab, BulletTransform.position, BulletTransform.rotation);
        BulletMovement _BulletMovement = Bullet.GetComponent<BulletMovement>();

        _BulletMovement.playerHealth = playerHealth;

        _BulletMovement.Fire(BaseChargeTime);

        // Lerp clamps the fraction, so the push ranges from 1.3 to 2.5 times BasicForce, opposite
        // the barrel.
        float x = Mathf.Lerp(1.3f, 2.5f, BaseChargeTime / _BulletMovement.Timing);

        rig.AddForce(_BulletMovement.BasicForce * x * -BulletTransform.forward);

        // Levels 1 and 2 switch the bullet to its second and third damage sets; other levels keep
        // the prefab's values.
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

        // Created under the muzzle to take its position, then detached so it stays where the shot
        // left, with the prefab's scale restored.
        GameObject PB = Instantiate(ShootPartical.gameObject, BulletTransform.transform);

        PB.transform.position = BulletTransform.position;
        PB.transform.SetParent(null);
        PB.transform.localScale = ShootPartical.transform.localScale;

        playerMovement.IsShooting = false;
        BaseChargeTime = 0;
        StartCoroutine(ShootCoolDown());
    }

    IEnumerator ShootCoolDown()
    {
        CanShoot = false;
        // Counts down per frame so the fill and the number can follow it. With 0.8 s the text
        // shows 1 until the end while the fill shrinks from full toward empty.
        float Timing = CoolDownTime;
        while (Timing > 0)
        {
            Timing -= Time.deltaTime;
            CoolDownImage.fillAmount = Timing / CoolDownTime;
            CoolDownText.text = Mathf.CeilToInt(Timing).ToString();

            yield return null;
        }
        // The text is cleared after the loop because the last frame can leave Timing at or below
        // zero.
        CoolDownText.text = "";
        CanShoot = true;
        playerMovement.PlayAudio(ReadyToShootClip);
    }
}
