/*
 * Walks a user through two steps: logging in to check API permission, then saving a downloaded
 * token file and running an installer. On load it requires one of two registry entries to give a
 * token folder. It then reads an optional server override from the app config and initializes
 * XQTradeApiMgr with the DLL path and server address; any failure there shows a message and exits.
 * Login enables the download group only when CheckXQApiPermit passes. Closing logs out and then
 * finalizes the manager.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using XQTradeAPITest;
using TradeUtility;

namespace TradeObjTest
{
    public class XQTradeApplyFrm : Form
    {
        /// <summary>
        /// Default server address passed to InitDas; GetTestTradeDas may replace it, and because it
        /// is static the replacement also applies to later instances.
        /// </summary>
        private static string m_sDas = "trade.broker.example/tradedas";   
        /// <summary>
        /// Fallback signing address; GetXQTradeSignUrl overwrites it with a non-empty address from
        /// the manager, and that value then sticks.
        /// </summary>
        private static string m_sSignUrl = "https://webtrade.broker.example/ServicesWeb/Auth/Login?orign=o&applytype=21";
        /// <summary>
        /// Filled by Init with the installer path under the working directory.
        /// </summary>
        private static string m_sDLExePath = string.Empty;

        private string m_dllFilePath = string.Empty;
        /// <summary>
        /// Stays null until InitTradeApp runs, so the closing handler uses null-conditional calls
        /// in case Load exited first.
        /// </summary>
        private XQTradeApiMgr m_XQTradeApiMgr = null;

        private Utility m_Utility = new Utility();

        /// <summary>
        /// Prefix for both the window title and the saved token file name.
        /// </summary>
        private const string m_sTSIDName = "ralsalia";
        private const string m_sDownloadUrl = "";
        private const string m_sDLLName = "apiKGIAP.dll";
        private const string m_sDllInstaller = "xqapikgi.exe";

        public XQTradeApplyFrm()
        {
            InitializeComponent();
            CenterToScreen();
        }

        /// <summary>
        /// The install check comes first so nothing is initialized without a token folder. Any
        /// exception from here or from Init is shown and ends the application.
        /// </summary>
        private void XQTradeApplyFrm_Load(object sender, EventArgs e)
        {
            try
            {
                if (!HasXQ())
                    throw new Exception("請安裝 XQ全球贏家(企業版) 或 XQ全球贏家(個人版) 再進行下一步");

                this.Text = m_sTSIDName + " " + Text;

                Init();               
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                MessageBox.Show(ex.Message);
                Application.Exit();
            }
        }
        /// <summary>
        /// Checks the DA entry first, then DAQXQLITE; the shared variable is still empty for the
        /// second lookup because the first one returned nothing.
        /// </summary>
        private bool HasXQ()
        {
            string sTokenFolderPath = string.Empty;

            //全球贏家企業版確認是否有安裝
            m_Utility.GetRegXQTokenPath("DA", ref sTokenFolderPath);
            if (sTokenFolderPath.Length > 0) return true;

            //全球贏家個人版確認是否有安裝
            m_Utility.GetRegXQTokenPath("DAQXQLITE", ref sTokenFolderPath);
            if (sTokenFolderPath.Length > 0) return true;

            return false;
        }
        
        /// <summary>
        /// Logout runs before Fini so the session ends while the manager is still initialized.
        /// </summary>
        private void XQTradeApplyFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_XQTradeApiMgr?.Logout("");

            m_XQTradeApiMgr?.Fini();
        }

        /// <summary>
        /// GetTestTradeDas must run before InitTradeApp because it can change m_sDas. Paths hang
        /// off Environment.CurrentDirectory; for example, C:\app gives C:\app\DLL\apiKGIAP.dll and
        /// C:\app\DownLoad\xqapikgi.exe.
        /// </summary>
        private void Init()
        {
            GetTestTradeDas();
            string sCurrentDir = Environment.CurrentDirectory;
            m_dllFilePath = sCurrentDir + "\\DLL\\apiKGIAP.dll";
            m_sDLExePath = sCurrentDir + "\\DownLoad\\xqapikgi.exe";

            InitTradeApp();        
        }

        /// <summary>
        /// AppSettingsReader.GetValue throws when the key is absent, and the empty catch turns that
        /// into "keep the default server". The title gets a suffix only when a non-empty override
        /// is applied.
        /// </summary>
        private void GetTestTradeDas()
        {
            try
            {
                var appSettings = new AppSettingsReader();
                string sTestTradeDas = appSettings.GetValue("TestTradeDas", typeof(string))?.ToString();
                if (sTestTradeDas != null && sTestTradeDas.Length > 0)
                {
                    m_sDas = sTestTradeDas;
                    Text = Text + "(測試機)";
                }
            }
            catch { }
        }

        private void InitTradeApp()
        {
            m_XQTradeApiMgr = new XQTradeApiMgr();
            int nStatus = 0;
            string sErrMsg = "";
            // A failed load or server init throws, so the Load handler reports it and exits.
            if (!m_XQTradeApiMgr.Init(m_dllFilePath, ref nStatus, ref sErrMsg) || !m_XQTradeApiMgr.InitDas(m_sDas, ref nStatus, ref sErrMsg))
                throw new Exception("XQTradeAPI 初始化失敗");
        }

        private void m_tradeApp_OnDataResponse(int nEventID, string sResponseData)
        {

        }

        /// <summary>
        /// A successful login locks the credential fields. A failure message is suppressed when it
        /// contains the permission text, because the permit branch below handles that case.
        /// CheckXQApiPermit runs whatever the login result was. If the permit check fails and the
        /// error has no permission text, no message appears.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            int nStatus = 0;
            string sErrMsg = "";

            try
            {
                if (m_XQTradeApiMgr.Login("", txtUID.Text, txtPwd.Text, ref nStatus, ref sErrMsg))
                {
                    groupLoginBox.Enabled = false;                    
                }
                else
                {
                    if (sErrMsg.IndexOf("權限") < 0)
                        MessageBox.Show(string.Format("登入失敗:{0}", sErrMsg));
                }

                if (m_XQTradeApiMgr.CheckXQApiPermit(txtUID.Text))
                {
                    groupDownLoadTokenBox.Enabled = true;
                    MessageBox.Show("登入驗證成功，請進行第二步驟。");
                }
                else
                {
                    if (sErrMsg.IndexOf("權限") >= 0)
                    {
                        // Opens the signing page through the shell, using the server-supplied
                        // address when there is one.
                        Process.Start(GetXQTradeSignUrl());
                        MessageBox.Show("沒有權限，請進行簽屬，如果還有問題請與營業員聯絡");
                    }                    
                }
            }
            catch (Exception err)
            {
                MessageBox.Show("登入失敗 Exception=" + err.Message);
            }
        }

        private string GetXQTradeSignUrl()
        {
            string sSignUrl = string.Empty;
            m_XQTradeApiMgr.GetXQTradeSignUrl(ref sSignUrl);
            if (sSignUrl != null && sSignUrl.Length > 0)
            {
                m_sSignUrl = sSignUrl;
            }
            return m_sSignUrl;
        }


        /// <summary>
        /// The installer runs only when DownloadToken reports that at least one save produced a
        /// message; no success box appears otherwise.
        /// </summary>
        private void btnDownLoadToken_Click(object sender, EventArgs e)
        {
            bool bisSuccess = false;
            if (DownloadToken())
            {
                //執行exe
                bisSuccess = ExecDllSetupExe(m_sDLExePath);
            }
            if (bisSuccess)
            {
                MessageBox.Show("下載與執行成功，請到XQ全球贏家(企業版) 或 XQ全球贏家(個人版) 進行新增帳號動作。");
            }
        }

        /// <summary>
        /// Saves the same token into every registry-listed folder that exists, so it can be written
        /// twice, and adds one CRLF-joined line per successful save. It falls back to a user-chosen
        /// folder only when neither save worked. It returns true exactly when a message was built,
        /// meaning at least one save succeeded.
        /// </summary>
        private bool DownloadToken()
        {
            string sTokenData = string.Empty;
            string sCustId = txtUID.Text;
            string sPrefix =string.Empty;
            if (!m_XQTradeApiMgr.DLToken(sCustId, ref sTokenData, ref sPrefix) || sTokenData == null || sTokenData.Length <= 0)
            {
                MessageBox.Show("下載失敗");
                return false;
            }

            // Substring needs at least 4 characters in the ID; a shorter entry throws, and no
            // catch handles it in this path. Example: ID A123456789 gives
            // "ralsalia-A123####.token".
            string sTokenFileName = string.Format("{0}-{1}####.token", m_sTSIDName, sCustId.Substring(0, 4));
            //判斷是否有安裝XQ全球贏家企業版
            string sTokenFolderPath = string.Empty;
            string sDownLoadModeMsg = string.Empty;
            bool bDataDASSaveSuccess = false;
            bool bDataDAQXQLITESaveSuccess = false;
            m_Utility.GetRegXQTokenPath("DA", ref sTokenFolderPath);
            if (sTokenFolderPath.Length > 0)
            {
                //下載檔案至企業版設定資料夾
                bDataDASSaveSuccess = m_Utility.SaveTokenToXQ(sTokenFolderPath, sTokenFileName, sTokenData);
                if (bDataDASSaveSuccess)
                {
                    if (sDownLoadModeMsg.Length > 0) sDownLoadModeMsg = sDownLoadModeMsg + "\r\n";
                    sDownLoadModeMsg = sDownLoadModeMsg + "檔案已下載至XQ全球贏家(企業版)";
                }
            }
            //判斷是否有安裝XQ全球贏家個人版
            sTokenFolderPath = string.Empty;
            m_Utility.GetRegXQTokenPath("DAQXQLITE", ref sTokenFolderPath);
            if (sTokenFolderPath.Length > 0)
            {
                //下載檔案至個人版設定資料夾
                bDataDAQXQLITESaveSuccess = m_Utility.SaveTokenToXQ(sTokenFolderPath, sTokenFileName, sTokenData);
                if (bDataDAQXQLITESaveSuccess)
                {
                    if (sDownLoadModeMsg.Length > 0) sDownLoadModeMsg = sDownLoadModeMsg + "\r\n";
                    sDownLoadModeMsg = sDownLoadModeMsg + "檔案已下載至XQ全球贏家(個人版)";
                }
            }

            // Reached when neither registry folder existed or both saves failed.
            if (!bDataDAQXQLITESaveSuccess && !bDataDASSaveSuccess)
            {
                sDownLoadModeMsg = string.Empty;

                MessageBox.Show("無安裝XQ全球贏家 請選擇設定檔存放路徑");
                FolderBrowserDialog folderDialog = new FolderBrowserDialog();
                folderDialog.SelectedPath = Environment.CurrentDirectory;
                // Cancelling saves nothing, so the installer does not run.
                bool bSuccess = folderDialog.ShowDialog() == DialogResult.OK && m_Utility.SaveTokenToXQ(folderDialog.SelectedPath, sTokenFileName, sTokenData);
                if (sDownLoadModeMsg.Length > 0) sDownLoadModeMsg = sDownLoadModeMsg + "\r\n";
                if (bSuccess)
                {
                    sDownLoadModeMsg = sDownLoadModeMsg + "請於安裝XQ全球贏家後以下方案任選一\r\n1.複製檔案至\"全球贏家安裝目錄\\token\"資料夾內\r\n2.重新執行\"下載API設定檔\"功能";
                }
            }

            // Empty here means nothing was saved, including a cancelled or failed folder save, so
            // the caller skips the installer.
            if (string.IsNullOrEmpty(sDownLoadModeMsg))
            {
                return false;
            }
            
            MessageBox.Show(sDownLoadModeMsg);
            return true;

        }


        //執行exe
        private static bool ExecDllSetupExe(string sExePath)
        {
            // Returns false for an empty path, a missing file, a null Process (no new process
            // started) or a start exception. WaitForExit blocks the UI thread until the installer
            // closes.
            if (sExePath.Length > 0)
            {
                if (!File.Exists(sExePath))
                {
                    MessageBox.Show(sExePath + "執行檔案不存在");
                    return false;
                }

                try
                {
                    Process myProcess = Process.Start(sExePath);
                    if (myProcess != null)
                    {
                        myProcess.WaitForExit();
                        myProcess.Dispose();
                        return true;
                    }

                    return false;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("安裝執行檔失敗, 原因:" + ex.Message);
                }
            }
            return false;
        }

        #region windows 程式碼產生的            

        /// <summary>
        /// Designer-managed container; Dispose releases it.
        /// </summary>
        private IContainer components = null;
        private Button btnLogin;
        private TextBox txtPwd;
        private Label PWDLAB;
        private TextBox txtUID;
        private Label label1;
        private GroupBox groupDownLoadTokenBox;
        private Button btnDownLoadToken;
        private GroupBox groupLoginBox;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// groupDownLoadTokenBox starts disabled here, and only a passing permit check in
        /// btnLogin_Click enables it.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnLogin = new Button();
            this.txtPwd = new TextBox();
            this.PWDLAB = new Label();
            this.txtUID = new TextBox();
            this.label1 = new Label();
            this.groupDownLoadTokenBox = new GroupBox();
            this.btnDownLoadToken = new Button();
            this.groupLoginBox = new GroupBox();
            this.groupDownLoadTokenBox.SuspendLayout();
            this.groupLoginBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnLogin
            // 
            this.btnLogin.Location = new System.Drawing.Point(168, 55);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(61, 21);
            this.btnLogin.TabIndex = 9;
            this.btnLogin.Text = "登入";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new EventHandler(this.btnLogin_Click);
            // 
            // txtPwd
            // 
            this.txtPwd.Location = new System.Drawing.Point(59, 54);
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.PasswordChar = '*';
            this.txtPwd.Size = new System.Drawing.Size(103, 22);
            this.txtPwd.TabIndex = 8;
            // 
            // PWDLAB
            // 
            this.PWDLAB.Location = new System.Drawing.Point(14, 58);
            this.PWDLAB.Name = "PWDLAB";
            this.PWDLAB.Size = new System.Drawing.Size(40, 18);
            this.PWDLAB.TabIndex = 7;
            this.PWDLAB.Text = "密碼:";
            this.PWDLAB.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtUID
            // 
            this.txtUID.Location = new System.Drawing.Point(59, 26);
            this.txtUID.Name = "txtUID";
            this.txtUID.Size = new System.Drawing.Size(103, 22);
            this.txtUID.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 12);
            this.label1.TabIndex = 5;
            this.label1.Text = "身份證:";
            // 
            // groupDownLoadTokenBox
            // 
            this.groupDownLoadTokenBox.Controls.Add(this.btnDownLoadToken);
            this.groupDownLoadTokenBox.Enabled = false;
            this.groupDownLoadTokenBox.Location = new System.Drawing.Point(12, 112);
            this.groupDownLoadTokenBox.Name = "groupDownLoadTokenBox";
            this.groupDownLoadTokenBox.Size = new System.Drawing.Size(250, 69);
            this.groupDownLoadTokenBox.TabIndex = 52;
            this.groupDownLoadTokenBox.TabStop = false;
            this.groupDownLoadTokenBox.Text = "步驟二：下載相關檔案";
            // 
            // btnDownLoadToken
            // 
            this.btnDownLoadToken.Location = new System.Drawing.Point(6, 21);
            this.btnDownLoadToken.Name = "btnDownLoadToken";
            this.btnDownLoadToken.Size = new System.Drawing.Size(223, 42);
            this.btnDownLoadToken.TabIndex = 45;
            this.btnDownLoadToken.Text = "下載API設定檔與安裝檔";
            this.btnDownLoadToken.UseVisualStyleBackColor = true;
            this.btnDownLoadToken.Click += new EventHandler(this.btnDownLoadToken_Click);
            // 
            // groupLoginBox
            // 
            this.groupLoginBox.Controls.Add(this.btnLogin);
            this.groupLoginBox.Controls.Add(this.label1);
            this.groupLoginBox.Controls.Add(this.txtUID);
            this.groupLoginBox.Controls.Add(this.txtPwd);
            this.groupLoginBox.Controls.Add(this.PWDLAB);
            this.groupLoginBox.Location = new System.Drawing.Point(12, 12);
            this.groupLoginBox.Name = "groupLoginBox";
            this.groupLoginBox.Size = new System.Drawing.Size(250, 90);
            this.groupLoginBox.TabIndex = 53;
            this.groupLoginBox.TabStop = false;
            this.groupLoginBox.Text = "步驟一：登入取得權限";
            // 
            // XQTradeApplyFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(276, 193);
            this.Controls.Add(this.groupLoginBox);
            this.Controls.Add(this.groupDownLoadTokenBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XQTradeApplyFrm";
            this.Text = "API 設定檔與安裝檔下載";
            this.FormClosing += new FormClosingEventHandler(this.XQTradeApplyFrm_FormClosing);
            this.Load += new EventHandler(this.XQTradeApplyFrm_Load);
            this.groupDownLoadTokenBox.ResumeLayout(false);
            this.groupLoginBox.ResumeLayout(false);
            this.groupLoginBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
