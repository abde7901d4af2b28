/*
 * Runs the line of objects to be sliced. After the first successful slice ends the before-game
 * state, timers spawn random prefabs at startLine, and every frame moves each object left at
 * objSpeed. line keeps spawn order, so line[0] is the oldest object. Objects past acceptLine join
 * newAcceptLine, and getNextObjSize returns 0 until at least one has. Slicing calls getNextObjSize
 * and ContinueLine. The spawn interval, speed and music pitch tighten over time, and two objects
 * held at failLine end the game.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectLine : MonoBehaviour
{
    [SerializeField] List<GameObject> objectList;
    [SerializeField] List<GameObject> line;
    [SerializeField] List<GameObject> newAcceptLine;
    [SerializeField] GameObject failLine;
    [SerializeField] GameObject acceptLine;
    [SerializeField] GameObject startLine;
    [SerializeField] EndScreenChange endScreen;
    [SerializeField] SoundManager soundManager;
    [SerializeField] GameObject beginText;
    /// <summary>
    /// Objects that reached failLine and are held there. A second entry ends the game.
    /// </summary>
    List<GameObject> objAtEnd = new List<GameObject>();
    public bool gameEnded;
    /// <summary>
    /// While this is true, no spawning, timers or movement happen. The serialized line and
    /// newAcceptLine must already hold an object for the opening slice, which clears this flag.
    /// </summary>
    [SerializeField] bool beforeGame = true;

    [SerializeField] float maxTimeBeforeNextObj = 3f;
    [SerializeField] float decreaseAmount = 0.2f;
    [SerializeField] float timeBeforeDecrease = 15f;
    [SerializeField] float maxTimeBeforeDecrease = 15f;
    [SerializeField] float pitchIncrease = 0.01f;
    [SerializeField] float pitchIncreaseInterval = 1f;
    /// <summary>
    /// Initial delay before the first pitch step. Afterwards it is reset to pitchIncreaseInterval.
    /// </summary>
    [SerializeField] float currentPitchTimer = 15f;
    [SerializeField] float maxPitch = 2.5f;

    [SerializeField] float timeBeforeNextObj;
    [SerializeField] GameObject sliceObject;
    [SerializeField] GameObject smokeObject;
    [SerializeField] Animator playerAnim;
    [SerializeField] GameObject handle;
    [SerializeField] GameObject musicPlayer;

    [SerializeField] float objSpeed = 2f;
    [SerializeField] float maxTimeBeforeSpeedIncrease = 15f;
    [SerializeField] float timeBeforeSpeedIncrease = 5f;
    [SerializeField] float speedIncreaseAmount = 0.5f;
    [SerializeField] float maxSpeed = 5f;


    private void Update()
    {
        // Once gameEnded is set, both updates stop, which freezes every remaining object in place.
        if (!gameEnded)
        {
            UpdateLogic();
            UpdateVisual();
        }
    }

    void UpdateLogic()
    {
        if (beforeGame)
        {
            return;
        }
        if(timeBeforeNextObj <= 0)
        {
            // The countdown is reset before spawning and any negative leftover is discarded, so
            // spawns are at least maxTimeBeforeNextObj apart.
            timeBeforeNextObj = maxTimeBeforeNextObj;
            SpawnFruit();
        }
        else
        {
            timeBeforeNextObj -= Time.deltaTime;
        }

        if (timeBeforeDecrease <= 0)
        {
            timeBeforeDecrease = maxTimeBeforeDecrease;
            // Starting from 3 with a step of 0.2, the interval drops every 15 seconds to 2.8, 2.6
            // and so on, and stops shrinking near 0.4.
            if (maxTimeBeforeNextObj > 0.4f)
            {
                maxTimeBeforeNextObj -= decreaseAmount;

            }
        }
        else
        {
            timeBeforeDecrease -= Time.deltaTime;
        }
        if(currentPitchTimer <= 0)
        {
            // Pitch rises by pitchIncrease each pitchIncreaseInterval until it reaches maxPitch.
            // At 0.01 per second, each rise of 0.1 takes 10 seconds.
            if(musicPlayer.GetComponent<AudioSource>().pitch < maxPitch)
            {
                musicPlayer.GetComponent<AudioSource>().pitch += pitchIncrease;
            }
            currentPitchTimer = pitchIncreaseInterval;

        }
        else
        {
            currentPitchTimer -= Time.deltaTime;
        }
    }

    public void ContinueLine()
    {
        // line must be non-empty. The front object is dropped from every tracking list before it
        // splits, so later frames neither move it nor count it at the fail line.
        GameObject obj = line[0];
        if (objAtEnd.Contains(obj))
        {
            objAtEnd.Remove(obj);
        }
        soundManager.playSound(0);
        newAcceptLine.Remove(obj);
        line.RemoveAt(0);
        obj.GetComponent<SliceObject>().split();
        if (sliceObject)
        {
            // The int overload gives a whole-degree angle from 0 to 359.
            float randomRot = Random.Range(0, 360);
            GameObject objectRot = Instantiate(sliceObject, obj.transform.position, Quaternion.identity);
            objectRot.transform.eulerAngles = new Vector3(0, 0, randomRot);
        }
        // This runs after the slice effects, so the opening slice is scored and then starts the
        // music and hides the begin text.
        SettingsManager.currentScore += 1;
        if (beforeGame)
        {
            beforeGame = false;
            musicPlayer.GetComponent<SoundManager>().playSound(0);
            beginText.SetActive(false);
        }
    }

    void SpawnFruit()
    {
        int randomNum = Random.Range(0, objectList.Count); 
        GameObject obj = Instantiate(objectList[randomNum], startLine.transform.position, Quaternion.identity);
        line.Add(obj);
    }

    public int getNextObjSize()
    {
        // A return of 0 means nothing has crossed acceptLine yet, and Slicing treats that as an
        // empty swing. Otherwise the size of line[0], the oldest object, is returned.
        if(newAcceptLine.Count == 0)
        {
            return 0;
        }
        return line[0].GetComponent<SliceObject>().size;
    }

    void UpdateVisual()
    {
        if (beforeGame)
        {
            return;
        }
        
        // Starting from 2 with a step of 0.5, the first increase comes after 5 seconds and then
        // one comes every 15 seconds. The speed reaches 5 after six steps and stops there.
        if(timeBeforeSpeedIncrease <= 0)
        {
            if(objSpeed < maxSpeed)
            {
                objSpeed += speedIncreaseAmount;
            }
            timeBeforeSpeedIncrease = maxTimeBeforeSpeedIncrease;
        }
        else
        {
            timeBeforeSpeedIncrease -= Time.deltaTime;
        }

        foreach (GameObject obj in line)
        {
            // Movement scales with frame time. At speed 2 and 60 frames per second, each object
            // moves about 0.033 units per frame.
            Vector3 mov = new Vector2(objSpeed * Time.deltaTime, 0);
            obj.transform.position -= mov; 
            if(obj.transform.position.x <= acceptLine.transform.position.x && !newAcceptLine.Contains(obj))
            {
                newAcceptLine.Add(obj);
            }
            if (obj.transform.position.x <= failLine.transform.position.x)
            {
                // Undoing the step pins the object at the fail line, so objects pile up there
                // instead of passing it.
                obj.transform.position += mov;

                if (!objAtEnd.Contains(obj))
                {
                    objAtEnd.Add(obj);
                }
            }
        }
        // One held object is tolerated, and the second ends the game. The first two are replaced
        // by smoke, all knife parts and the handle are freed and flung up-left with spin, the
        // long-wait end screen is shown, and gameEnded is set.
        if (objAtEnd.Count > 1)
        {
            Instantiate(smokeObject, objAtEnd[0].transform.position, Quaternion.identity);
            Destroy(objAtEnd[1]);
            Destroy(objAtEnd[0]);

            playerAnim.Play("chef_loss");
            GameObject[] knifeParts = GameObject.FindGameObjectsWithTag("Knife Part");
            foreach (GameObject part in knifeParts)
            {
                part.GetComponent<TerrainBobbing>().allowedToMove = false;
                part.transform.parent = null;
                part.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                part.GetComponent<Rigidbody2D>().isKinematic = false;
                part.GetComponent<Rigidbody2D>().AddForce(5*new Vector2(-1, 1), ForceMode2D.Impulse);
                part.GetComponent<Rigidbody2D>().AddTorque(5, ForceMode2D.Impulse);
            }
            handle.GetComponent<TerrainBobbing>().allowedToMove = false;
            handle.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
            handle.GetComponent<Rigidbody2D>().isKinematic = false;
            handle.GetComponent<Rigidbody2D>().AddForce(5 * new Vector2(-1, 1), ForceMode2D.Impulse);
            handle.GetComponent<Rigidbody2D>().AddTorque(5, ForceMode2D.Impulse);

            GameObject metaManager = GameObject.FindGameObjectWithTag("Meta");
            // The Meta object is optional, so the end screen and EndGame are triggered only when
            // it exists.
            if (metaManager)
            {
                metaManager.GetComponent<GameStateManager>().playEndScreen();
            }
            endScreen.changeScreen(3);
            soundManager.playSound(1);
            musicPlayer.GetComponent<AudioSource>().Stop();
            gameEnded = true;
            if (metaManager)
            {
                metaManager.GetComponent<GameStateManager>().EndGame();
            }
        }

    }

}
