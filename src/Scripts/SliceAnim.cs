/*
 * Destroys its own game object three seconds after Start, which removes a spawned slice effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SliceAnim : MonoBehaviour
{
    private Animator animator;
    void Start()
    {
        StartCoroutine(selfDestruct());
    }

    IEnumerator selfDestruct()
    {
        yield return new WaitForSeconds(3f);
        Destroy(this.gameObject);

    }
}
