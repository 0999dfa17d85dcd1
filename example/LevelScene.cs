// The level scenes ("Level-1".."Level-9"): a straight road along +z from the spawn to the finish, with zombies, obstacles, HUD and menus.
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.Cars;

namespace Example
{
    public static class LevelScene
    {
        /// <summary>
        /// Shared by every level build. zombiePrefab doubles as the flag that they are already
        /// built.
        /// </summary>
        static GameObject zombiePrefab, dotPrefab, partPrefab, bang, crumbs, railSparks, rock, bush;
        static GameObject[] bloods;
        static Material frozen;
        static AudioClip[] growls;

        // Shared prefabs under EngineHost.PrefabRoot, built once (again after EngineHost.Reset).
        static void Prefabs()
        {
            // A destroyed zombiePrefab counts as false, so everything is rebuilt after a reset.
            // Only this one field is checked.
            if (zombiePrefab)
            {
                return;
            }
            bang = Fx("BarrelExplosion");
            crumbs = Fx("Crumbs");
            railSparks = Fx("RailSparks");
            // Two decal templates shared by every zombie.
            bloods = new[] { Add<MeshRenderer>("BloodDecal1", null).gameObject, Add<MeshRenderer>("BloodDecal2", null).gameObject };
            frozen = new Material("Frozen");
            growls = new[] { Ui.Clip("growl1"), Ui.Clip("growl2") };
            // An awake chaser with no parent. Both the spawn dot and ZombieDotSpawner use this
            // template.
            zombiePrefab = Zombie(null, default, false, true).gameObject;
            dotPrefab = Dot(null, default, null);
            rock = Prop("Rock", "Rock_Simplification");
            bush = Prop("Bush", "Bush");
            partPrefab = Go("Part", null);
            // A 2 m trigger cube centred 1 m up, so it rests on the ground.
            Box(partPrefab, new Vector3(2, 2, 2), true, Vector3.up);
            var pc = partPrefab.AddComponent<PartCatcher>();
            pc.audio = Sound(partPrefab, "catch");
            pc.cars = Go("cars", partPrefab.transform).transform;
            // One inactive child per car, named after the car. Calling Cars.Prefabs here also
            // rebuilds the cars if they were destroyed.
            foreach (var car in Cars.Prefabs())
            {
                Go(car.name, pc.cars, Vector3.up, 0, false);
            }
            pc.particleExp = Fx("PartExplosion", partPrefab.transform, Vector3.up, false);
        }

        static GameObject Prop(string name, string mesh)
        {
            var g = Add<MeshRenderer>(name, null).gameObject;
            // The filter holds an empty mesh that has only a name.
            g.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = mesh };
            return g;
        }

