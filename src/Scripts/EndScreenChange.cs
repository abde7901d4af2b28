/*
 * Fills the end-of-game screen for one of three failure kinds. changeScreen uses a number to pick
 * a sprite, a fixed reasoning string and a random flavor line from a matching list. Slicing passes
 * 1 and 2, and ObjectLine passes 3.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EndScreenChange : MonoBehaviour
{
    [SerializeField] Image image;
    [SerializeField] TMP_Text reasoning;
    [SerializeField] TMP_Text flavor;

    [SerializeField] List<string> smallFlavor;
    [SerializeField] List<string> bigFlavor;
    [SerializeField] List<string> longFlavor;

    [SerializeField] string smallReasoning;
    [SerializeField] string bigReasoning;
    [SerializeField] string longReasoning;

    [SerializeField] Sprite smallFailSprite;
    [SerializeField] Sprite bigFailSprite;
    [SerializeField] Sprite longFailSprite;
    /// <summary>
    /// A failNum of 1, 2 or 3 selects the small, big or long set. Any other value leaves the image
    /// and both texts unchanged.
    /// </summary>
    public void changeScreen(int failNum)
    {

        if (failNum == 1)
        {
            image.sprite = smallFailSprite;
            flavor.text = pickFlavor(smallFlavor);
            reasoning.text = smallReasoning;

        }
        if (failNum == 2)
        {
            image.sprite = bigFailSprite;
            flavor.text = pickFlavor(bigFlavor);
            reasoning.text = bigReasoning;
        }
        if(failNum == 3)
        {
            image.sprite = longFailSprite;
            flavor.text = pickFlavor(longFlavor);
            reasoning.text = longReasoning;
        }
    }

    string pickFlavor(List<string> list)
    {
        // Random.Range with int arguments excludes the upper bound, so with Count 4 the index is 0
        // to 3. The list must not be empty.
        int chosenIndex = Random.Range(0, list.Count);
        return list[chosenIndex];

    }

}
