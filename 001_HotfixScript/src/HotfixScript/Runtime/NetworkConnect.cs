/*
 * Owns a KCP client and a single session to a fixed local endpoint. OnInit initialises the network
 * module with this assembly, creates the client and the session, and enables updates. Each update
 * pumps the network module and drops the session once it is disposed or reports an error.
 * OnDestroy disposes the session and the client.
 */
namespace HotfixScript.Runtime
{
    using HUnityFrame;
    using Network;

    public class NetworkConnect : EntityObject
    {
        private NetworkKCPClient network;
        private Session session;

        protected override void OnInit()
        {
            NetworkModuleStart.Init(this.GetType().Assembly);

            network = KcpNetworkEx.CreateClientKCP(NetworkModuleStart.Instance);

            string ip = "127.0.0.1";

            session = network.Create(NetworkHelper.ToIPEndPoint(ip, 10002));

            this.enabled = true;
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            NetworkModuleStart.Instance.Update();

            if (this.session != null)
            {
                if (this.session.IsDisposed || this.session.Error > 0)
                {
                    // The disposed check avoids disposing a second time when the session was
                    // already disposed elsewhere.
                    if (!this.session.IsDisposed)
                    {
                        this.session.Dispose();
                    }
                    session = null;
                }
            }
        }

        protected override void OnDestroy()
        {
            if (this.session != null && !this.session.IsDisposed)
            {
                this.session.Dispose();
            }
            this.network.Dispose();
            this.session = null;
            this.network = null;

        }
    }
}
