/*
 * Tests the licence helper on a shared HeapSpace instance: mapping a path to its drive serial,
 * turning a serial into GUID-formatted text, and activating through Allocate against a local
 * LicenceServer or against no server at all. Each activation test first points serverAddress at a
 * free loopback port, then checks the returned bool together with errorCode and errorMsg.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Sub.Utils;
using System.Text;
using Xunit;

namespace Tests
{
    public class LicenceTests
    {
        private readonly HeapSpace heapSpace = new HeapSpace();

        private static int FreePort()
        {
            // Port 0 lets the OS choose any free loopback port; the listener is stopped so the
            // server can bind that port next.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string Address(int port)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("http://127.0.0.1:{0}/", port)));
        }

        [Fact]
        public void DriveSerialOfAPath()
        {
            // A lowercase drive letter still resolves, while an unknown drive or an empty path
            // gives an empty string.
            Assert.Equal("S3YJNX0K812345", heapSpace.ZamaasSanahOinDugaar(@"c:\Windows"));
            Assert.Equal("WD-WCC4E7654321", heapSpace.ZamaasSanahOinDugaar(@"E:\Videos"));
            Assert.Equal("", heapSpace.ZamaasSanahOinDugaar(@"Z:\"));
            Assert.Equal("", heapSpace.ZamaasSanahOinDugaar(""));
        }

        [Fact]
        public void SerialAsGuid()
        {
            // The serial comes back as 8-4-4-4-12 uppercase hex groups, and empty input gives
            // empty output.
            Assert.Equal("1CA11B1C-AEFE-81FB-F467-C0B3C8FFB0BB", heapSpace.SanahOinDugaarNuutslah("S3YJNX0K812345"));
            Assert.Equal("", heapSpace.SanahOinDugaarNuutslah(""));
        }

        [Fact]
        public void ActivationIsRefusedByTheServer()
        {
            int port = FreePort();
            var server = new LicenceServer.LicenceServer(port);
            server.Start();
            try
            {
                heapSpace.serverAddress = Address(port);
                Assert.False(heapSpace.Allocate("RENVEVAN", "user@example.com", "abcd-1234"));
                Assert.NotEqual("OK", heapSpace.errorCode);
                Assert.NotEqual("EX", heapSpace.errorCode);
                // The key appears upper-cased in the message, so "abcd-1234" shows as "ABCD-1234".
                Assert.Contains("ABCD-1234", heapSpace.errorMsg);
                Assert.Contains("RENVEVAN", heapSpace.errorMsg);
            }
            finally
            {
                // This runs even when an assertion fails, so the server always releases its port.
                server.Stop();
            }
        }

        [Fact]
        public void ActivationWithNoServerFails()
        {
            // Nothing listens on this port, so the connection fails and errorCode becomes "EX".
            heapSpace.serverAddress = Address(FreePort());
            Assert.False(heapSpace.Allocate("RENVEVAN", "user@example.com", "abcd-1234"));
            Assert.Equal("EX", heapSpace.errorCode);
        }
    }
}
