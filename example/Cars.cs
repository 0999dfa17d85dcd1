// The three car prefabs (start car Nautilus, BigRig bought for money, Buggy unlocked by parts), built from the game's components.
using System;
using System.Linq;
using NWH.WheelController3D;
using UnityEngine;

namespace Example
{
    public static class Cars
    {
        static GameObject[] cache;
        static GameObject blood, sparks, boom;

        // Built once under EngineHost.PrefabRoot; rebuilt when EngineHost.Reset destroyed them.
        public static GameObject[] Prefabs()
        {
            // A destroyed GameObject converts to false here, so if any one of the three cars was
            // destroyed, the whole set is rebuilt, including the three effect prefabs.
            if (cache != null && cache.All(c => c))
            {
                return cache;
            }
            // These effects must exist before the cars are built. Car copies blood and sparks into
            // each CarWeapons, and Projectile gives boom to every rocket, so building them later
            // would leave those fields null.
            blood = Fx("BloodDecal");
            sparks = Fx("Sparks");
            boom = Fx("RocketExplosion");
            // The order is relied on elsewhere: index 0 is the car the garage shows first and
            // LoadingPanel's startCar, and index 2's name labels the bonus-level button. The
            // arguments are name, price, forLevel, mass, HP per level, base wheel speed, base
            // torque, front and rear drive shares, then the weapon kinds for mounts 1 to 3.
            cache = new[]
            {
                Car("Nautilus", 5000, 3, 600, new[] { 100, 120, 140, 160, 180, 200 }, 250, 1000, 0.5f, 0.5f, "MachineGun", "Rocket", "Fire"),
                Car("BigRig", 10000, 6, 1200, new[] { 200, 240, 280, 320, 360, 400 }, 220, 2400, 0, 1, "Freeze", "Disk", "MachineGun"),
                Car("Buggy", 8000, 9, 450, new[] { 80, 95, 110, 125, 140, 160 }, 290, 800, 0.4f, 0.6f, "Electro", "Fire", "MachineGun"),
            };
            return cache;
        }

        // An object under parent (the prefab root when null) at a local position.
        internal static GameObject Go(string name, Transform parent, Vector3 pos = default, int layer = 0, bool active = true)
        {
            var g = new GameObject(name);
            // A null or destroyed parent falls back to EngineHost.PrefabRoot. Passing false keeps
            // local coordinates, so pos is measured from the parent, not from the world.
            g.transform.SetParent(parent ? parent : EngineHost.PrefabRoot, false);
            g.transform.localPosition = pos;
            g.layer = layer;
            // Objects created later under an inactive object stay hidden with it. For example, the
            // plates under an Armor piece show only when that piece is activated.
            if (!active)
            {
                g.SetActive(false);
            }
            return g;
        }

        /// <summary>
        /// Creates the object through Go and returns the new component rather than the GameObject.
        /// </summary>
        internal static T Add<T>(string name, Transform parent, Vector3 pos = default, int layer = 0, bool active = true) where T : Component =>
            Go(name, parent, pos, layer, active).AddComponent<T>();

        // A particle-effect placeholder (a prefab when parent is null).
        internal static GameObject Fx(string name, Transform parent = null, Vector3 pos = default, bool active = true) =>
            Add<ParticleSystem>(name, parent, pos, 0, active).gameObject;

        /// <summary>
        /// With enabled false the source is built switched off, as the car's engine sound and a
        /// sleeping zombie's growl are.
        /// </summary>
        internal static AudioSource Sound(GameObject g, string clip, bool enabled = true)
        {
            var a = g.AddComponent<AudioSource>();
            a.clip = Ui.Clip(clip);
            a.enabled = enabled;
            return a;
        }

        /// <summary>
        /// The center is in g's local space. Callers pass enabled false for the Fire and Freeze
        /// guns' zones, which are handed to those components disabled.
        /// </summary>
        internal static BoxCollider Box(GameObject g, Vector3 size, bool trigger, Vector3 center = default, bool enabled = true)
        {
            var b = g.AddComponent<BoxCollider>();
            b.size = size;
            b.center = center;
            b.isTrigger = trigger;
            b.enabled = enabled;
            return b;
        }

        /// <summary>
        /// An arithmetic series of n values. For example, Steps(40f, 12f) gives 40, 52, 64, 76, 88,
        /// 100. An n of 0 gives an empty array, and a negative n makes Enumerable.Range throw.
        /// </summary>
        static float[] Steps(float first, float step, int n = 6) => Enumerable.Range(0, n).Select(i => first + step * i).ToArray();
        /// <summary>
        /// The integer overload is chosen when both arguments are int, and its step is integer
        /// math. For example, Steps(250, 30) gives 250, 280, ..., 400.
        /// </summary>
        static int[] Steps(int first, int step, int n = 6) => Enumerable.Range(0, n).Select(i => first + step * i).ToArray();

