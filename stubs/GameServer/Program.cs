/*
 * Stand-in for the game's own HTTP server (see README): starts it on 127.0.0.1.
 * Settings: GAME_SERVER_PORT (default 8090), GAME_SERVER_DATA (default ./server-data).
 */
using System;
using System.Threading;

namespace GameServer
{
    static class Program
    {
        static void Main()
        {
            int port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8090");
            string data = Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? "server-data";
            new Server(data, port).Start();
            Console.WriteLine("GameServer: listening on http://127.0.0.1:" + port + "/, data in " + data);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
