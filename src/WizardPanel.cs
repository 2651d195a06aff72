/*
 * Lays out a 594 by 358 view as a 60-pixel header above a content panel that fills the rest.
 * AddContents swaps wizard steps into the content panel. Status, Progress and Step write straight
 * to the header's two labels and step picture, so the header changes without touching the step
 * shown below it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zalbeza.Properties;
using System.ComponentModel;

namespace Zalbeza
{
    /// <summary>
    /// Shared view for the wizard steps: a header with the status text and the step picture, and
    /// below it the current WizardState.
    /// </summary>
    public class WizardPanel : UserControl
    {
        private IContainer components = null;
        private Panel headerPanel;
        private Label lblStatus;
        private Label lblProgress;
        private PictureBox pictureBoxStep;
        private Panel contentPanel;
        /// <summary>
        /// Holds the last value given to Step, even a value that has no picture.
        /// </summary>
        private int step;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The header is 594 by 60; the contents fill the remaining 594 by 298 of the view panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.headerPanel = new Panel();
            this.lblStatus = new Label();
            this.lblProgress = new Label();
            this.pictureBoxStep = new PictureBox();
            this.contentPanel = new Panel();
            this.headerPanel.SuspendLayout();
            ((ISupportInitialize)this.pictureBoxStep).BeginInit();
            base.SuspendLayout();
            this.headerPanel.Controls.Add(this.lblStatus);
            this.headerPanel.Controls.Add(this.lblProgress);
            this.headerPanel.Controls.Add(this.pictureBoxStep);
            this.headerPanel.Dock = DockStyle.Top;
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new Size(594, 60);
            this.headerPanel.TabIndex = 0;
            this.lblStatus.AutoSize = true;
            this.lblStatus.Font = new Font("Arial", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblStatus.Location = new Point(23, 12);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.TabIndex = 0;
            this.lblProgress.AutoSize = true;
            this.lblProgress.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblProgress.Location = new Point(24, 36);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.TabIndex = 1;
            this.pictureBoxStep.Location = new Point(410, 10);
            this.pictureBoxStep.Name = "pictureBoxStep";
            this.pictureBoxStep.Size = new Size(160, 40);
            this.pictureBoxStep.TabIndex = 2;
            this.pictureBoxStep.TabStop = false;
            this.contentPanel.Dock = DockStyle.Fill;
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.TabIndex = 1;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            base.Controls.Add(this.contentPanel);
            base.Controls.Add(this.headerPanel);
            this.Margin = new Padding(0);
            base.Name = "WizardPanel";
            base.Size = new Size(594, 358);
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            ((ISupportInitialize)this.pictureBoxStep).EndInit();
            base.ResumeLayout(false);
        }

        public WizardPanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Replaces the contents below the header with the given step.
        /// </summary>
        public void AddContents(WizardState state)
        {
            // Clear removes the previous step without disposing it, so the shared step instances
            // can be shown again later. The panel only ever holds one step, so steps never stack.
            contentPanel.Controls.Clear();
            contentPanel.Controls.Add(state);
            // Fill makes the step cover the whole 594 by 298 content area, whatever its own size
            // was.
            state.Dock = DockStyle.Fill;
        }

        public String Progress
        {
            get { return this.lblProgress.Text; }
            set { this.lblProgress.Text = value; }
        }

        public String Status
        {
            get { return this.lblStatus.Text; }
            set { this.lblStatus.Text = value; }
        }

        /// <summary>
        /// Step 1 to 4 shows the matching step picture; any other step shows none.
        /// </summary>
        public int Step
        {
            get { return step; }
            set
            {
                // The value is stored before the switch, so the getter also returns values such as
                // 0 or 5, for which the picture is cleared.
                step = value;
                switch (step)
                {
                    case 1:
                        pictureBoxStep.Image = Resources.steg1av4;
                        break;
                    case 2:
                        pictureBoxStep.Image = Resources.steg2av4;
                        break;
                    case 3:
                        pictureBoxStep.Image = Resources.steg3av4;
                        break;
                    case 4:
                        pictureBoxStep.Image = Resources.steg4av4;
                        break;
                    default:
                        pictureBoxStep.Image = null;
                        break;
                }
            }
        }
    }
}