        /// <summary>
        /// Builds one car template under PrefabRoot on layer 9. It wires stats, paint, armour,
        /// wheel sets, weapon mounts, turbo parts, controls, weapon effects, the zombie trigger and
        /// four wheel controllers onto one root. The level tables are derived from the few numbers
        /// passed in.
        /// </summary>
        static GameObject Car(string name, int price, int forLevel, float mass, int[] hp, int rpm, int torque, float driveF, float driveR, params string[] weapons)
        {
            var root = Go(name, null, default, 9);
            var t = root.transform;
            var rb = root.AddComponent<Rigidbody>();
            rb.isKinematic = true;
            rb.mass = mass;
            root.AddComponent<ConstantForce>();
            Box(root, new Vector3(2, 1.2f, 4.2f), false, new Vector3(0, 1, 0));

            var s = root.AddComponent<CarsStats>();
            s.price = price;
            s.carForLevel = forLevel;
            s.wheelSteringAngle = 30;
            s.steringSpeed = 0.1f;
            // Truncates mass × 6: 600 gives 3600 for Nautilus, 1200 gives 7200 for BigRig, and 450
            // gives 2700 for Buggy.
            s.turboSpeed = (int)(mass * 6);
            s.wheelDriveF = driveF;
            s.wheelDriveR = driveR;
            s.centerOfMass = new Vector3(0, 0.4f, 0);
            s.hPLevels = hp;
            s.armorStrenght = new[] { 0.4f, 0.6f, 0.8f, 1f };
            s.fuelLevels = Steps(40f, 12f);
            s.turboTimeLevels = Steps(0f, 1.5f);
            // Uses the int overload: Nautilus gets 250, 280, ..., 400, and Buggy gets 290, ...,
            // 440.
            s.wheelSpeedLevels = Steps(rpm, 30);
            // torque / 5 is integer division. BigRig gets 2400, 2880, ..., 4800, and Buggy gets
            // 800, 960, ..., 1600.
            s.wheelTorqueLevels = Steps(torque, torque / 5);
            // Uses the float overload because the arguments are float. For Nautilus the start is
            // 1000 × 1.5 = 1500 and the step is 200, giving 1500 to 2500.
            s.wheelBreakTorqueLevels = Steps(torque * 1.5f, torque * 0.2f);
            // The current values start at level 0 of each table. hp[0], fuelLevels[0], rpm, torque
            // and torque × 1.5 match the first entries.
            s.hP = hp[0];
            s.fuel = s.fuelLevels[0];
            s.wheelSpeed = rpm;
            s.wheelTorque = torque;
            s.wheelBreakTorque = torque * 1.5f;

            var body = Add<MeshRenderer>("Body", t, new Vector3(0, 1, 0));
            var color = root.AddComponent<CarColor>();
            // Each car gets three materials named after itself, such as "NautilusRed". The body
            // takes index 0, so a new car starts red, and the body is CarColor's only renderer.
            color.materials = new[] { "Red", "Blue", "Black" }.Select(c => new Material(name + c)).ToArray();
            color.meshRenderers = new[] { body };
            body.sharedMaterial = color.materials[0];

            // Armour pieces (shown by the Armor level), each a few loose-able parts.
            s.armorObj = Enumerable.Range(0, 3).Select(i =>
            {
                // Piece i sits 0.2 m higher for each index and starts inactive. Its three plates
                // sit at x −1, 0 and 1, and at z 1.5, 0 and −1.5 for pieces 1 to 3.
                var a = Go("Armor" + (i + 1), t, new Vector3(0, 1 + 0.2f * i, 0), 0, false);
                a.AddComponent<CarAtachementAnim>();
                for (int p = 0; p < 3; p++)
                {
                    Add<MeshRenderer>("Plate" + p, a.transform, new Vector3(p - 1, 0.5f, 1.5f - 1.5f * i));
                }
                return a;
            }).ToArray();
            // A wheel set for each Wheels level, 0 to 5.
            s.wheelsObj = "ABCDEF".Select((c, i) =>
            {
                // Only the first set (WheelsA) is active, so a fresh car shows the level-0 wheels.
                var w = Go("Wheels" + c, t, default, 0, i == 0);
                for (int p = 0; p < 4; p++)
                {
                    Add<MeshRenderer>("Rim" + p, w.transform);
                }
                return w;
            }).ToArray();
            // The weapon kinds are used in order, so the first kind goes on mount 1. Weapon uses
            // the index for the mount's position and its ammo levels.
            s.weaponObj = weapons.Select((k, i) => Weapon(t, k, i)).ToArray();

            // Named so that its play-once key (car name + object name) is no upgrade's save key.
            var turbo = Go("TurboParts", t, new Vector3(0, 0.8f, -2), 0, false);
            turbo.AddComponent<CarAtachementAnim>();
            for (int i = 0; i < 2; i++)
            {
                // Two exhausts at x −0.5 and 0.5, each holding a Flame effect. They are hidden
                // together with the inactive TurboParts.
                Fx("Flame", Go("Exhaust" + (i + 1), turbo.transform, new Vector3(i - 0.5f, 0, -0.2f)).transform);
            }
            s.turboObj = turbo;

            var cc = root.AddComponent<CarControll>();
            // The engine source is built disabled, while the skid source starts enabled.
            cc.engineSound = Sound(root, "engine", false);
            cc.wheelSound = Sound(root, "skid");
            cc.engineStandartPitch = 0.8f;
            cc.engineAddPitch = 1.2f;

            var cw = root.AddComponent<CarWeapons>();
            // These three effects are inactive children of this car. bloodDecal and sparksParticle
            // point to the shared prefabs instead, so every car references the same two objects.
            cw.engineFire = Fx("EngineFire", t, new Vector3(0, 1.5f, 1.5f), false);
            cw.defeatFire = Fx("DefeatFire", t, new Vector3(0, 1.5f, 0), false);
            cw.defeatExplosion = Fx("DefeatExplosion", t, new Vector3(0, 1, 0), false);
            cw.bloodDecal = blood;
            cw.sparksParticle = sparks;
            cw.explosionSound = Sound(Go("ExplosionSound", t), "explosion");

            // Wakes zombies from ~32 m ahead to ~12 m behind; CarWeapons detaches it and keeps it on the car's position.
            // A low slab (under the car's projectiles, which fly higher), so only zombies' feet and obstacles reach it.
            // It carries the TreeActivator: trees it leaves behind lose their physics.
            var waker = Go("TriggerForZombies", t, default, 21);
            // A box 44 m long centred 10 m forward spans 10 ± 22, from −12 m to +32 m. Its height
            // of 0.5 m with centre 0.25 runs from the ground to 0.5 m.
            Box(waker, new Vector3(24, 0.5f, 44), true, new Vector3(0, 0.25f, 10));
            waker.AddComponent<TreeActivator>();

            for (int i = 0; i < 4; i++)
            {
                // Even i gets x −0.9 and odd i gets x 0.9. The first two are the front wheels at z
                // 1.4 and the last two the rear wheels at z −1.4, each with radius 0.45 at y 0.45.
                var w = Add<WheelController>(i < 2 ? "wheelF" : "wheelR", t, new Vector3(i % 2 == 0 ? -0.9f : 0.9f, 0.45f, i < 2 ? 1.4f : -1.4f));
                w.radius = 0.45f;
                Add<MeshRenderer>("Model", w.transform);
                Add<MeshRenderer>("Look", w.transform);
                // Each wheel gets its own pair of trail renderers as children.
                w.lineBlack = Add<TrailRenderer>("LineBlack", w.transform);
                w.lineToxic = Add<TrailRenderer>("LineToxic", w.transform);
            }
            return root;
        }

