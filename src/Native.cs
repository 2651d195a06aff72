/*
 * Declares P/Invoke entry points into user32.dll so managed code can register a window handle for
 * device-change notifications and later release that registration.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Zalbeza
{
    /// <summary>
    /// Native functions etc
    /// </summary>
    public class Native
    {
        [DllImport("user32.dll", EntryPoint = "RegisterDeviceNotification", CharSet = CharSet.Auto)]
        public static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr NotificationFilter, uint Flags);

        [DllImport("user32.dll", EntryPoint = "UnregisterDeviceNotification", CharSet = CharSet.Auto)]
        public static extern UInt32 UnregisterDeviceNotification(IntPtr hHandle);
    }
}
