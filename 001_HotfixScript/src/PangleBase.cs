/// <summary>
/// Holds the Pangle SDK version string and the delegate types for SDK initialization and its
/// success-and-message callback.
/// </summary>
public abstract class PangleBase
{
    public const string PangleSdkVersion = "3.7.0.0";

    public delegate void InitializeSDK(PangleInitializeCallBack callback);

    /// <summary>
    /// 初始化sdk成功回调
    /// </summary>
    /// <param name="success"></param>
    /// <param name="message"></param>
    public delegate void PangleInitializeCallBack(bool success, string message);
}