        // A weapon mount (child of the car) whose child carries the weapon script, so the script's parent.parent is the car.
        static GameObject Weapon(Transform car, string kind, int i)
        {
            // Mounts sit at (0, 1.7, 1), (−0.7, 1.7, 0.2) and (0.7, 1.7, −0.6) for i = 0, 1, 2,
            // and all start inactive.
            var mount = Go("Weapon" + (i + 1), car, new Vector3(i == 0 ? 0 : i == 1 ? -0.7f : 0.7f, 1.7f, 1 - 0.8f * i), 0, false);
            mount.AddComponent<CarAtachementAnim>();
            var g = Go(kind, mount.transform, new Vector3(0, 0.2f, 0));
            var gt = g.transform;
            // Only bit 10 is set, which is the layer Zombie puts zombies on.
            int mask = 1 << 10;
            // Mount i shows from Weapons level i + 1 and holds no rounds below it.
            Func<int, int[]> ammo = n => Steps(n, n / 2, 5).Select((c, level) => level < i ? 0 : c).ToArray();
            // A kind with no case leaves the child without any weapon script, and the mount is
            // still returned.
            switch (kind)
            {
                case "MachineGun":
                    var mg = g.AddComponent<MachineGun>();
                    mg.particle = Fx("Muzzle", gt, Vector3.forward).GetComponent<ParticleSystem>();
                    mg.audioSource = Sound(g, "shot");
                    mg.mask = mask;
                    mg.fireRate = 0.1f;
                    mg.distance = 8;
                    mg.radius = 6;
                    mg.force = 400;
                    mg.ammoCounts = ammo(40);
                    break;
                case "Rocket":
                case "Disk":
                    var rl = g.AddComponent<RocketLauncher>();
                    // Every launcher builds its own projectile template through Projectile, so two
                    // cars with rockets hold separate rocket objects.
                    rl.rocketType = kind == "Rocket" ? RocketLauncher.RocketType.Rocket : RocketLauncher.RocketType.Disk;
                    rl.mask = mask;
                    rl.fireRate = 0.8f;
                    rl.distance = 14;
                    rl.radius = 10;
                    rl.ammoCounts = ammo(6);
                    rl.rocket = Projectile(kind);
                    rl.spawnPos = Go("SpawnPos", gt, new Vector3(0, 0.2f, 1)).transform;
                    break;
                case "Fire":
                    var fg = g.AddComponent<FireGun>();
                    fg.fireRate = 0.05f;
                    fg.ammoCounts = ammo(100);
                    fg.force = 100;
                    fg.forceForZombie = 300;
                    fg.fireParticle = Fx("Flames", gt, Vector3.forward).GetComponent<ParticleSystem>();
                    // The zone is 5 m ahead and 1 m down from the gun. Its 3 × 2 × 5 trigger is
                    // centred on the zone and starts disabled.
                    fg.collidePos = Go("FireZone", gt, new Vector3(0, -1, 5)).transform;
                    fg.boxCollider = Box(fg.collidePos.gameObject, new Vector3(3, 2, 5), true, default, false);
                    break;
                case "Electro":
                    var eg = g.AddComponent<ElectroGun>();
                    eg.fireRate = 0.3f;
                    eg.ammoCounts = ammo(20);
                    eg.force = 20;
                    eg.forceForZombie = 600;
                    // This gets a projectile template from Projectile, not a ParticleSystem.
                    eg.ElectroParticle = Projectile("ElectroBall");
                    eg.spawnPos = Go("SpawnPos", gt, new Vector3(0, 0, 1.2f)).transform;
                    break;
                case "Freeze":
                    var fz = g.AddComponent<FreezeGun>();
                    fz.fireRate = 0.05f;
                    fz.ammoCounts = ammo(100);
                    fz.IceParticle = Fx("IceSpray", gt, Vector3.forward).GetComponent<ParticleSystem>();
                    fz.audioSource = Sound(g, "freeze");
                    fz.collidePos = Go("FreezeZone", gt, new Vector3(0, -1, 5)).transform;
                    fz.boxCollider = Box(fz.collidePos.gameObject, new Vector3(3, 2, 5), true, default, false);
                    break;
            }
            return mount;
        }

