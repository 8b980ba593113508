using UnityEngine;

/// <summary>
/// A shot: Fire sends it along its forward, faster with a longer charge; on a player it deals the
/// damage of the charge and the shooter's level, capped at MaxDamage, and shows it. Any touch
/// destroys it.
/// </summary>
public class BulletMovement : MonoBehaviour
{
    // Charge in seconds at which the shot and the shooter's recoil are at full strength.
    public float Timing = 3f;
    public float BasicForce = 300f;

    // The shooters swap in the second or third set when they have levelled up.
    public float MaxDamage = 30, MaxDamage2 = 40, MaxDamage3 = 50;
    public float CurrentDamage = 10, CurrentDamage2 = 15, CurrentDamage3 = 20;
    public float Factor1 = 10, Factor2 = 12, Factor3 = 15;

    /// <summary>
    /// The shooter, credited on a kill.
    /// </summary>
    public PlayerHealth playerHealth;
    public ShowValues DamageValue;

    float Charge;
    Rigidbody rig;

    private void Awake()
    {
        rig = GetComponent<Rigidbody>();
    }

    public void Fire(float ChargeTime)
    {
        Charge = ChargeTime;
        // Same 1.3 to 2.5 scale as the shooter's recoil.
        float x = Mathf.Lerp(1.3f, 2.5f, Charge / Timing);
        rig.AddForce(BasicForce * x * transform.forward, ForceMode.Acceleration);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag(Tags.Player))
        {
            // Read at the hit, after the shooter has set its level's damage set.
            float Damage = Mathf.Min(CurrentDamage + Factor1 * Charge, MaxDamage);
            collision.gameObject.GetComponent<PlayerHealth>().TakeDamage(Damage, MaxDamage, transform.position, playerHealth);
            DamageValue.Value = Mathf.RoundToInt(Damage);
            DamageValue.ShowValue();
        }
        Destroy(gameObject);
    }
}
