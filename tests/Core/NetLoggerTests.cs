using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DRARITEC.NetLog;
using UnityEngine;
using Xunit;

namespace Tests.Core
{
    // The remote console: the start scene's logger (off in the shipped data) greets the log server that its data names
    // (127.0.0.1:47100, played here by the test), then sends it each console line, also after the game scene loads.
    public class NetLoggerTests : PlayerTest
    {
        [Fact]
        public async Task ConsoleLinesGoToTheLogServerAfterTheHandshake()
        {
            var server = new TcpListener(IPAddress.Loopback, 47100);
            server.Start();
            try
            {
                var hello = Task.Run(() =>
                {
                    var client = server.AcceptTcpClient();
                    client.ReceiveTimeout = 5000;
                    var reader = new BinaryReader(client.GetStream());
                    var greeting = Enumerable.Range(0, 7).Select(_ => reader.ReadString()).ToArray();
                    new BinaryWriter(client.GetStream()).Write("ready");
                    return (greeting, reader);
                });
                var game = new Host.GameHost(StandInHost.PersistentDataPath).PastSplash();
                StandInHost.RootObjects.First(g => g.name == "NetLogger").SetActive(true);
                game.Run("frames 1");
                var (greeting, log) = await hello;
                Assert.Equal(new[] { "hello", Application.bundleIdentifier, Application.version }, greeting.Take(3));

                game.Run("frames 90");
                Assert.Contains("GameScene", StandInHost.LoadedScenes);
                Debug.LogWarning("low battery");
                game.Run("frames 1");
                while (!log.ReadString().StartsWith("[W] low battery\n")) { }
                game.Run("quit");
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
