/*
 * Drives the first level through the game-test host with simulated keys and buttons, and asserts
 * what the car, HUD, zombies, obstacles and free camera do. Each test starts with Enter, which
 * writes the car's upgrade levels to PlayerPrefs, launches, clicks into Level-1 and returns the
 * spawned car's stats. The static accessors re-query the live scene on every read, so after a
 * second Enter in the same test they follow the new car. Until advances engine frames until a
 * condition holds or a frame budget runs out. StopPast uses gas and brake to park the car beyond a
 * z position, so weapons face the same zombies every run.
 */
using Func = System.Func<bool>;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cinemachine;
using I2.Loc;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Read from StaticScript.curCarForLevel on every access, so it points at whichever car the
    /// latest Enter spawned.
    /// </summary>
    static Transform Car => StaticScript.curCarForLevel.transform;
    static Rigidbody Rb => Car.GetComponent<Rigidbody>();
    static GameManager Gm => Find<GameManager>();
    static PlayerSpawner Ps => Find<PlayerSpawner>();
    /// <summary>
    /// Camera noise amplitude; the armour and barrel tests expect it to jump to fixed values and
    /// fall back to 0.
    /// </summary>
    static float Shake => Find<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain;
    /// <summary>
    /// Matches an exact position at y = 0, and First throws if no zombie stands exactly there, so
    /// moving a placed zombie breaks the tests that use this.
    /// </summary>
    static Zombie ZombieAt(float x, float z) => EngineHost.Live<Zombie>().First(c => c.transform.position == new Vector3(x, 0, z));
    /// <summary>
    /// Localizes the term and upper-cases it, the form endGameText shows, so the comparison holds
    /// in whichever language is active.
    /// </summary>
    static string End(string term) => LocalizationManager.GetTranslation(term).ToUpper();

    // Enters Level-1 from the garage with the car's upgrade levels saved as earlier play would have.
    static CarsStats Enter(string car, params (string k, int v)[] ups)
    {
        // Every upgrade key is zeroed first so levels from an earlier Enter in the same test don't
        // carry over; only the pairs in ups are then raised, e.g. Enter("BigRig", ("Weapons", 2))
        // leaves BigRigArmor at 0.
        foreach (var k in Example.GarageScene.UpgradeKeys)
            PlayerPrefs.SetInt(car + k, 0);
        foreach (var (k, v) in ups)
            PlayerPrefs.SetInt(car + k, v);
        if (car != "Nautilus")
        {
            PlayerPrefs.SetInt(car + "open", 1);
            PlayerPrefs.SetString("LastCar", car);
        }
        // Launch comes after the PlayerPrefs writes so the garage and level load these values.
        Launch();
        // The short wait lets the level spawn the car before curCarForLevel is read on return.
        Ok("click Levels", "click Level-1", "wait 0.02");
        return StaticScript.curCarForLevel.GetComponent<CarsStats>();
    }

    /// <summary>
    /// Passes when a lies in b ± tol; used for the HUD needle angles.
    /// </summary>
    static void Near(float a, float b, float tol) => Assert.InRange(a, b - tol, b + tol);

    static void Until(Func c, float max = 30)
    {
        // The condition is checked before each frame so the loop can stop early; the budget is max
        // * 100 frames, e.g. 3000 for the default 30.
        for (int i = 0; i < max * 100 && !c(); i++)
            EngineHost.Frame();
        // Re-evaluates the condition so a timeout fails the test instead of letting it carry on.
        Assert.True(c());
    }

    // Gas until past z, then brake to a stop.
    static void StopPast(float z)
    {
        Do("key <Keyboard>/w 1");
        Until(() => Car.position.z > z);
        // Gas is released and the brake pressed in one step so braking starts at once; a speed
        // under 0.01 counts as stopped.
        Do("key <Keyboard>/w 0", "key <Keyboard>/space 1");
        Until(() => Rb.velocity.magnitude < 0.01f);
        Do("key <Keyboard>/space 0");
    }

    /// <summary>
    /// Returns index 2 of the weapon's ammoCounts for the five gun kinds and -1 for any other
    /// component; the fire test uses the -1 to pick the gun script out of a weapon object's
    /// components.
    /// </summary>
    static int Ammo(Component w) => w switch { MachineGun g => g.ammoCounts[2], RocketLauncher r => r.ammoCounts[2], FireGun f => f.ammoCounts[2],
        ElectroGun e => e.ammoCounts[2], FreezeGun z => z.ammoCounts[2], _ => -1 };

    [Fact]
    public void SpawnChosenCarWithUpgradesHudCameraAndRunCounters()
    {
        // The shared counter holds the shown guns' rounds only: Nautilus at Weapons 1 shows its 40-round machine gun.
        Enter("Nautilus", ("Weapons", 1));
        Assert.Equal("40", Ps.ammoCount.text);
        // The expected arrays below map these levels: Armor 2 shows two of three plates, Wheels 1
        // shows only wheel set 1 of six, Weapons 2 shows two of three guns.
        var s = Enter("BigRig", ("Weapons", 2), ("Armor", 2), ("Wheels", 1));
        Assert.Equal("BigRig(Clone)", s.name);
        Assert.Equal(Ps.spawnPos.position, Car.position);
        Assert.Equal(new[] { true, true, false }, s.armorObj.Select(a => a.activeSelf));
        Assert.Equal(new[] { false, true, false, false, false, false }, s.wheelsObj.Select(a => a.activeSelf));
        Assert.Equal(new[] { true, true, false }, s.weaponObj.Select(a => a.activeSelf));
        Assert.False(s.turboObj.activeSelf);
        Assert.True(Ps.fireButton.activeSelf && Ps.ammoElement.activeSelf && !Ps.turboButton.activeSelf);
        // With Armor 2, the HP bar's full value and the car's hP both equal hPLevels[2].
        Assert.Equal((s.hPLevels[2], s.hPLevels[2]), (Ps.hpBar.standartHp, (float)s.hP));
        var cam = Find<CinemachineVirtualCamera>();
        Assert.True(cam.Follow == Car && cam.LookAt == Car && !Rb.isKinematic);
        // The progress slider spans 170 units, the same track length the run tests use for record
        // progress.
        Assert.Equal(170, Gm.distanceRealTime.maxValue, 3);
        Do("key <Keyboard>/w 1", "wait 3");
        Assert.Equal(3, Gm.timer);
        // The run distance is at least 5 and never ahead of the car's z, while the slider follows
        // z itself.
        Assert.InRange(Gm.distance, 5, Car.position.z);
        Assert.Equal(Car.position.z, Gm.distanceRealTime.value, 2);
        var cc = Car.GetComponent<CarControll>();
        // Speed needle: 116 degrees at zero rpm, sweeping 166 degrees over 400 rpm, e.g. rpm 200
        // gives 116 - 83 = 33.
        Near(Ps.speedometrArrow.eulerAngles.z, 116 - 166 * cc.tempRpm / 400, 1);
        // Fuel needle: 76 degrees when empty, sweeping 146 degrees up to the top fuel level
        // fuelLevels[5]; half of that level gives 3.
        Near(Ps.fuelArrow.eulerAngles.z, 76 - 146 * s.fuel / s.fuelLevels[5], 1);
        // With no Turbo upgrade the turbo needle rests at 65.
        Near(Ps.turboTimerArrow.eulerAngles.z, 65, 1);
        // The whole session must have logged no errors.
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void GasReverseBrakeSteerMoveTheCar_FuelDrainsAndRunningOutEndsTheRun()
    {
        var s = Enter("Nautilus");
        var cc = Car.GetComponent<CarControll>();
        float fuel = s.fuel;
        Do("press Gas", "wait 3");
        // Three waited units of gas burn more than 2.9 fuel, about one unit per unit held.
        Assert.True(Car.position.z > 10 && s.fuel < fuel - 2.9f);
        // At steady gas, rpm stays within 5% of wheelSpeed and the engine pitch near 2.
        Assert.InRange(cc.tempRpm, s.wheelSpeed * 0.95f, s.wheelSpeed * 1.05f);
        Assert.InRange(cc.engineSound.pitch, 1.9f, 2.1f);
        float v = Rb.velocity.z;
        Do("release Gas", "wait 1");
        // Releasing gas zeroes motor torque on every front and rear wheel, and the car coasts at
        // least 0.5 slower.
        Assert.True(cc.wheelsF.Concat(cc.wheelsR).All(w => w.motorTorque == 0) && Rb.velocity.z < v - 0.5f);
        fuel = s.fuel;
        Do("key <Keyboard>/space 1", "wait 2");
        // Braking to a standstill burns no fuel.
        Assert.True(Rb.velocity.magnitude < 0.01f && s.fuel == fuel);
        Do("key <Keyboard>/space 0", "press Gas", "press Right", "wait 1", "release Right", "release Gas");
        // One unit of right steer turns the heading 5 to 90 degrees and moves the car right of x =
        // 0.2.
        Assert.InRange(Car.eulerAngles.y, 5, 90);
        Assert.True(Car.position.x > 0.2f);
        Do("key <Keyboard>/s 1", "wait 1");
        // With S held, velocity along the car's forward axis falls below -1, so the car reverses.
        Assert.True(Vector3.Dot(Rb.velocity, Car.forward) < -1);
        // Full steer at top speed asks more than the tyres' side grip gives: the car slides, lays a black trail, skids
        // audibly and circles until the fuel runs out.
        Do("key <Keyboard>/s 0", "press Gas", "wait 3", "press Right");
        // A budget of 1 gives 100 frames for the black trail and skid sound to start.
        Until(() => cc.wheelsF.Concat(cc.wheelsR).Any(w => w.lineBlack.emitting) && cc.wheelSound.isPlaying, 1);
        // Up to 6000 frames for the circling car to burn its fuel and end the run.
        Until(() => Gm.endGameText.text != "", 60);
        Assert.Equal(End("ЗАКОНЧИЛОСЬ ТОПЛИВО"), Gm.endGameText.text);
        // Fuel ends below zero, not at zero, and driving is switched off.
        Assert.True(s.fuel < 0 && !cc.driveEnabled);
    }

    [Fact]
    public void TurboPushesWhileHeldAndTimeLasts()
    {
        var s = Enter("Nautilus", ("Turbo", 2));
        var cf = Car.GetComponent<ConstantForce>();
        // Turbo 2 shows the turbo button and turbo object and brings two particle systems.
        Assert.True(Ps.turboButton.activeSelf && s.turboObj.activeSelf && s.turboParticle.Count == 2);
        Do("press Turbo", "wait 0.5");
        // Turbo pushes through the ConstantForce's local z force, equal to turboSpeed.
        Assert.Equal(new Vector3(0, 0, s.turboSpeed), cf.relativeForce);
        Assert.All(s.turboParticle, p => Assert.True(p.isPlaying && p.enableEmission));
        // turboTime falls while the button is held.
        Assert.True(s.turboTime < 3 && Rb.velocity.z > 1);
        Do("release Turbo");
        float t = s.turboTime;
        Do("wait 0.5");
        Assert.Equal(Vector3.zero, cf.relativeForce);
        Assert.All(s.turboParticle, p => Assert.False(p.enableEmission));
        // Released turbo keeps its remaining time; nothing burns while idle.
        Assert.Equal(t, s.turboTime);
        Do("press Turbo", "wait 3");
        // Holding on until turboTime reaches 0 stops the push even though the button is still
        // pressed.
        Assert.True(s.turboTime <= 0 && cf.relativeForce == Vector3.zero);
        Assert.All(s.turboParticle, p => Assert.False(p.enableEmission));
        // The car shown in the garage doesn't drive: Left Shift there neither pushes it nor burns its turbo.
        Launch();
        s = Find<Garage>().curCar.GetComponent<CarsStats>();
        Do("key <Keyboard>/leftShift 1", "wait 0.5");
        // The garage car keeps turboTimeLevels[2], the full time for the saved Turbo 2, and gets
        // no force.
        Assert.Equal((s.turboTimeLevels[2], Vector3.zero), (s.turboTime, s.GetComponent<ConstantForce>().relativeForce));
        Assert.All(s.turboParticle, p => Assert.False(p.enableEmission));
    }

    [Fact]
    public void FireButtonFiresEachWeaponKindUntilReleased_SpendsSharedAmmo_HurtsOrFreezesZombies()
    {
        // A fixed seed makes which zombies are hit, and how, repeat between runs.
        Random.InitState(2);
        // Each tuple gives the car, the z to stop past, the sorted names of the guns expected to
        // spend rounds, and the sorted effect kinds expected on hit zombies.
        foreach (var (car, z, spenders, fx) in new[] { ("Nautilus", 40f, "Fire Rocket", "Fire"), ("BigRig", 58f, "Disk Freeze MachineGun", "Blood Ice"),
            ("Buggy", 52f, "Electro Fire MachineGun", "Blood Electro Fire") })
        {
            var s = Enter(car, ("Weapons", 3));
            // Each weapon object's first child carries the gun script; Ammo >= 0 picks it out from
            // the other MonoBehaviours.
            var guns = s.weaponObj.Select(w => w.transform.GetChild(0).GetComponents<MonoBehaviour>().First(m => Ammo(m) >= 0)).ToList();
            int total = int.Parse(Ps.ammoCount.text);
            StopPast(z);
            var start = guns.Select(Ammo).ToList();
            // Zombies already disabled on the drive in are recorded so only this volley's victims
            // count.
            var dead = EngineHost.Live<Zombie>().Where(c => !c.enabled).ToList();
            Do("press Fire", "wait 2", "release Fire");
            var left = Ps.ammoCount.text;
            Do("wait 1");
            // The counter doesn't change after release, so firing stops with the button.
            Assert.Equal(left, Ps.ammoCount.text);
            // The shared counter equals the starting total minus each gun's spent rounds, e.g. 100
            // with guns spending 5 and 3 shows 92.
            Assert.Equal(total - guns.Select((g, i) => start[i] - Ammo(g)).Sum(), int.Parse(left));
            Assert.Equal(spenders, string.Join(" ", guns.Where((g, i) => Ammo(g) < start[i]).Select(g => g.name).OrderBy(n => n)));
            var hit = EngineHost.Live<Zombie>().Where(c => !c.enabled).Except(dead).ToList();
            Assert.Equal(fx, string.Join(" ", hit.Select(c => c.particleTypeStandart.ToString()).Distinct().OrderBy(n => n)));
            // The effect kind cast to int indexes blood, fire, electro, Ice in that order, and the
            // matching effect must be playing.
            Assert.All(hit, c => Assert.True(new[] { c.blood, c.fire, c.electro, c.Ice }[(int)c.particleTypeStandart].isPlaying));
        }
        // Once its rounds are spent, a press spawns no electro ball.
        Enter("Buggy", ("Weapons", 1));
        // Seven units of holding Fire empty Buggy's Weapons 1 rounds.
        Do("press Fire", "wait 7", "release Fire");
        int balls = EngineHost.Live<ElectroBall>().Count();
        Do("press Fire", "release Fire");
        Assert.Equal(("0", balls), (Ps.ammoCount.text, EngineHost.Live<ElectroBall>().Count()));
    }

    [Fact]
    public void Rule_MachineGunCountsAKillAndSpendsARoundOnlyOnAHit()
    {
        var s = Enter("Nautilus", ("Weapons", 1));
        var mg = s.GetComponentInChildren<MachineGun>();
        var ammo = Ps.ammoCount.text;
        // Firing at the empty road before stopping spends no round and kills nothing; the gun
        // still holds 40.
        Do("press Fire", "wait 1", "release Fire");
        Assert.Equal((0, ammo, 40), (StaticScript.killedZombies, Ps.ammoCount.text, mg.ammoCounts[0]));
        StopPast(52);
        int kills = StaticScript.killedZombies;
        Do("press Fire");
        // Only 20 frames are allowed for the first kill once firing starts.
        Until(() => StaticScript.killedZombies > kills, 0.2f);
        Do("release Fire");
        // One kill costs exactly one round on both the shared counter and the gun's own count.
        Assert.Equal((kills + 1, int.Parse(ammo) - 1, 39), (StaticScript.killedZombies, int.Parse(Ps.ammoCount.text), mg.ammoCounts[0]));
    }

    [Fact]
    public void DrivingIntoZombiesSlowsTheCarCountsKillsAndDamagesIt()
    {
        var s = Enter("Nautilus", ("Armor", 1));
        var cw = Car.GetComponent<CarWeapons>();
        var bar = Ps.hpBar;
        float v = 0;
        Do("key <Keyboard>/w 1");
        // v is overwritten each frame until the first kill, so it holds the speed just before
        // impact.
        Until(() =>
        {
            if (StaticScript.killedZombies == 0)
            {
                v = Rb.velocity.z;
                return false;
            }
            return true;
        });
        // The hit scales speed by 1 - 0.2 * armorStrenght[2]; if that value were 0.5 the car would
        // lose 10%.
        Assert.Equal(v * (1 - 0.2f * s.armorStrenght[2]), Rb.velocity.z, 2);
        // hP falls from 120 to 114, and the front bar fills to 114 / 120 = 0.95.
        Assert.Equal((114, 114 / 120f), (s.hP, bar.hp1.fillAmount));
        // The second bar trails the first after damage and, two waited units later, catches up.
        Assert.True(bar.hp2.fillAmount > bar.hp1.fillAmount);
        Until(() => Car.position.z > 150);
        // By z 150 seven kills leave 59 hP, under half of 120, which is why the engine fire is on.
        Assert.Equal((7, 59, 59 / 120f), (StaticScript.killedZombies, s.hP, bar.hp1.fillAmount));
        Assert.True(!s.armorObj[0].activeSelf && s.armorObj[0].transform.childCount == 0 && cw.engineFire.activeSelf);
        // Three fallen plates end up as loose rigid bodies with no parent.
        Assert.Equal(3, EngineHost.Live<Rigidbody>().Count(r => r.name.StartsWith("Plate") && !r.transform.parent));
        Do("wait 2");
        Assert.Equal(bar.hp1.fillAmount, bar.hp2.fillAmount, 2);
        // With no Armor upgrade, steering right into the horde beside the road destroys the car.
        s = Enter("Nautilus");
        // Steering right for 0.4 units sends the car off the road into the horde.
        Do("key <Keyboard>/w 1", "wait 1", "key <Keyboard>/d 1", "wait 0.4", "key <Keyboard>/d 0", "wait 2");
        Assert.Equal((0, End("destroyed")), (s.hP, Gm.endGameText.text));
        Do("wait 4");
        Assert.True(Gm.finishPanel.gameObject.activeSelf);
    }

    [Fact]
    public void Rule_ArmourFallsOnePieceAHitBelow70_50_30Percent_EngineFireAtHalf_ExplodesAtZero()
    {
        // A fallen piece leaves the armour strength of the pieces still on: Armor 1 goes 0.8 -> 1, Armor 3 0.4 -> 0.6 -> 0.8 -> 1.
        var strength = typeof(CarWeapons).GetField("curArmorStrength", BindingFlags.NonPublic | BindingFlags.Instance);
        // curArmorStrength is private, so the test reads it through reflection.
        var s = Enter("Nautilus", ("Armor", 1));
        var cw = Car.GetComponent<CarWeapons>();
        float Strength() => (float)strength.GetValue(cw);
        Assert.Equal(0.8f, Strength());
        cw.Damage(37);
        // 37 damage takes 120 hP to 83, below 70% (84), so the first plate falls and strength
        // rises to 1.
        Assert.Equal((83, false, 1f), (s.hP, s.armorObj[0].activeSelf, Strength()));
        s = Enter("Nautilus", ("Armor", 3));
        cw = Car.GetComponent<CarWeapons>();
        string Left() => string.Concat(s.armorObj.Select(a => a.activeSelf ? "1" : "0")) + (cw.engineFire.activeSelf ? "F" : "");
        Assert.Equal((160, 0.4f), (s.hP, Strength()));
        // Armor 3 starts at 160: 112 is not below 70% so no plate falls; 111 is, so one falls; 80
        // is exactly half, lighting the engine fire; 39 crosses both 50% and 30% yet drops only
        // one plate; 38 drops the last.
        foreach (var (dmg, hp, left, armour) in new[] { (48, 112, "111", 0.4f), (1, 111, "011", 0.6f), (31, 80, "011F", 0.6f), (41, 39, "001F", 0.8f),
            (1, 38, "000F", 1f) })
        {
            cw.Damage(dmg);
            Assert.Equal((hp, left, armour), (s.hP, Left(), Strength()));
        }
        Assert.Equal("", Gm.endGameText.text);
        cw.Damage(38);
        Do("wait 0.1");
        // Damage after destruction keeps hP at 0 and the shake at its destruction value.
        cw.Damage(10);
        Assert.Equal((0, End("destroyed"), 10f), (s.hP, Gm.endGameText.text, Shake));
        Assert.True(cw.defeatExplosion.activeSelf && cw.defeatFire.activeSelf && !Car.GetComponent<CarControll>().wheelsF[0].enabled);
        Do("wait 1");
        // The shake dies out within one waited unit.
        Assert.Equal(0, Shake);
    }

    [Fact]
    public void ZombiesSpawnFromDotsWakeChaseSleepDieAndGrab()
    {
        Enter("Nautilus");
        Random.InitState(2);
        var z = ZombieAt(3, 40);
        var dot = Find<ZombieSpawnDot>();
        var hand = Obj("ZombieHand");
        // Navigation, animation and skin together show whether the zombie is awake (all True) or
        // asleep (all False).
        string State() => $"{z.navMeshAgent.enabled} {z.GetComponent<Animator>().enabled} {z.curSkin.activeSelf}";
        Assert.Equal("False False False", State());
        Do("key <Keyboard>/w 1");
        Until(() => State() == "True True True", 2);
        Do("key <Keyboard>/w 0", "key <Keyboard>/space 1");
        Until(() => Rb.velocity.magnitude < 0.01f);
        float d = Vector3.Distance(z.transform.position, Car.position);
        Do("wait 1");
        // Once awake, the zombie closes in on the stopped car.
        Assert.True(Vector3.Distance(z.transform.position, Car.position) < d);
        Do("key <Keyboard>/space 0", "key <Keyboard>/s 1");
        // Backing away far enough puts it back to sleep.
        Until(() => State() == "False False False", 5);
        Do("key <Keyboard>/s 0", "key <Keyboard>/w 1");
        Until(() => !z.enabled, 10);
        // A killed zombie plays blood, turns on its separate colliders and loses its capsule
        // collider.
        Assert.True(z.blood.isPlaying && z.colliders.activeSelf && !z.GetComponent<CapsuleCollider>());
        Assert.NotNull(Obj("BloodDecal1(Clone)") ?? Obj("BloodDecal2(Clone)"));
        Until(() => Car.position.z > 52);
        // Passing the spawn dot destroys it and leaves a spawned zombie in its place.
        Assert.True(!dot && Obj("Zombie(Clone)"));
        Until(() => hand.GetComponent<HingeJoint>(), 10);
        // The grabbing hand is hinged to the car's rigid body; ten units later both the zombie and
        // the joint are gone.
        Assert.Same(Rb, hand.GetComponent<HingeJoint>().connectedBody);
        Do("wait 10");
        Assert.True(!z && !hand.GetComponent<HingeJoint>());
    }

    [Fact]
    public void ObstaclesBarrelCrateSparksDebrisTrees()
    {
        Enter("Nautilus");
        var cc = Car.GetComponent<CarControll>();
        GameObject crate = Obj("Crate"), debris = Obj("Debris"), barrel = Obj("Barrel");
        var near = new[] { ZombieAt(3, 101), ZombieAt(-3, 99) };
        var trees = EngineHost.Live<Rigidbody>().Where(r => r.name == "Tree").ToList();
        Do("key <Keyboard>/w 1");
        Until(() => Car.position.z > 62);
        // Driving into the crate destroys it and spawns crumbs.
        Assert.True(!crate && Obj("Crumbs(Clone)"));
        Until(() => Car.position.z > 82);
        // Hit debris turns into a solid rigid body on layer 12.
        Assert.True(debris.GetComponent<Rigidbody>() && debris.layer == 12 && !debris.GetComponent<Collider>().isTrigger);
        Until(() => !barrel, 5);
        // The barrel explosion sets the camera shake to 5 and throws the car upward.
        Assert.True(Obj("BarrelExplosion(Clone)") && Shake == 5 && Rb.velocity.y > 0);
        Do("wait 0.1");
        // The two zombies by the barrel are killed and thrown upward, bleeding.
        Assert.All(near, c => Assert.True(!c.enabled && c.rb.velocity.y > 0 && c.blood.isPlaying));
        Until(() => Car.position.z > 126);
        // The jump past z 126 counts air time and throws sparks from the car and the rail.
        Assert.True(cc.airTime > 0 && Obj("Sparks(Clone)") && Obj("RailSparks(Clone)"));
        Until(() => Car.position.z > 138);
        // The toxic patch cuts front-wheel forward friction to 0.2 and lays a toxic trail.
        Assert.True(cc.wheelsF[0].forwardFriction.forceCoefficient == 0.2f && cc.wheelsF[0].lineToxic.emitting);
        Assert.All(trees, t => Assert.True(t.GetComponent<Collider>()));
        Until(() => Car.position.z > 165, 5);
        Assert.All(trees, t => Assert.True(!t && !t.gameObject.GetComponent<Collider>()));
    }

    [Fact]
    public void FreeCameraTogglesWithC_MovesWithKeysAndMouse_WheelSetsSpeed()
    {
        Enter("Nautilus");
        var cam = Find<CameraController>().transform;
        var p = cam.position;
        Do("key <Keyboard>/w 1", "wait 0.5");
        // Until C is pressed the free camera ignores driving keys.
        Assert.Equal(p, cam.position);
        Do("key <Keyboard>/c 1", "key <Keyboard>/c 0");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        p = cam.position;
        Do("wait 0.1");
        // In free mode W moves the camera 3 units forward in 0.1 waited units.
        Assert.Equal(p.z + 3, cam.position.z, 3);
        Do("key <Keyboard>/w 0", "key <Mouse>/scroll/y 0.7", "key <Keyboard>/e 1", "key <Keyboard>/d 1");
        p = cam.position;
        Do("wait 0.1");
        // After the scroll, E and D move it 10 up and 10 right in 0.1 waited units.
        Assert.True(Vector3.Distance(p + new Vector3(10, 10, 0), cam.position) < 1e-3f);
        Do("key <Keyboard>/e 0", "key <Keyboard>/d 0", "key <Mouse>/delta/x 10", "key <Mouse>/delta/y 5", "wait 0.1", "key <Mouse>/delta/x 0", "key <Mouse>/delta/y 0");
        // Mouse deltas of 10 and 5 turn it to yaw 24 and pitch -12, the same ratio as the deltas.
        Assert.True(Vector3.Distance(Quaternion.Euler(-12, 24, 0) * Vector3.forward, cam.forward) < 1e-4f);
        Do("key <Keyboard>/c 1", "key <Keyboard>/c 0", "key <Keyboard>/w 1");
        p = cam.position;
        Do("wait 0.5");
        // A second C releases the cursor and the camera stops answering W.
        Assert.Equal((p, CursorLockMode.None), (cam.position, Cursor.lockState));
    }

    [Fact]
    public void ZombieDotSpawnerEditorCommands()
    {
        Enter("Nautilus");
        var zds = Find<ZombieDotSpawner>();
        var at = EngineHost.Live<Zombie>().Select(c => c.transform.position).ToList();
        zds.GetZombies();
        Assert.Equal(at.Count, zds.allZombiesInTheScene.Length);
        zds.SpawnZombiesDots();
        // Converting to dots removes every live zombie.
        Assert.Empty(EngineHost.Live<Zombie>());
        var dots = EngineHost.Live<ZombieSpawnDot>();
        // One dot per zombie at the same spot with the first prefab, plus one extra dot.
        Assert.Equal(at.Count + 1, dots.Count);
        Assert.All(at, p => Assert.Contains(dots, d => d.transform.position == p && d.zombiePrefab == zds.zombiePrefabs[0]));
        Assert.Equal(6, Object.FindObjectsOfType<GameObject>().Count(g => g.tag == "Spawned"));
        zds.SpawnInEditor();
        var spawned = Object.FindObjectsOfType<GameObject>().Where(g => g.tag == "Spawned").ToList();
        // Spawning in the editor adds a second copy of each of the six recorded objects, matching
        // name, position and scale.
        Assert.Equal(12, spawned.Count);
        Assert.All(Enumerable.Range(0, 6), i => Assert.Equal(2, spawned.Count(g => g.name == zds.sceneObjectsName[i] &&
            g.transform.position == zds.sceneObjectsPos[i] && g.transform.localScale == zds.sceneObjectsScale[i])));
        zds.SelectNonSimpleObj();
        // Bush is the only object flagged as not simple.
        Assert.Equal("Bush", Assert.Single(zds.nonSimpleObj).name);
        Assert.Contains(Object.FindObjectsOfType<GameObject>(), g => g.name.Contains(' '));
        zds.FixName();
        // FixName strips spaces from every object name; an object named CM exists afterwards.
        Assert.True(Obj("CM") && Object.FindObjectsOfType<GameObject>().All(g => !g.name.Contains(' ')));
    }
}
