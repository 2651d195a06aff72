/*
 * Wizard page where the user chooses a firmware upgrade source: automatic download or a local .kt
 * file. One shared instance serves the page, so selections and the file check survive moving back
 * and forth. Exec, the radio handler and the browse handler each set the Next caption, the
 * navigation flags and the hint label from the checked radio and validFilePath. Next stores the
 * archive path on the wizard and moves to the download or firmware-update state. The event
 * handlers use the wizard field that Exec assigns.
 */
using System.Windows.Forms;

namespace Zalbeza
{
    public class UpdateMethodState : WizardState
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnBrowseFile;
        private System.Windows.Forms.TextBox tbFilePath;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.RadioButton rBtnChoose;
        private System.Windows.Forms.RadioButton rBtnDownload;
        private System.Windows.Forms.Label lblNext;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBrowseFile = new System.Windows.Forms.Button();
            this.tbFilePath = new System.Windows.Forms.TextBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.rBtnChoose = new System.Windows.Forms.RadioButton();
            this.rBtnDownload = new System.Windows.Forms.RadioButton();
            this.lblNext = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnBrowseFile
            // 
            this.btnBrowseFile.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBrowseFile.Location = new System.Drawing.Point(420, 98);
            this.btnBrowseFile.Name = "btnBrowseFile";
            this.btnBrowseFile.Size = new System.Drawing.Size(76, 23);
            this.btnBrowseFile.TabIndex = 18;
            this.btnBrowseFile.Text = "Browse Files";
            this.btnBrowseFile.UseVisualStyleBackColor = true;
            this.btnBrowseFile.Click += new System.EventHandler(this.btnBrowseFile_Click);
            // 
            // tbFilePath
            // 
            this.tbFilePath.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbFilePath.Location = new System.Drawing.Point(26, 100);
            this.tbFilePath.Name = "tbFilePath";
            this.tbFilePath.ReadOnly = true;
            this.tbFilePath.Size = new System.Drawing.Size(388, 21);
            this.tbFilePath.TabIndex = 17;
            this.tbFilePath.Text = "Click browse file button and select file";
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.Location = new System.Drawing.Point(23, 20);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(295, 15);
            this.lblInfo.TabIndex = 16;
            this.lblInfo.Text = "Please select one of the following upgrade methods;";
            // 
            // rBtnChoose
            // 
            this.rBtnChoose.AutoSize = true;
            this.rBtnChoose.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rBtnChoose.Location = new System.Drawing.Point(28, 75);
            this.rBtnChoose.Name = "rBtnChoose";
            this.rBtnChoose.Size = new System.Drawing.Size(343, 19);
            this.rBtnChoose.TabIndex = 15;
            this.rBtnChoose.TabStop = true;
            this.rBtnChoose.Text = "Install a previously downloaded .kt file from your computer.";
            this.rBtnChoose.UseVisualStyleBackColor = true;
            this.rBtnChoose.CheckedChanged += new System.EventHandler(this.RadioButtonEventHandler);
            // 
            // rBtnDownload
            // 
            this.rBtnDownload.AutoSize = true;
            this.rBtnDownload.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rBtnDownload.Location = new System.Drawing.Point(28, 50);
            this.rBtnDownload.Name = "rBtnDownload";
            this.rBtnDownload.Size = new System.Drawing.Size(570, 19);
            this.rBtnDownload.TabIndex = 14;
            this.rBtnDownload.TabStop = true;
            this.rBtnDownload.Text = "Upgrade to the latest firmware using automatic download from Zalbeza (internet con" +
                "nection needed).";
            this.rBtnDownload.UseVisualStyleBackColor = true;
            this.rBtnDownload.CheckedChanged += new System.EventHandler(this.RadioButtonEventHandler);
            // 
            // lblNext
            // 
            this.lblNext.AutoSize = true;
            this.lblNext.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNext.Location = new System.Drawing.Point(23, 232);
            this.lblNext.Name = "lblNext";
            this.lblNext.Size = new System.Drawing.Size(128, 15);
            this.lblNext.TabIndex = 19;
            this.lblNext.Text = "To continue, click Next";
            // 
            // UpdateMethodState
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.lblNext);
            this.Controls.Add(this.btnBrowseFile);
            this.Controls.Add(this.tbFilePath);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.rBtnChoose);
            this.Controls.Add(this.rBtnDownload);
            this.Name = "UpdateMethodState";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Created once when the type initializes. Instance always returns this object, so the
        /// radio choice, the path box and validFilePath persist across visits.
        /// </summary>
        private static WizardState state = new UpdateMethodState();
        /// <summary>
        /// Set only by the browse handler. It stays true after an accepted file until a later pick
        /// is rejected.
        /// </summary>
        private bool validFilePath;

        public UpdateMethodState()
        {
            InitializeComponent();
            // The file controls stay hidden until the local-file option is chosen.
            tbFilePath.Visible = false;
            btnBrowseFile.Visible = false;
            lblNext.Visible = false;
        }

        public static WizardState Instance()
        {
            return state;
        }
        public override void Exec(MainWizard mw)
        {
            wizard = mw;
            mw.ShowConnectionState(true);
            lblNext.Text = "To continue, click Next";
            // Neither option is checked on the first visit, so the middle navigation flag is false
            // until a choice is made.
            if (!rBtnDownload.Checked && !rBtnChoose.Checked)
            {
                mw.ChangeButtonState(true, false, true);
                lblNext.Visible = false;
            }
            else if (rBtnChoose.Checked)
            {
                // The file option enables Next, captioned Install, only once a header-checked file
                // has been picked.
                if (validFilePath)
                {
                    mw.ChangeNextText("Install");
                    mw.ChangeButtonState(true, true, true);
                    lblNext.Text = "To continue, click Install";
                    lblNext.Visible = true;
                }
                else
                {
                    mw.ChangeNextText(null);
                    mw.ChangeButtonState(true, false, true);
                    lblNext.Text = "To continue, click Next";
                    lblNext.Visible = false;
                }
            }
            else
            {
                mw.ChangeButtonState(true, true, true);
                mw.ChangeNextText(null);
                lblNext.Visible = true;
            }
            mw.Step = 2;
            mw.Status = "Upgrade method";
            // Passes the shared instance, which is this same object.
            mw.AddContents(state);
        }
        public override void Next(MainWizard mw)
        {
            if (rBtnDownload.Checked)
            {
                // The download target is fixed from settings, so the path shown in the box is
                // ignored in this branch.
                wizard.UpdateArchivePath = MainWizard.DownloadPath + Zalbeza.Properties.Settings.Default.UpgradeFileName;
                ChangeState(mw, DownloadState.Instance());
            }
            else
            {
                // The box holds the picked file name whenever validFilePath is true.
                wizard.UpdateArchivePath = tbFilePath.Text;
                ChangeState(mw, UpdateFirmwareState.Instance());
            }
        }
        public override void Back(MainWizard mw)
        {

            // Clears the Install caption so the previous page does not inherit it.
            wizard.ChangeNextText(null);
            ChangeState(mw, ConnectDeviceState.Instance());
        }
        private void RadioButtonEventHandler(object sender, System.EventArgs e)
        {
            // The handler reads the current radio state rather than the sender. Either radio's
            // CheckedChanged event therefore produces the same result.
            if (rBtnDownload.Checked)
            {
                tbFilePath.Visible = false;
                btnBrowseFile.Visible = false;
                wizard.ChangeNextText(null);
                lblNext.Text = "To continue, click Next";
                wizard.ChangeButtonState(true, true, true);
                lblNext.Visible = true;
            }
            else
            {
                tbFilePath.Visible = true;
                btnBrowseFile.Visible = true;
                // Only the captions change here. The navigation flags and lblNext visibility stay
                // as Exec or the download branch left them.
                if (validFilePath)
                {
                    wizard.ChangeNextText("Install");
                    lblNext.Text = "To continue, click Install";
                }
                else
                {
                    wizard.ChangeButtonState(true, false, true);
                    lblNext.Visible = false;
                }
            }
        }
        private void btnBrowseFile_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Zalbeza firmware (*.kt) | *.kt";
            dialog.Title = "Select file";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (System.IO.File.Exists(dialog.FileName))
                {
                    System.IO.FileStream fs = System.IO.File.Open(dialog.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    // Only the first 6 bytes are read and decoded as ASCII to form the header
                    // string.
                    byte[] buf = new byte[6];
                    fs.Read(buf, 0, 6);
                    string header = new System.Text.ASCIIEncoding().GetString(buf, 0, 6);
                    // CheckFileHeader maps the header to a device value. The file is accepted only
                    // when that value equals the connected device.
                    if (wizard.ConnectedDevice == FirmwareLibrary.CheckFileHeader(header))
                    {
                        tbFilePath.Text = dialog.FileName;
                        lblNext.Text = "To continue, click Install";
                        wizard.ChangeNextText("Install");
                        wizard.ChangeButtonState(true, true, true);
                        lblNext.Visible = true;
                        validFilePath = true;
                    }
                    else
                    {
                        // The rejection message is written into the path box. Because
                        // validFilePath becomes false, Next stays disabled while this text is
                        // shown.
                        tbFilePath.Text = "Wrong file type! File is not a zalbeza upgrade file, please select another file.";
                        wizard.ChangeButtonState(true, false, true);
                        lblNext.Visible = false;
                        validFilePath = false;
                    }
                    fs.Close();
                }
            }
        }
    }
}
