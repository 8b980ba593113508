/*
 * Plays whole matches of the arena scene through the Arena helper: each test seeds Unity's random
 * generator, loads the scene, often waits out the countdown, then presses the fire button, places
 * bodies by hand or calls TakeDamage directly, and steps frames until a condition holds. The
 * helpers read the manager's live list of healths, so a player that is killed drops out of Human
 * and Enemies. Silent loading turns off enemy shooting so the test alone causes damage. The checks
 * cover the countdown and result, charging and cooldowns, damage and levels, enemy settings,
 * walls, bumps, the camera and restarting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs of the game, each through the arena scene as the example host loads and plays it.
/// </summary>
public class ArenaTests
{
    /// <summary>
    /// A live list: a killed player leaves it at once, so Enemies shrinks and Human throws from
    /// First once the human is gone.
    /// </summary>
    static List<PlayerHealth> Roster => Arena.Manager.PlayersHealths;
    static PlayerHealth Human => Roster.First(p => p.IsHuman);
    static PlayerHealth[] Enemies => Roster.Where(p => !p.IsHuman).ToArray();

    /// <summary>
    /// Loads the arena with a seed; silent enemies never shoot.
    /// </summary>
    static void Load(int seed, bool silent = false)
    {
        // Seeding before Load makes everything the scene draws from UnityEngine.Random come out
        // the same for a given seed.
        UnityEngine.Random.InitState(seed);
        Arena.Load();
        // Done after Load because the enemies only exist once the scene is loaded; a test can set
        // CanShoot back to true, as the enemy test does.
        if (silent)
            foreach (PlayerHealth enemy in Enemies) enemy.GetComponent<EnemyAttack>().CanShoot = false;
    }

    static void Go(int seed, bool silent = false)
    {
        Load(seed, silent);
        // Three seconds cover the countdown of 3, 2, 1, so players are alive when Go returns.
        Arena.Wait(3);
    }

    static void Until(Func<bool> done, float seconds)
    {
        // Checks done before each frame, so a condition already true costs no frame; the test
        // fails once the simulated clock passes the limit.
        for (float end = Time.time + seconds; !done(); Arena.Step())
            Assert.True(Time.time < end, "timed out");
    }

    static Rigidbody Body(Component c) => c.GetComponent<Rigidbody>();

    /// <summary>
    /// The human charges for the given time, the target is put in front of its muzzle, and the
    /// shot is let go; returns the charge.
    /// </summary>
    static float ShootAt(PlayerHealth target, float hold)
    {
        PlayerAttack attack = Human.GetComponent<PlayerAttack>();
        Engine.Press(KeyCode.Space);
        Arena.FireButton.KeyPressed();
        Arena.Wait(hold);
        // Moved only after the hold, two units ahead of the muzzle, so the bullet meets it almost
        // at once and the hit lands within the 0.3 s wait.
        target.transform.position = attack.BulletTransform.position + attack.BulletTransform.forward * 2;
        // Read just before release, so the value returned is the one in force when the shot
        // leaves.
        float charge = attack.BaseChargeTime;
        Arena.FireButton.KeyUnPressed();
        Arena.Wait(0.3f);
        return charge;
    }

    [Fact]
    public void MatchCountsDownAndEndsWithTheResultAndTheNextPanel()
    {
        // Not silent: the enemies fight, so the match can run down to one survivor.
        Load(1);
        Assert.Equal("3", Arena.Game.CountingText.text);
        Assert.Equal(4, Roster.Count);
        Assert.Single(Roster, p => p.IsHuman);
        // Four distinct (x, z) pairs mean the four players start in four different places.
        Assert.Equal(4, Roster.Select(p => (p.transform.position.x, p.transform.position.z)).Distinct().Count());
        foreach (string text in new[] { "2", "1" })
        {
            Arena.Wait(1);
            Assert.Equal(text, Arena.Game.CountingText.text);
            Assert.DoesNotContain(Roster, p => p.IsAlive);
        }
        Arena.Wait(1);
        Assert.Equal("Go !", Arena.Game.CountingText.text);
        Assert.All(Roster, p => Assert.True(p.IsAlive));

        // Up to 300 simulated seconds for three players to fall; one more frame passes before the
        // result text is read.
        Until(() => Roster.Count == 1, 300);
        Arena.Step();
        Assert.Equal(Roster[0].IsHuman ? "You Won !" : "You Lost !", Arena.Game.TheResultText.text);
        AudioSource crowd = Arena.Crowd.GetComponent<AudioSource>();
        Assert.True(crowd.isPlaying);
        Assert.Same(Arena.Crowd.CheeringClip, crowd.clip);
        // The next panel appears about three seconds after the end: hidden at 2.9 s, shown after a
        // further 0.1 s.
        Arena.Wait(2.9f);
        Assert.False(Arena.Game.NextPanal.activeSelf);
        Arena.Wait(0.1f);
        Assert.True(Arena.Game.NextPanal.activeSelf);

        // The last two kill each other in the same frame: no one is left, and the human lost.
        Go(1, true);
        // Killing Enemies.Skip(1) first leaves only the human and last, who then die in the same
        // frame.
        PlayerHealth human = Human, last = Enemies[0];
        foreach (PlayerHealth enemy in Enemies.Skip(1)) enemy.TakeDamage(1000, 1000, new Vector3(), human);
        last.TakeDamage(1000, 1000, new Vector3(), human);
        human.TakeDamage(1000, 1000, new Vector3(), last);
        Assert.Empty(Roster);
        Arena.Wait(1.1f);
        Assert.Equal("You Lost !", Arena.Game.TheResultText.text);
        Arena.Wait(3);
        Assert.True(Arena.Game.NextPanal.activeSelf);
    }

    [Fact]
    public void HoldingChargesAndLettingGoFiresWithRecoilThenCoolsDown()
    {
        Go(2, true);
        PlayerAttack attack = Human.GetComponent<PlayerAttack>();
        PlayerMovement movement = Human.GetComponent<PlayerMovement>();
        EnemyManager.PlayerCanvasItems items = Arena.Manager.playerCanvasItems;
        Engine.Press(KeyCode.Space);
        Arena.FireButton.KeyPressed();
        Arena.Wait(1);
        Assert.True(attack.ChargeParticle.gameObject.activeSelf);
        // After one second held the slider reads about a third; precision 1 compares to one
        // decimal place.
        Assert.Equal(1 / 3f, items.ChargeSlider.value, 1);

        // Taken before release so recoil shows as a velocity change against the muzzle direction.
        Vector3 forward = attack.BulletTransform.forward, before = Body(Human).velocity;
        Arena.FireButton.KeyUnPressed();
        // Silent enemies never fire, so this is the only bullet in the scene.
        BulletMovement bullet = UnityEngine.Object.FindObjectOfType<BulletMovement>();
        Assert.Same(Human, bullet.playerHealth);
        Assert.True(Vector3.Dot(Body(bullet).velocity, forward) > 0);
        Assert.True(Vector3.Dot(Body(Human).velocity - before, forward) < 0);
        Assert.Same(attack.ShootClip, movement.source.clip);
        Assert.False(attack.ChargeParticle.gameObject.activeSelf);
        Assert.False(attack.CanShoot);
        Assert.Equal("1", items.CoolDownText.text);
        Assert.True(items.CoolDownImage.fillAmount < 1);

        // The cooldown that shows 1 right after firing is over within 0.9 s more.
        Arena.Wait(0.9f);
        Assert.True(attack.CanShoot);
        Assert.Equal("", items.CoolDownText.text);
        Assert.Same(attack.ReadyToShootClip, movement.source.clip);

        Engine.Press(KeyCode.Space);
        Arena.FireButton.KeyPressed();
        // Holding past ChargeTime fires with no release: CanShoot turns false and the max-shot
        // clip is set.
        Arena.Wait(attack.ChargeTime + 0.1f);
        Assert.False(attack.CanShoot);
        Assert.Same(attack.MaxShootClip, movement.source.clip);

        // Pressing during that cooldown only sets the empty-fire clip.
        Engine.Press(KeyCode.Space);
        Arena.FireButton.KeyPressed();
        Assert.Same(movement.FireEmptyClip, movement.source.clip);
    }

    [Fact]
    public void BulletHitDealsChargeDamagePushesAwayAndShowsIt()
    {
        Go(3, true);
        PlayerHealth enemy = Enemies[0];
        float charge = ShootAt(enemy, 1.5f);
        // Damage is 10 + 10 × charge: a charge of 1.5 gives 25, leaving 75 health, and the popup
        // shows the rounded amount as "-25".
        Assert.Equal(100 - (10 + 10 * charge), enemy.CurrentHealth, 3);
        Assert.True(Vector3.Dot(Body(enemy).velocity, Human.GetComponent<PlayerAttack>().BulletTransform.forward) > 0);
        Assert.Equal("-" + Mathf.RoundToInt(10 + 10 * charge), UnityEngine.Object.FindObjectOfType<ShowValues>().ValueText.text);
    }

    [Fact]
    public void DamageTakesTheShootersLevelSetAndIsCappedAtItsMaxDamage()
    {
        Go(3, true);
        Human.CurrentLevel = 1;
        PlayerHealth enemy = Enemies[0];
        // At level 1 the shot uses that level's damage set, and a near-full hold of 2.9 s lands on
        // its cap of 40.
        ShootAt(enemy, 2.9f);
        Assert.Equal(100 - 40, enemy.CurrentHealth, 3);
    }

    [Fact]
    public void KillLeavesTheRosterAndLevelsUpTheShooter()
    {
        Go(4, true);
        PlayerHealth human = Human, enemy = Enemies[0];
        PlayerAttack attack = human.GetComponent<PlayerAttack>();
        GameObject plusOne = Arena.Manager.playerCanvasItems.Text1.gameObject;
        // At 5 health the enemy dies to any hit; starting the human at 50 makes the kill heal
        // visible as 50 → 70.
        enemy.CurrentHealth = 5;
        human.CurrentHealth = 50;
        ShootAt(enemy, 1);
        Assert.DoesNotContain(enemy, Roster);
        // The dead player leaves the roster at once, but its object stays active until the
        // three-second wait.
        Assert.True(enemy.gameObject.activeSelf);
        Assert.Equal(1, human.CurrentLevel);
        Assert.Equal(1, human.GetComponent<Animator>().GetInteger("Level"));
        Assert.Equal(70, human.CurrentHealth);
        Assert.Equal(attack.CoolDownTimeLevel2, attack.CoolDownTime);
        Assert.True(plusOne.activeSelf);
        Arena.Wait(3);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.False(plusOne.activeSelf);

        PlayerHealth shooter = Enemies[0], victim = Enemies[1];
        EnemyAttack enemyAttack = shooter.GetComponent<EnemyAttack>();
        // A direct TakeDamage of 200 kills and credits the shooter just as a bullet does.
        victim.TakeDamage(200, 30, victim.transform.position, shooter);
        Assert.Equal(1, shooter.CurrentLevel);
        Assert.Equal(enemyAttack.CoolDownTimeLevel2, enemyAttack.CoolDownTime);
        enemyAttack.CanShoot = true;
        // Waits for the enemy's next shot, then times how long CanShoot stays false against the
        // level-2 cooldown, to one decimal.
        Until(() => !enemyAttack.CanShoot, 60);
        float shot = Time.time;
        Until(() => enemyAttack.CanShoot, 2);
        Assert.Equal(enemyAttack.CoolDownTimeLevel2, Time.time - shot, 1);
    }

    [Fact]
    public void NoDamageBeforeGoNoLevelForADeadShooterAndTheHealIsCapped()
    {
        // No wait, so the countdown is still running and the first hit must do nothing.
        Load(10);
        PlayerHealth human = Human, a = Enemies[0], b = Enemies[1], c = Enemies[2];
        a.TakeDamage(50, 30, a.transform.position, human);
        Assert.Equal(100, a.CurrentHealth);
        Arena.Wait(3);
        // a kills itself first, so its kill of b comes from a dead shooter and earns no level.
        a.TakeDamage(200, 30, a.transform.position, a);
        b.TakeDamage(200, 30, b.transform.position, a);
        Assert.Equal(0, a.CurrentLevel);

        human.CurrentLevel = 1;
        // From level 1 this kill gives level 2; the human is already at 100, so the heal has
        // nowhere to go.
        c.TakeDamage(200, 30, c.transform.position, human);
        Assert.Equal(2, human.CurrentLevel);
        Assert.Equal(100, human.CurrentHealth);
        PlayerAttack attack = human.GetComponent<PlayerAttack>();
        Assert.Equal(attack.CoolDownTimeLevel3, attack.CoolDownTime);
    }

    [Fact]
    public void EnemyTakesItsLevelAndShootsAtSightAndAtRandom()
    {
        Load(5, true);
        foreach (PlayerHealth enemy in Enemies)
        {
            EnemyLevel l = enemy.GetComponent<EnemyLevel>();
            EnemyMovement m = enemy.GetComponent<EnemyMovement>();
            EnemyAttack a = enemy.GetComponent<EnemyAttack>();
            // Each enemy's level picks one of three settings sets, and movement and attack must
            // hold its vision radius, random-shot window and charge-time range.
            var expected = l.EnemyLvl switch
            {
                EnemyLevel.Level.Easy => (l.EasyRadius, l.EasyMinRandomHit, l.EasyMaxRandomHit, l.EasyMinChargingSeconds, l.EasyMaxChargingSeconds),
                EnemyLevel.Level.Medium => (l.MediumRadius, l.MediumMinRandomHit, l.MediumMaxRandomHit, l.MediumMinChargingSeconds, l.MediumMaxChargingSeconds),
                _ => (l.HardRadius, l.HardMinRandomHit, l.HardMaxRandomHit, l.HardMinChargingSeconds, l.HardMaxChargingSeconds),
            };
            Assert.Equal(expected, (m.RadiusVision, m.MinTimeToRandomShoot, m.MaxTimeToRandomShoot, a.minTime, a.MaxTime));
        }
        Arena.Wait(3);

        EnemyMovement blind = Enemies[1].GetComponent<EnemyMovement>();
        // A layer mask of 0 lets the sight check find nothing, so only a random shot can start
        // within MaxTimeToRandomShoot.
        blind.PlayerLayer = 0;
        Enemies[1].GetComponent<EnemyAttack>().CanShoot = true;
        Until(() => blind.IsShooting, blind.MaxTimeToRandomShoot);

        EnemyMovement movement = Enemies[0].GetComponent<EnemyMovement>();
        EnemyAttack attack = Enemies[0].GetComponent<EnemyAttack>();
        attack.CanShoot = true;
        // The human is put three units ahead of the muzzle so it is seen; one frame later the
        // enemy is charging, and it fires within MaxTime plus a 0.1 s margin.
        Human.transform.position = movement.BulletTransform.position + movement.BulletTransform.forward * 3;
        movement.AICanShoot = true;
        Arena.Step();
        Assert.True(movement.IsShooting);
        Assert.True(attack.ChargeParticle.gameObject.activeSelf);
        Until(() => !attack.CanShoot, attack.MaxTime + 0.1f);
        Assert.False(movement.IsShooting);
    }

    [Fact]
    public void WallPushesATopBackWithSparksAndASound()
    {
        Go(6, true);
        WallBounce wall = Arena.Walls[0];
        // Starts four units left of centre, moving left at 6 units per second into the wall at
        // -Arena.Half.
        Human.transform.position = new Vector3(-4, 0, 0);
        Body(Human).velocity = new Vector3(-6, 0, 0);
        Until(() => wall.Sparks.activeSelf, 1);
        Assert.Equal(-Arena.Half + 0.25f, wall.Sparks.transform.position.x, 3);
        Assert.True(wall.GetComponent<AudioSource>().isPlaying);
        Arena.Wait(0.3f);
        Assert.True(Body(Human).velocity.x > 0);
        Assert.True(Human.transform.position.x > -Arena.Half + 0.74f);
    }

    [Fact]
    public void BumpPushesTheOtherTopAway()
    {
        Go(7, true);
        PlayerHealth enemy = Enemies[0];
        Human.transform.position = new Vector3(0, 0, 0);
        // 1.5 units apart with the human closing at 3 units per second; the enemy starts at rest,
        // so any positive x velocity comes from the bump.
        enemy.transform.position = new Vector3(1.5f, 0, 0);
        Body(Human).velocity = new Vector3(3, 0, 0);
        Body(enemy).velocity = new Vector3(0, 0, 0);
        Until(() => Body(enemy).velocity.x > 0, 1);
        Assert.True(Human.HittedParticle.isPlaying);
    }

    [Fact]
    public void CameraTurnsAndAHitOnTheHumanShakesItAndMovesTheHealthBar()
    {
        Go(8);
        PlayerHealth human = Human;
        Vector3 place = Arena.Camera.transform.localPosition;
        // Not silent: waits up to 120 s for an enemy to hit the human.
        Until(() => human.CurrentHealth < 100, 120);
        Assert.Equal(human.CurrentHealth, Arena.Manager.playerCanvasItems.HealthSlider.value);
        Assert.NotEqual(place, Arena.Camera.transform.localPosition);
        // The shake is over within 0.2 s and the camera is back where it started.
        Arena.Wait(0.2f);
        Assert.Equal(place, Arena.Camera.transform.localPosition);

        Transform pivot = Arena.Camera.transform.parent;
        Vector3 forward = pivot.forward;
        Arena.Wait(1);
        // The pivot is expected to turn 50 × 0.1 = 5 degrees in that second, checked as the cosine
        // between the two headings to four places.
        Assert.Equal(Math.Cos(50 * 0.1 * Math.PI / 180), Vector3.Dot(forward, pivot.forward), 4);
    }

    [Fact]
    public void RestartReloadsAFreshMatch()
    {
        Load(9);
        GameManager old = Arena.Game;
        Arena.Wait(1);
        Assert.False(Arena.Loader.gameObject.activeSelf);
        Until(() => Arena.Game.NextPanal.activeSelf, 300);
        Arena.RestartButton.Restart();
        Assert.True(Arena.Loader.gameObject.activeSelf);
        Arena.Step();
        // Compared with == rather than Assert.Null, since a destroyed Unity object equals null
        // without being a null reference.
        Assert.True(old == null);
        Assert.Equal("3", Arena.Game.CountingText.text);
        Assert.Equal(4, Roster.Count);
        Assert.False(Arena.Game.NextPanal.activeSelf);
        // The loader stays up into the new countdown and is gone one second later.
        Assert.True(Arena.Loader.gameObject.activeSelf);
        Arena.Wait(1);
        Assert.False(Arena.Loader.gameObject.activeSelf);
    }
}
