/*
 * Downloads two files for the connected device model, first the upgrade file and then the version
 * file, from a per-model folder on the upgrade server into MainWizard.DownloadPath, showing
 * progress as it goes. Exec chooses the folder and calls InitDownload, which starts the first
 * asynchronous download. Each completion raises web_DownloadFileCompleted, which uses the dlState
 * counter to either start the second file or finish. Finishing and Error both detach the handlers,
 * dispose the shared WebClient, reset dlState and change the wizard buttons.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;

namespace Zalbeza
{
    public partial class DownloadState : WizardState
    {
        /// <summary>
        /// Download URLs are built as base + model folder + file name, e.g. for KT300W:
        /// downloadPathBase + "zalbeza_300w/" + "upgrade.kt".
        /// </summary>
        private string downloadPathBase = "http://upgrade.vendor.example/download/";
        private string path300 = "zalbeza_300/";
        private string path300w = "zalbeza_300w/";
        private string path300m = "zalbeza_300m/";
        private string upgradeFile = "upgrade.kt";
        private string versionFile = "version.txt";

        /// <summary>
        /// Single shared instance returned by Instance; Exec adds this instance, not the receiver,
        /// to the wizard's contents.
        /// </summary>
        private static WizardState state = new DownloadState();
        private WebClient web;
        /// <summary>
        /// Number of files finished in the current run: 0 means none, 1 means the upgrade file and
        /// 2 means the version file as well. It is reset to 0 after success or error.
        /// </summary>
        private int dlState;
        private string downloadPath;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <remarks></remarks>
        public DownloadState()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the instance of the state
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public static WizardState Instance()
        {
            return state;
        }

        /// <summary>
        /// Kick in the state
        /// </summary>
        /// <param name="mw"></param>
        /// <remarks></remarks>
        public override void Exec(MainWizard mw)
        {
            this.wizard = mw;

            mw.Step = 3;
            mw.Status = "Downloading";
            mw.ChangeButtonState(false, false, true);
            mw.AddContents(state);

            // Resetting here makes the completion handler count from zero on every new run.
            dlState = 0;
            Info = "Please wait while the newest firmware is beeing downloaded from Zalbeza.com. This may take a while depending on your internet connection.";
            progressBarDownload.Maximum = 100;
            progressBarDownload.Minimum = 0;
            lblNext.Visible = false;

            // Set path
            switch (mw.ConnectedDevice)
            {
                case Device.KT300:
                    downloadPath = downloadPathBase + path300;
                    break;
                case Device.KT300W:
                    downloadPath = downloadPathBase + path300w;
                    break;
                case Device.KT300M:
                    downloadPath = downloadPathBase + path300m;
                    break;
                // For any other device the method returns before InitDownload, so nothing
                // downloads and lblNext stays hidden.
                default:
                    return;
            }

            // Start download
            InitDownload();
        }

        /// <summary>
        /// Call next state
        /// </summary>
        /// <param name="mw"></param>
        /// <remarks></remarks>
        public override void Next(MainWizard mw)
        {
            // Moves on to UpdateFirmwareState; the Next button is only renamed "Install" and
            // re-enabled after both files arrive.
            ChangeState(mw, UpdateFirmwareState.Instance());
        }

        /// <summary>
        /// Call previous state
        /// </summary>
        /// <param name="mw"></param>
        /// <remarks></remarks>
        public override void Back(MainWizard mw)
        {
            ChangeState(mw, UpdateMethodState.Instance());
        }

        /// <summary>
        /// Sets a info text in the info label
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public string Info
        {
            get { return this.lblInfo.Text; }
            set { this.lblInfo.Text = value; }
        }

        /// <summary>
        /// Sets the download status field
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public string DownloadStatus
        {
            get { return this.lblDownloadStatus.Text; }
            set { this.lblDownloadStatus.Text = value; }
        }

        /// <summary>
        /// Error when downloading
        /// </summary>
        /// <remarks></remarks>
        private void Error()
        {
            // Removing freshly created delegates works because delegate equality compares the
            // target and the method.
            web.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(web_DownloadProgressChanged);
            web.DownloadFileCompleted -= new AsyncCompletedEventHandler(web_DownloadFileCompleted);
            // The disposed client is not reused; InitDownload creates a new one on the next run.
            web.Dispose();

            this.Info = "There seems to be a problem with the connection, please click back button";
            this.DownloadStatus = "An error occured!";
            dlState = 0;
            // Uses the wizard field assigned in Exec, so Exec must have run first.
            wizard.ChangeButtonState(true, false, true);
        }

        /// <summary>
        /// Initiate, and start file download
        /// </summary>
        /// <remarks></remarks>
        private void InitDownload()
        {
            // Setup webclient
            web = new WebClient();
            // Handlers are attached before the download starts so that the first completion event
            // is received.
            web.DownloadProgressChanged += new DownloadProgressChangedEventHandler(web_DownloadProgressChanged);
            web.DownloadFileCompleted += new AsyncCompletedEventHandler(web_DownloadFileCompleted);
            this.DownloadStatus = "0 of 2 files complete";
            this.progressBarDownload.Value = 0;

            try
            {
                // DownloadFileAsync returns at once. Only synchronous failures, such as a
                // malformed Uri, reach the catch; network failures arrive later as e.Error. The
                // file name is appended directly, so DownloadPath must already end with a
                // separator.
                web.DownloadFileAsync(new Uri(downloadPath + upgradeFile), MainWizard.DownloadPath + upgradeFile);
            }
            catch
            {
                Error();
            }
        }

        /// <summary>
        /// Update progressbar 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks></remarks>
        private void web_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // ProgressPercentage runs from 0 to 100, matching the range set in Exec.
            this.progressBarDownload.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// See if download complete or error while downloading
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks></remarks>
        private void web_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // The counter is incremented even on failure, but Error resets it to 0.
            dlState += 1;

            if (e.Error != null)
            {
                Error();
            }
            else
            {
                // The first completion is the upgrade file. The same client can start the next
                // download because its previous operation has finished.
                if (dlState == 1)
                {
                    this.progressBarDownload.Value = 0;
                    this.DownloadStatus = "1 of 2 files complete";
                    try
                    {
                        web.DownloadFileAsync(new Uri(downloadPath + versionFile), MainWizard.DownloadPath + versionFile);
                    }
                    catch
                    {
                        Error();
                    }
                }
                else if (dlState == 2)
                {
                    this.DownloadStatus = "2 of 2 files complete, download finished!";

                    // read firmware version
                    string pToFile = MainWizard.DownloadPath + versionFile;
                    // If the version file is missing, lblNext keeps its designer text "To
                    // continue, click Install". Otherwise the whole file content, including any
                    // trailing newline, is appended.
                    if (File.Exists(pToFile))
                    {
                        lblNext.Text = "Download is complete, click Install to install version: " + File.ReadAllText(pToFile);
                    }

                    lblNext.Visible = true;
                    web.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(web_DownloadProgressChanged);
                    web.DownloadFileCompleted -= new AsyncCompletedEventHandler(web_DownloadFileCompleted);
                    web.Dispose();
                    // Resetting to 0 lets a later Exec count again from zero.
                    dlState = 0;
                    // The Next button is relabelled "Install"; pressing it calls Next, which moves
                    // to UpdateFirmwareState.
                    wizard.ChangeNextText("Install");
                    wizard.ChangeButtonState(true, true, true);
                }
            }
        }
    }
}
