/*
 * Drives XQTradeApplyFrm through its private controls while the tests register platform editions
 * under HKEY_CURRENT_USER\Software\DA and DAQXQLITE, each with an InstallPath in a fresh temp
 * folder. The constructor and Dispose both delete those keys and remove every folder registered so
 * far, so each fact begins with no edition installed. The facts cover startup with and without an
 * edition and with a test DAS configured, the login step, token download into each edition's token
 * folder, and logout on close. All UI work runs through Ui.Run, and the collected box texts are
 * checked in order.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace TradeObjTest.Tests
{
    public class FormTests : IDisposable
    {
        const string Uid = "A123456789";
        const string Title = "ralsalia API 設定檔與安裝檔下載";
        readonly List<string> m_folders = new List<string>();

        /// <summary>
        /// Clears keys left by an earlier run before the first test; DeleteSubKeyTree with false
        /// does not throw when a key is absent.
        /// </summary>
        public FormTests() { Dispose(); }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree("Software\\DA", false);
            Registry.CurrentUser.DeleteSubKeyTree("Software\\DAQXQLITE", false);
            m_folders.ForEach(sFolder => Directory.Delete(sFolder, true));
            m_folders.Clear();
        }

        /// <summary>
        /// Gives each registration a unique folder and records it for deletion;
        /// Utility.GetRegXQTokenPath appends "\token" to the InstallPath written here.
        /// </summary>
        string Register(string sProduct)
        {
            string sFolder = Path.Combine(Path.GetTempPath(), "tradeobjtest-" + Guid.NewGuid().ToString("N"));
            m_folders.Add(sFolder);
            Directory.CreateDirectory(sFolder);
            using (var key = Registry.CurrentUser.CreateSubKey("Software\\" + sProduct))
                key.SetValue("InstallPath", sFolder);
            return sFolder;
        }

        static XQTradeApplyFrm Open()
        {
            var frm = new XQTradeApplyFrm();
            frm.Show();
            return frm;
        }

        static void Login(XQTradeApplyFrm frm, string sUid, string sPwd)
        {
            Ui.Field<TextBox>(frm, "txtUID").Text = sUid;
            Ui.Field<TextBox>(frm, "txtPwd").Text = sPwd;
            Ui.Field<Button>(frm, "btnLogin").PerformClick();
        }

        static void SetTestTradeDas(string sValue)
        {
            // Mono keeps the loaded configuration in its config system, which AppSettingsReader reads.
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var config = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
            // Removing first ensures sValue is the only value stored under the key.
            config.AppSettings.Settings.Remove("TestTradeDas");
            config.AppSettings.Settings.Add("TestTradeDas", sValue);
        }

        [Fact]
        public void Start_OpensTitledWindowWithARegisteredEditionAndExitsWithout()
        {
            bool bVisible = true;
            // With no edition registered, the form shows one box and is not visible after Show.
            var boxes = Ui.Run(() => bVisible = Open().Visible);
            Assert.StartsWith("請安裝", Assert.Single(boxes));
            Assert.False(bVisible);

            // With DAQXQLITE registered, opening shows no box; once TestTradeDas is set, the title
            // gains a suffix, and the finally block clears it so later tests see no test DAS.
            Register("DAQXQLITE");
            var titles = new List<string>();
            boxes = Ui.Run(() =>
            {
                using (var frm = Open()) { titles.Add(frm.Text); frm.Close(); }
                SetTestTradeDas("das.test");
                try { using (var frm = Open()) { titles.Add(frm.Text); frm.Close(); } }
                finally { SetTestTradeDas(""); }
            });
            Assert.Empty(boxes);
            Assert.Equal(new[] { Title, Title + "(測試機)" }, titles);
        }

        [Fact]
        public void Step1_WrongPasswordFails_PermittedCustomerOpensStep2()
        {
            Register("DA");
            var enabled = new List<bool>();
            var boxes = Ui.Run(() =>
            {
                using (var frm = Open())
                {
                    // A wrong password shows its error and leaves the download group disabled.
                    Login(frm, Uid, "bad");
                    enabled.Add(Ui.Field<GroupBox>(frm, "groupDownLoadTokenBox").Enabled);
                    // A successful login enables the download group and disables the login group.
                    Login(frm, Uid, "1234");
                    enabled.Add(Ui.Field<GroupBox>(frm, "groupDownLoadTokenBox").Enabled);
                    enabled.Add(Ui.Field<GroupBox>(frm, "groupLoginBox").Enabled);
                    frm.Close();
                }
            });
            Assert.Equal(new[] { "登入失敗:密碼錯誤", "登入驗證成功，請進行第二步驟。" }, boxes);
            Assert.Equal(new[] { false, true, false }, enabled);
        }

        [Fact]
        public void Step2_SavesTokenIntoEveryEditionAndRunsInstaller_OrReportsDownloadFailure()
        {
            // Both editions are registered, so a successful download should put the token into
            // each of their token folders.
            var folders = new[] { Register("DA"), Register("DAQXQLITE") };
            const string sFile = "ralsalia-A123####.token";
            var boxes = Ui.Run(() =>
            {
                using (var frm = Open())
                {
                    Login(frm, Uid, "1234");
                    // Changing the UID after login makes the download call fail; no token file for
                    // that UID is written.
                    Ui.Field<TextBox>(frm, "txtUID").Text = "C123456780";
                    Ui.Field<Button>(frm, "btnDownLoadToken").PerformClick();
                    Assert.False(File.Exists(Path.Combine(folders[0], "token", "ralsalia-C123####.token")));
                    Ui.Field<TextBox>(frm, "txtUID").Text = Uid;
                    Ui.Field<Button>(frm, "btnDownLoadToken").PerformClick();
                    frm.Close();
                }
            });
            // boxes[0] is the login message, boxes[1] and boxes[2] come from the failed download,
            // and boxes[3] (two lines) and boxes[4] come from the successful one.
            Assert.Equal(5, boxes.Count);
            Assert.StartsWith("呼叫失敗", boxes[1]);
            Assert.Equal("下載失敗", boxes[2]);
            Assert.Equal(2, boxes[3].Split('\n').Length);
            Assert.StartsWith("下載與執行成功", boxes[4]);
            foreach (var sFolder in folders)
                Assert.Contains("UID=" + Uid, File.ReadAllText(Path.Combine(sFolder, "token", sFile)));
        }

        [Fact]
        public void Closing_LogsOutAndFinishes()
        {
            Register("DA");
            var boxes = Ui.Run(() =>
            {
                // Closing after login should log out and finish; a fresh manager's Test box then
                // shows a closed session and an empty UID, because the library and its state stay
                // loaded through Ui.
                using (var frm = Open()) { Login(frm, Uid, "1234"); frm.Close(); }
                Ui.NewMgr(false).Test();
            });
            Assert.Contains("\"Session\":\"closed\"", boxes[1]);
            Assert.Contains("\"UID\":\"\"", boxes[1]);
        }
    }
}
