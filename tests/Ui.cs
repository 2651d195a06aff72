using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zalbeza.Tests
{
    /// <summary>
    /// Runs every test on one UI thread, as the program has, and starts wizards as the program does.
    /// </summary>
    static class Ui
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static Ui()
        {
            var thread = new Thread(() => { foreach (var action in work.GetConsumingEnumerable()) action(); });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action test)
        {
            Exception error = null;
            var done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try { test(); }
                catch (Exception e) { error = e; }
                done.Set();
            });
            done.Wait();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Pumps the UI thread's messages until the condition holds; false after the time is up.
        /// </summary>
        public static bool Until(Func<bool> condition, int seconds = 30)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                    return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// A fresh program start: new page instances, a phone with the given product id (null for
        /// none) and flash folder, and the shown wizard on its welcome page.
        /// </summary>
        public static MainWizard NewWizard(string pid = null, string flash = null)
        {
            foreach (var type in new[] { typeof(StartState), typeof(ConnectDeviceState), typeof(UpdateMethodState), typeof(DownloadState), typeof(UpdateFirmwareState) })
                type.GetField("state", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Activator.CreateInstance(type));
            Environment.SetEnvironmentVariable("USBHANDLER_PID", pid);
            Environment.SetEnvironmentVariable("USBHANDLER_FLASH", flash);
            var mw = new MainWizard();
            // The program ends with its form; here the status animator is stopped instead.
            mw.FormClosed += (s, e) => typeof(MainWizard).GetField("tAnimatorEnabled", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mw, false);
            mw.Show();
            Application.DoEvents();
            return mw;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static string NewFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "zalbeza-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    
        /// <summary>
        /// A .kt file as the vendor ships it: the model's header, then a zip or a tar of the named
        /// files, each holding "NAME image".
        /// </summary>
        public static string Kt(string header, bool zip, params string[] names)
        {
            var archive = new MemoryStream();
            if (zip)
            {
                using (var output = new ZipOutputStream(archive))
                    foreach (var name in names)
                    {
                        output.PutNextEntry(new ZipEntry(name));
                        output.Write(Encoding.ASCII.GetBytes(name + " image"), 0, name.Length + 6);
                    }
            }
            else
            {
                using (var output = new TarOutputStream(archive, Encoding.ASCII))
                    foreach (var name in names)
                    {
                        var entry = TarEntry.CreateTarEntry(name);
                        entry.Size = name.Length + 6;
                        output.PutNextEntry(entry);
                        output.Write(Encoding.ASCII.GetBytes(name + " image"), 0, name.Length + 6);
                        output.CloseEntry();
                    }
            }
            var path = Path.Combine(NewFolder(), "upgrade.kt");
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes(header).Concat(archive.ToArray()).ToArray());
            return path;
        }
    }
}
