/*
 * Plays listed AudioSources by index, setting volume from SettingsManager by each entry's
 * soundType before playing. Every frame, Update copies the music volume onto all music entries, so
 * music that is already playing follows settings changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    [SerializeField] private List<AudioCombo> audioList;

    /// <summary>
    /// audioIndex must be a valid index into audioList, or the list lookup throws.
    /// </summary>
    public void playSound(int audioIndex)
    {
        AudioSource tempAudio = audioList[audioIndex].audio;
        int soundType = audioList[audioIndex].soundType;

        //0 -> neither adjusted (fullscreen effects), 1 = SFX audio, 2 = Music audio
        if (soundType == 1)
        {
            tempAudio.volume = SettingsManager.sfxVolume;

            // Pitch varies by up to five percent each play, so repeated effects sound slightly
            // different.
            tempAudio.pitch = Random.Range(.95f, 1.05f);
        }

        if (soundType == 2)
        {
            tempAudio.volume = SettingsManager.musicVolume;
        }

        tempAudio.Play();
    }

    void Update()
    {
        foreach(AudioCombo audio in audioList)
        {
            if (audio.soundType == 2)
            {
                audio.audio.volume = SettingsManager.musicVolume;
            }
        }
    }
}

[System.Serializable]
public class AudioCombo
{
    public AudioSource audio;
    //0 -> neither adjusted, 1 = SFX audio, 2 = Music audio
    public int soundType;
}
