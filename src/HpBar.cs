/*
 * Shows a two-layer health bar. The front images jump to the new value at once, and hp2 drains
 * toward it after a short pause; calling DecreaseHp again stops the running drain, so only the
 * newest target applies.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HpBar : MonoBehaviour
{
    public Image hp1;
    public Image hpLight;
    public Image hp2;

    public float changeSpeed;
    public float standartHp;

    public void DecreaseHp(int hp)
    {
        StopAllCoroutines();
        StartCoroutine(ChangeHp(hp));
    }

    IEnumerator ChangeHp(int hp)
    {
        hp1.fillAmount = hp / standartHp;
        hpLight.fillAmount = hp1.fillAmount;

        yield return new WaitForSeconds(0.2f);

        // hp2 drops by 0.001 every changeSpeed seconds until it falls below the target; with
        // standartHp 100 and hp 40, it stops just under 0.4.
        while (hp2.fillAmount >= hp / standartHp)
        {
            yield return new WaitForSeconds(changeSpeed);
            hp2.fillAmount -= 0.001f;
        }
    }
}
