/*
 * Stand-in for the Pangle ad SDK adapter that InterOutMessage calls. No ad is fetched or shown:
 * each load is at once reported cached, and each show answers as a rewarded ad watched to the end
 * (reward verified, then closed), through the string callback given to Init.
 */
using System;

public class PangleAdapterHepler
{
    public static PangleAdapterHepler Instance;

    private Action<string> callback;

    public static void Init(string appId, string appName, Action<string> callback)
    {
        Instance = new PangleAdapterHepler();
        Instance.callback = callback;
        callback("init success");
    }

    public void LoadRewardAd(string codeId, string userId)
    {
        callback("OnRewardVideoCached");
    }

    public void ShowRewardAd()
    {
        Finish();
    }

    public void LoadExpressRewardAd(string codeId)
    {
        callback("OnRewardVideoCached");
    }

    public void ShowExpressRewardAd()
    {
        Finish();
    }

    public void LoadFullScreenVideoAd(string codeId)
    {
        callback("OnRewardVideoCached");
    }

    public void ShowFullScreenVideoAd()
    {
        Finish();
    }

    public void LoadExpressFeedAd(string codeId)
    {
        callback("OnRewardVideoCached");
    }

    public void ShowExpressFeedAd()
    {
        Finish();
    }

    // 广告播放完成：奖励验证通过，然后关闭
    private void Finish()
    {
        callback("OnRewardVerifyTrue");
        callback("rewardVideoAd close");
    }
}
