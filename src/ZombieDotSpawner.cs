/*
 * Editor and startup tools for a level. GetZombies collects the scene's Zombie components.
 * SpawnZombiesDots then puts a spawn dot carrying the matching prefab wherever a zombie's name
 * equals a prefab name. SpawnInEditor and Start rebuild scene objects from parallel lists that
 * share one index: name, position, rotation, scale and material. Other context-menu commands list
 * prefabs with full meshes and trim object names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZombieDotSpawner : MonoBehaviour
{
    public GameObject[] zombiePrefabs;
    public GameObject zombieDotObject;
    [ContextMenu("Получить зомби на сцене")]
    public void GetZombies()
    {
        allZombiesInTheScene = GameObject.FindObjectsOfType<Zombie>();
    }
    public Zombie[] allZombiesInTheScene;
    [ContextMenu("Заменить их точками")]
    public void SpawnZombiesDots()
    {
        foreach (Zombie zombie in allZombiesInTheScene)
        {
            foreach (GameObject zombiePref in zombiePrefabs)
            {
                // Matching needs the scene object's name to equal the prefab name exactly, so a
                // name with a "(Clone)" suffix finds no prefab.
                if (zombie.name == zombiePref.name)
                {
                    GameObject nowDot = Instantiate(zombieDotObject, zombie.transform.position, Quaternion.identity);
                    nowDot.GetComponent<ZombieSpawnDot>().zombiePrefab = zombiePref;
                    break;
                }
            }
        }

        foreach (Zombie zombie in allZombiesInTheScene)
        {
            // Runs after every dot is placed, and deletes matched and unmatched zombies alike;
            // DestroyImmediate is used because Destroy is not allowed in edit mode.
            DestroyImmediate(zombie.gameObject);
        }
    }

    public List<string> sceneObjectsNameEach;
    public List<int> sceneObjectsLightmapIndex;
    public List<Vector4> sceneObjectsLightmapScaleOffset;

    public List<GameObject> spawnedPrefabs;

   
    public List<string> sceneObjectsName;
    public List<Vector3> sceneObjectsPos;
    public List<Quaternion> sceneObjectsRotate;
    public List<Vector3> sceneObjectsScale;
    public List<Material> sceneObjectsMaterial;

    [ContextMenu("Заспавнить объекты")]
    public void SpawnInEditor()
    {
        // The position, rotation and scale lists must be at least as long as sceneObjectsName; the
        // material list may be shorter, as it is checked below.
        for (int i = 0; i < sceneObjectsName.Count; i++)
        {
            foreach (GameObject prefab in spawnedPrefabs)
            {
                // Every prefab with a matching name is spawned, so duplicate prefab names give
                // duplicate objects.
                if (prefab.name == sceneObjectsName[i])
                {
                    GameObject instan = Instantiate(prefab, sceneObjectsPos[i], sceneObjectsRotate[i]);
                    instan.transform.localScale = sceneObjectsScale[i];
                    // Stripping the suffix leaves the instance with its prefab's name.
                    instan.name = instan.name.Replace("(Clone)", "");
                    // The "Spawned" tag must exist in the project, or assigning it throws.
                    instan.tag = "Spawned";
                    if (instan.GetComponent<MeshRenderer>() && sceneObjectsMaterial.Count > i)
                    {
                        instan.GetComponent<MeshRenderer>().material = sceneObjectsMaterial[i];
                    }
                }
            }
        }
    }

    public List<GameObject> nonSimpleObj;

    [ContextMenu("Выделить не low-poly объекты")]
    public void SelectNonSimpleObj()
    {
        nonSimpleObj = new List<GameObject>();
        foreach (GameObject go in spawnedPrefabs)
        {
            // Prefabs without a MeshFilter are skipped; the rest are kept when their mesh name
            // lacks "Simplification".
            if (go.GetComponent<MeshFilter>() && !(go.GetComponent<MeshFilter>().sharedMesh.name.Contains("Simplification")))
            {
                nonSimpleObj.Add(go);
            }

        }
    }

    private void Start()
    {

        for (int i = 0; i < sceneObjectsName.Count; i++)
        {
            foreach (GameObject prefab in spawnedPrefabs)
            {
                if (prefab.name == sceneObjectsName[i])
                {
                    GameObject instan = Instantiate(prefab, sceneObjectsPos[i], sceneObjectsRotate[i]);
                    instan.transform.localScale = sceneObjectsScale[i];
                    instan.name = instan.name.Replace("(Clone)", "");
                    instan.tag = "Spawned";
                    MeshRenderer meshRender;
                    // Unlike SpawnInEditor, there is no length check here, so sceneObjectsMaterial
                    // must cover every index whose instance has a MeshRenderer.
                    if (meshRender = instan.GetComponent<MeshRenderer>())
                    {
                        meshRender.material = sceneObjectsMaterial[i];
                    }
                }
            }

        }
    }
    [ContextMenu("FixName")]
    public void FixName()
    {
        foreach (var item in FindObjectsOfType<GameObject>())
        {
            // Keeps the text before the first space, so "Tree (3)" becomes "Tree"; this is applied
            // to every active GameObject in the loaded scenes.
            item.name = item.name.Split(' ')[0];
        }
    }
}
