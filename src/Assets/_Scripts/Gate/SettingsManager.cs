/*
 * Keeps scores and volumes in static fields, and each frame copies the volumes into instance
 * fields that Unity shows in the Inspector.
 */
using UnityEngine;

public class SettingsManager : MonoBehaviour
{
    public static int highScore = 0;
    public static int currentScore = 0;

    public static float musicVolume = 1;
    public static float sfxVolume = 1;

    public float musicCheck;
    public float sfxCheck;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        musicCheck = musicVolume;
        sfxCheck = sfxVolume;
    }
}
