/*
 * Links one slider to a stored volume in SettingsManager. On Start the slider is set to the stored
 * value, and changeSettings writes the slider value back. If both flags are set, one slider drives
 * both volumes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundSlider : MonoBehaviour
{
    [SerializeField] bool musicSlider;
    [SerializeField] bool sfxSlider;
    void Start()
    {
        if (musicSlider)
        {
            this.GetComponent<Slider>().value = SettingsManager.musicVolume;
        }
        if (sfxSlider)
        {
            this.GetComponent<Slider>().value = SettingsManager.sfxVolume;
        }
    }

    public void changeSettings()
    {
        if (musicSlider)
        {
            SettingsManager.musicVolume = this.GetComponent<Slider>().value;
        }
        if (sfxSlider)
        {
            SettingsManager.sfxVolume = this.GetComponent<Slider>().value;
        }

    }
}