        // Rockets, saw disks and electro balls: trigger bodies on layer 2 pushed forward by a ConstantForce; the rocket's and
        // the ball's boxes sit 0.6 m and more above the ground, clear of the car's TriggerForZombies slab.
        static GameObject Projectile(string kind)
        {
            // Has no parent, so it lands under PrefabRoot on layer 2 like the other templates.
            var p = Go(kind, null, default, 2);
            var rb = p.AddComponent<Rigidbody>();
            rb.mass = 1;
            // Only the disk falls under gravity. Rockets and electro balls are moved by their
            // force alone.
            rb.useGravity = kind == "Disk";
            // relativeForce pushes along the projectile's own z axis: 40 for a disk and 80 for the
            // others.
            p.AddComponent<ConstantForce>().relativeForce = new Vector3(0, 0, kind == "Disk" ? 40 : 80);
            Box(p, kind == "ElectroBall" ? new Vector3(1.2f, 1.6f, 1.2f) : new Vector3(0.6f, 0.6f, 0.6f), true,
                new Vector3(0, kind == "Rocket" ? 0.9f : kind == "Disk" ? 0.3f : -0.6f, 0));
            Add<MeshRenderer>("Model", p.transform);
            if (kind == "Rocket")
            {
                var r = p.AddComponent<Rocket>();
                r.explosinParticle = boom;
                r.force = 10;
                r.forceForZombie = 900;
                r.radius = 4;
                // Layer 10 holds zombies. Layer 12 is the layer LevelScene gives the zombie's
                // Colliders object and the ZombieHand.
                r.mask = (1 << 10) | (1 << 12);
            }
            else if (kind == "Disk")
            {
                var d = p.AddComponent<SawDisk>();
                d.rb = rb;
                d.force = 10;
                d.forceForZombie = 700;
                d.radius = 2;
                d.mask = 1 << 10;
            }
            else
            {
                // The electro ball gets forces only; no mask or radius is set for it here.
                var e = p.AddComponent<ElectroBall>();
                e.force = 20;
                e.forceForZombie = 600;
            }
            return p;
        }
    }
}
