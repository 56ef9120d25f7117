/*
 * Extension method on Session that sends a gate login request with fixed field values and awaits
 * the reply, cast to S2C_LoginGate.
 */
namespace HotfixScript.Runtime
{
    using System;
    using HUnityFrame;
    using Network;
    public static class LoginModule
    {
        public static async ETVoid Login(this Session session)
        {
            S2C_LoginGate response = (S2C_LoginGate)await session.Call(new C2S_LoginGate() { userId = "123321", veflyCode = "????? my is client" });
        }

    }
}
