/*
 * Runs each test body on its own STA thread with a WinForms timer that closes Mono message boxes
 * and keeps their text, so code that shows modal boxes returns instead of blocking. Parallel runs
 * are disabled because every test shares the working directory, the registry keys and one loaded
 * library. The working directory is set to run/, and a manager created at startup keeps the
 * library loaded for the whole run. Field reads private controls or fields by name for the form
 * tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using XQTradeAPITest;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TradeObjTest.Tests
{
    /// <summary>
    /// Runs test code on its own UI thread, closing each message box it shows and keeping its text;
    /// points the working directory at run/, which holds the stand-ins in DLL\ and DownLoad\.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Climbs four levels from the test build output to the repository's run folder.
        /// </summary>
        public static readonly string RunDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../run"));
        public static readonly string DllPath = RunDir + "\\DLL\\apiKGIAP.dll";
        // Keeps the library loaded, so its state outlives the managers that tests drop.
        static readonly XQTradeApiMgr KeepLoaded = NewMgr(false);

        /// <summary>
        /// Static field initializers run before this body, so KeepLoaded's Init relies on the
        /// absolute DllPath; later code that resolves paths against the current directory finds
        /// run/.
        /// </summary>
        static Ui() { Environment.CurrentDirectory = RunDir; }

        /// <summary>
        /// The results of Init and InitDas are ignored; tests detect a failure through the calls
        /// that follow.
        /// </summary>
        public static XQTradeApiMgr NewMgr(bool bInitDas = true)
        {
            var mgr = new XQTradeApiMgr();
            int nStatus = 0;
            string sErrMsg = "";
            mgr.Init(DllPath, ref nStatus, ref sErrMsg);
            if (bInitDas) mgr.InitDas("das.test", ref nStatus, ref sErrMsg);
            return mgr;
        }

        public static List<string> Run(Action action)
        {
            var texts = new List<string>();
            Exception error = null;
            // WinForms controls and message boxes need an STA thread, set below before Start.
            var thread = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                // A modal MessageBox runs its own message loop on this thread, so the timer keeps
                // ticking while a box is open and can close it.
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        // Reads the text from Mono's internal MessageBoxForm field before closing
                        // the box.
                        texts.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        f.Close();
                    }
                };
                timer.Start();
                // Exceptions, including failed assertions, are caught here and rethrown on the
                // calling thread after the join.
                try { action(); } catch (Exception ex) { error = ex; }
                timer.Stop();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // A box that is never closed, or a hung call, ends the test after 60 seconds instead
            // of blocking the run.
            if (!thread.Join(60000)) throw new TimeoutException("UI thread still running");
            if (error != null) throw new Exception("UI thread failed", error);
            return texts;
        }

        public static T Field<T>(object o, string name)
        {
            // Throws if the type has no private instance field with that name, or if the value is
            // not a T.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }
    }
}
