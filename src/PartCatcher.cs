/*
 * Handles a part pickup in a level. SetCarForCatch must be called first to store the GameManager
 * and show each child model with the given car name; after that, a layer-9 collider entering the
 * trigger credits parts through GameManager.AddParts.
 */
using UnityEngine;

public class PartCatcher : MonoBehaviour
{
    public GameManager gameManager;
    public Transform cars;
    public GameObject particleExp;

    public AudioSource audio;

    public void SetCarForCatch(string name, GameManager gameManager)
    {
        this.gameManager = gameManager;

        for (int i = 0; i < cars.childCount; i++)
        {
            if (cars.GetChild(i).name == name)
            {
                cars.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 9)
        {
            audio.Play();
            // Disabling the collider blocks repeat pickups, and unparenting the effect keeps it in
            // the scene after this object is destroyed 0.8 seconds later.
            GetComponent<BoxCollider>().enabled = false;
            gameManager.AddParts();
            particleExp.SetActive(true);
            particleExp.transform.parent = null;
            Destroy(gameObject, 0.8f);
        }
    }
}
