/*
 * Plays background music endlessly: it starts a random source, then a coroutine waits for that
 * clip's length before picking the next. StopAllCoroutines at each pick keeps a single waiting
 * chain, and the same track can be picked twice in a row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Music : MonoBehaviour
{
    public AudioSource[] music;

    public void Start()
    {
        StartNextMusic();
        SetMusicSoundLevel();
    }

    public void StartNextMusic()
    {
        StopAllCoroutines();

        int i = UnityEngine.Random.Range(0, music.Length);

        music[i].Play();

        StartCoroutine(StartNextMusic(music[i].clip.length));
    }

    IEnumerator StartNextMusic(float length)
    {
        yield return new WaitForSeconds(length);

        StartNextMusic();
    }

    public void SetMusicSoundLevel()
    {
        foreach (var s in music)
        {
        }
    }
}
