/*
 * Scales this object once, on its first LateUpdate, by the larger of the screen-to-design width
 * and height ratios, only when either screen dimension meets or exceeds its design value.
 */
using UnityEngine;

/// <summary>
/// UI 适配脚本
/// </summary>
public class SizeAdaptation : MonoBehaviour
{
    public int sourceWidth = 1080;
    public int sourceHeight = 1920;

    private void LateUpdate()
    {
        enabled = false;
        if (Screen.width >= sourceWidth || Screen.height >= sourceHeight)
        {
            float scale = Screen.width * 1.0f / sourceWidth;
            float heightScale = Screen.height * 1.0f / sourceHeight;
            if (scale < heightScale)
            {
                scale = heightScale;
            }

            transform.localScale *= scale;
        }

    }


}
