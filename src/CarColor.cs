/*
 * Keeps a car's paint choice in PlayerPrefs under its name without the clone suffix plus
 * "material": Start saves the first material on first run and applies the saved one,
 * SwitchMaterial steps forward or back through the list with wrap-around, and SetMaterial puts a
 * named material on every renderer. SwitchMaterial does not write PlayerPrefs itself.
 */
using UnityEngine;

public class CarColor : MonoBehaviour
{
    public Material[] materials;
    public MeshRenderer[] meshRenderers;
    private void Start()
    {
        // On a missing key, the first material becomes the saved choice before it is applied.
        if(!PlayerPrefs.HasKey(name.Replace("(Clone)", "") + "material"))
        {
            PlayerPrefs.SetString(name.Replace("(Clone)", "") + "material", materials[0].name);
        }
        SetMaterial(PlayerPrefs.GetString(name.Replace("(Clone)", "") + "material"));
    }

    public string SwitchMaterial(bool direct)
    {
        for (int a = 0; a < materials.Length; a++)
        {
            // Instanced renderer materials carry Unity's 11-character " (Instance)" suffix, which
            // is cut off before comparing against the asset names.
            if(materials[a].name == meshRenderers[0].material.name.Remove(meshRenderers[0].material.name.Length - 11))
            {
                if (direct)
                {
                    // With three materials and the current one at index 2, forward wraps to index
                    // 0; going back from index 0 lands on index 2.
                    if (a < materials.Length - 1)
                    {
                        SetMaterial(materials[a + 1].name);
                        break;
                    }
                    else
                    {
                        SetMaterial(materials[0].name);
                        break;
                    }
                }
                else
                {
                    if (a > 0)
                    {
                        SetMaterial(materials[a - 1].name);
                        break;
                    }
                    else
                    {
                        SetMaterial(materials[materials.Length - 1].name);
                        break;
                    }
                }                
            }
        }
        // Returns the name now on the first renderer; if no material matched, it is unchanged.
        return meshRenderers[0].material.name.Remove(meshRenderers[0].material.name.Length - 11);
    }
    public void SetMaterial(string materialName)
    {
        // A name that matches no material leaves each renderer as it was.
        foreach (MeshRenderer mr in meshRenderers)
        {
            foreach (Material material in materials)
            {
                if (material.name == materialName)
                {
                    mr.material = material;
                    break;
                }
            }
        }
    }
}
