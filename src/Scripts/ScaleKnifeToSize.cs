/*
 * Scales the knife from the slider value. For example, 0.01 gives 2, and 0.02 gives height 3 with
 * width capped at 2.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleKnifeToSize : MonoBehaviour
{
    [SerializeField] Slider sizeSlider;
    public void changeKnifeToScale()
    {
        float scale = 1 + (100*sizeSlider.value);
        float scaleXSize = scale;
        if (scale > 2.5f)
        {
            scaleXSize = 2.5f;
        }
        transform.localScale = new Vector3(scaleXSize, scale, 1f);
    }
}
