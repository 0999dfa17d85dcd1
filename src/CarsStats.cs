/*
 * Turns the per-car upgrade levels kept in PlayerPrefs into live stats and visible attachments.
 * SetSaveParametrs seeds every level key at zero for a car with nothing saved. GetSaveParametrs
 * reads each level as an index into its table, cuts hit points on harder levels and shows the
 * matching turbo, armor, wheel and weapon objects. Both finish by calling CarWeapons.StartGame.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarsStats : MonoBehaviour
{
    public int price;
    public int wheelSteringAngle;
    public float steringSpeed;
    public int turboSpeed;
    public int hP;
    public float fuel;
    public float turboTime;
    public int wheelSpeed;
    public int wheelTorque;
    public float wheelBreakTorque;
    [Range(0, 1)]
    public float wheelDriveF;
    [Range(0, 1)]
    public float wheelDriveR;
    public Vector3 centerOfMass;
    public int[] hPLevels;
    public float[] armorStrenght;
    public float[] fuelLevels;
    public float[] turboTimeLevels;
    public int[] wheelSpeedLevels;
    public int[] wheelTorqueLevels;
    public float[] wheelBreakTorqueLevels;
    public GameObject[] armorObj, wheelsObj, weaponObj;
    public GameObject turboObj;
    public List<ParticleSystem> turboParticle;
    public int carForLevel;

    public void SetSaveParametrs()
    {
        // The Engine key marks the whole set: when it exists no key is written, so levels already
        // saved are never reset.
        if (!PlayerPrefs.HasKey(gameObject.name + "Engine"))
        {
            PlayerPrefs.SetInt(gameObject.name + "Wheels", 0);
            PlayerPrefs.SetInt(gameObject.name + "Weapons", 0);
            PlayerPrefs.SetInt(gameObject.name + "Armor", 0);
            PlayerPrefs.SetInt(gameObject.name + "Fuel", 0);
            PlayerPrefs.SetInt(gameObject.name + "Transmission", 0);
            PlayerPrefs.SetInt(gameObject.name + "Engine", 0);
            PlayerPrefs.SetInt(gameObject.name + "wheelBreakTorqueLevel", 0);
            PlayerPrefs.SetInt(gameObject.name + "Turbo", 0);
        }
        GetComponent<CarWeapons>().StartGame();
    }


    public void GetSaveParametrs()
    {
        // Cleared on each call so a repeated load does not collect the same turbo particles twice.
        turboParticle = new List<ParticleSystem>();
        // Instantiated copies carry a "(Clone)" suffix; stripping it lets a copy read the keys
        // saved under the plain name.
        string name = gameObject.name.Replace("(Clone)","");
        // Each saved level is used directly as an index, so every table needs an entry for every
        // level that can be saved.
        hP = hPLevels[PlayerPrefs.GetInt(name + "Armor")];
        fuel = fuelLevels[PlayerPrefs.GetInt(name + "Fuel")];
        turboTime = turboTimeLevels[PlayerPrefs.GetInt(name + "Turbo")];
        wheelSpeed = wheelSpeedLevels[PlayerPrefs.GetInt(name + "Transmission")];
        wheelTorque = wheelTorqueLevels[PlayerPrefs.GetInt(name + "Engine")];
        wheelBreakTorque = wheelBreakTorqueLevels[PlayerPrefs.GetInt(name + "wheelBreakTorqueLevel")];
        // The cut applies only to a non-empty level name not ending in 'E' whose number after the
        // first '-' is above carForLevel.
        if (StaticScript.curLevelName != "" && StaticScript.curLevelName[StaticScript.curLevelName.Length-1]!='E' && int.Parse(StaticScript.curLevelName.Split('-')[1]) > carForLevel)
        {
            // The factor is 0.9 minus one twelfth per level above carForLevel, floored at 0.3.
            // With carForLevel 2 on level 5 it is 0.65, so 200 hP becomes 130; a gap of 8 gives
            // 0.23, so the floor applies.
            if (0.9f - ((int.Parse(StaticScript.curLevelName.Split('-')[1]) - carForLevel) / 12f) >= 0.3f)
                hP = (int)(hP*(0.9f - ((int.Parse(StaticScript.curLevelName.Split('-')[1]) - carForLevel) / 12f)));
            else 
                hP = (int)(hP*0.3f);
        }
        if (PlayerPrefs.GetInt(name + "Turbo") > 0) {
            turboObj.SetActive(true);
            for (int i = 0; i < turboObj.transform.childCount; i++)
            {
                if (turboObj.transform.GetChild(i).transform.GetChild(0) && turboObj.transform.GetChild(i).transform.GetChild(0).GetComponent<ParticleSystem>())
                    turboParticle.Add(turboObj.transform.GetChild(i).transform.GetChild(0).GetComponent<ParticleSystem>());
            }
        }
        // Armor level N switches on the first N armor pieces.
        for (int i = 0; i < PlayerPrefs.GetInt(name + "Armor"); i++)
        {
            if (armorObj[i])
                armorObj[i].SetActive(true);
        }
        // Every wheel set is hidden first so only the saved one shows; an out-of-range level
        // leaves none visible.
        foreach (GameObject i in wheelsObj)
        {
            if (i)
                i.SetActive(false);
        }

        if (wheelsObj.Length > PlayerPrefs.GetInt(name + "Wheels") && wheelsObj[PlayerPrefs.GetInt(name + "Wheels")])
            wheelsObj[PlayerPrefs.GetInt(name + "Wheels")].SetActive(true);

        for (int i = 0; i < PlayerPrefs.GetInt(name + "Weapons"); i++)
        {
            if (i == weaponObj.Length)
                break;
            if (weaponObj[i])
                weaponObj[i].SetActive(true);
        }
        GetComponent<CarWeapons>().StartGame();
    }

    public void ActivateAtachmentsAnim()
    {
        for(int i = 0; i < armorObj.Length; i++)
        {
            if(armorObj[i].activeSelf)
                armorObj[i].GetComponent<CarAtachementAnim>().Acticvate();
        }
        for (int i = 0; i < weaponObj.Length; i++)
        {
            if (weaponObj[i].activeSelf)
                weaponObj[i].GetComponent<CarAtachementAnim>().Acticvate();
        }
        if(turboObj.activeSelf) turboObj.GetComponent<CarAtachementAnim>().Acticvate();
    }


}
