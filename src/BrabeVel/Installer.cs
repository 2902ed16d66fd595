/*
 * After the base install steps finish, this code clears earlier program files out of the folder
 * that holds the installer assembly. It then unpacks the bundled zip into that same folder and
 * writes desktop and Start Menu shortcuts that point at the unpacked executable. The install
 * folder is always the executing assembly's directory, which is read both directly and through
 * StartUpPath. If clearing or unpacking fails, the error message is written into a newly started
 * Notepad window. Shortcut creation still runs afterwards, and its failures are silently ignored.
 */
#region Using Directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using ICSharpCode.SharpZipLib.Checksums;
using ICSharpCode.SharpZipLib.Zip;

#endregion

#pragma warning disable



namespace BrabeVel
{
    /// <summary>
    /// RunInstaller(true) makes install tooling pick up this class and call its overrides.
    /// </summary>
    [RunInstaller(true)]
    public class Installer : System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components = null;

        public Installer()
        {
            InitializeComponent();
        }

        protected override void OnAfterInstall(IDictionary savedState)
        {
            // The base call runs first, which raises the AfterInstall event before the custom work
            // begins.
            base.OnAfterInstall(savedState);
            try
            {
                string pluginPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                string destKYToolFile = pluginPath + "\\KYTool.exe";
                string destDLLFile = pluginPath + "\\KYTool.dll";
                string destUpdateCopyFile = pluginPath + "\\UpdateCopy.exe";
                string destSwtoolbarFile = pluginPath + "\\swtoolbar.dll";

                // Deletion is only tried when the main executable exists. All four deletes share
                // one try, so if one throws (for example, a locked file), the ones after it are
                // skipped and the error is ignored.
                if (File.Exists(destKYToolFile))
                {
                    try
                    {
                        File.Delete(destKYToolFile);
                        File.Delete(destDLLFile);
                        File.Delete(destUpdateCopyFile);
                        File.Delete(destSwtoolbarFile);
                    }
                    catch { }
                }

                // The archive is unpacked if any of the four files is missing. For example, if all
                // four were deleted, the condition is true and the archive is unpacked. If the
                // first delete threw, all four still exist, nothing is unpacked and the old files
                // stay.
                if (!(File.Exists(destKYToolFile) && File.Exists(destDLLFile) && File.Exists(destUpdateCopyFile) && File.Exists(destSwtoolbarFile)))
                {
                    string srcZIPFile = pluginPath + "\\KYTool.zip";
                    // If the archive is absent, nothing is extracted and no error is shown.
                    if (File.Exists(srcZIPFile))
                    {
                        Zip.UnZip(srcZIPFile, pluginPath, "", true, false);
                    }
                }
            }
            catch (Exception myError)
            {
                // Only the exception's Message reaches the user; the stack trace is not shown.
                string strinfo = "安装过程中的提示：" + Environment.NewLine + Environment.NewLine + myError.Message;
                Notebook My_Note = new Notebook();
                My_Note.OpenNoteBook(strinfo);
            }

            // This call sits outside the try, so shortcuts are created even when unpacking failed.
            CreateLink();
        }

        /// <summary>
        /// This gives the same directory as pluginPath and is recomputed on every access.
        /// </summary>
        private static string StartUpPath
        {
            get
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }     

        internal static void CreateLink()
        {
            try
            {
                IWshRuntimeLibrary.WshShell mywshshell = new IWshRuntimeLibrary.WshShell();
                // Both shortcuts use the same file name, placed in the current user's desktop and
                // Start Menu folders.
                string desktopShortcutPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + @"\" + "凯元工具" + ".lnk";
                string startMenuShortcutPath = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + @"\" + "凯元工具" + ".lnk";

                // Each shortcut has its own try, so a failure on the desktop link does not stop
                // the Start Menu link.
                try
                {
                    IWshRuntimeLibrary.IWshShortcut deskTopLnk = (IWshRuntimeLibrary.IWshShortcut)mywshshell.CreateShortcut(desktopShortcutPath);
                    deskTopLnk.TargetPath = StartUpPath + @"\" + "KYTool.exe";
                    deskTopLnk.WorkingDirectory = StartUpPath;
                    deskTopLnk.IconLocation = StartUpPath + "\\datas\\IMG\\048.ico";
                    deskTopLnk.Description = "凯元工具（KYTool）";
                    deskTopLnk.Save();
                }
                catch (Exception e)
                {

                }
                try
                {
                    IWshRuntimeLibrary.IWshShortcut WinMenuLnk = (IWshRuntimeLibrary.IWshShortcut)mywshshell.CreateShortcut(startMenuShortcutPath);
                    WinMenuLnk.TargetPath = StartUpPath + @"\" + "KYTool.exe";
                    WinMenuLnk.WorkingDirectory = StartUpPath;
                    WinMenuLnk.IconLocation = StartUpPath + "\\datas\\IMG\\048.ico";
                    WinMenuLnk.Description = "凯元工具（KYTool）";
                    WinMenuLnk.Save();
                }
                catch (Exception e)
                {

                }
            }
            catch (Exception e)
            {

            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion Component Designer generated code
    }


    /// <summary>
    /// Starts Notepad and puts a given text into its editing area.
    /// </summary>
    class Notebook
    {
        [DllImport("User32.DLL")]
        internal static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, string lParam);
        [DllImport("User32.DLL")]
        internal static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        internal const uint WM_SETTEXT = 0x000C;
        internal void OpenNoteBook(string strinfo)
        {
            Process notePad;
            try
            {
                notePad = new Process();
                notePad.StartInfo.FileName = "notepad.exe";
                notePad.StartInfo.UseShellExecute = false;
                notePad.StartInfo.RedirectStandardInput = true;
                notePad.StartInfo.RedirectStandardOutput = true;
                notePad.Start();
            }
            catch
            {
                // If Notepad cannot start, the message is dropped without notice.
                notePad = null;
            }
            if (notePad != null)
            {
                // This loop polls Refresh until Notepad has created its main window, because
                // FindWindowEx needs a non-zero parent handle.
                while (notePad.MainWindowHandle == IntPtr.Zero)
                {
                    notePad.Refresh();
                }

                // This finds the first child window of class "Edit", and WM_SETTEXT replaces its
                // whole content with strinfo.
                IntPtr MainHwnd = FindWindowEx(notePad.MainWindowHandle,IntPtr.Zero, "Edit", null);
                SendMessage(MainHwnd, WM_SETTEXT, 0, strinfo);
            }
        }
    }
}
