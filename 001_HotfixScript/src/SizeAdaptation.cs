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
            float scale1 = Screen.width * 1.0f / sourceWidth;
            float scale2 = Screen.height * 1.0f / sourceHeight;
            if (scale1 < scale2)
            {
                scale1 = scale2;
            }

            transform.localScale *= scale1;
        }

    }


}
