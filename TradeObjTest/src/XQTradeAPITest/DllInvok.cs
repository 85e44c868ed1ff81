/*
 * Loads a native DLL at runtime and turns its exported functions into managed delegates. The
 * constructor registers the DLL's folder and that folder's parent as search directories, then
 * loads the library so its dependencies resolve from them. IsInit reports whether loading worked,
 * Invoke looks up an export by name, and the finalizer frees the module.
 */
using System;
using System.Runtime.InteropServices;

namespace XQTradeAPITest
{
    class DllInvok
    {
        /// <summary>
        /// Adds a directory that LoadLibraryEx searches when LOAD_LIBRARY_SEARCH_DEFAULT_DIRS is
        /// given.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "AddDllDirectory", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError =true)]
        private static extern Boolean AddDllDirectory(String dllDir);

        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryEx", SetLastError =true)]
        public static extern IntPtr LoadLibraryEx(string dllToLoad, IntPtr hFile, LoadLibraryFlags flags);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", SetLastError = true)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, String procedureName);

        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary", SetLastError = true)]
        public static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Win32 LoadLibraryEx flag values; only LOAD_LIBRARY_SEARCH_DEFAULT_DIRS is used here.
        /// </summary>
        [Flags]
        public enum LoadLibraryFlags : uint
        {
            DONT_RESOLVE_DLL_REFERENCES = 0x00000001,
            LOAD_IGNORE_CODE_AUTHZ_LEVEL = 0x00000010,
            LOAD_LIBRARY_AS_DATAFILE = 0x00000002,
            LOAD_LIBRARY_AS_DATAFILE_EXCLUSIVE = 0x00000040,
            LOAD_LIBRARY_AS_IMAGE_RESOURCE = 0x00000020,
            LOAD_WITH_ALTERED_SEARCH_PATH = 0x00000008,
            LOAD_LIBRARY_SEARCH_DLL_LOAD_DIR = 0x00000100,
            LOAD_LIBRARY_SEARCH_SYSTEM32 = 0x00000800,
            LOAD_LIBRARY_SEARCH_DEFAULT_DIRS = 0x00001000,
        }

        private IntPtr hLib = IntPtr.Zero;

        public bool IsInit()
        {
            if (hLib == IntPtr.Zero) return false;
            return true;
        }

        public DllInvok(string sDllFilePath)
        {
            // The path needs at least two backslashes or Substring throws. For
            // C:\app\DLL\apiKGIAP.dll this adds C:\app\DLL and then C:\app.
            AddDllDirectory(sDllFilePath.Substring(0, sDllFilePath.LastIndexOf('\\')));
            AddDllDirectory(sDllFilePath.Substring(0, sDllFilePath.LastIndexOf('\\', sDllFilePath.LastIndexOf('\\') - 1)));
            hLib = LoadLibraryEx(sDllFilePath, IntPtr.Zero, LoadLibraryFlags.LOAD_LIBRARY_SEARCH_DEFAULT_DIRS);
            // On failure the handle stays zero, so IsInit returns false and Invoke refuses. The
            // error code comes from SetLastError on the import.
            if (hLib == IntPtr.Zero) { 
                int nErrCode = Marshal.GetLastWin32Error();
                System.Windows.Forms.MessageBox.Show("XQTradeAPI DLL 初始化失敗 \r\n DllFilePath=" + sDllFilePath + "\r\n ErrorCode=" + nErrCode);
            }

        }

        /// <summary>
        /// Delegates from Invoke point into this module, so they stop being usable once collection
        /// frees it.
        /// </summary>
        ~DllInvok()
        {
            FreeLibrary(hLib);
        }

        /// <summary>
        /// The delegate type t must match the export's native signature.
        /// </summary>
        public Delegate Invoke(string sAPIName, Type t)
        {
            if (hLib == IntPtr.Zero) {
                System.Windows.Forms.MessageBox.Show("XQTradeAPI DLL 初始化失敗");                
                return null;
            }

            IntPtr hFunc = GetProcAddress(hLib, sAPIName);
            return Marshal.GetDelegateForFunctionPointer(hFunc, t);
            
        }
    }
}
