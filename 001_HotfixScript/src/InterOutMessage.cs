/*
 * Dispatches numbered calls from the native side to the Pangle ad adapter. Key 1 initializes it
 * with an app ID, an app name and a string callback. Keys 2 to 5 load a rewarded, express
 * rewarded, full-screen or express feed ad, and the matching show code repeats the digit (202,
 * 303, 404, 505). Arguments are read by position, so a caller must pass them in the order each
 * case reads them.
 */
using UnityEngine;

/// <summary>
/// 手机端消息来自原生接口
/// </summary>
public class InterOutMessage
{
    /// <summary>
    /// 调用函数 注意传递的参数对应
    /// </summary>
    /// <param name="key">方法码</param>
    /// <param name="objects">参数</param>
    public static void Call(int key, params object[] objects)
    {
        // Unknown keys match no case and are ignored.
        switch (key)
        {
            case 1:
                var appid = objects[0].ToString();
                var appName = objects[1].ToString();
                // The as-cast gives null instead of throwing when the third argument is not an
                // Action<string>.
                System.Action<string> action = (objects[2] as System.Action<string>);
                PangleAdapterHepler.Init(appid, appName, action);
                break;
            case 2:
                var codeid = objects[1].ToString();
                var userid = objects[0].ToString();
                // Because the call is null-conditional, load and show requests do nothing while
                // Instance is null.
                PangleAdapterHepler.Instance?.LoadRewardAd(codeid, userid);
                break;
            case 202://展示广告
                PangleAdapterHepler.Instance?.ShowRewardAd();
                break;
            case 3:
                var codeid3 = objects[0].ToString();
                PangleAdapterHepler.Instance?.LoadExpressRewardAd(codeid3);
                break;
            case 303://展示广告
                PangleAdapterHepler.Instance?.ShowExpressRewardAd();
                break;
            case 4:
                var codeid4 = objects[0].ToString();
                PangleAdapterHepler.Instance?.LoadFullScreenVideoAd(codeid4);
                break;
            case 404://展示广告
                PangleAdapterHepler.Instance?.ShowFullScreenVideoAd();
                break;
            case 5:
                var codeid5 = objects[0].ToString();
                PangleAdapterHepler.Instance?.LoadExpressFeedAd(codeid5);
                break;
            case 505://展示广告
                var x = objects[0].ToString();
                PangleAdapterHepler.Instance?.ShowExpressFeedAd();
                break;
        }
            
    }
    public static void Call(string key, params object[] objects)
    {
        switch (key)
        {
            case "taptap_login":
                break;
        }


    }

    private static void callbackmethod(bool success, string message)
    {
        Debug.Log("callbackmethod: "+success+" , "+message);
    }
}
