/*
 * Settings menu that saves quality, the post-processing profile and two volume levels in
 * PlayerPrefs. It applies them through QualitySettings, the attached Volume and an audio mixer.
 * Start writes defaults on first run and then applies the saved values, and OpenSettingsMenu
 * copies saved values into the toggles and sliders. It also switches language and reloads or
 * leaves scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class Settings : MonoBehaviour {
    public Toggle[] toggles;
    public UniversalRenderPipelineAsset[] universalRenderPipelines;
    public VolumeProfile[] volumeProfiles;
    public Slider music, sound;
    public UnityEngine.Audio.AudioMixerGroup audioMixer;
    public Text version;

    private void Start() {
        // Only the quality key is checked, so all four defaults are written together on first
        // launch.
        if (!PlayerPrefs.HasKey("quality")) {
            PlayerPrefs.SetInt("quality", 2);
            PlayerPrefs.SetInt("volume", 1);

            PlayerPrefs.SetFloat("Music", 1);
            PlayerPrefs.SetFloat("Other", 1);
        }
        GetSettingsInSaves();
    }

    public void ChangeLanguage(GameObject LangName) {
        // The language comes from the passed object's name and is ignored if the localization
        // manager does not know it.
        if (I2.Loc.LocalizationManager.HasLanguage(LangName.name)) {
            I2.Loc.LocalizationManager.CurrentLanguage = LangName.name;
        }
    }

    public void OpenSettingsMenu() {
        // The saved quality index is also the toggle index, so toggles needs one entry per quality
        // level.
        toggles[PlayerPrefs.GetInt("quality")].isOn = true;
        music.value = PlayerPrefs.GetFloat("Music");
        sound.value = PlayerPrefs.GetFloat("Other");
    }

    public void CloseSettingsMenu() {
    }

    public void SetSettings(int level) {
        PlayerPrefs.SetInt("quality", level);
        // Quality 0 and 1 select volumeProfiles[0], and quality 2 and above select
        // volumeProfiles[1].
        if (level < 2) {//Если качество ниже
            PlayerPrefs.SetInt("volume", 0);
        } else {
            PlayerPrefs.SetInt("volume", 1);
        }
        GetSettingsInSaves();
    }

    public void GetSettingsInSaves() {
        QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("quality"));
        GetComponent<Volume>().sharedProfile = volumeProfiles[PlayerPrefs.GetInt("volume")];

        SetMusicVolume(PlayerPrefs.GetFloat("Music"));
        SetOtherVolume(PlayerPrefs.GetFloat("Other"));
    }

    public void SetMusicVolume(float volume) {
        // Zero maps to -80 dB, and other values map linearly from -40 dB to 0 dB, so 0.5 becomes
        // -20 dB.
        if (volume == 0)
            audioMixer.audioMixer.SetFloat("Music", -80f);
        else
            audioMixer.audioMixer.SetFloat("Music", Mathf.Lerp(-40, 0, volume));

        PlayerPrefs.SetFloat("Music", volume);
    }

    public void SetOtherVolume(float volume) {
        if (volume == 0)
            audioMixer.audioMixer.SetFloat("Other", -80f);
        else
            audioMixer.audioMixer.SetFloat("Other", Mathf.Lerp(-40, 0, volume));

        // Saving right after applying makes a slider change persist as soon as it moves.
        PlayerPrefs.SetFloat("Other", volume);
    }

    public void ReloadRace() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void MainMenu() {
        SceneManager.LoadScene("Garage");
    }

    public void Exit() {
        Application.Quit();
    }

}
