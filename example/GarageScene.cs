// Builds the Garage scene in code from the game's own components; blank placeholders stand in for the art.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class GarageScene
    {
        /// <summary>
        /// Index-aligned with Descriptions. Each key also names its upgrade button and picks that
        /// button's sprite.
        /// </summary>
        public static readonly string[] UpgradeKeys = { "Wheels", "Weapons", "Armor", "Fuel", "Transmission", "Engine", "wheelBreakTorqueLevel", "Turbo" };
        /// <summary>
        /// Must be as long as UpgradeKeys, or Descriptions[i] in Build throws
        /// IndexOutOfRangeException.
        /// </summary>
        static readonly string[] Descriptions = { "Wheel set", "More guns", "Armour: more HP", "Bigger tank", "Top speed", "Engine torque", "Brakes", "Turbo time" };

        public static void Build()
        {
            // Called first so the prefabs are rebuilt if they were destroyed. They feed the
            // display copies and LoadingPanel.startCar.
            var prefabs = Cars.Prefabs();
            var g = new GameObject("Garage");
            var garage = g.AddComponent<Garage>();
            var shop = g.AddComponent<Shop>();
            var colors = g.AddComponent<ColorMenu>();
            // The typeof constructor attaches SteamManager at creation, and no reference to it is
            // kept.
            new GameObject("SteamManager", typeof(SteamManager));
            var canvas = Ui.Obj("Canvas", null);
            canvas.AddComponent<Canvas>();
            var c = canvas.transform;

            // Display cars: live copies of the prefabs, named as the prefabs (StartLevel matches by name).
            var carRoot = new GameObject("Cars").transform;
            garage.allCarsPrefabs = prefabs;
            // ConvertAll keeps the order, so cars[i] is a copy of allCarsPrefabs[i]. The name is
            // reset because Instantiate adds "(Clone)" to it.
            garage.cars = Array.ConvertAll(prefabs, p =>
            {
                var car = UnityEngine.Object.Instantiate(p, carRoot);
                car.name = p.name;
                // This is a reference comparison, so exactly the first copy starts active.
                car.SetActive(p == prefabs[0]);
                return car;
            });

            garage.money = Ui.Text("Money", c, "0");
            garage.fuelCount = Ui.Text("Fuel", c, "3/3");
            garage.InfiniteFuel = Ui.Text("InfiniteFuel", c, "Infinite fuel");
            garage.InfiniteFuel.gameObject.SetActive(false);
            Ui.Button("NextCar", c, () => garage.SwitchCar(true));
            Ui.Button("PreviousCar", c, () => garage.SwitchCar(false));

            // Upgrades: one button per save key, and the shared panel they open.
            var ups = Ui.Panel("Upgrades", c, true);
            garage.upgradeButtons = ups.transform;
            Ui.Image("Image", ups.transform);
            var upPanel = Ui.Panel("UpgradePanel", c, false);
            var up = garage.upgradePanel = upPanel.transform;
            for (int i = 0; i < UpgradeKeys.Length; i++)
            {
                // t is declared inside the loop, so each listener captures its own button and
                // passes that transform to OpenUpgradePanel.
                var t = Ui.Button(UpgradeKeys[i], ups.transform, null).transform;
                t.GetComponent<Button>().onClick.AddListener(() =>
                {
                    upPanel.OpenClosed(true);
                    garage.OpenUpgradePanel(t);
                });
                Ui.Text("Description", t, Descriptions[i]);
                Ui.Text("Price", t, "0");
                // Armor gets 3 indicators and every other key gets 5. The shared panel below
                // always gets 5.
                Progress(t, UpgradeKeys[i] == "Armor" ? 3 : 5);
                Ui.Image("Image", t, Ui.Sprite(UpgradeKeys[i]));
            }
            Ui.Text("Name", up);
            Ui.Text("Description", up);
            Ui.Text("Price", up, "0");
            Progress(up, 5);
            Ui.Image("Image", up);
            // No listener is added to this button here.
            Ui.Button("By", up);
            Ui.Button("CloseUpgrade", up, () =>
            {
                garage.CloseUpgradePanel();
                upPanel.OpenClosed(false);
            });

            // A locked car's price or parts, and the unlock button; the two groups swap it with the upgrades.
            var open = Ui.Panel("OpenCarPanel", c, false);
            garage.openCar = open.transform;
            Ui.Text("PartsCount", open.transform, "10000");
            garage.img_currency = Ui.Image("Currency", open.transform);
            garage.spr_money = Ui.Sprite("money");
            garage.spr_part = Ui.Sprite("part");
            Ui.Button("OpenCar", open.transform, garage.OpenCar);
            // The Levels button sits in a group that, as the upgrades, is shown only for an unlocked car.
            var play = Ui.Panel("PlayGroup", c, true);
            garage.animationUiGroup = new GameObject("AnimationUiGroup");
            // Two components sit on one object over the same three panels with opposite states.
            // "carOpen" shows the upgrades and the play group and hides the unlock panel, and
            // "carNotOpen" does the reverse.
            foreach (var name in new[] { "carOpen", "carNotOpen" })
            {
                var a = garage.animationUiGroup.AddComponent<AnimationUiGroup>();
                a.groupName = name;
                a.animatorControllersForUi = new[] { ups, open, play };
                a.activeState = new[] { name == "carOpen", name != "carOpen", name == "carOpen" };
            }

            // Levels: one for each level scene and the parts car's bonus level, locked until OpenLevelPanel.
            var lp = Ui.Panel("LevelPanel", c, false);
            Ui.Button("Levels", play.transform, () =>
            {
                lp.OpenClosed(true);
                garage.OpenLevelPanel();
            });
            Ui.Button("CloseLevels", lp.transform, () => lp.OpenClosed(false));
            garage.levels = new GameObject[Scenes.LevelCount];
            for (int i = 0; i < Scenes.LevelCount; i++)
            {
                // Named "Level-1", "Level-2", and so on. LevelScene.Build reads the number after
                // the last dash of the scene name.
                garage.levels[i] = LevelButton(garage, "Level-" + (i + 1), lp.transform);
            }
            garage.extraLevels = new[] { LevelButton(garage, "Level-2E", lp.transform) };
            // Labels the bonus button with the third prefab's name.
            Ui.Text("Text", garage.extraLevels[0].transform, prefabs[2].name);

            // No fuel: the ad button sets fuel to 1 (AddFuelADS, as its comment says).
            var nf = garage.notFuelPanel = Ui.Obj("NoFuel", c, false);
            Ui.Text("NoFuelText", nf.transform, "No fuel");
            Ui.Button("FuelAd", nf.transform, garage.AddFuelADS);
            Ui.Button("CloseNoFuel", nf.transform, () =>
            {
                garage.ExitInFuelNotPanel();
                nf.SetActive(false);
            });
            garage.addFuelADSEffect = Ui.Obj("FuelAdEffect", c, false);
            Ui.Text("FuelAdText", garage.addFuelADSEffect.transform, "+1");

            // Shop: every buy button only asks the store (Checkout); no store answers here, so nothing is granted.
            var sp = Ui.Panel("Shop", c, false);
            garage.shop = sp.gameObject;
            Ui.Button("ShopOpen", c, () =>
            {
                garage.OpenShop();
                sp.OpenClosed(true);
            });
            Ui.Button("NoFuelShop", nf.transform, () =>
            {
                garage.OpenShopMenuInFuelNotPanel();
                nf.SetActive(false);
                sp.OpenClosed(true);
            });
            Ui.Button("ShopClose", sp.transform, () => sp.OpenClosed(false));
            GameObject Buy(string name)
            {
                var b = Ui.Button(name, sp.transform);
                // b is local to each Buy call, so every listener passes its own button to
                // Checkout.
                b.onClick.AddListener(() => shop.Checkout(b.gameObject));
                return b.gameObject;
            }
            // Pack1 to Pack4 fill reward slots 0 to 3 in order.
            shop.purcaseButtonReward = new Text[4];
            for (int i = 0; i < 4; i++)
            {
                shop.purcaseButtonReward[i] = Ui.Text("Reward", Buy("Pack" + (i + 1)).transform);
            }
            shop.x2Money = Buy("X2Money");
            shop.fuel = Buy("FuelForever");
            shop.AddMoneyEffect = Ui.Obj("MoneyEffect", c, false).transform;
            for (int i = 1; i <= 4; i++)
            {
                // Four inactive children named "1" to "4".
                Ui.Obj(i.ToString(), shop.AddMoneyEffect, false);
            }
            Ui.Text("Reward", shop.AddMoneyEffect);
            shop.pendingPurcasePanel = Ui.Obj("Pending", c, false);
            Ui.Text("PendingText", shop.pendingPurcasePanel.transform, "Waiting for the store");

            // Paint.
            var cm = Ui.Panel("ColorMenu", c, false);
            Ui.Button("Paint", c, () => cm.OpenClosed(true));
            // The price and its label are set separately, so both must be changed together.
            colors.colorPrice = 1000;
            Ui.Text("ColorPrice", cm.transform, "1000");
            Ui.Button("ColorNext", cm.transform, () => colors.SwitchColor(true));
            Ui.Button("ColorPrevious", cm.transform, () => colors.SwitchColor(false));
            colors.ByButton = Ui.Button("ByColor", cm.transform, colors.ByColor).gameObject;
            // The buy-colour button starts hidden.
            colors.ByButton.SetActive(false);
            Ui.Button("ColorExit", cm.transform, () =>
            {
                colors.ExitInColorMenu();
                cm.OpenClosed(false);
            });

            BuildSettings(garage, c);

            // Loading screen (outside the canvas, which it hides) and its cameras.
            var loading = garage.loadingPanel = Ui.Obj("LoadingScreen", null);
            Ui.Text("LoadingText", loading.transform, "Loading...");
            var lo = new GameObject("LoadingPanel").AddComponent<LoadingPanel>();
            lo.loadingPanel = loading;
            lo.canvas = canvas;
            lo.camera1 = new GameObject("LoadingCamera");
            lo.mainCamera = new GameObject("MainCamera");
            // The same car as the first, active display copy.
            lo.startCar = prefabs[0];

            Ui.Tutorial(null, c);

            // Rating: star buttons light their star images; the reward pays once stars are chosen.
            var rp = Ui.Panel("Rating", c, false);
            var rating = garage.ratingPanel = rp.gameObject.AddComponent<RatingPanel>();
            Ui.Button("Rate", c, () => rp.OpenClosed(true));
            rating.stars = new Image[5];
            for (int i = 0; i < 5; i++)
            {
                // n is a fresh copy in each pass. Capturing i would give every star the value 5
                // once the loop has ended.
                int n = i + 1;
                rating.stars[i] = Ui.Image("Fill", Ui.Button("Star" + n, rp.transform, () => rating.SelectStars(n)).transform);
                // All five fill images start disabled, so no star shows as lit.
                rating.stars[i].enabled = false;
            }
            rating.reward = Ui.Button("RateReward", rp.transform, rating.EndRating, false);
            rating.moneyImage = Ui.Image("RateMoneyImage", rp.transform);
            rating.moneyCount = Ui.Text("RateMoney", rp.transform, "1000");
            rating.garage = garage;

            var music = new GameObject("Music").AddComponent<Music>();
            music.music = new AudioSource[2];
            for (int i = 0; i < 2; i++)
            {
                music.music[i] = Ui.Add<AudioSource>("Track" + (i + 1), music.transform);
                // Track1 and Track2 are added to the Music component in that order.
                music.music[i].clip = Ui.Clip("Track" + (i + 1), 90);
            }
        }

        static void BuildSettings(Garage garage, Transform c)
        {
            var p = Ui.Panel("SettingsPanel", c, false);
            var t = p.transform;
            var settings = Ui.Settings(null, t);
            Ui.Button("SettingsOpen", c, () =>
            {
                p.OpenClosed(true);
                settings.OpenSettingsMenu();
            });
            Ui.Button("SettingsClose", t, () =>
            {
                settings.CloseSettingsMenu();
                p.OpenClosed(false);
            });
            settings.version = Ui.Text("Version", t, "1.0");
            foreach (var lang in new[] { "English", "Russian", "Deutsch" })
            {
                var b = Ui.Button(lang, t);
                // b is declared in the loop body, so each language button passes itself to
                // ChangeLanguage.
                b.onClick.AddListener(() => settings.ChangeLanguage(b.gameObject));
            }
            Ui.Button("DeleteSaves", t, garage.DeleteAllSave);
            var fps = Ui.Slider("FPS", t, 30, 144);
            // The value is set before the listener is added, so setting 80 here does not call
            // SetFPS.
            fps.value = 80;
            fps.onValueChanged.AddListener(garage.SetFPS);
            Ui.Button("ReloadRace", t, settings.ReloadRace);
            Ui.Button("MainMenu", t, settings.MainMenu);
            Ui.Button("Exit", t, settings.Exit);
        }

        // An upgrade level bar: one indicator a level (armour has its three pieces), each with one fill child.
        static void Progress(Transform parent, int levels)
        {
            var bar = Ui.Add<ProgressBarUpgrade>("Progress", parent);
            bar.allIndicator = new GameObject[levels];
            for (int i = 0; i < levels; i++)
            {
                bar.allIndicator[i] = Ui.Obj("Indicator" + (i + 1), bar.transform);
                // Each Fill child starts inactive and carries an Image.
                Ui.Obj("Fill", bar.allIndicator[i].transform, false).AddComponent<Image>();
            }
        }

        static GameObject LevelButton(Garage garage, string name, Transform parent)
        {
            var b = Ui.Button(name, parent, null, false);
            // Each button passes its own transform, and so its name, to StartLevel.
            b.onClick.AddListener(() => garage.StartLevel(b.transform));
            return b.gameObject;
        }
    }
}
