/*
 * Shows one menu from the list and hides all the others. A menu that is not in the list leaves
 * every listed menu hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuHandler : MonoBehaviour
{
    [SerializeField] List<GameObject> menus = new List<GameObject>();

    public void OpenMenu(GameObject menu)
    {
        foreach (GameObject obj in menus)
        {
            if(obj == menu)
            {
                obj.SetActive(true);
            }
            else
            {
                obj.SetActive(false);
            }
        }
    }
}