        // A zombie on layer 10: trigger capsule, body, sounds and effects; a sleeping one waits for the car's TriggerForZombies.
        static Zombie Zombie(Transform parent, Vector3 pos, bool sleeping, bool chaser, float speed = 3, int damage = 6, float strength = 0.8f)
        {
            var g = Go("Zombie", parent, pos, 10);
            var t = g.transform;
            var rb = g.AddComponent<Rigidbody>();
            rb.mass = 60;
            var cap = g.AddComponent<CapsuleCollider>();
            cap.isTrigger = true;
            // A capsule 1.8 m tall centred at 0.9 spans from the feet to 1.8 m.
            cap.center = new Vector3(0, 0.9f, 0);
            cap.radius = 0.4f;
            cap.height = 1.8f;
            // A sleeping zombie starts with its sound, animator, skin and NavMeshAgent disabled.
            Sound(g, "growl", !sleeping);
            g.AddComponent<Animator>().enabled = !sleeping;
            var z = g.AddComponent<Zombie>();
            z.rb = rb;
            z.damage = damage;
            z.strength = strength;
            z.zombieType = global::Zombie.ZombieType.Simple;
            z.sounds = growls;
            z.bloods = bloods;
            z.FreezedMaterial = frozen;
            z.SkinVariant = new GameObject[0];
            z.blood = Fx("Blood", t, Vector3.up).GetComponent<ParticleSystem>();
            z.fire = Fx("Fire", t, Vector3.up).GetComponent<ParticleSystem>();
            z.electro = Fx("Electro", t, Vector3.up, false).GetComponent<ParticleSystem>();
            z.Ice = Fx("Ice", t, Vector3.up, false).GetComponent<ParticleSystem>();
            z.bloodSpawnPos = Go("BloodSpawnPos", t).transform;
            // The limp body's parts: on their own kinematic body, so their contacts stay theirs.
            z.colliders = Go("Colliders", t, default, 12, false);
            // The Colliders object is on layer 12, starts inactive and has its own kinematic body.
            z.colliders.AddComponent<Rigidbody>().isKinematic = true;
            Box(z.colliders, new Vector3(0.6f, 1.6f, 0.6f), false, new Vector3(0, 0.9f, 0));
            z.curSkin = Add<SkinnedMeshRenderer>("Skin", t, default, 0, !sleeping).gameObject;
            z.shadow = Add<MeshRenderer>("Shadow", t).gameObject;
            // Only chasers get a NavMeshAgent. For standing zombies navMeshAgent stays unassigned.
            if (chaser)
            {
                z.navMeshAgent = g.AddComponent<NavMeshAgent>();
                z.navMeshAgent.speed = speed;
                z.navMeshAgent.enabled = !sleeping;
            }
            return z;
        }

        // A spawn dot: a trigger on a kinematic body, so both the car and its TriggerForZombies roll for a zombie.
        static GameObject Dot(Transform parent, Vector3 pos, GameObject zombie)
        {
            var d = Go("ZombieSpawnDot", parent, pos);
            d.AddComponent<Rigidbody>().isKinematic = true;
            // A 3 × 2 × 2 trigger centred 1 m up.
            Box(d, new Vector3(3, 2, 2), true, Vector3.up);
            d.AddComponent<ZombieSpawnDot>().zombiePrefab = zombie;
            return d;
        }

        static GameObject Solid(string name, Transform parent, Vector3 pos, int layer, Vector3 size, bool trigger) =>
            Box(Go(name, parent, pos, layer), size, trigger, new Vector3(0, size.y / 2, 0)).gameObject;

