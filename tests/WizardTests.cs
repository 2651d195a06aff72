/*
 * Exercises the main wizard from start-up through the connect step, along with its handling of
 * device-change messages, the connection status bar and the question asked on Cancel. Each test
 * starts a fresh wizard through Ui.NewWizard, which recreates the shared step instances and sets
 * the phone's product id, and closes that wizard at the end.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace Zalbeza.Tests
{
    public class WizardTests
    {
        /// <summary>
        /// The Windows device-change message and its arrival and removal event codes, which
        /// DeviceChange below passes to WndProc.
        /// </summary>
        const int WM_DEVICECHANGE = 0x0219;
        const int DBT_DEVICEARRIVAL = 0x8000;
        const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        /// <summary>
        /// The device interface class the wizard reacts to; the plug test shows that arrivals of
        /// other classes are ignored.
        /// </summary>
        static readonly Guid Watched = new Guid("f88e7ac8-992d-46d3-a93f-d2b7441949e6");

        [Fact]
        public void StartShowsWelcomePageAndEmptiesTheFolders()
        {
            Ui.Run(() =>
            {
                // A first run leaves a stray file in SendPath, so the second start can be checked
                // to empty it.
                var first = Ui.NewWizard();
                File.WriteAllText(MainWizard.SendPath + "left.bin", "old");
                first.ExitApplication();

                var mw = Ui.NewWizard();
                Assert.Equal("Zalbeza PC Suite 2.1", mw.Text);
                // The welcome page is the only control in the view panel, and both Back and Next
                // start disabled.
                Assert.Same(StartState.Instance(), Ui.Find<Panel>(mw, "panelView").Controls[0]);
                Assert.False(Ui.Find<Button>(mw, "btnBack").Enabled);
                Assert.False(Ui.Find<Button>(mw, "btnNext").Enabled);
                Assert.Empty(Directory.GetFiles(MainWizard.SendPath));
                // Start-up also makes sure the download, dump, backup and log folders exist.
                Assert.All(new[] { MainWizard.DownloadPath, MainWizard.DumpPath, MainWizard.BackupPath, MainWizard.LogPath }, path => Assert.True(Directory.Exists(path)));
                mw.ExitApplication();
            });
        }

        [Fact]
        public void ChosenModelEnablesNextToStepOne()
        {
            Ui.Run(() =>
            {
                var mw = Ui.NewWizard();
                // Checking KT300M after KT300 leaves KT300M as the selected model.
                Ui.Find<RadioButton>(mw, "rBtnKT300").Checked = true;
                Ui.Find<RadioButton>(mw, "rBtnKT300M").Checked = true;
                Assert.True(Ui.Find<Label>(mw, "lblNext").Visible);
                Assert.Equal(Device.KT300M, mw.SelectedDevice);

                Ui.Find<Button>(mw, "btnNext").PerformClick();
                Assert.Same(ConnectDeviceState.Instance(), Ui.Field(mw, "CurrentState"));
                Assert.Equal(1, mw.Step);
                Assert.Contains("Zalbeza 300M conference phone", Ui.Find<Label>(ConnectDeviceState.Instance(), "lblInfo").Text);
                mw.ExitApplication();
            });
        }

        /// <summary>
        /// The first Next goes to the connect page. The second asks the phone for its model and
        /// moves on only if it is the chosen KT300W.
        /// </summary>
        static MainWizard AtConnectPage(string pid)
        {
            var mw = Ui.NewWizard(pid);
            Ui.Find<RadioButton>(mw, "rBtnKT300W").Checked = true;
            Ui.Find<Button>(mw, "btnNext").PerformClick();
            Ui.Find<Button>(mw, "btnNext").PerformClick();
            return mw;
        }

        [Fact]
        public void ConnectGoesOnWithTheChosenModel()
        {
            Ui.Run(() =>
            {
                var mw = AtConnectPage("0946");
                Assert.Equal(Device.KT300W, mw.ConnectedDevice);
                // A match opens the connection and leads to the update-method page, step 2.
                Assert.Equal(ConnectionState.Open, Ui.Field(mw, "conState"));
                Assert.Same(UpdateMethodState.Instance(), Ui.Field(mw, "CurrentState"));
                Assert.Equal(2, mw.Step);
                mw.ExitApplication();
            });
        }

        [Theory]
        [InlineData(null)]
        [InlineData("0945")]
        public void ConnectRefusesNoPhoneOrAnotherModel(string pid)
        {
            Ui.Run(() =>
            {
                // With no phone, or with a KT300 (0945) when KT300W was chosen, the wizard stays
                // on the connect page and shows the error text.
                var mw = AtConnectPage(pid);
                Assert.Same(ConnectDeviceState.Instance(), Ui.Field(mw, "CurrentState"));
                Assert.Equal("No connected device found, please plugin the device via the USB cable.", Ui.Find<Label>(ConnectDeviceState.Instance(), "lblInfo").Text);

                Ui.Find<Button>(mw, "btnBack").PerformClick();
                Assert.Same(StartState.Instance(), Ui.Field(mw, "CurrentState"));
                // Back finds the welcome page as it was left, because the same step instance is
                // reused within a run.
                Assert.True(Ui.Find<RadioButton>(mw, "rBtnKT300W").Checked);
                mw.ExitApplication();
            });
        }

        static void DeviceChange(MainWizard mw, int eventType, Guid classGuid)
        {
            // The broadcast structure is copied into unmanaged memory with its own size in
            // dbcc_size. Its address goes in LParam and the event code in WParam.
            var info = new DEV_BROADCAST_DEVICEINTERFACE { dbcc_devicetype = 5, dbcc_classguid = classGuid, dbcc_name = "device" };
            info.dbcc_size = Marshal.SizeOf(info);
            IntPtr buffer = Marshal.AllocHGlobal(info.dbcc_size);
            try
            {
                Marshal.StructureToPtr(info, buffer, false);
                var m = Message.Create(mw.Handle, WM_DEVICECHANGE, new IntPtr(eventType), buffer);
                // WndProc is protected, so it is invoked by reflection. The call is synchronous,
                // and the buffer is freed only after it returns.
                typeof(MainWizard).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(mw, new object[] { m });
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        [Fact]
        public void PlugAndUnplugOfTheWatchedInterface()
        {
            Ui.Run(() =>
            {
                var mw = Ui.NewWizard("0947");
                DeviceChange(mw, DBT_DEVICEARRIVAL, Guid.NewGuid());
                Assert.Equal(Device.NA, mw.ConnectedDevice);

                // With product id 0947, the watched interface's arrival reports a KT300M and opens
                // the connection; its removal resets both.
                DeviceChange(mw, DBT_DEVICEARRIVAL, Watched);
                Assert.Equal(Device.KT300M, mw.ConnectedDevice);
                Assert.Equal(ConnectionState.Open, Ui.Field(mw, "conState"));

                DeviceChange(mw, DBT_DEVICEREMOVECOMPLETE, Watched);
                Assert.Equal(Device.NA, mw.ConnectedDevice);
                Assert.Equal(ConnectionState.Closed, Ui.Field(mw, "conState"));
                mw.ExitApplication();
            });
        }

        [Fact]
        public void StatusBarFollowsTheConnection()
        {
            Ui.Run(() =>
            {
                // As under a debugger on Windows: a control touched from another thread throws.
                Control.CheckForIllegalCrossThreadCalls = true;
                // The setting is static and every test shares the UI thread, so the finally block
                // puts it back.
                try
                {
                    var mw = Ui.NewWizard();
                    var picture = Ui.Find<PictureBox>(mw, "pictureBoxConState");
                    var label = Ui.Find<Label>(mw, "lblConnDevice");
                    Assert.True(Ui.Until(() => picture.Image == null));

                    mw.ConnectedDevice = Device.KT300;
                    mw.ChangeConnectionState(ConnectionState.Executing);
                    Assert.True(Ui.Until(() => label.Text == "KT300"));
                    // Samples three successive picture changes, waiting up to 2 seconds for each.
                    // Three distinct images show that the Executing state animates.
                    var frames = Enumerable.Range(0, 3).Select(i => { var before = picture.Image; Ui.Until(() => picture.Image != before, 2); return picture.Image; }).ToList();
                    Assert.Equal(3, frames.Distinct().Count());

                    mw.ConnectedDevice = Device.NA;
                    mw.ChangeConnectionState(ConnectionState.Closed);
                    Assert.True(Ui.Until(() => label.Text == "" && picture.Image != null));
                    mw.ExitApplication();
                }
                finally
                {
                    Control.CheckForIllegalCrossThreadCalls = false;
                }
            });
        }

        [Fact]
        public void CancelAsksBeforeClosing()
        {
            Ui.Run(() =>
            {
                var mw = Ui.NewWizard();
                var answers = new[] { DialogResult.No, DialogResult.Yes };
                var asked = 0;
                // Ticks fire on the UI thread while the Cancel click waits on the confirmation
                // box, and they answer it with No, then Yes.
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Close Zalbeza PC Suite");
                    if (box != null)
                        box.DialogResult = answers[asked++];
                };
                timer.Start();

                Ui.Find<Button>(mw, "btnCancel").PerformClick();
                Assert.Equal(1, asked);
                Assert.True(mw.Visible);
                // The log call returns 0 while the wizard is open and a non-zero value once it has
                // closed.
                Assert.Equal(0, UsbHandler.Dll_WriteLog("still open"));

                Ui.Find<Button>(mw, "btnCancel").PerformClick();
                timer.Stop();
                Assert.Equal(2, asked);
                Assert.True(mw.IsDisposed);
                Assert.NotEqual(0, UsbHandler.Dll_WriteLog("after closing"));
            });
        }
    }
}
