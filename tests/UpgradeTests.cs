/*
 * Tests the firmware step and the FirmwareLibrary calls it relies on: writing an archive to the
 * phone, extracting each model's archive, verifying written files, sizing the area to erase, and
 * mapping product ids to models. The USBHANDLER_PID and USBHANDLER_FLASH environment variables set
 * the phone; the second names a temp folder that is read and written as the phone's flash. Several
 * tests create and dispose a MainWizard first, only for what its construction does to the
 * program's folders, which the SendPath assertions depend on.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Zalbeza.Tests
{
    public class UpgradeTests
    {
        /// <summary>
        /// Returns a new temp folder holding one file, used either as the phone's flash or as a
        /// folder of files to size.
        /// </summary>
        static string FlashWith(string file, string contents)
        {
            var flash = Ui.NewFolder();
            File.WriteAllText(Path.Combine(flash, file), contents);
            return flash;
        }

        [Fact]
        public void UpgradeWritesTheArchiveToThePhone()
        {
            Ui.Run(() =>
            {
                var flash = FlashWith("old.bin", "old firmware");
                var mw = Ui.NewWizard("0946", flash);
                mw.ConnectedDevice = Device.KT300W;
                // The archive carries the KT300W header and two files, so the flash should end up
                // holding exactly fw.bin and dsp.bin.
                mw.UpdateArchivePath = Ui.Kt("K300WA", true, "fw.bin", "dsp.bin");
                mw.ChangeState(UpdateFirmwareState.Instance());

                var progress = Ui.Find<Label>(UpdateFirmwareState.Instance(), "lblProgress");
                // The upgrade runs asynchronously. Until pumps messages until the Next hint
                // appears, and if it never does, the progress text becomes the failure message.
                Assert.True(Ui.Until(() => Ui.Find<Label>(UpdateFirmwareState.Instance(), "lblNext").Visible), progress.Text);
                Assert.Equal("Firmware upgrade complete!", progress.Text);
                Assert.Equal(new[] { "dsp.bin", "fw.bin" }, Directory.GetFiles(flash).Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal("fw.bin image", File.ReadAllText(Path.Combine(flash, "fw.bin")));
                // old.bin is gone from the flash but kept in BackupPath, so the flash's earlier
                // files are backed up before being replaced.
                Assert.Equal("old firmware", File.ReadAllText(Path.Combine(MainWizard.BackupPath, "old.bin")));

                var next = Ui.Find<Button>(mw, "btnNext");
                Assert.Equal("Finish", next.Text);
                next.PerformClick();
                Assert.True(mw.IsDisposed);
            });
        }

        [Fact]
        public void UpgradeStopsWhenNoPhoneAnswers()
        {
            Ui.Run(() =>
            {
                // A null product id means no phone answers, so the step reports the error at once,
                // offers Exit and resets the connected model to NA.
                var mw = Ui.NewWizard(null, Ui.NewFolder());
                mw.ConnectedDevice = Device.KT300W;
                mw.ChangeState(UpdateFirmwareState.Instance());
                Assert.Equal("Error! Could not connect to device!", Ui.Find<Label>(UpdateFirmwareState.Instance(), "lblProgress").Text);
                Assert.Equal("Exit", Ui.Find<Button>(mw, "btnNext").Text);
                Assert.Equal(Device.NA, mw.ConnectedDevice);
                mw.ExitApplication();
            });
        }

        /// <summary>
        /// Subscribes before starting the extraction so an early event is not lost, then pumps
        /// messages until the event has been raised.
        /// </summary>
        static FirmwareEventArgs Extract(Device device, string archive)
        {
            var library = new FirmwareLibrary();
            FirmwareEventArgs result = null;
            library.ExtractComplete += (s, e) => result = e;
            library.ExtractArchiveAsync(device, archive);
            Assert.True(Ui.Until(() => result != null));
            return result;
        }

        /// <summary>
        /// KT300 is tried with both a tar and a zip body. Each model's archive must start with its
        /// own header for extraction to succeed.
        /// </summary>
        [Theory]
        [InlineData(Device.KT300, "KONF", false)]
        [InlineData(Device.KT300, "KONF", true)]
        [InlineData(Device.KT300W, "K300WA", false)]
        [InlineData(Device.KT300M, "K300MA", false)]
        public void ExtractStripsEachModelsHeader(Device device, string header, bool zip)
        {
            Ui.Run(() =>
            {
                new MainWizard().Dispose();
                var result = Extract(device, Ui.Kt(header, zip, "fw.bin", "dsp.bin"));
                Assert.False(result.Cancelled, result.Error?.Message);
                Assert.Equal("dsp.bin image", File.ReadAllText(Path.Combine(MainWizard.SendPath, "dsp.bin")));
            });
        }

        [Fact]
        public void ExtractReachesEverySubscriberAndOneThatLeaves()
        {
            Ui.Run(() =>
            {
                new MainWizard().Dispose();
                var library = new FirmwareLibrary();
                FirmwareEventArgs leaving = null, staying = null;
                EventHandler<FirmwareEventArgs> once = null;
                // once is declared before its lambda so the handler can remove itself while the
                // event is being raised. The other handler must still be reached.
                once = (s, e) => { library.ExtractComplete -= once; leaving = e; };
                library.ExtractComplete += once;
                library.ExtractComplete += (s, e) => staying = e;
                library.ExtractArchiveAsync(Device.KT300W, Ui.Kt("K300WA", true, "fw.bin"));
                Assert.True(Ui.Until(() => leaving != null && staying != null));
                Assert.False(leaving.Cancelled, leaving.Error?.Message);
                // Each call is ended on a pool thread after its handler; a fault there ends the run.
                System.Threading.Thread.Sleep(500);
            });
        }

        [Fact]
        public void ExtractRefusesAnotherModelsArchive()
        {
            Ui.Run(() =>
            {
                new MainWizard().Dispose();
                // A header of the KT300 kind given to a KT300W extraction cancels it with an error
                // and writes nothing to SendPath.
                var result = Extract(Device.KT300W, Ui.Kt("KONF", true, "fw.bin"));
                Assert.True(result.Cancelled);
                Assert.Equal("The file archive does not match the type expected!", result.Error.Message);
                Assert.Empty(Directory.GetFiles(MainWizard.SendPath));
            });
        }

        [Fact]
        public void VerificationFailsWhenThePhoneHoldsOtherData()
        {
            Ui.Run(() =>
            {
                Environment.SetEnvironmentVariable("USBHANDLER_PID", "0946");
                Environment.SetEnvironmentVariable("USBHANDLER_FLASH", FlashWith("fw.bin", "fw.bin broken"));
                new MainWizard().Dispose();
                // The expected file and the file on the flash differ in content, so verification
                // cancels with a mismatch error.
                File.WriteAllText(Path.Combine(MainWizard.SendPath, "fw.bin"), "fw.bin image");

                var library = new FirmwareLibrary();
                FirmwareEventArgs result = null;
                library.VerificationComplete += (s, e) => result = e;
                library.VerifyFirmwareAsync();
                Assert.True(Ui.Until(() => result != null));
                Assert.True(result.Cancelled);
                Assert.Equal("Error, file inconcistency! Files don't match!", result.Error.Message);
            });
        }

        [Fact]
        public void EraseLengthRoundsUpToSectorsAndCountsEachFileOnce()
        {
            var state = UpdateFirmwareState.Instance();
            Func<string, object[], long> call = (name, args) => (long)typeof(UpdateFirmwareState).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(state, args);
            // Lengths round up to whole sectors. 5000 bytes on KT300 take two 4096-byte sectors,
            // so 8192; 8192 stays 8192; one byte on KT300W takes a full 65536-byte sector; 0 stays
            // 0.
            Assert.Equal(8192, call("GetBinaryLength", new object[] { Device.KT300, 5000L }));
            Assert.Equal(8192, call("GetBinaryLength", new object[] { Device.KT300, 8192L }));
            Assert.Equal(65536, call("GetBinaryLength", new object[] { Device.KT300W, 1L }));
            Assert.Equal(0, call("GetBinaryLength", new object[] { Device.KT300M, 0L }));

            var send = FlashWith("fw.bin", new string('x', 5000));
            var backup = FlashWith("fw.bin", "old");
            File.WriteAllText(Path.Combine(backup, "boot.bin"), "boot");
            // fw.bin is in both folders but is counted once, from the send folder: 5000 bytes
            // round to 8192. boot.bin, found only in the backup, adds one 4096-byte sector for its
            // 4 bytes.
            Assert.Equal(8192 + 4096, call("GetBinaryFileSize", new object[] { Device.KT300, send, backup }));
        }

        [Fact]
        public void DeviceVersionMapsTheProductId()
        {
            // 0945, 0946 and 0947 name the three models; any other id, or none, gives NA.
            foreach (var phone in new[] { Tuple.Create("0945", Device.KT300), Tuple.Create("0946", Device.KT300W), Tuple.Create("0947", Device.KT300M), Tuple.Create("1234", Device.NA), Tuple.Create((string)null, Device.NA) })
            {
                Environment.SetEnvironmentVariable("USBHANDLER_PID", phone.Item1);
                Assert.Equal(phone.Item2, FirmwareLibrary.CheckDeviceVersion());
            }
        }
    }
}
