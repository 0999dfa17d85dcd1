// Compact builders for the example scenes' UI objects and blank art placeholders.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

namespace Example
{
    public static class Ui
    {
        /// <summary>
        /// Every object is made with a RectTransform, so it can be positioned like any UI element,
        /// including by Panel through anchoredPosition.
        /// </summary>
        public static GameObject Obj(string name, Transform parent, bool active = true)
        {
            var g = new GameObject(name, typeof(RectTransform));
            if (parent != null)
            {
                // Passing false keeps the new object's local position, rotation and scale instead
                // of adjusting them to preserve its world pose.
                g.transform.SetParent(parent, false);
            }
            if (!active)
            {
                // The object is deactivated after parenting. EngineHost.Build wakes only scripts
                // on active objects, so scripts here wait until the object is activated.
                g.SetActive(false);
            }
            return g;
        }

        /// <summary>
        /// Each call makes its own GameObject, so the component is alone on it apart from the
        /// RectTransform.
        /// </summary>
        public static T Add<T>(string name, Transform parent, bool active = true) where T : Component => Obj(name, parent, active).AddComponent<T>();

        public static Text Text(string name, Transform parent, string text = "")
        {
            var t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        public static Button Button(string name, Transform parent, Action onClick = null, bool interactable = true)
        {
            var b = Add<Button>(name, parent);
            // A button built with interactable false makes a click command on it report an error
            // rather than invoke it.
            b.interactable = interactable;
            if (onClick != null)
            {
                b.onClick.AddListener(onClick);
            }
            return b;
        }

        public static Image Image(string name, Transform parent, Sprite sprite = null)
        {
            var i = Add<Image>(name, parent);
            i.sprite = sprite;
            return i;
        }

        public static Slider Slider(string name, Transform parent, float min, float max, Action<float> onChange = null)
        {
            var s = Add<Slider>(name, parent);
            s.minValue = min;
            s.maxValue = max;
            if (onChange != null)
            {
                s.onValueChanged.AddListener(onChange);
            }
            return s;
        }

        public static Toggle Toggle(string name, Transform parent, Action<bool> onChange = null)
        {
            var t = Add<Toggle>(name, parent);
            if (onChange != null)
            {
                t.onValueChanged.AddListener(onChange);
            }
            return t;
        }

        // The Settings object with its post-process Volume and mixer; its quality toggles (one group) and volume sliders go under controls.
        public static Settings Settings(Transform parent, Transform controls)
        {
            // The Volume is created with the object, so the Settings script shares its GameObject
            // with the post-process Volume.
            var go = new GameObject("Settings", typeof(Volume));
            go.transform.SetParent(parent, false);
            var settings = go.AddComponent<Settings>();
            // These are empty named placeholders. The pipeline assets keep the order Low, Medium,
            // High, which is the index each quality toggle passes to SetSettings.
            settings.volumeProfiles = new[] { new VolumeProfile { name = "PostLow" }, new VolumeProfile { name = "PostHigh" } };
            string[] q = { "Low", "Medium", "High" };
            settings.universalRenderPipelines = Array.ConvertAll(q, n => new UniversalRenderPipelineAsset { name = n });
            settings.audioMixer = new AudioMixerGroup { name = "Master", audioMixer = new AudioMixer { name = "Mixer" } };
            settings.toggles = new Toggle[3];
            for (int i = 0; i < 3; i++)
            {
                // The loop variable is copied because a for loop shares one variable. Without the
                // copy every listener would read i after the loop, which is 3, and index past the
                // toggles.
                int n = i;
                settings.toggles[i] = Toggle("Quality" + q[i], controls, on =>
                {
                    // Switching off does nothing, including when another toggle switches this one
                    // off. So only the newly selected quality calls SetSettings.
                    if (!on)
                    {
                        return;
                    }
                    // This keeps the three toggles exclusive by hand. Selecting Medium (n = 1)
                    // sets Low and High off, and their listeners return early because on is false.
                    foreach (var o in settings.toggles)
                    {
                        if (o != settings.toggles[n])
                        {
                            o.isOn = false;
                        }
                    }
                    // For example, clicking QualityHigh ends here with SetSettings(2).
                    settings.SetSettings(n);
                });
            }
            // Both volume sliders span 0 to 1, and moving one calls its setter with the new value.
            settings.music = Slider("MusicVolume", controls, 0, 1, settings.SetMusicVolume);
            settings.sound = Slider("EffectsVolume", controls, 0, 1, settings.SetOtherVolume);
            return settings;
        }

        // The Tutorial with its panel, text and Next button on the canvas.
        public static Tutorial Tutorial(Transform parent, Transform canvas)
        {
            var go = new GameObject("Tutorial");
            go.transform.SetParent(parent, false);
            var tut = go.AddComponent<Tutorial>();
            // The panel goes under the canvas, not under the Tutorial object, and starts inactive.
            // Its text and Next button are therefore hidden and unclickable until the panel is
            // activated.
            tut.tutorialPanel = Obj("TutorialPanel", canvas, false);
            tut.tutorialText = Text("TutorialText", tut.tutorialPanel.transform);
            Button("TutorialNext", tut.tutorialPanel.transform, tut.Next);
            return tut;
        }

        public static Sprite Sprite(string name) => new Sprite { name = name };
        /// <summary>
        /// Length in samples is seconds times 44100, mono. The default 1 s gives 44100 samples and
        /// 0.5 s gives 22050; fractional samples are truncated.
        /// </summary>
        public static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

        // A sliding UI panel: open at (0,0), closed 1000 below, shown at the chosen end.
        public static AnimatorControllerForUi Panel(string name, Transform parent, bool open, float speed = 5000)
        {
            // The object starts active only when open is true, so a closed panel and its children
            // begin hidden.
            var p = Add<AnimatorControllerForUi>(name, parent, open);
            p.openPos = Vector2.zero;
            p.ClosedPos = new Vector2(0, -1000);
            p.speed = speed;
            ((RectTransform)p.transform).anchoredPosition = open ? p.openPos : p.ClosedPos;
            return p;
        }
    }
}
