/*
 * Plays sound 0 on the SoundManager of the object tagged "Game Manager". The lookup waits until
 * after one fixed update once this scene starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneMusicManager : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(FindAndPlayMusic());
    }
    IEnumerator FindAndPlayMusic()
    {
        yield return new WaitForFixedUpdate();

        GameObject globalMusic = GameObject.FindGameObjectWithTag("Game Manager");
        globalMusic.GetComponent<SoundManager>().playSound(0);

    }
}
