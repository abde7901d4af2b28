/*
 * Turns a Space press into a slice. CommitSlice compares the knife's size with the next object's
 * size from ObjectLine and starts MoveKnife with an outcome code. Code 1 covers both no object in
 * reach and a matching size, and the knife swings back. Code 3 means the knife is too short and
 * code 2 means it is too long, and each ends the game with its own animation, end screen and
 * physics. canSlice blocks presses from the start of a swing until a code-1 swing returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Slicing : MonoBehaviour
{
    public bool gameEnded;
    [SerializeField] Knife knife;
    [SerializeField] ObjectLine objLine;
    [SerializeField] Animator animator;
    [SerializeField] Animator bowlAnimator;
    [SerializeField] float rotateRange = 90f;
    [SerializeField] float rotateSpeed = 180f;
    [SerializeField] EndScreenChange endScreen;
    [SerializeField] GameObject flashObject;
    [SerializeField] SoundManager soundManager;
    [SerializeField] GameObject musicPlayer;
    private bool canSlice = true;
    [SerializeField] float failLaunchForce = 50f;

    void Update()
    {
        if (canSlice)
        {
            // Input is also ignored while this component's gameEnded flag is set or the game is
            // paused.
            if (Input.GetKeyDown(KeyCode.Space) && !gameEnded && !GameStateManager.GamePaused)
            {
                CommitSlice();
            }
        }
    }

    void CommitSlice()
    {
        animator.Play("chef_slice");
        soundManager.playSound(0);
        int ownSize = knife.size;
        int nextSize = objLine.getNextObjSize();
        // A value of 0 means nothing has crossed the accept line, so the swing plays but nothing
        // is consumed.
        if(nextSize == 0)
        {
            StartCoroutine(MoveKnife(1));
        }
        else if(nextSize == ownSize)
        {
            objLine.ContinueLine();
            StartCoroutine(MoveKnife(1));
        }
        else if (nextSize > ownSize)
        {
            // EndGame is called immediately, before the loss effects that MoveKnife delays by 1.5
            // seconds.
            GameObject metaManager = GameObject.FindGameObjectWithTag("Meta");
            if (metaManager)
            {
                metaManager.GetComponent<GameStateManager>().EndGame();
            }
            StartCoroutine(MoveKnife(3));
        }
        else
        {
            GameObject metaManager = GameObject.FindGameObjectWithTag("Meta");
            if (metaManager)
            {
                metaManager.GetComponent<GameStateManager>().EndGame();
            }
            StartCoroutine(MoveKnife(2));
        }
    }
    IEnumerator MoveKnife(int success)
    {
        canSlice = false;
        float movedAngle = 0f;
        // The starting angle is saved so the downward swing is measured from the knife's current
        // orientation.
        Vector3 savedEuler = transform.eulerAngles;
        GameObject meta = GameObject.FindGameObjectWithTag("Meta");
        // Every outcome first swings down by rotateRange. At 90 degrees and 180 degrees per
        // second, this takes about half a second.
        while (movedAngle < rotateRange)
        {
            movedAngle += rotateSpeed*Time.deltaTime;
            Vector3 newEuler = new Vector3(0, 0, savedEuler.z - movedAngle);
            transform.eulerAngles = newEuler;
            yield return new WaitForFixedUpdate();

        }
        if(success == 1)
        {
            movedAngle = 0f;
            Vector3 afterRotate = transform.eulerAngles;
            while (movedAngle < rotateRange)
            {
                movedAngle += rotateSpeed * Time.deltaTime;
                Vector3 newEuler = new Vector3(0, 0, afterRotate.z + movedAngle);
                transform.eulerAngles = newEuler;
                yield return new WaitForFixedUpdate();

            }
            // Only this branch re-enables slicing, so after a loss no further presses are
            // accepted.
            canSlice = true;
        }
        if (success == 2)
        {
            // The music stops at once, and the flash, animations and end screen follow after a
            // 1.5-second pause.
            musicPlayer.GetComponent<AudioSource>().Stop();
            yield return new WaitForSeconds(1.5f);
            flashObject.GetComponent<Flash>().FlashUp();
            animator.Play("chef_loss");
            bowlAnimator.Play("bowl_break");
            soundManager.playSound(1);


            endScreen.changeScreen(2);

            movedAngle = 0f;
            Vector3 afterRotate = transform.eulerAngles;
            // The knife then tips a further 45 degrees forward before the end screen is requested.
            while (movedAngle < 45)
            {
                movedAngle += rotateSpeed * Time.deltaTime;
                Vector3 newEuler = new Vector3(0, 0, afterRotate.z - movedAngle);
                transform.eulerAngles = newEuler;
                yield return new WaitForFixedUpdate();

            }
            if (meta)
            {
                meta.GetComponent<GameStateManager>().playEndScreen();
            }
        }
        if(success == 3)
        {
            musicPlayer.GetComponent<AudioSource>().Stop();
            yield return new WaitForSeconds(1.5f);
            flashObject.GetComponent<Flash>().FlashUp();
            animator.Play("chef_loss");
            soundManager.playSound(2);
            endScreen.changeScreen(1);
            GetComponent<TerrainBobbing>().allowedToMove = false;
            GameObject[] parts = GameObject.FindGameObjectsWithTag("Knife Part");
            foreach (GameObject obj in parts)
            {
                // Loose parts that are not attached lose their colliders, so the flung knife
                // pieces pass through them.
                if (!obj.GetComponent<KnifePart>().connected)
                {
                    obj.GetComponent<Collider2D>().enabled = false;
                }
            }
            // Every entry in partList, including the knife's own object, is unparented, made
            // dynamic and launched up-left with spin scaled by failLaunchForce.
            foreach (GameObject obj in GetComponent<Knife>().partList)
            {
                obj.transform.parent = null;
                obj.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                obj.GetComponent<Rigidbody2D>().isKinematic = false;
                obj.GetComponent<Rigidbody2D>().AddForce(failLaunchForce*new Vector2(-1, 1), ForceMode2D.Impulse);
                obj.GetComponent<Rigidbody2D>().AddTorque(failLaunchForce, ForceMode2D.Impulse);
            }

            if (meta)
            {
                meta.GetComponent<GameStateManager>().playEndScreen();
            }
        }
        
    }
}
