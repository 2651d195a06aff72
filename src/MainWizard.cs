/*
 * Hosts a wizard whose pages are state objects. The current state's Exec fills the view panel
 * through AddContents and sets the navigation buttons, and the Back and Next buttons forward to
 * that state's Back and Next, which may call ChangeState with another state. Construction creates
 * per-user folders under the application data directory and empties them. On load the form opens
 * the USB library's log, starts a background thread that redraws the connection indicator, shows
 * the start page and registers for device-interface notifications. WndProc turns arrival and
 * removal messages for one interface class into the ConnectedDevice and conState values that the
 * animator thread polls.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using System.Runtime.InteropServices;

using Zalbeza.Properties;

namespace Zalbeza
{
    public class MainWizard : Form
    {

        // Declare all Device Types in the Win32 API that we need to use.
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        private const int BROADCAST_QUERY_DENY = 0x424D5144;

        // Declare all Event Types in the Win32 API that we need to use.
        private const int WM_DEVICECHANGE = 0x0219;
        /// <summary>
        /// These are WParam values of WM_DEVICECHANGE; WndProc acts only on arrival and
        /// remove-complete.
        /// </summary>
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEQUERYREMOVE = 0x8001;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        private IContainer components = null;
        private Panel navPanel;
        private Button btnNext;
        private Button btnBack;
        private Button btnCancel;
        private PictureBox pictureBoxConState;
        private Panel panelView;
        private Label lblConnDevice;

        /// <summary>
        /// Holds either a WizardState or a WindowState instance. ChangeState, Next and Back pick
        /// the cast by comparing the immediate base type with WizardState.
        /// </summary>
        private object CurrentState;
        private Device connectedDevice;
        private Device selectedDevice;
        private String updateArchivePath;
        private Thread tAnimator;
        private bool allowExit;
        private static String sendPath;
        private static String downloadPath;
        private static String dumpPath;
        private static String backupPath;
        private static String logPath;

        private WizardPanel wizard = new WizardPanel();
        /// <summary>
        /// Volatile so the animator loop sees writes made on the UI thread. The thread is a
        /// background thread, so it also ends with the process.
        /// </summary>
        private volatile bool tAnimatorEnabled = true;
        /// <summary>
        /// Written on the UI thread by WndProc and by callers of ChangeConnectionState, and read by
        /// the animator thread. It starts at Fetching, which the animator's switch sends to its
        /// default branch, so the indicator image stays cleared.
        /// </summary>
        private volatile ConnectionState conState = ConnectionState.Fetching;
        /// <summary>
        /// Zero means not registered. RegisterForDeviceChange sets it, and
        /// UnregisterForDeviceChange releases only a nonzero handle.
        /// </summary>
        private IntPtr mDeviceNotifyHandle = IntPtr.Zero;
        /// <summary>
        /// The same interface class is registered for in RegisterForDeviceChange and matched
        /// against dbcc_classguid in WndProc.
        /// </summary>
        private Guid interfaceGuid = new Guid("f88e7ac8-992d-46d3-a93f-d2b7441949e6");

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainWizard));
            this.navPanel = new Panel();
            this.lblConnDevice = new Label();
            this.pictureBoxConState = new PictureBox();
            this.btnCancel = new Button();
            this.btnNext = new Button();
            this.btnBack = new Button();
            this.panelView = new Panel();
            this.navPanel.SuspendLayout();
            ((ISupportInitialize)this.pictureBoxConState).BeginInit();
            this.SuspendLayout();
            this.navPanel.Controls.Add(this.lblConnDevice);
            this.navPanel.Controls.Add(this.pictureBoxConState);
            this.navPanel.Controls.Add(this.btnCancel);
            this.navPanel.Controls.Add(this.btnNext);
            this.navPanel.Controls.Add(this.btnBack);
            this.navPanel.Dock = DockStyle.Bottom;
            this.navPanel.Location = new Point(0, 358);
            this.navPanel.Name = "navPanel";
            this.navPanel.Padding = new Padding(5);
            this.navPanel.Size = new Size(594, 60);
            this.navPanel.TabIndex = 0;
            this.navPanel.Paint += new PaintEventHandler(this.navPanel_Paint);
            this.lblConnDevice.AutoSize = true;
            this.lblConnDevice.Font = new Font("Arial", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblConnDevice.Location = new Point(129, 22);
            this.lblConnDevice.Name = "lblConnDevice";
            this.lblConnDevice.Size = new Size(0, 16);
            this.lblConnDevice.TabIndex = 4;
            this.pictureBoxConState.ErrorImage = null;
            this.pictureBoxConState.InitialImage = Resources.status_disconnected;
            this.pictureBoxConState.Location = new Point(12, 18);
            this.pictureBoxConState.Name = "pictureBoxConState";
            this.pictureBoxConState.Size = new Size(111, 25);
            this.pictureBoxConState.TabIndex = 3;
            this.pictureBoxConState.TabStop = false;
            this.btnCancel.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btnCancel.Location = new Point(490, 19);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.btnNext.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btnNext.Location = new Point(409, 19);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new Size(75, 23);
            this.btnNext.TabIndex = 1;
            this.btnNext.Text = "Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            this.btnBack.Font = new Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btnBack.Location = new Point(328, 19);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(75, 23);
            this.btnBack.TabIndex = 0;
            this.btnBack.Text = "< Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            this.panelView.BackColor = SystemColors.Control;
            this.panelView.Dock = DockStyle.Fill;
            this.panelView.Location = new Point(0, 0);
            this.panelView.Name = "panelView";
            this.panelView.Size = new Size(594, 358);
            this.panelView.TabIndex = 1;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(594, 418);
            this.Controls.Add(this.panelView);
            this.Controls.Add(this.navPanel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.Name = "MainWizard";
            this.Text = "Zalbeza PC Suite 2.1";
            this.Load += new EventHandler(this.MainWizard_Load);
            this.FormClosing += new FormClosingEventHandler(this.MainWizard_FormClosing);
            this.navPanel.ResumeLayout(false);
            this.navPanel.PerformLayout();
            ((ISupportInitialize)this.pictureBoxConState).EndInit();
            this.ResumeLayout(false);
        }

        public MainWizard()
        {
            // Each folder path ends in a backslash, so callers append a file name directly, as
            // MainWizard_Load does for the log file.
            sendPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Zalbeza\\" + "send\\";
            downloadPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Zalbeza\\" + "download\\";
            dumpPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Zalbeza\\" + "dump\\";
            backupPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Zalbeza\\" + "backup\\";
            logPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Zalbeza\\" + "log\\";
            // Folders are created before they are emptied. Both helpers swallow errors, so a
            // folder that cannot be created or cleaned does not stop construction.
            EnsureDirectory(MainWizard.SendPath);
            EnsureDirectory(MainWizard.DownloadPath);
            EnsureDirectory(MainWizard.DumpPath);
            EnsureDirectory(MainWizard.BackupPath);
            EnsureDirectory(MainWizard.LogPath);
            // Every start deletes the files left in these folders, earlier logs included.
            // Subfolders are not touched, because only GetFiles is enumerated.
            CleanDirectory(MainWizard.SendPath);
            CleanDirectory(MainWizard.DownloadPath);
            CleanDirectory(MainWizard.DumpPath);
            CleanDirectory(MainWizard.BackupPath);
            CleanDirectory(MainWizard.LogPath);
            // The static paths are already set when the controls are built.
            InitializeComponent();
        }

        public void ChangeState(object nextState)
        {
            this.CurrentState = nextState;
            // Only the immediate base type is compared with WizardState; any other type is cast to
            // WindowState. A null nextState throws at GetType.
            if (CurrentState.GetType().BaseType.Equals(typeof(WizardState)))
            {
                ((WizardState)CurrentState).Exec(this);
            }
            else
            {
                ((WindowState)CurrentState).Exec(this);
            }
        }

        public void ShowConnectionState(Boolean enabled)
        {
            // Sets Visible directly without Invoke, unlike ChangeButtonState, so it runs on the
            // caller's thread.
            pictureBoxConState.Visible = enabled;
            lblConnDevice.Visible = enabled;
        }

        public void ChangeConnectionState(ConnectionState state)
        {
            // Only stores the value. The animator thread applies it on its next loop pass.
            this.conState = state;
        }

        public void ChangeButtonState(Boolean BackEnabled, Boolean NextEnabled, Boolean CancelEnabled)
        {
            // Marshals to the UI thread when called from another thread, so worker code can toggle
            // the buttons. Invoke blocks until the update has run.
            if (btnBack.InvokeRequired)
            {
                btnBack.Invoke(new MethodInvoker(delegate()
                {
                    this.btnBack.Enabled = BackEnabled;
                    this.btnNext.Enabled = NextEnabled;
                    this.btnCancel.Enabled = CancelEnabled;
                }));
            }
            else
            {
                this.btnBack.Enabled = BackEnabled;
                this.btnNext.Enabled = NextEnabled;
                this.btnCancel.Enabled = CancelEnabled;
            }
        }

        public void ChangeNextText(String text)
        {
            // A null text restores the default caption.
            if (text == null)
                text = "Next >";
            if (btnNext.InvokeRequired)
            {
                btnNext.Invoke(new MethodInvoker(delegate()
                {
                    this.btnNext.Text = text;
                }));
            }
            else
            {
                this.btnNext.Text = text;
            }
        }

        public void AddContents(object state)
        {
            // WizardState pages share the single WizardPanel. The panel is put into the view only
            // when it is absent, so moving between wizard states keeps the panel and only swaps
            // its contents. A WindowState replaces everything in the view.
            if (state.GetType().BaseType.Equals(typeof(WizardState)))
            {
                if (!panelView.Controls.Contains(this.Wizard))
                {
                    // Clear detaches the previous page without disposing it, so shared state
                    // instances such as the one StartState.Instance returns can be shown again.
                    panelView.Controls.Clear();
                    panelView.Controls.Add(this.Wizard);
                    this.Wizard.Dock = DockStyle.Fill;
                }
                Wizard.AddContents((WizardState)state);
            }
            else
            {
                panelView.Controls.Clear();
                panelView.Controls.Add((WindowState)state);
            }
        }

        public void ExitApplication()
        {
            // Setting AllowExit before Close makes MainWizard_FormClosing skip the confirmation
            // question.
            AllowExit = true;
            Close();
        }

        public static void EnsureDirectory(String dirPath)
        {
            // Any failure, such as an invalid path or a missing permission, is ignored.
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(dirPath);
                if (!dirInfo.Exists)
                    dirInfo.Create();
            }
            catch { }
        }

        public static void CleanDirectory(String dirPath)
        {
            // The catch wraps the whole loop, so the first file that fails to delete ends the
            // cleaning and the files after it stay.
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(dirPath);
                FileInfo[] files = dirInfo.GetFiles();
                foreach (FileInfo file in files)
                {
                    file.Delete();
                }
            }
            catch { }
        }

        protected override void WndProc(ref Message m)
        {
            // Listen for operating system messages.
            if (m.Msg == WM_DEVICECHANGE)
            {
                DEV_BROADCAST_DEVICEINTERFACE devInfo;
                int devType;
                // Both handled events first read the broadcast header's device type at byte offset
                // 4, after the 4-byte size field. They marshal the full interface structure only
                // for interface broadcasts, because other device types carry different layouts.
                switch (m.WParam.ToInt32())
                {
                    case DBT_DEVICEARRIVAL:
                        devType = Marshal.ReadInt32(m.LParam, 4);
                        if (devType == DBT_DEVTYP_DEVICEINTERFACE)
                        {
                            devInfo = (DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(m.LParam, typeof(DEV_BROADCAST_DEVICEINTERFACE));
                            if (devInfo.dbcc_classguid.Equals(interfaceGuid))
                            {
                                // CheckDeviceVersion runs on the UI thread inside the message
                                // handler, before the indicator switches to Open.
                                this.ConnectedDevice = FirmwareLibrary.CheckDeviceVersion();
                                this.ChangeConnectionState(ConnectionState.Open);
                            }
                        }
                        break;
                    case DBT_DEVICEREMOVECOMPLETE:
                        devType = Marshal.ReadInt32(m.LParam, 4);
                        if (devType == DBT_DEVTYP_DEVICEINTERFACE)
                        {
                            devInfo = (DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(m.LParam, typeof(DEV_BROADCAST_DEVICEINTERFACE));
                            if (devInfo.dbcc_classguid.Equals(interfaceGuid))
                            {
                                // Device.NA makes the animator clear the device label.
                                this.ConnectedDevice = Device.NA;
                                this.ChangeConnectionState(ConnectionState.Closed);
                            }
                        }
                        break;
                }
            }
            // Every message, handled or not, still goes to the base form procedure.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Builds a filter naming the interface class, copies it to unmanaged memory and registers
        /// this window's handle. Flag 0 marks the recipient as a window handle, so notifications
        /// arrive as WM_DEVICECHANGE in WndProc.
        /// </summary>
        private bool RegisterForDeviceChange()
        {
            DEV_BROADCAST_DEVICEINTERFACE devBroadcastDeviceInterface = new DEV_BROADCAST_DEVICEINTERFACE();
            int devBroadcastDeviceInterfaceSize = Marshal.SizeOf(devBroadcastDeviceInterface);

            // Set the parameters of the structure.
            devBroadcastDeviceInterface.dbcc_size = devBroadcastDeviceInterfaceSize;
            // The size field holds the marshalled size of the structure, computed above.
            devBroadcastDeviceInterface.dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE;
            devBroadcastDeviceInterface.dbcc_reserved = 0;
            devBroadcastDeviceInterface.dbcc_classguid = interfaceGuid;
            devBroadcastDeviceInterface.dbcc_name = "GUID_CLASS_BF_USB_EZEXTENDER";

            // Allocate memory for the structure and initialize it.
            IntPtr devBroadcastDeviceInterfaceBuffer = Marshal.AllocHGlobal(devBroadcastDeviceInterfaceSize);
            try
            {
                Marshal.StructureToPtr(devBroadcastDeviceInterface, devBroadcastDeviceInterfaceBuffer, false);

                // Register for messages.
                mDeviceNotifyHandle = Native.RegisterDeviceNotification(this.Handle, devBroadcastDeviceInterfaceBuffer, 0u);
            }
            catch 
            {
                // Copying or other error. Indicate a failure by setting the handle to zero.
                mDeviceNotifyHandle = IntPtr.Zero;
            }
            finally
            {
                // The buffer is released whether or not registration succeeded. Unregistering
                // later needs only the returned handle.
                Marshal.FreeHGlobal(devBroadcastDeviceInterfaceBuffer);
            }

            // A zero handle, whether returned by the call or set in the catch, reports failure.
            if (mDeviceNotifyHandle == IntPtr.Zero)
            {
                return false;
            }
            else
                return true;

        }

        private void UnregisterForDeviceChange()
        {
            // Called from FormClosing. The handle is not reset afterwards.
            if (mDeviceNotifyHandle != IntPtr.Zero)
            {
                Native.UnregisterDeviceNotification(mDeviceNotifyHandle);
            }
        }

        /// <summary>
        /// Polls conState about every 50 ms and touches the UI only through Invoke. Static states
        /// redraw the picture only when the state differs from last, so an unchanged state costs no
        /// repaint.
        /// </summary>
        private void AnimatorWorker()
        {

            // The loop starts at Closed, and the disconnected image is already set just below, so
            // a first Closed pass draws nothing new.
            ConnectionState last = ConnectionState.Closed;
            int animateImageCount = 0;

            Bitmap[] images = new Bitmap[] { Resources.status_sending_1,Resources.status_sending_2,Resources.status_sending_3,Resources.status_sending_4,Resources.status_sending_5 };

            SetConnectionImage(Resources.status_disconnected);

            while (tAnimatorEnabled)
            {
                try
                {
                    switch (this.conState)
                    {
                        case ConnectionState.Closed:
                            if (last != this.conState)
                            {
                                SetConnectionImage(Resources.status_disconnected);
                                last = this.conState;
                            }
                            break;
                        case ConnectionState.Open:
                            if (last != this.conState)
                            {
                                SetConnectionImage(Resources.status_connected);
                                last = this.conState;
                            }
                            break;
                        case ConnectionState.Broken:
                            if (last != this.conState)
                            {
                                SetConnectionImage(Resources.status_disconnected);
                                last = this.conState;
                            }
                            break;
                        case ConnectionState.Executing:
                            // Entering Executing, or having shown all five frames, resets the
                            // index. For example, after frame index 4 the counter is 5, so the
                            // next pass restarts at 0. Each frame takes the 150 ms sleep plus the
                            // 50 ms loop sleep, about 200 ms.
                            if (last != this.conState || animateImageCount > 4)
                            {
                                animateImageCount = 0;
                                last = this.conState;
                            }
                            Thread.Sleep(150);
                            SetConnectionImage(images[animateImageCount++]);
                            break;
                        default:
                            // Any other state, such as the initial Fetching, clears the picture on
                            // every pass.
                            SetConnectionImage(null);
                            break;
                    }
                    // Invoke blocks until the UI thread updates the label. The label shows the
                    // device name, and a name of "NA" clears it. Exceptions, such as an Invoke
                    // after the form is gone, fall to the empty catch and the loop continues.
                    lblConnDevice.Invoke(new MethodInvoker(delegate()
                    {
                        if (!lblConnDevice.IsDisposed)
                            if (lblConnDevice.Text != ConnectedDevice.ToString())
                                if (!ConnectedDevice.ToString().Equals("NA"))
                                    lblConnDevice.Text = ConnectedDevice.ToString();
                                else
                                    lblConnDevice.Text = "";
                    }));
                    Thread.Sleep(50);
                }
                catch { }
            }

        }

        private void SetConnectionImage(Image image)
        {
            // The animator thread calls this, so the image is set on the UI thread.
            if (pictureBoxConState.InvokeRequired)
            {
                pictureBoxConState.Invoke(new MethodInvoker(delegate()
                {
                    this.pictureBoxConState.Image = image;
                }));
            }
            else
            {
                this.pictureBoxConState.Image = image;
            }
        }

        private void Next()
        {
            // Uses the same base-type dispatch as ChangeState.
            if (CurrentState.GetType().BaseType.Equals(typeof(WizardState)))
            {
                ((WizardState)CurrentState).Next(this);
            }
            else
            {
                ((WindowState)CurrentState).Next(this);
            }
        }

        private void Back()
        {
            if (CurrentState.GetType().BaseType.Equals(typeof(WizardState)))
            {
                ((WizardState)CurrentState).Back(this);
            }
            else
            {
                ((WindowState)CurrentState).Back(this);
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            this.Next();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.Back();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Close goes through FormClosing, which asks for confirmation unless AllowExit is set.
            this.Close();
        }

        private void MainWizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Answering No cancels the close and leaves the log and the device registration in
            // place. Otherwise the log is closed, with errors ignored, and notifications are
            // unregistered.
            if (!AllowExit)
            {
                if (MessageBox.Show("Do you really want to close Zalbeza PC Suite?", "Close Zalbeza PC Suite", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            try
            {
                UsbHandler.Dll_CloseLog();
            }
            catch{
            }
            UnregisterForDeviceChange();
        }

        private void MainWizard_Load(object sender, EventArgs e)
        {
            // Opens the log that the workers write and closing shuts, and names the backup folder.
            UsbHandler.Dll_Init(MainWizard.LogPath + "Zalbeza.log", MainWizard.BackupPath);
            tAnimator = new Thread(this.AnimatorWorker);
            tAnimator.IsBackground = true;
            tAnimator.Start();
            // Load runs after the window handle exists, which RegisterForDeviceChange needs
            // because it passes this.Handle.
            ChangeState(StartState.Instance());
            if (!RegisterForDeviceChange())
            {
                MessageBox.Show("Could not register device notification, please close application and re-try.","Error Registring Device",MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                // AllowExit is set so that the exit skips the confirmation question.
                AllowExit = true;
                Application.Exit();
            }
        }

        private void navPanel_Paint(object sender, PaintEventArgs e)
        {
            Panel panel = (Panel)sender;
            using (Pen pen = new Pen(Brushes.DarkGray))
            {
                // Draws a dark grey rule along the top edge, separating the buttons from the page.
                e.Graphics.DrawLine(pen, 0, 0, panel.Width, 0);
            }
        }

        public Device SelectedDevice
        {
            get { return selectedDevice; }
            set { selectedDevice = value; }
        }

        public Device ConnectedDevice
        {
            get { return connectedDevice; }
            set { connectedDevice = value; }
        }

        public String UpdateArchivePath
        {
            get { return updateArchivePath; }
            set { updateArchivePath = value; }
        }

        public WizardPanel Wizard
        {
            get { return wizard; }
            set { wizard = value; }
        }

        public String Progress
        {
            // Progress, Status and Step forward to the shared WizardPanel.
            get { return Wizard.Progress; }
            set { Wizard.Progress = value; }
        }

        public String Status
        {
            get { return Wizard.Status; }
            set { Wizard.Status = value; }
        }

        public int Step
        {
            get { return Wizard.Step; }
            set { Wizard.Step = value; }
        }

        public bool AllowExit
        {
            get { return allowExit; }
            set { allowExit = value; }
        }

        public static String LogPath
        {
            // The static paths are set by the constructor and stay null until the first MainWizard
            // is built.
            get { return logPath; }
        }

        public static String BackupPath
        {
            get { return backupPath; }
        }

        public static String DumpPath
        {
            get { return dumpPath; }
        }

        public static String DownloadPath
        {
            get { return downloadPath; }
        }

        public static String SendPath
        {
            get { return sendPath; }
        }
    }
}
