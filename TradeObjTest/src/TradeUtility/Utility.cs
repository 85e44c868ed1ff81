using System;
using System.IO;
using Microsoft.Win32;

namespace TradeUtility
{
    /// <summary>
    /// Finds the token folder of an installed platform edition and saves token files into it.
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// Sets sPath to the InstallPath of HKEY_CURRENT_USER\Software\sProduct plus "\token"; leaves
        /// it as it is when the key or the value is missing or empty.
        /// </summary>
        public void GetRegXQTokenPath(string sProduct, ref string sPath)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\" + sProduct))
            {
                string sInstallPath = key?.GetValue("InstallPath") as string;
                if (sInstallPath != null && sInstallPath.Length > 0)
                {
                    sPath = sInstallPath + "\\token";
                }
            }
        }

        /// <summary>
        /// Writes sData to sFolder\sFileName, creating the folder when missing; false when the write
        /// fails.
        /// </summary>
        public bool SaveTokenToXQ(string sFolder, string sFileName, string sData)
        {
            try
            {
                Directory.CreateDirectory(sFolder);
                File.WriteAllText(Path.Combine(sFolder, sFileName), sData);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
