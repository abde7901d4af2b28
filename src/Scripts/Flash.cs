/*
 * Fades the attached sprite's alpha from 0 up to 1 and back down to 0 each time FlashUp is called.
 * Each step adds or removes Time.deltaTime/timeForFlash and then waits for the next fixed update.
 * With the default 0.5, alpha changes by 2 per second, so each half of the flash takes about 0.5
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Flash : MonoBehaviour
{
    [SerializeField] float timeForFlash = 0.5f; 

    /// <summary>
    /// Each call starts its own coroutine, so calls that overlap write alpha in turn on the same
    /// renderer.
    /// </summary>
    public void FlashUp()
    {
        StartCoroutine(DoFlash());
    }

    IEnumerator DoFlash()
    {
        float currentAlpha = 0;
        while (currentAlpha < 1)
        {
            currentAlpha += Time.deltaTime/timeForFlash;
            Vector4 colorChange = GetComponent<SpriteRenderer>().color;
            colorChange.w = currentAlpha;
            GetComponent<SpriteRenderer>().color = colorChange;
            yield return new WaitForFixedUpdate();
        }
        while (currentAlpha > 0)
        {
            currentAlpha -= Time.deltaTime/timeForFlash;
            Vector4 colorChange = GetComponent<SpriteRenderer>().color;
            colorChange.w = currentAlpha;
            GetComponent<SpriteRenderer>().color = colorChange;
            yield return new WaitForFixedUpdate();
        }
    }
    


}
