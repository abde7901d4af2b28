using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Both Unity callbacks are empty and soundManager is never read here.
/// </summary>
public class GlobalMusicManager : MonoBehaviour
{
    SoundManager soundManager;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