        public static void Build()
        {
            Prefabs();
            // "Level-7" gives 7. A name whose last part is not a number, such as "Level-2E", fails
            // TryParse and leaves n at 0. finishZ is then 160 + 10 × max(n, 1): 170 for level 1 or
            // n = 0, and 250 for level 9.
            int.TryParse(SceneManager.GetActiveScene().name.Split('-').Last(), out int n);
            float finishZ = 160 + 10 * Mathf.Max(n, 1);
            var level = new GameObject("Level").transform;
            var canvas = Ui.Obj("Canvas", null).transform;
            canvas.gameObject.AddComponent<Canvas>();
            // The road is centred at finishZ / 2 and is finishZ + 20 long. For finishZ 170 it
            // spans z −10 to 180, 8 m wide (x −4 to 4).
            Add<MeshRenderer>("Road", level, new Vector3(0, 0, finishZ / 2)).transform.localScale = new Vector3(8, 0.1f, finishZ + 20);

            // PlayerSpawner, GameManager and LevelRewards share one object.
            var gmObj = Go("GameManager", level);
            var ps = gmObj.AddComponent<PlayerSpawner>();
            var gm = gmObj.AddComponent<GameManager>();
            var rw = gmObj.AddComponent<LevelRewards>();
            rw.zombie = 10;
            rw.distance = 0.5f;
            rw.time = 1;
            rw.airTime = 4;
            ps.spawnPos = Go("SpawnPos", level).transform;

            var cam = Go("CM vcam", level, new Vector3(0, 6, -10));
            ps.camera = cam.AddComponent<CinemachineVirtualCamera>();
            ps.camera.AddCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            cam.AddComponent<CameraShake>();
            var free = Go("FreeCamera", level, new Vector3(0, 10, -15)).AddComponent<CameraController>();
            free.mouseSpeed = 0.2f;
            free.movieSpeed = 0.3f;

            // HUD: on-screen controls on the gamepad paths CarController binds, gauges, ammo, HP, progress.
            var hud = Ui.Obj("HUD", canvas).transform;
            foreach (var (name, path) in new[] { ("Gas", "rightTrigger"), ("Reverse", "leftTrigger"), ("Left", "dpad/left"), ("Right", "dpad/right"),
                ("Brake", "buttonEast"), ("Turbo", "buttonNorth"), ("Fire", "buttonSouth") })
            {
                var b = Ui.Image(name, hud).gameObject.AddComponent<UIButton>();
                // For example, Gas binds "<Gamepad>/rightTrigger". Every control shares the same
                // grey DownColor.
                b.controlPath = "<Gamepad>/" + path;
                b.DownColor = new Color(0.5f, 0.5f, 0.5f, 1);
            }
            // Find depends on the names just set. A renamed button makes Find return null and
            // .gameObject throw.
            ps.fireButton = hud.Find("Fire").gameObject;
            ps.turboButton = hud.Find("Turbo").gameObject;
            ps.ammoElement = Ui.Obj("AmmoElement", hud);
            ps.ammoCount = Ui.Text("AmmoCount", ps.ammoElement.transform, "0");
            ps.hpBar = Ui.Add<HpBar>("HpBar", hud);
            ps.hpBar.hp1 = Ui.Image("Hp1", ps.hpBar.transform);
            ps.hpBar.hpLight = Ui.Image("HpLight", ps.hpBar.transform);
            ps.hpBar.hp2 = Ui.Image("Hp2", ps.hpBar.transform);
            ps.hpBar.changeSpeed = 0.01f;
            ps.speedometrArrow = (RectTransform)Ui.Obj("SpeedometerArrow", hud).transform;
            ps.turboTimerArrow = (RectTransform)Ui.Obj("TurboArrow", hud).transform;
            ps.fuelArrow = (RectTransform)Ui.Obj("FuelArrow", hud).transform;
            // Not interactable, so the bar only displays and cannot be dragged.
            gm.distanceRealTime = Ui.Slider("DistanceSlider", hud, 0, 1);
            gm.distanceRealTime.interactable = false;
            gm.endGameText = Ui.Text("EndGameText", hud);
            gm.extraLevelTimer = Ui.Text("ExtraLevelTimer", hud);
            gm.extraLevelPartsCount = Ui.Text("ExtraLevelPartsCount", hud, "0");
            // The bonus-run texts start hidden.
            gm.extraLevelTimer.gameObject.SetActive(false);
            gm.extraLevelPartsCount.gameObject.SetActive(false);

            // Result panel with every child EndGame looks up.
            var fp = Ui.Panel("FinishPanel", canvas, false).transform;
            gm.finishPanel = fp;
            foreach (var t in new[] { "FinishText", "PartsCount", "TimeResult", "DistanceResult", "KillZombiesResult", "AirTimeResult", "TimeReward",
                "DistanceReward", "KillZombiesReward", "AirTimeReward", "TotalRewardMoney", "TimeResultAdd", "DistanceResultAdd", "KillZombiesResultAdd", "AirTimeResultAdd" })
            {
                Ui.Text(t, fp);
            }
            // The parts count starts hidden among the results.
            fp.Find("PartsCount").gameObject.SetActive(false);
            Ui.Slider("MaxRecord", fp, 0, 1).interactable = false;
            Ui.Slider("CurRecord", fp, 0, 1).interactable = false;
            Ui.Button("ToGarage", fp, gm.Garage);
            gm.ADSButtonX2 = Ui.Button("ADSButtonX2", fp).gameObject;

            // Settings, and the pause menu's give-up, restart, main-menu, quality and volume controls.
            var pause = Ui.Obj("PauseMenu", canvas, false);
            var pt = pause.transform;
            var settings = Ui.Settings(level, pt);
            Ui.Button("Pause", hud, () => pause.SetActive(true));
            Ui.Button("Resume", pt, () => pause.SetActive(false));
            // Give up calls gm.Aga.
            Ui.Button("GiveUp", pt, gm.Aga);
            Ui.Button("Restart", pt, settings.ReloadRace);
            Ui.Button("MainMenu", pt, settings.MainMenu);
            Ui.Tutorial(level, canvas);

            // The finish (normal runs only: a bonus run ends on its timer) and a pond off the road.
            var normal = Go("NormalLevelOnly", level);
            // The normal group starts active and the bonus group inactive.
            var extra = Go("ExtraLevelOnly", level, default, 0, false);
            gm.activeNonExtraLevel = normal;
            gm.activeOnlyForExtraLevel = extra;
            foreach (var (name, pos, size, state) in new[] { ("Finish", new Vector3(0, 0, finishZ), new Vector3(30, 10, 4), GameManager.GameEndState.Finish),
                ("Water", new Vector3(-16, 0, 100), new Vector3(20, 2, 40), GameManager.GameEndState.Drowned) })
            {
                // The finish goes under the normal group, so it exists only in normal runs. The
                // water sits under the level root in both. It spans x −26 to −6 and z 80 to 120,
                // starting 2 m past the road's edge at x −4.
                var f = Solid(name, name == "Finish" ? normal.transform : level, pos, 0, size, true).AddComponent<FinishPos>();
                f.gameManager = gm;
                f.endState = state;
            }
            // Finds the finish by the name given in the loop.
            gm.finishPos = normal.transform.Find("Finish");

            // Bonus parts: positions along the road, the part prefab, time and count.
            var partsPos = Go("ExtraLevelPartsPos", level).transform;
            for (int i = 0; i < 8; i++)
            {
                // Eight positions at z 30, 48, ..., 156, all short of the 170 finish of the
                // shortest level.
                Go("PartPos" + (i + 1), partsPos, new Vector3(0, 0, 30 + 18 * i));
            }
            gm.extraLevelPartsPos = partsPos;
            gm.extraLevelPartObj = partPrefab;
            gm.extraLevelPartsCountForCatch = 5;
            gm.extraLevelTime = 30;
            // Under the bonus group, so this barrel exists only in bonus runs. The barrel loop
            // below sets it up like the normal one.
            var eb = Solid("ExtraBarrel", extra.transform, new Vector3(-1, 0, 75), 0, new Vector3(1.2f, 1.5f, 1.2f), true).AddComponent<ObstaclesExplosion>();

            // Zombies: a sleeping chaser, a spawn dot, two standing, the runner, two by the barrel, a sleeper, a heavy one.
            var zs = Go("Zombies", level).transform;
            Zombie(zs, new Vector3(3, 0, 40), true, true);
            Dot(zs, new Vector3(0, 0, 50), zombiePrefab);
            Zombie(zs, new Vector3(0, 0, 70), false, false);
            Zombie(zs, new Vector3(-0.8f, 0, 72), false, false);
            // Moves at speed 5, faster than the default 3.
            var runner = Zombie(zs, new Vector3(6, 0, 140), false, true, 5);
            runner.zombieType = global::Zombie.ZombieType.Runer;
            var zr = runner.gameObject.AddComponent<ZombieRunner>();
            // ZombieRunner shares the zombie's own agent and animator.
            zr.navMeshAgent = runner.navMeshAgent;
            zr.animator = runner.GetComponent<Animator>();
            Zombie(zs, new Vector3(3, 0, 101), false, false);
            Zombie(zs, new Vector3(-3, 0, 99), false, false);
            Zombie(zs, new Vector3(0, 0, 110), true, false);
            // The heavy one moves at speed 2 with damage 25 and strength 0.5.
            Zombie(zs, new Vector3(0, 0, 145), true, true, 2, 25, 0.5f);
            // A horde beside the road, off the straight line to the finish: it destroys a car with no Armor upgrade that
            // steers into it.
            for (int i = 0; i < 30; i++)
            {
                // A grid of 5 columns by 6 rows: x 6, 8, ..., 14 and z 16, 18, ..., 26. Each has
                // damage 25 and strength 0.9.
                Zombie(zs, new Vector3(6 + 2 * (i % 5), 0, 16 + 2 * (i / 5)), false, false, 3, 25, 0.9f);
            }

            // Obstacles: barrel, crate, debris, spark rail, zombie hand, toxic zone, trees (their physics goes when the car's
            // TriggerForZombies, which carries the TreeActivator, leaves them behind).
            var ob = Go("Obstacles", level).transform;
            // The normal barrel and the bonus barrel get identical explosion settings.
            foreach (var b in new[] { Solid("Barrel", ob, new Vector3(0, 0, 100), 0, new Vector3(1.2f, 1.5f, 1.2f), true).AddComponent<ObstaclesExplosion>(), eb })
            {
                b.overlapRadius = 6;
                b.force = 6000;
                b.explosionRadius = 12;
                b.particle = bang;
                b.shakeIntensity = 5;
                b.shakeTimer = 0.5f;
            }
            Solid("Crate", ob, new Vector3(0, 0, 60), 0, new Vector3(1.5f, 1.5f, 1.5f), true).AddComponent<ObstacleDestroy>().particle = crumbs;
            Solid("Debris", ob, new Vector3(0.5f, 0, 80), 23, new Vector3(1, 0.6f, 1), true);
            Solid("SparkRail", ob, new Vector3(1.2f, 0, 121), 17, new Vector3(0.6f, 1, 6), false).AddComponent<ObstacleParticleSpawn>().particle = railSparks;
            var hand = Solid("ZombieHand", ob, new Vector3(0.9f, 0, 128), 12, new Vector3(0.4f, 1, 0.4f), false);
            // The hand is on layer 12 with a 5 kg body.
            hand.AddComponent<Rigidbody>().mass = 5;
            hand.AddComponent<ZombieHand>();
            Solid("ToxicZone", ob, new Vector3(0, 0, 137), 19, new Vector3(12, 3, 14), true);
            for (int i = 0; i < 2; i++)
            {
                // Two solid trees at x −5 and 5 by z 150, each with a 500 kg body.
                Solid("Tree", ob, new Vector3(i == 0 ? -5 : 5, 0, 150), 23, new Vector3(1, 4, 1), false).AddComponent<Rigidbody>().mass = 500;
            }

            // Scenery that ZombieDotSpawner.Start spawns by name, and its editor tools' zombie and dot prefabs.
            var zds = Go("ZombieDotSpawner", level).AddComponent<ZombieDotSpawner>();
            zds.zombiePrefabs = new[] { zombiePrefab };
            zds.zombieDotObject = dotPrefab;
            zds.spawnedPrefabs = new List<GameObject> { rock, bush };
            zds.sceneObjectsName = new List<string>();
            zds.sceneObjectsPos = new List<Vector3>();
            zds.sceneObjectsRotate = new List<Quaternion>();
            zds.sceneObjectsScale = new List<Vector3>();
            zds.sceneObjectsMaterial = new List<Material>();
            // Five lists filled in step, so entry i of each describes one prop. Even entries are
            // rocks at x −9 and odd ones bushes at x 9, placed at z 25 to 150 in steps of 25,
            // turned 30° more each time and scaled up by 0.2 each time. For example, i = 5 is a
            // bush at (9, 0, 150), turned 150°, at scale 2.
            for (int i = 0; i < 6; i++)
            {
                zds.sceneObjectsName.Add(i % 2 == 0 ? "Rock" : "Bush");
                zds.sceneObjectsPos.Add(new Vector3(i % 2 == 0 ? -9 : 9, 0, 25 + 25 * i));
                zds.sceneObjectsRotate.Add(Quaternion.Euler(0, 30 * i, 0));
                zds.sceneObjectsScale.Add(Vector3.one * (1 + 0.2f * i));
                zds.sceneObjectsMaterial.Add(new Material(i % 2 == 0 ? "Stone" : "Leaves"));
            }
        }
    }
}
