/*
 * Runs MobileSync against a separate SyncServer.exe, started under mono for each test, and checks
 * the HTTP status codes of log-on, status, upload and download as well as the text left in
 * DownloadData. A second MobileSync instance plays the phone and downloads what the first one
 * uploaded. Disposing the server kills its process, which the last test uses to reach a port that
 * nothing listens on.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Tallatix.Garmevo.DotNetControls;
using Xunit;

namespace Tallatix.Garmevo.DotNetControls.Tests
{
    public class MobileSyncTests
    {
        /// <summary>The sync server replacement, started on a free loopback port.</summary>
        private sealed class SyncServer : IDisposable
        {
            private readonly Process process;
            public readonly string Url;

            /// <summary>
            /// Finds a free loopback port by binding port 0, releases it again, and passes the
            /// resulting URL with a trailing slash, plus any options, to the server. Reading one
            /// line of the server's output blocks, so the constructor returns only after the server
            /// has written its first line.
            /// </summary>
            public SyncServer(string options = "")
            {
                var free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SyncServer.exe");
                process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + Url + "/ " + options) { UseShellExecute = false, RedirectStandardOutput = true });
                process.StandardOutput.ReadLine();
            }

            public void Dispose()
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        private const string Data = "<Garmevo><Konto><Name>Girokonto</Name><Saldo>1.988,09</Saldo></Konto></Garmevo>";

        [Fact]
        public void LogOnUploadAndDownloadAgainstTheSyncServer()
        {
            using (var server = new SyncServer())
            {
                var sync = new MobileSync();
                Assert.Equal(200, sync.LogOn("anna", "geheim", "allgemein", server.Url + "/logon"));
                Assert.Equal(200, sync.VerifyServerStatus(server.Url));
                // Before any upload, a download for this product and version gives 404; after
                // UploadData, DownloadData holds the uploaded text.
                Assert.Equal(404, sync.Download(server.Url, "GARMEVO-2027", "27.0"));
                Assert.Equal(200, sync.UploadData(server.Url, Data));
                Assert.Equal(Data, sync.DownloadData);
                var phone = new MobileSync();
                Assert.Equal(200, phone.LogOn("anna", "geheim", "allgemein", server.Url + "/logon"));
                Assert.Equal(200, phone.Download(server.Url, "GARMEVO-2027", "27.0"));
                Assert.Equal(Data, phone.DownloadData);
            }
        }

        [Fact]
        public void ARefusedLogOnGives401AndLeavesNoAccess()
        {
            using (var server = new SyncServer())
            {
                var sync = new MobileSync();
                Assert.Equal(401, sync.LogOn("anna", "", "allgemein", server.Url + "/logon"));
                Assert.Equal(401, sync.VerifyServerStatus(server.Url));
            }
        }

        [Fact]
        public void ADisabledServiceGives503WithItsMessage()
        {
            using (var server = new SyncServer("--disabled \"Wartung bis 18 Uhr\""))
            {
                var sync = new MobileSync();
                sync.LogOn("anna", "geheim", "allgemein", server.Url + "/logon");
                Assert.Equal(503, sync.VerifyServerStatus(server.Url));
                Assert.Equal("Wartung bis 18 Uhr", sync.DownloadData);
                Assert.Equal(503, sync.Download(server.Url, "GARMEVO-2027", "27.0"));
            }
        }

        [Fact]
        public void AnUnreachableServerGivesTheNegativeCodes()
        {
            // The URL is kept past the using block, so once the process is killed the calls reach
            // a closed port and both return -3.
            string url;
            using (var server = new SyncServer())
            {
                url = server.Url;
            }
            var sync = new MobileSync();
            Assert.Equal(-3, sync.LogOn("anna", "geheim", "allgemein", url + "/logon"));
            Assert.Equal(-3, sync.VerifyServerStatus(url));
        }
    }
}
