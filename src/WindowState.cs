/*
 * Base page for window-style wizard states: a control with an image strip at its right edge, plus
 * virtual Exec, Next and Back hooks that do nothing until a subclass overrides them. Subclasses
 * keep the form in wizard and switch pages through ChangeState.
 */
using System.Drawing;
using System.Windows.Forms;
using Zalbeza.Properties;
using System.ComponentModel;

namespace Zalbeza
{
    public class WindowState : UserControl
    {
        private IContainer components = null;
        private PictureBox pictureBox1;

        /// <summary>
        /// Set by subclasses, as StartState does in Exec. ChangeState takes the form as a parameter
        /// instead.
        /// </summary>
        protected MainWizard wizard;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The page is 594 by 358, the same as the form's view panel.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WindowState));
            this.pictureBox1 = new PictureBox();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            base.SuspendLayout();
            this.pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
            this.pictureBox1.Location = new Point(430, 0);
            this.pictureBox1.Margin = new Padding(0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(166, 358);
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Paint += new PaintEventHandler(this.pictureBox1_Paint);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            base.Controls.Add(this.pictureBox1);
            this.Margin = new Padding(0);
            base.Name = "WindowState";
            base.Size = new Size(594, 358);
            ((ISupportInitialize)this.pictureBox1).EndInit();
            base.ResumeLayout(false);
        }

        public WindowState()
        {
            this.InitializeComponent();
        }

        public virtual void ChangeState(MainWizard mw, object newState)
        {
            // Hands the next state to the form, which stores it and runs its Exec.
            mw.ChangeState(newState);
        }

        public virtual void Exec(MainWizard mw)
        {
        }

        public virtual void Next(MainWizard mw)
        {
        }

        public virtual void Back(MainWizard mw)
        {
        }

        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            PictureBox box = (PictureBox)sender;
            using (Pen pen = new Pen(Brushes.DarkGray))
            {
                // Draws a dark grey vertical line on the strip's left edge, separating it from the
                // page content.
                e.Graphics.DrawLine(pen, 0, 0, 0, box.Height);
            }
        }
    }
}
