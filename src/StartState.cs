/*
 * First page of the wizard, shown through one shared instance, where the user picks one of three
 * models. Exec enables Next only when a radio button is already checked, hides the connection
 * indicator and puts the page in the view. Next moves to the ConnectDeviceState instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Zalbeza.Properties;

namespace Zalbeza
{
    public class StartState : WindowState
    {

        private IContainer components = null;
        /// <summary>
        /// Instance returns this one object, so a model checked earlier is still checked when Exec
        /// runs again.
        /// </summary>
        private static WindowState state = new StartState();
        private Label lblNext;
        private RadioButton rBtnKT300W;
        private RadioButton rBtnKT300;
        protected Label lblBody;
        protected Label lblHeading;
        private RadioButton rBtnKT300M;

        public StartState()
        {
            this.InitializeComponent();
        }

        public static WindowState Instance()
        {
            return state;
        }

        public override void Exec(MainWizard mw)
        {
            // Stores the form so the radio handler can reach it. The handler uses this field, so
            // Exec must run before a button changes.
            wizard = mw;
            if (rBtnKT300.Checked || rBtnKT300W.Checked || rBtnKT300M.Checked)
            {
                lblNext.Visible = true;
                mw.ChangeButtonState(false, true, true);
            }
            else
            {
                lblNext.Visible = false;
                mw.ChangeButtonState(false, false, true);
            }
            mw.ShowConnectionState(false);
            // Adds the shared instance to the view.
            mw.AddContents(state);
        }

        public override void Next(MainWizard mw)
        {
            this.ChangeState(mw, ConnectDeviceState.Instance());
        }

        public override void Back(MainWizard mw)
        {
        }

        public String TextBody
        {
            get { return this.lblBody.Text; }
            set { this.lblBody.Text = value; }
        }

        public String TextCaption
        {
            get { return this.lblHeading.Text; }
            set { this.lblHeading.Text = value; }
        }

        private void DeviceSelection_CheckedChanged(object sender, EventArgs e)
        {
            lblNext.Visible = true;
            wizard.ChangeButtonState(false, true, true);
            // Maps the sending button to its Device value. A radio button other than these three
            // maps to Device.NA.
            if (sender.GetType().Equals(typeof(RadioButton)))
            {
                RadioButton rb = (RadioButton)sender;
                if (rb.Equals(rBtnKT300))
                    wizard.SelectedDevice = Device.KT300;
                else if (rb.Equals(rBtnKT300W))
                    wizard.SelectedDevice = Device.KT300W;
                else if (rb.Equals(rBtnKT300M))
                    wizard.SelectedDevice = Device.KT300M;
                else
                    wizard.SelectedDevice = Device.NA;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The model buttons sit 26 px apart vertically, at 145, 171 and 197.
        /// Each SetChildIndex call below moves a control to index 0, so the last one, rBtnKT300M,
        /// ends up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblNext = new Label();
            this.rBtnKT300W = new RadioButton();
            this.rBtnKT300 = new RadioButton();
            this.lblBody = new Label();
            this.lblHeading = new Label();
            this.rBtnKT300M = new RadioButton();
            base.SuspendLayout();
            this.lblNext.AutoSize = true;
            this.lblNext.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblNext.Location = new Point(24, 234);
            this.lblNext.Name = "lblNext";
            this.lblNext.Size = new Size(131, 15);
            this.lblNext.TabIndex = 14;
            this.lblNext.Text = "To continue, click Next.";
            this.rBtnKT300W.AutoSize = true;
            this.rBtnKT300W.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.rBtnKT300W.Location = new Point(40, 171);
            this.rBtnKT300W.Name = "rBtnKT300W";
            this.rBtnKT300W.Size = new Size(98, 19);
            this.rBtnKT300W.TabIndex = 13;
            this.rBtnKT300W.TabStop = true;
            this.rBtnKT300W.Text = "Zalbeza 300W";
            this.rBtnKT300W.UseVisualStyleBackColor = true;
            this.rBtnKT300W.CheckedChanged += new EventHandler(this.DeviceSelection_CheckedChanged);
            this.rBtnKT300.AutoSize = true;
            this.rBtnKT300.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.rBtnKT300.Location = new Point(40, 145);
            this.rBtnKT300.Name = "rBtnKT300";
            this.rBtnKT300.Size = new Size(87, 19);
            this.rBtnKT300.TabIndex = 12;
            this.rBtnKT300.TabStop = true;
            this.rBtnKT300.Text = "Zalbeza 300";
            this.rBtnKT300.UseVisualStyleBackColor = true;
            this.rBtnKT300.CheckedChanged += new EventHandler(this.DeviceSelection_CheckedChanged);
            this.lblBody.AutoSize = true;
            this.lblBody.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblBody.Location = new Point(24, 74);
            this.lblBody.MaximumSize = new Size(380, 100);
            this.lblBody.MinimumSize = new Size(380, 50);
            this.lblBody.Name = "lblBody";
            this.lblBody.Size = new Size(380, 60);
            this.lblBody.TabIndex = 11;
            this.lblBody.Text = "This Wizard will upgrade the software in your Zalbeza conference phone.\r\n\r\nSelect your model.\r\n";
            this.lblHeading.AutoSize = true;
            this.lblHeading.Font = new Font("Arial", 15.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblHeading.Location = new Point(23, 20);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new Size(374, 24);
            this.lblHeading.TabIndex = 10;
            this.lblHeading.Text = "Welcome to the Zalbeza PC Suite 2.1";
            this.rBtnKT300M.AutoSize = true;
            this.rBtnKT300M.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.rBtnKT300M.Location = new Point(40, 197);
            this.rBtnKT300M.Name = "rBtnKT300M";
            this.rBtnKT300M.Size = new Size(96, 19);
            this.rBtnKT300M.TabIndex = 15;
            this.rBtnKT300M.TabStop = true;
            this.rBtnKT300M.Text = "Zalbeza 300M";
            this.rBtnKT300M.UseVisualStyleBackColor = true;
            this.rBtnKT300M.CheckedChanged += new EventHandler(this.DeviceSelection_CheckedChanged);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.Controls.Add(this.rBtnKT300M);
            base.Controls.Add(this.lblNext);
            base.Controls.Add(this.rBtnKT300W);
            base.Controls.Add(this.rBtnKT300);
            base.Controls.Add(this.lblBody);
            base.Controls.Add(this.lblHeading);
            base.Name = "StartState";
            base.Controls.SetChildIndex(this.lblHeading, 0);
            base.Controls.SetChildIndex(this.lblBody, 0);
            base.Controls.SetChildIndex(this.rBtnKT300, 0);
            base.Controls.SetChildIndex(this.rBtnKT300W, 0);
            base.Controls.SetChildIndex(this.lblNext, 0);
            base.Controls.SetChildIndex(this.rBtnKT300M, 0);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

    }

}
