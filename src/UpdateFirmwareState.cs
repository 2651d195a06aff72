/*
 * Runs the firmware-update step of the wizard as a chain of asynchronous stages: connect to the
 * device, extract the archive, back up the old firmware, erase, upload, then verify. Each stage's
 * Start method subscribes to the matching completion event on the shared FirmwareLibrary, and that
 * handler starts the next stage or calls Error. A single static instance holds the wizard and
 * library between calls. Progress and status text go through helpers that marshal onto the UI
 * thread, because completion and progress events may arrive from other threads.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace Zalbeza
{
    public partial class UpdateFirmwareState : WizardState
    {
        /// <summary>
        /// The single instance returned by Instance and handed to the wizard, so there is one set
        /// of controls and one wizard reference.
        /// </summary>
        private static WizardState state = new UpdateFirmwareState();
        /// <summary>
        /// Created anew in StartFirmwareUpdate, so each run starts with a fresh library and fresh
        /// event subscriptions.
        /// </summary>
        private FirmwareLibrary fwLib;

        public UpdateFirmwareState()
        {
            InitializeComponent();
        }

        public static WizardState Instance()
        {
            return state;
        }

        /// <summary>
        /// Upgradera firmware.
        /// </summary>
        public override void Exec(MainWizard mw)
        {
            this.wizard = mw;
            // Locks the wizard on step 4 and disables its buttons while the update runs. They are
            // enabled again only by the failure paths or by FirmwareUpdateComplete.
            mw.Step = 4;
            mw.Status = "Upgrading";
            mw.ChangeButtonState(false, false, false);

            if (this.lblNext.InvokeRequired)
            {
                this.lblNext.Invoke((MethodInvoker)delegate()
                {
                    this.lblNext.Visible = false;
                });
            }
            else
            {
                this.lblNext.Visible = false;
            }

            // The range 0 to 100 set below is the scale that SetProgress and
            // ProgressChangedHandler assume for their percentages.
            mw.AddContents(state);
            
            progBarUpload.Maximum = 100;
            progBarUpload.Minimum = 0;

            StartFirmwareUpdate();
        }

        /// <summary>
        /// Avsluta.
        /// </summary>
        public override void Next(MainWizard mw)
        {
            // Reached only after one of the end paths has re-enabled the button and changed its
            // text to Exit or Finish.
            wizard.ExitApplication();
        }

        /// <summary>
        /// Ej tillgängligt.
        /// </summary>
        public override void Back(MainWizard mw) { }

        private void StartFirmwareUpdate()
        {
            fwLib = new FirmwareLibrary();

            // A return value of 0 from Dll_ConnectToDevice means the connection failed. In that
            // case the chain stops here without calling Error, and ConnectedDevice is reset to
            // Device.NA.
            wizard.ChangeConnectionState(ConnectionState.Executing);

            SetProgressText("Connecting to device...");
            
            // Lokalisera enhet.
            int result = UsbHandler.Dll_ConnectToDevice(0, (int)wizard.ConnectedDevice);
            if (result == 0)
            {
                SetProgressText("Error! Could not connect to device!");

                SetProgress(ProgressBarStyle.Blocks, 100);

                wizard.ChangeConnectionState(ConnectionState.Closed);
                wizard.ConnectedDevice = Device.NA;
                wizard.ChangeNextText("Exit");
                wizard.ChangeButtonState(false, true, false);
                return;
            }

            // Extraction is the first asynchronous stage, and the rest of the chain continues from
            // ExtractCompleteHandler.
            StartExtractArchive();
        }

        private void StartExtractArchive()
        {
            SetProgressText("Extracting archive...");
            SetProgress(ProgressBarStyle.Marquee, 0);

            fwLib.ExtractComplete += ExtractCompleteHandler;
            // The catch handles only exceptions thrown while starting the operation. Failures
            // during the asynchronous work arrive as a cancelled FirmwareEventArgs in the
            // completion handler.
            try
            {
                fwLib.ExtractArchiveAsync(
                    wizard.ConnectedDevice, wizard.UpdateArchivePath);
            }
            catch (Exception ex)
            {
                SetProgressText(ex.Message);
                Error();
            }
        }

        private void StartBackupFirmware()
        {
            SetProgressText("Backing up old firmware...");
            SetProgress(ProgressBarStyle.Marquee, 0);

            fwLib.BackupComplete += BackupCompleteHandler;
            try
            {
                fwLib.BackupFirmwareAsync();
            }
            catch (Exception ex)
            {
                SetProgressText(ex.Message);
                Error();
            }
        }

        private void StartEraseFirmware()
        {
            SetProgressText("Erasing firmware...");
            SetProgress(ProgressBarStyle.Blocks, 0);

            // The erase size is computed before the erase starts, so progress events can be
            // measured against a total made of sector-rounded file sizes.
            var totalBytesToSend = GetBinaryFileSize(wizard.ConnectedDevice, MainWizard.SendPath, MainWizard.BackupPath);

            fwLib.EraseComplete += EraseCompleteHandler;
            // The erase and upload stages share ProgressChangedHandler, and the bar is reset to 0
            // at the start of each.
            fwLib.EraseProgressChanged += ProgressChangedHandler;
            try
            {
                fwLib.EraseFirmwareAsync(wizard.ConnectedDevice, totalBytesToSend);
            }
            catch (Exception ex)
            {
                SetProgressText(ex.Message);
                Error();
            }
        }

        private void StartUploadFirmware()
        {
            SetProgressText("Uploading firmware...");
            SetProgress(ProgressBarStyle.Blocks, 0);

            fwLib.UploadProgressChanged += ProgressChangedHandler;
            fwLib.UploadComplete += UploadCompleteHandler;
            try
            {
                // Uploads the files in MainWizard.SendPath, the same folder whose sizes were
                // counted for the erase.
                fwLib.UploadFirmwareAsync(MainWizard.SendPath);
            }
            catch (Exception ex)
            {
                SetProgressText(ex.Message);
                Error();
            }
        }

        private void StartVerifyUpload()
        {
            SetProgressText("Verifying firmware upload...");
            SetProgress(ProgressBarStyle.Marquee, 0);

            fwLib.VerificationComplete += VerificationCompleteHandler;

            try
            {
                fwLib.VerifyFirmwareAsync();
            }
            catch (Exception ex)
            {
                SetProgressText(ex.Message);
                Error();
            }
        }

        private void FirmwareUpdateComplete()
        {
            SetProgress(ProgressBarStyle.Blocks, 100);
            SetProgressText("Firmware upgrade complete!");
            wizard.ChangeNextText("Finish");
            wizard.ChangeConnectionState(ConnectionState.Open);
            wizard.ChangeButtonState(false, true, false);
            // This is invoked without an InvokeRequired check, unlike the helpers, so it always
            // runs through the control's Invoke.
            this.lblNext.Invoke((MethodInvoker)delegate()
            {
                this.lblNext.Visible = true;
            });

            // For the KT300W and KT300M only, the DLL is told the outcome: 0 here for success and
            // 1 in Error. Any exception is swallowed so the finished UI state stays in place.
            if (wizard.ConnectedDevice == Device.KT300W || wizard.ConnectedDevice == Device.KT300M)
            {
                try
                {
                    UsbHandler.Dll_UpgradeComplete(0);
                }
                catch { }
            }
        }

        /// <summary>
        /// Shared failure end for the asynchronous stages. It fills the bar, reopens the connection
        /// state and offers Exit. The caller has already set the error text.
        /// </summary>
        private void Error()
        {
            SetProgress(ProgressBarStyle.Blocks, 100);
            wizard.ChangeConnectionState(ConnectionState.Open);
            wizard.ChangeNextText("Exit");
            wizard.ChangeButtonState(false, true, false);

            if (wizard.ConnectedDevice == Device.KT300W || wizard.ConnectedDevice == Device.KT300M)
            {
                try
                {
                    UsbHandler.Dll_UpgradeComplete(1);
                }
                catch { }
            }
        }

        /// <summary>
        /// All five completion handlers follow the same rule: Cancelled means show e.Error's
        /// message and stop; otherwise start the next stage.
        /// </summary>
        private void ExtractCompleteHandler(object sender, FirmwareEventArgs e)
        {
            if (e.Cancelled)
            {
                SetProgressText(e.Error.Message);
                Error();
            }
            else
            {
                StartBackupFirmware();
            }
        }

        private void BackupCompleteHandler(object sender, FirmwareEventArgs e)
        {
            if (e.Cancelled)
            {
                SetProgressText(e.Error.Message);
                Error();
            }
            else
            {
                StartEraseFirmware();
            }
        }

        private void EraseCompleteHandler(object sender, FirmwareEventArgs e)
        {
            if (e.Cancelled)
            {
                SetProgressText(e.Error.Message);
                Error();
            }
            else
            {
                StartUploadFirmware();
            }
        }

        private void UploadCompleteHandler(object sender, FirmwareEventArgs e)
        {
            if (e.Cancelled)
            {
                SetProgressText(e.Error.Message);
                Error();
            }
            else
            {
                StartVerifyUpload();
            }
        }

        private void VerificationCompleteHandler(object sender, FirmwareEventArgs e)
        {
            if (e.Cancelled)
            {
                SetProgressText(e.Error.Message);
                Error();
            }
            else
            {
                FirmwareUpdateComplete();
            }
        }

        private void ProgressChangedHandler(object sender, ProgressEventArgs e)
        {
            try
            {
                // Example: 3000 of 12288 bytes gives 100 × 0.244, which is cast to 24. Values
                // above 100 are clamped because the bar's maximum is 100.
                var percentage = (int)(100.00 * ((double)e.BytesSent / e.BytesTotal));
                SetProgress(ProgressBarStyle.Blocks, (percentage > 100 ? 100 : percentage));
            }
            catch(Exception ex)
            {
                // Any exception during the calculation or the update is shown to the user instead
                // of reaching the code that raised the progress event.
                MessageBox.Show(ex.Message);
            }
        }

        private void SetProgressText(string text)
        {
            // The text is set directly on the UI thread and marshalled through Invoke from any
            // other thread.
            if (lblProgress.InvokeRequired)
            {
                this.lblProgress.Invoke((MethodInvoker)delegate()
                {
                    lblProgress.Text = text;
                });
            }
            else
            {
                lblProgress.Text = text;
            }
        }
        
        private void SetProgress(ProgressBarStyle style, int value)
        {
            if (progBarUpload.InvokeRequired)
            {
                // Style and value are set together inside one delegate, so a switch between
                // Marquee and Blocks never shows a stale value.
                this.progBarUpload.Invoke((MethodInvoker)delegate()
                {
                    progBarUpload.Style = style;
                    progBarUpload.Value = value;
                });
            }
            else
            {
                progBarUpload.Style = style;
                progBarUpload.Value = value;
            }
        }

        /// <summary>
        /// Adds up the sector-rounded sizes of every file in the send folder, plus the backup files
        /// whose names match none of the send files. A file present in both folders is counted
        /// once, at its send size.
        /// </summary>
        private long GetBinaryFileSize(Device dev, string send, string backup)
        {
            long bytes = 0;
            var dirSend = new DirectoryInfo(send);
            var dirBackup = new DirectoryInfo(backup);

            var sendFiles = dirSend.GetFiles();
            var backupFiles = dirBackup.GetFiles();

            foreach(var fi in sendFiles)
            {
                bytes += GetBinaryLength(dev, fi.Length);
            }

            var foundSameFile = false;
            foreach(var fi in backupFiles)
            {
                foreach(var fi_send in sendFiles)
                {
                    if (fi.Name.Equals(fi_send.Name))
                    {
                        foundSameFile = true;
                        break;
                    }
                }
                
               // backup files without pair in send files
                if (!foundSameFile)
                {
                    bytes += GetBinaryLength(dev, fi.Length);
                }
                // The flag is reset for each backup file, so a match found for one file does not
                // skip the next.
                foundSameFile = false;
            }


            return bytes;
        }

        /// <summary>
        /// We need the binary file length to calculate how many times to get progress changed
        /// from erasing.
        /// </summary>
        private long GetBinaryLength(Device dev, long size)
        {
            // KT300 uses 4096-byte sectors; every other device value, including NA, uses 65536.
            long sectorSize = 0;
            if (dev == Device.KT300)
            {
                sectorSize = 4096;
            }
            else
            {
                sectorSize = 65536;
            }

            if (size % sectorSize != 0)
            {
                // Rounds up to a whole sector. For example, a KT300 file of 10000 bytes has
                // remainder 1808, so 2288 is added, giving 12288. A file of size 0 is returned as
                // 0.
                return size + (sectorSize - (size % sectorSize));
            }
            else
            {
                return size;
            }
        }
    }
}
