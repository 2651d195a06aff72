using System.Data;
using System.Windows.Forms;
using Zalbeza.Properties;

namespace Zalbeza
{
    /// <summary>
    /// Wizard step 1: asks the user to connect the chosen model and goes on only when that model
    /// answers.
    /// </summary>
    public class ConnectDeviceState : WizardState
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblInfo;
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
            this.lblInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.Location = new System.Drawing.Point(23, 20);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(548, 60);
            this.lblInfo.TabIndex = 0;
            // 
            // ConnectDeviceState
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.lblInfo);
            this.Name = "ConnectDeviceState";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Single shared instance, like the other steps.
        /// </summary>
        private static WizardState state = new ConnectDeviceState();

        public ConnectDeviceState()
        {
            InitializeComponent();
        }

        public static WizardState Instance()
        {
            return state;
        }
        public override void Exec(MainWizard mw)
        {
            wizard = mw;
            mw.Step = 1;
            mw.Status = "Connect device";
            mw.ShowConnectionState(true);
            switch (mw.SelectedDevice)
            {
                case Device.KT300:
                    lblInfo.Text = Resources.ConnectDeviceKT300;
                    break;
                case Device.KT300W:
                    lblInfo.Text = Resources.ConnectDeviceKT300W;
                    break;
                case Device.KT300M:
                    lblInfo.Text = Resources.ConnectDeviceKT300M;
                    break;
            }
            mw.ChangeButtonState(true, true, true);
            mw.AddContents(state);
        }
        public override void Next(MainWizard mw)
        {
            // Only the model chosen on the welcome page may be upgraded.
            mw.ConnectedDevice = FirmwareLibrary.CheckDeviceVersion();
            if (mw.ConnectedDevice == mw.SelectedDevice)
            {
                mw.ChangeConnectionState(ConnectionState.Open);
                ChangeState(mw, UpdateMethodState.Instance());
            }
            else
            {
                lblInfo.Text = Resources.ConnectDeviceError;
            }
        }
        public override void Back(MainWizard mw)
        {
            ChangeState(mw, StartState.Instance());
        }
    }
}
