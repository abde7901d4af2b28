using UnityEngine;

public class SetupMetaTHings : MonoBehaviour
{
    void Start()
    {
        Screen.fullScreenMode = FullScreenMode.Windowed;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
