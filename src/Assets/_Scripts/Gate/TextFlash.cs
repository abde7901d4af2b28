/*
 * Blinks a TextMeshPro text by toggling it between fully transparent and its starting color every
 * flashTime seconds.
 */
using UnityEngine;
using TMPro;

public class TextFlash : MonoBehaviour
{
    [SerializeField] TMP_Text text;
    [SerializeField] bool isInvis;
    [SerializeField] float flashTime = 1.5f;
    /// <summary>
    /// Its starting value sets the delay before the first toggle.
    /// </summary>
    [SerializeField] float currentFlashTimer = 1.5f;

    Color savedColor;

    void Start()
    {
        savedColor = text.color;
    }

    // Update is called once per frame
    void Update()
    {
        if (currentFlashTimer <= 0)
        {
            if (isInvis == false)
            {
                // Zero alpha hides the text; the color saved in Start brings it back.
                text.color = new Vector4(0, 0, 0, 0);
                isInvis = true;
            }
            else
            {
                text.color = savedColor;
                isInvis = false;
            }

            currentFlashTimer = flashTime;
        }
        else
        {
            currentFlashTimer -= Time.deltaTime;
        }
    }
}
