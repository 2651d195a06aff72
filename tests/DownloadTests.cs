/*
 * Drives the wizard from its update-method page through downloading a firmware archive or browsing
 * for one. A loopback HTTP server is set as WebRequest's default proxy, so the program's download
 * requests reach it and are answered from a dictionary keyed by URL path. A port with no listener
 * gives the failure case. Each test runs on the shared UI thread through Ui.Run and closes its
 * wizard at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Zalbeza.Tests
{
    public class DownloadTests
    {
        /// <summary>
        /// Answers on loopback what the program asks its proxy for, by the path of the URL.
        /// </summary>
        sealed class Server : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port, which Port reads back after Start.
            /// </summary>
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

            public Server(Dictionary<string, byte[]> files)
            {
                listener.Start();
                // A background thread serves one connection at a time and cannot keep the test
                // process alive.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                            using (var client = listener.AcceptTcpClient())
                            using (var stream = client.GetStream())
                            {
                                var reader = new StreamReader(stream, Encoding.ASCII);
                                var path = new Uri(reader.ReadLine().Split(' ')[1]).AbsolutePath;
                                while (reader.ReadLine() != "") { }
                                byte[] body;
                                var found = files.TryGetValue(path, out body);
                                // Unknown paths get a 404 with an empty body, and Connection:
                                // close tells the client the socket ends with this reply.
                                var head = Encoding.ASCII.GetBytes((found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + (found ? body.Length : 0) + "\r\nConnection: close\r\n\r\n");
                                stream.Write(head, 0, head.Length);
                                if (found)
                                    stream.Write(body, 0, body.Length);
                            }
                    }
                    catch (SocketException) { }
                    catch (ObjectDisposedException) { }
                }) { IsBackground = true }.Start();
            }

            public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

            public void Dispose()
            {
                // Stopping the listener makes the blocked accept throw, which the thread catches
                // and ends on.
                listener.Stop();
            }
        }

        /// <summary>
        /// Skips the first two steps: the phone reports the KT300W product id, and the wizard is
        /// put straight on the update-method page with that model connected.
        /// </summary>
        static MainWizard AtUpdateMethod()
        {
            var mw = Ui.NewWizard("0946");
            mw.ConnectedDevice = Device.KT300W;
            mw.ChangeState(UpdateMethodState.Instance());
            return mw;
        }

        static void Download(MainWizard mw)
        {
            Ui.Find<RadioButton>(mw, "rBtnDownload").Checked = true;
            Ui.Find<Button>(mw, "btnNext").PerformClick();
            // The step changes at once, but the download carries on while Until pumps messages.
            // Both tests treat an enabled Back button as the sign that it has ended.
            Assert.Same(DownloadState.Instance(), Ui.Field(mw, "CurrentState"));
            Assert.True(Ui.Until(() => Ui.Find<Button>(mw, "btnBack").Enabled));
        }

        [Fact]
        public void DownloadFetchesTheConnectedModelsFiles()
        {
            var kt = File.ReadAllBytes(Ui.Kt("K300WA", true, "fw.bin"));
            var files = new Dictionary<string, byte[]> { { "/download/zalbeza_300w/upgrade.kt", kt }, { "/download/zalbeza_300w/version.txt", Encoding.ASCII.GetBytes("2.3") } };
            using (var server = new Server(files))
                Ui.Run(() =>
                {
                    WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", server.Port);
                    var mw = AtUpdateMethod();
                    Download(mw);
                    Assert.Equal("2 of 2 files complete, download finished!", Ui.Find<Label>(mw, "lblDownloadStatus").Text);
                    Assert.Equal("Download is complete, click Install to install version: 2.3", Ui.Find<Label>(DownloadState.Instance(), "lblNext").Text);
                    Assert.Equal("Install", Ui.Find<Button>(mw, "btnNext").Text);
                    // The saved archive must equal the served bytes exactly. DownloadPath is
                    // concatenated directly with the file name, so it must end in a separator.
                    Assert.Equal(kt, File.ReadAllBytes(mw.UpdateArchivePath));
                    Assert.Equal("2.3", File.ReadAllText(MainWizard.DownloadPath + "version.txt"));
                    mw.ExitApplication();
                });
        }

        [Fact]
        public void DownloadFailureOffersBack()
        {
            Ui.Run(() =>
            {
                // Starting and then stopping a listener leaves a loopback port with nothing behind
                // it, so connecting through this proxy is refused.
                var closed = new TcpListener(IPAddress.Loopback, 0);
                closed.Start();
                WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)closed.LocalEndpoint).Port);
                closed.Stop();
                var mw = AtUpdateMethod();
                Download(mw);
                Assert.Equal("There seems to be a problem with the connection, please click back button", ((DownloadState)DownloadState.Instance()).Info);
                Assert.False(Ui.Find<Button>(mw, "btnNext").Enabled);

                Ui.Find<Button>(mw, "btnBack").PerformClick();
                Assert.Same(UpdateMethodState.Instance(), Ui.Field(mw, "CurrentState"));
                mw.ExitApplication();
            });
        }

        /// <summary>
        /// Picks the file in the Browse Files dialog as a user would type it there.
        /// </summary>
        static void Browse(MainWizard mw, string path)
        {
            // Timer ticks arrive on the UI thread while the Browse click is still being handled,
            // so a Tick can act on the dialog that click opens.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Earlier ticks find no form titled "Select file" and do nothing.
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Select file");
                if (dialog == null)
                    return;
                timer.Stop();
                // The file-name box is the combo box of exactly that type whose text is still
                // empty.
                dialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = path;
                dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
            };
            timer.Start();
            Ui.Find<Button>(mw, "btnBrowseFile").PerformClick();
            timer.Dispose();
        }

        [Fact]
        public void BrowseAcceptsOnlyTheConnectedModelsFile()
        {
            Ui.Run(() =>
            {
                var mw = AtUpdateMethod();
                var next = Ui.Find<Button>(mw, "btnNext");
                var box = Ui.Find<TextBox>(mw, "tbFilePath");
                Ui.Find<RadioButton>(mw, "rBtnChoose").Checked = true;
                Assert.False(next.Enabled);

                // A KT300M archive does not match the connected KT300W, so the text box shows the
                // refusal and Next stays disabled.
                Browse(mw, Ui.Kt("K300MA", true, "fw.bin"));
                Assert.StartsWith("Wrong file type!", box.Text);
                Assert.False(next.Enabled);

                var path = Ui.Kt("K300WA", true, "fw.bin");
                Browse(mw, path);
                Assert.Equal(path, box.Text);
                Assert.True(next.Enabled);
                Assert.Equal("Install", next.Text);
                mw.ExitApplication();
            });
        }
    }
}
