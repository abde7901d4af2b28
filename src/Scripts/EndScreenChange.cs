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
    public void changeScreen(int failNum)
    {

        if (failNum == 1)
        {
            string chosenString = pickFlavor(smallFlavor);
            image.sprite = smallFailSprite;
            flavor.text = chosenString;
            reasoning.text = smallReasoning;

        }
        if (failNum == 2)
        {
            string chosenString = pickFlavor(bigFlavor);
            image.sprite = bigFailSprite;
            flavor.text = chosenString;
            reasoning.text = bigReasoning;
        }
        if(failNum == 3)
        {
            string chosenString = pickFlavor(longFlavor);
            image.sprite = longFailSprite;
            flavor.text = chosenString;
            reasoning.text = longReasoning;
        }
    }

    string pickFlavor(List<string> list)
    {
        int chosenIndex = Random.Range(0, list.Count);
        return list[chosenIndex];

    }

}
