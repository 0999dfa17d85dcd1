/*
 * Runs one level session from start to results screen. StartGame wires the double-reward button,
 * resets the kill count and starts a once-per-second Timer coroutine and an FPS sampler. It then
 * sets the scene up either as an extra level (countdown, scattered parts, hidden distance bar) or
 * as a normal level with a progress slider toward finishPos, which Update refreshes every frame.
 * Every end condition goes through Finish, which stops all coroutines and starts EndGame; EndGame
 * fills the finish panel, computes totalMoney from the levelRewards weights and stores per-scene
 * bests in PlayerPrefs. StartGame must run before Update, since playerSpawner is assigned only
 * there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Cinemachine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Both fetched from this same GameObject in StartGame and null before it runs.
    /// </summary>
    private PlayerSpawner playerSpawner;
    private LevelRewards levelRewards;
    /// <summary>
    /// Running mean of the capped frame-rate samples taken by FPSCounter.
    /// </summary>
    private float avgFps;

    /// <summary>
    /// Must not exceed the child count of extraLevelPartsPos, because each spawn removes one
    /// position and indexing an emptied list throws.
    /// </summary>
    public int extraLevelPartsCountForCatch;
    public Transform extraLevelPartsPos;
    public GameObject extraLevelPartObj;

    public GameObject activeOnlyForExtraLevel;
    public GameObject activeNonExtraLevel;

    /// <summary>
    /// Finish ends with no delay; the other states show endGameText for 3 seconds first.
    /// </summary>
    public enum GameEndState { Finish, FuelLow, Dead, TimeEnd, Drowned}
    public GameObject ADSButtonX2;
    public Transform finishPanel;
    public Transform finishPos;

    public Text endGameText;
    public Text extraLevelTimer;
    public Text extraLevelPartsCount;

    public Slider distanceRealTime;

    public int extraLevelTime;
    /// <summary>
    /// Counts down from extraLevelTime in an extra level and up in elapsed seconds otherwise;
    /// EndGame turns the countdown into elapsed seconds.
    /// </summary>
    public int timer;
    /// <summary>
    /// Sum of straight-line displacements sampled once per second, so a car that drives away and
    /// comes back within one second adds almost nothing.
    /// </summary>
    public float distance;
    public int killZombies;
    /// <summary>
    /// Remaining distance from the car to finishPos at the end of a normal level; stays 0 in an
    /// extra level.
    /// </summary>
    public float record;
    public float airTime;
    public int totalMoney;
    public int totalParts;

    private List<Transform> tempPartsPosList;
    /// <summary>
    /// Car position at the start of the current one-second Timer interval.
    /// </summary>
    private Vector3 oldPos;

    public void StartGame()
    {

        ADSButtonX2.GetComponent<Button>().onClick.AddListener(() => GarageADS());

        playerSpawner = GetComponent<PlayerSpawner>();
        levelRewards = GetComponent<LevelRewards>();

        // Cleared here so EndGame reads only this run's kills.
        StaticScript.killedZombies = 0;
        // StartCoroutine runs Timer up to its first yield right away, and that part reads
        // playerSpawner.curCar, so playerSpawner must already be assigned.
        StartCoroutine(Timer());
        ExtraLevelActivate();

        // "Tutorial-4" is chosen until its PlayerPrefs key exists, then "Tutorial-7"; in an extra
        // level this follows the "Tutorial-10" call made by ExtraLevelActivate.
        if (!PlayerPrefs.HasKey("Tutorial-4"))
        {
            StaticScript.tutorial.SelectTutorial("Tutorial-4");
        }
        else
        {
            StaticScript.tutorial.SelectTutorial("Tutorial-7");
        }

        // Update sets value to maxValue minus the current distance, so the bar rises from 0 at
        // spawn to maxValue at the finish: start 500 away and now 120 away gives 380.
        distanceRealTime.maxValue = Vector3.Distance(finishPos.position, playerSpawner.curCar.transform.position);
        StartCoroutine(FPSCounter());
    }

    public void Update()
    {
        distanceRealTime.value = distanceRealTime.maxValue - Vector3.Distance(finishPos.position, playerSpawner.curCar.transform.position);
    }

    private IEnumerator FPSCounter()
    {
        // Takes 100 samples and then ends; each sample is the rate of the single frame after the
        // wait, capped at 60.
        int[] tempfps = new int[100];
        int fpsSum = 0;
        for (int i = 0; i < tempfps.Length; i++)
        {
            yield return new WaitForSeconds(1);
            tempfps[i] = (int)(1f / Time.unscaledDeltaTime);
            if (tempfps[i] > 60)
            {
                tempfps[i] = 60;
            }

            fpsSum += tempfps[i];
            // The mean is first written after the second sample: samples 60 and 40 give sum 100
            // and avgFps 50.
            if (i > 0)
            {
                avgFps = (float)fpsSum / (i + 1);
            }
        }
    }

    private void ExtraLevelActivate()
    {
        if (StaticScript.extraLevel)
        {
            // Extra levels have no finish-line progress, so the distance bar is hidden.
            distanceRealTime.gameObject.SetActive(false);
            StaticScript.tutorial.SelectTutorial("Tutorial-10");
            timer = extraLevelTime;
            playerSpawner.curCar.GetComponent<CarsStats>().fuel = 10000;

            tempPartsPosList = new List<Transform>();
            // Copies every child transform into a pool of candidate spawn points.
            for (int i = 0; i < extraLevelPartsPos.childCount; i++)
            {
                tempPartsPosList.Add(extraLevelPartsPos.GetChild(i));
            }

            // Picks without replacement: with 5 points and 3 parts it draws from 5, then 4, then
            // 3, so no two parts share a point.
            for (int i = 0; i != extraLevelPartsCountForCatch; i++)
            {
                int random = Random.Range(0, tempPartsPosList.Count);
                Instantiate(extraLevelPartObj, tempPartsPosList[random].position, Quaternion.identity).GetComponent<PartCatcher>().SetCarForCatch(StaticScript.extraLevelCarName, this);
                tempPartsPosList.RemoveAt(random);
            }

            // Both calls pass true here, because this branch runs only when extraLevel is set.
            extraLevelTimer.gameObject.SetActive(StaticScript.extraLevel);
            extraLevelPartsCount.gameObject.SetActive(StaticScript.extraLevel);

            // These objects are optional; Unity's null check skips whichever one is unassigned.
            if (activeOnlyForExtraLevel)
            {
                activeOnlyForExtraLevel.SetActive(true);
            }

            if (activeNonExtraLevel)
            {
                activeNonExtraLevel.SetActive(false);
            }
        }
        else
        {
            distanceRealTime.gameObject.SetActive(true);

            if (activeOnlyForExtraLevel)
            {
                activeOnlyForExtraLevel.SetActive(false);
            }

            if (activeNonExtraLevel)
            {
                activeNonExtraLevel.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Raises the session count and label, and the stored per-car total under extraLevelCarName +
    /// "parts"; GetInt returns 0 for a missing key, so the first part stores 1.
    /// </summary>
    public void AddParts()
    {
        totalParts += 1;
        extraLevelPartsCount.text = totalParts.ToString();
        PlayerPrefs.SetInt(StaticScript.extraLevelCarName + "parts", PlayerPrefs.GetInt(StaticScript.extraLevelCarName + "parts") + 1);
    }

    /// <summary>
    /// totalMoney stays 0 until EndGame has computed it, so calling this earlier credits nothing.
    /// </summary>
    public void Garage()
    {
        StaticScript.AddMoney(totalMoney);
        SceneManager.LoadScene("Garage");
    }

    public void GarageADS()
    {
    }

    /// <summary>
    /// Loops until Finish calls StopAllCoroutines; each pass measures one second of displacement
    /// and ticks the timer.
    /// </summary>
    private IEnumerator Timer()
    {
        while (true)
        {
            oldPos = playerSpawner.curCar.transform.position;
            
            yield return new WaitForSeconds(1);

            distance += Vector3.Distance(oldPos, playerSpawner.curCar.transform.position);

            if (StaticScript.extraLevel)
            {
                timer -= 1;
                extraLevelTimer.text = timer.ToString();

                // With extraLevelTime 60, TimeEnd fires on the 60th tick; Finish stops this
                // coroutine there.
                if (timer == 0)
                {
                    Finish(GameEndState.TimeEnd);
                }
            }
            else
            {
                timer += 1;
            }
        }
    }

    /// <summary>
    /// Ends the run as Dead.
    /// </summary>
    public void Aga()
    {
        Finish(GameEndState.Dead);
    }

    /// <summary>
    /// The first end state stops the Timer and FPSCounter coroutines, so time and distance stop
    /// growing once the run ends.
    /// </summary>
    public void Finish(GameEndState gameEndState)
    {
        // Only the first end state of a run is handled; later calls return here and do not replace
        // the end text or stop the EndGame it started.
        if (finish)
        {
            return;
        }

        finish = true;
        StopAllCoroutines();

        // Sets the end message and its delay; the Finish case leaves endGameText as it is.
        switch (gameEndState)
        {
            case GameEndState.Finish:
                finishDelay = 0;
                break;

            case GameEndState.FuelLow:
                endGameText.text = I2.Loc.LocalizationManager.GetTranslation("ЗАКОНЧИЛОСЬ ТОПЛИВО").ToUpper();
                finishDelay = 3;
                break;

            case GameEndState.Dead:
                endGameText.text = I2.Loc.LocalizationManager.GetTranslation("destroyed").ToUpper();
                finishDelay = 3;
                break;

            case GameEndState.TimeEnd:
                endGameText.text = I2.Loc.LocalizationManager.GetTranslation("Время вышло").ToUpper();
                finishDelay = 3;
                break;

            case GameEndState.Drowned:
                endGameText.text = I2.Loc.LocalizationManager.GetTranslation("Drowned").ToUpper();
                finishDelay = 3;
                break;
        }
        StartCoroutine(EndGame(gameEndState));
    }

    /// <summary>
    /// finishDelay is in seconds and read by EndGame; finish is never cleared, so a component ends
    /// at most one run.
    /// </summary>
    private int finishDelay;
    private bool finish;

    private IEnumerator EndGame(GameEndState gameEndState)
    {
        Debug.Log(2);
        yield return new WaitForSeconds(finishDelay);
        // When the "Nautilus" key is missing, the listed keys are seeded, the Garage scene loads,
        // 1000 money is added and the whole results panel is skipped.
        if (!PlayerPrefs.HasKey("Nautilus"))
        {
            PlayerPrefs.SetInt("Nautilus", 1);
            PlayerPrefs.SetInt("NautilusWheels", 0);
            PlayerPrefs.SetInt("NautilusWeapons", 0);
            PlayerPrefs.SetInt("NautilusArmor", 0);
            PlayerPrefs.SetInt("NautilusFuel", 0);
            PlayerPrefs.SetInt("NautilusTransmission", 0);
            PlayerPrefs.SetInt("NautilusEngine", 0);
            PlayerPrefs.SetInt("NautiluswheelBreakTorqueLevel", 0);
            PlayerPrefs.SetInt("NautilusTurbo", 0);
            SceneManager.LoadSceneAsync("Garage");
            StaticScript.AddMoney(1000);
        }
        else
        {
            switch (gameEndState)
            {
                case GameEndState.Finish:
                    finishPanel.Find("FinishText").GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("finish").ToUpper();
                    // Reaching the finish stores a flag keyed by the active scene's name.
                    PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, 1);
                    break;

                case GameEndState.FuelLow:
                    finishPanel.Find("FinishText").GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("ЗАКОНЧИЛОСЬ ТОПЛИВО").ToUpper();
                    break;

                case GameEndState.Dead:
                    finishPanel.Find("FinishText").GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("destroyed").ToUpper();
                    break;

                case GameEndState.TimeEnd:
                    finishPanel.Find("FinishText").GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("Время вышло").ToUpper();
                    break;

                case GameEndState.Drowned:
                    finishPanel.Find("FinishText").GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("Drowned").ToUpper();
                    break;
            }

            endGameText.text = "";
            // Kinematic stops physics from moving the car, so the distances read below are fixed.
            playerSpawner.curCar.GetComponent<Rigidbody>().isKinematic = true;

            finishPanel.GetComponent<AnimatorControllerForUi>().OpenClosed(true);
            yield return new WaitForSeconds(0.3f);

            // Rounded to one decimal, e.g. 3.47 becomes 3.5.
            airTime = (float)System.Math.Round(playerSpawner.curCar.GetComponent<CarControll>().airTime, 1);
            killZombies = StaticScript.killedZombies;

            if (StaticScript.extraLevel)
            {
                // Turns the remaining countdown into elapsed time: extraLevelTime 60 with 15 left
                // gives 45.
                timer = extraLevelTime - timer;
                finishPanel.Find("MaxRecord").gameObject.SetActive(false);
                finishPanel.Find("CurRecord").gameObject.SetActive(false);
                finishPanel.Find("PartsCount").gameObject.SetActive(true);
            }
            else
            {
                record = Vector3.Distance(finishPos.position, playerSpawner.curCar.transform.position);
                finishPanel.Find("MaxRecord").GetComponent<Slider>().maxValue = Vector3.Distance(finishPos.position, playerSpawner.spawnPos.transform.position);
            }

            finishPanel.Find("PartsCount").GetComponent<Text>().text = totalParts.ToString();

            finishPanel.Find("CurRecord").GetComponent<Slider>().maxValue = Vector3.Distance(finishPos.position, playerSpawner.spawnPos.transform.position);
            // Shows the stored best progress; GetFloat returns 0 when the key is missing, and the
            // next check then substitutes this run's progress.
            finishPanel.Find("CurRecord").GetComponent<Slider>().value = PlayerPrefs.GetFloat("MaxRecord" + SceneManager.GetActiveScene().name);

            if (!PlayerPrefs.HasKey("MaxRecord" + SceneManager.GetActiveScene().name))
            {
                finishPanel.Find("CurRecord").GetComponent<Slider>().value = finishPanel.Find("MaxRecord").GetComponent<Slider>().maxValue - record;
            }

            // Progress is full spawn-to-finish distance minus remaining: 800 total and 300
            // remaining gives 500, stored only if the previous best is lower.
            if (PlayerPrefs.GetFloat("MaxRecord" + SceneManager.GetActiveScene().name) < finishPanel.Find("MaxRecord").GetComponent<Slider>().maxValue - record)
            {
                PlayerPrefs.SetFloat("MaxRecord" + SceneManager.GetActiveScene().name, finishPanel.Find("MaxRecord").GetComponent<Slider>().maxValue - record);
            }

            // Each term is truncated on its own: timer 45 × 2 = 90, distance 312.7 × 0.5 = 156, 7
            // kills × 10 = 70, airTime 2.5 × 4 = 10, for 326 in total.
            totalMoney = (int)(timer * levelRewards.time) + (int)(distance * levelRewards.distance) + (int)(killZombies * levelRewards.zombie) + (int)(airTime * levelRewards.airTime);
            StaticScript.lastClaimedMoney = totalMoney;

            // One fiftieth of this run's progress, so the loop below raises the MaxRecord slider
            // by the full progress over 50 physics steps.
            float tempRecord = (finishPanel.Find("MaxRecord").GetComponent<Slider>().maxValue - record) / 50;

            if (!StaticScript.extraLevel)
            {
                for (int i = 0; i < 50; i++)
                {
                    yield return new WaitForFixedUpdate();
                    finishPanel.Find("MaxRecord").GetComponent<Slider>().value += tempRecord;
                }
            }
            // Short stagger so each result line appears in turn.
            float waitTime = 0.05f;

            yield return new WaitForSeconds(waitTime);
            finishPanel.Find("TimeResult").GetComponent<Text>().text = timer + " Sec";

            yield return new WaitForSeconds(waitTime);
            finishPanel.Find("DistanceResult").GetComponent<Text>().text = (int)distance + " М";

            yield return new WaitForSeconds(waitTime);
            finishPanel.Find("KillZombiesResult").GetComponent<Text>().text = killZombies + " Kill";

            yield return new WaitForSeconds(waitTime);
            finishPanel.Find("AirTimeResult").GetComponent<Text>().text = airTime + " Sec";

            yield return new WaitForSeconds(waitTime);
            finishPanel.Find("TimeReward").GetComponent<Text>().text = "$" + (int)(timer * levelRewards.time);

            yield return new WaitForSeconds(waitTime);
            finishPanel.Find("DistanceReward").GetComponent<Text>().text = "$" + (int)(distance * levelRewards.distance);

            yield return new WaitForSeconds(waitTime);
            finishPanel.Find("KillZombiesReward").GetComponent<Text>().text = "$" + (int)(killZombies * levelRewards.zombie);

            yield return new WaitForSeconds(waitTime);
            finishPanel.Find("AirTimeReward").GetComponent<Text>().text = "$" + (int)(airTime * levelRewards.airTime);

            yield return new WaitForSeconds(waitTime);
            // With the "X2Money" key present only the displayed total is doubled; totalMoney and
            // lastClaimedMoney keep the single amount.
            if (PlayerPrefs.HasKey("X2Money"))
            {
                finishPanel.Find("TotalRewardMoney").GetComponent<Text>().text = "$" + (totalMoney * 2);
            }
            else
            {
                finishPanel.Find("TotalRewardMoney").GetComponent<Text>().text = "$" + totalMoney;
            }

            yield return new WaitForSeconds(waitTime);
            // A higher time counts as a new best: stored 30 and timer 42 shows "+12" and stores
            // 42; otherwise a stored 0 (or missing key) is replaced and the "+" label is hidden.
            if (PlayerPrefs.GetFloat("Time" + SceneManager.GetActiveScene().name) < timer)
            {
                finishPanel.Find("TimeResultAdd").GetComponent<Text>().text = "+" + (timer - PlayerPrefs.GetFloat("Time" + SceneManager.GetActiveScene().name));
                PlayerPrefs.SetFloat("Time" + SceneManager.GetActiveScene().name, timer);
            }
            else
            {
                if ((PlayerPrefs.GetFloat("Time" + SceneManager.GetActiveScene().name) == 0))
                {
                    PlayerPrefs.SetFloat("Time" + SceneManager.GetActiveScene().name, timer);
                }
                finishPanel.Find("TimeResultAdd").gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(waitTime);
            // Compared and shown as whole metres, but the untruncated distance is what gets
            // stored.
            if ((int)PlayerPrefs.GetFloat("Distance" + SceneManager.GetActiveScene().name) < (int)distance)
            {
                finishPanel.Find("DistanceResultAdd").GetComponent<Text>().text = "+" + ((int)distance - (int)PlayerPrefs.GetFloat("Distance" + SceneManager.GetActiveScene().name));
                PlayerPrefs.SetFloat("Distance" + SceneManager.GetActiveScene().name, distance);
            }
            else
            {
                if ((PlayerPrefs.GetFloat("Distance" + SceneManager.GetActiveScene().name) == 0))
                {
                    PlayerPrefs.SetFloat("Distance" + SceneManager.GetActiveScene().name, distance);
                }
                finishPanel.Find("DistanceResultAdd").gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(waitTime);
            // Same best-value rule as time, using integer PlayerPrefs for the kill count.
            if (PlayerPrefs.GetInt("KillZombies" + SceneManager.GetActiveScene().name) < killZombies)
            {
                finishPanel.Find("KillZombiesResultAdd").GetComponent<Text>().text = "+" + (killZombies - PlayerPrefs.GetInt("KillZombies" + SceneManager.GetActiveScene().name));
                PlayerPrefs.SetInt("KillZombies" + SceneManager.GetActiveScene().name, killZombies);
            }
            else
            {
                if (PlayerPrefs.GetInt("KillZombies" + SceneManager.GetActiveScene().name) == 0)
                {
                    PlayerPrefs.SetInt("KillZombies" + SceneManager.GetActiveScene().name, killZombies);
                }
                finishPanel.Find("KillZombiesResultAdd").gameObject.SetActive(false);
            }


            yield return new WaitForSeconds(waitTime);
            // Same rule again; the "+" difference is a float subtraction of two one-decimal
            // values.
            if (PlayerPrefs.GetFloat("AirTime" + SceneManager.GetActiveScene().name) < airTime)
            {
                finishPanel.Find("AirTimeResultAdd").GetComponent<Text>().text = "+" + (airTime - PlayerPrefs.GetFloat("AirTime" + SceneManager.GetActiveScene().name));
                PlayerPrefs.SetFloat("AirTime" + SceneManager.GetActiveScene().name, airTime);
            }
            else
            {
                if ((PlayerPrefs.GetFloat("AirTime" + SceneManager.GetActiveScene().name) == 0))
                {
                    PlayerPrefs.SetFloat("AirTime" + SceneManager.GetActiveScene().name, airTime);
                }
                finishPanel.Find("AirTimeResultAdd").gameObject.SetActive(false);
            }
        }
    }
}
