/*
 * Scales the attached camera once at start so a portrait design resolution stays visible on taller
 * screens, growing orthographic size or field of view by an effective height over the design
 * height.
 */
using System;
using UnityEngine;

public class CameraAdaptation : MonoBehaviour
{
    /// <summary>
    /// 默认适配分辨率
    /// </summary>
    public int ManualWidth = 1080;
    public int ManualHeight = 1920;
    /// <summary>
    /// 手机高宽比
    /// </summary>
    public int manualHeight;
    // Start is called before the first frame update
    void Start()
    {
        //计算目标比例
        if (Convert.ToSingle(Screen.height) / Screen.width > Convert.ToSingle(ManualHeight) / ManualWidth)
        {
            // Screen taller than design ratio: e.g. 1080x2400 gives 1080/1080*2400 = 2400 and
            // factor 2400/1920 = 1.25.
            manualHeight = Mathf.RoundToInt((Convert.ToSingle(ManualWidth) / Screen.width) * Screen.height);
        }
        else
        {
            manualHeight = ManualHeight;
        }
        // 设置摄像头视野范围
        Camera mainCamera = GetComponent<Camera>();
        //适配比例
        float factor = manualHeight * 1.0f / ManualHeight;
        if (mainCamera.orthographic)
        {
            mainCamera.orthographicSize *= factor; //正交摄像机
        }
        else
        {
            mainCamera.fieldOfView = mainCamera.fieldOfView * factor; //透视摄像机
        }
    }

}
