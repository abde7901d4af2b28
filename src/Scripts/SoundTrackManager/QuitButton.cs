/*
 * Closes the application when its method is called, for example from a button.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour
{
    public void endApp()
    {
        Application.Quit();
    }
}
