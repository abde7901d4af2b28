/*
 * Loads the scene named in the inspector when its method is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonSceneSwitch : MonoBehaviour
{
    [SerializeField] string sceneName;

    public void SceneSwitch()
    {
        SceneManager.LoadScene(sceneName);
    }
}
