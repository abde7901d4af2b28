/*
 * Lets the player drag a knife part with the mouse and decides on release whether the part joins
 * the knife. Start records the part's home position and rotation. Update picks the part up, moves
 * it with the cursor and drops it on mouse-up or on pause. CheckForConnect then attaches the part
 * to the handle's Knife, keeps it where it was, detaches it or sends it home. The shared state is
 * the connected flag, which each part reads on the others, and the static pause flag.
 */
using UnityEngine;

public class KnifePart : MonoBehaviour
{
    public bool gameEnded;
    public GameObject selectedObject;
    Vector3 offset;
    public int partSize = 1;
    public Vector3 unconnectedRotation;
    public Vector2 unConnectedPos;
    /// <summary>
    /// Position at the moment of pickup, used for snapping back and for the short-drop test.
    /// </summary>
    public Vector2 connectedPos;
    public bool connected;

    [SerializeField] SoundManager soundManager;
    float minimumDistanceFromStart = 1f;

    private void Start()
    {
        unConnectedPos = transform.position;
        unconnectedRotation = transform.eulerAngles;
    }
    void Update()
    {
        if (gameEnded)
        {
            return;
        }
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetMouseButtonDown(0))
        {
            Collider2D hit = Physics2D.OverlapPoint(mousePos);
            // Every part runs this check on the same point, so only the part whose own collider
            // was hit takes the selection. No part can be picked up while the game is paused.
            if (hit && hit.transform.gameObject == this.gameObject &&!GameStateManager.GamePaused)
            {
                selectedObject = hit.transform.gameObject;
                connectedPos = hit.transform.position;
                // The offset keeps the grab point under the cursor, so the part doesn't jump to
                // centre on it.
                offset = selectedObject.transform.position - mousePos;
                soundManager.playSound(3);
            }
        }
        if (selectedObject)
        {
            selectedObject.transform.position = mousePos + offset;
        }
        // Pausing counts as a release, so a drag cannot go on while the game is paused.
        if (GameStateManager.GamePaused || Input.GetMouseButtonUp(0))
        {
            if (selectedObject)
            {
                selectedObject = null;
                CheckForConnect();
            }
        }
    }

    void CheckForConnect()
    {
        bool willConnect = false;
        GameObject handle = GameObject.FindGameObjectWithTag("Knife Handle");
        Collider2D handleCollider = handle.GetComponent<Collider2D>();
        // A part connects if it touches the handle, or if it touches any other part that is
        // already connected, so parts can chain outward from the handle.
        if (this.GetComponent<Collider2D>().IsTouching(handleCollider))
        {
            willConnect = true;
        }
        else
        {
            GameObject[] objects = GameObject.FindGameObjectsWithTag("Knife Part");
            foreach (GameObject obj in objects)
            {
                if (obj != gameObject)
                {
                    if (obj.GetComponent<KnifePart>().connected)
                    {
                        Collider2D objCollider = obj.GetComponent<Collider2D>();
                        if (this.GetComponent<Collider2D>().IsTouching(objCollider))
                        {
                            willConnect = true;
                            break;
                        }
                    }
                }
            }
        }
        // Dropping within 1 unit of the pickup point also counts as connecting. A part grabbed at
        // (0,0) and dropped at (0.6,0.6) is about 0.85 away, so this branch is taken.
        if (willConnect || Vector2.Distance(transform.position, connectedPos) < minimumDistanceFromStart)
        {
            // An already connected part stays attached and returns to where it was picked up.
            if (connected)
            {
                soundManager.playSound(2);
                transform.position = connectedPos;
                return;
            }
            soundManager.playSound(0);
            handle.GetComponent<Knife>().Attach(this.gameObject);
            // Bobbing is switched off while the part is attached and switched back on when it is
            // detached.
            GetComponent<TerrainBobbing>().allowedToMove = false;
            connected = true;
            return;
        }
        else
        {
            // A connected part dropped away from the knife is detached and gets its home position
            // and rotation back.
            if (connected)
            {
                soundManager.playSound(1);
                handle.GetComponent<Knife>().Detach(this.gameObject);
                GetComponent<TerrainBobbing>().allowedToMove = true;
                connected = false;
                transform.position = unConnectedPos;
                transform.eulerAngles = unconnectedRotation;
                return;
            }
            soundManager.playSound(2);
            transform.position = unConnectedPos;
            return;

        }
    }
}
