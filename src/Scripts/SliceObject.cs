/*
 * Handles a sliceable object breaking apart. size is the value Slicing compares against the knife.
 * split hides the indicator, schedules the whole object's destruction after waitTimeForDestroy,
 * and, when both halves exist, frees them and throws them apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SliceObject : MonoBehaviour
{
    public int size = 1;
    [SerializeField] GameObject front;
    [SerializeField] GameObject back;
    [SerializeField] GameObject indicator;
    [SerializeField] float waitTimeForDestroy = 3f;

    void Start()
    {
        // The back half stays hidden until split, so the object looks whole while it is on the
        // line.
        if (back)
        {
            back.SetActive(false);
        }


    }
    public void split()
    {
        if (indicator)
        {
            indicator.SetActive(false);
        }

        StartCoroutine(SetToDestroy());

        // Destruction is already scheduled at this point, so objects without two halves still
        // disappear.
        if (!front || !back)
        {
            return;
        }
        back.SetActive(true);
        front.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        back.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;

        // Each half gets an upward impulse of 1 to 2, sideways drift of up to 0.5 either way, and
        // a random spin of up to 2 in either direction.
        float frontRandomX = Random.Range(-0.5f, 0.5f);
        float frontRandomY = Random.Range(1f, 2);
        float frontRandomRot = Random.Range(-2f, 2f);
        float backRandomX = Random.Range(-0.5f, 0.5f);
        float backRandomY = Random.Range(1f, 2);
        float backRandomRot = Random.Range(-2f, 2f);

        front.GetComponent<Rigidbody2D>().AddForce(new Vector2(frontRandomX, frontRandomY), ForceMode2D.Impulse);
        back.GetComponent<Rigidbody2D>().AddForce(new Vector2(backRandomX, backRandomY), ForceMode2D.Impulse);

        front.GetComponent<Rigidbody2D>().AddTorque(frontRandomRot, ForceMode2D.Impulse);
        back.GetComponent<Rigidbody2D>().AddTorque(backRandomRot, ForceMode2D.Impulse);

    }

    IEnumerator SetToDestroy()
    {
        yield return new WaitForSeconds(waitTimeForDestroy);
        Destroy(gameObject);
    }
}
