/*
 * Code-behind for the login control. Its keyboard button launches the Windows touch keyboard,
 * TabTip.exe, after killing any running copy. It can also query WMI for a physical keyboard.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace TotalControlLite
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : UserControl
    {
        public const Int32 WM_SYSCOMMAND = 0x112;
        public const Int32 SC_CLOSE = 0xF060;
        [DllImport("user32.dll")]
        public static extern int SendMessage(int hWnd, // handle to destination window    
            uint Msg, // message    
            int wParam, // first message parameter    
            int lParam // second message parameter    
            );
        public LoginView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Check if there's a keyboard.
        /// </summary>
        /// <returns></returns>
        private bool HasKeyboard()
        {
            bool retVal = false;
            // Returns true at the first Win32_Keyboard entry with a non-empty Name. It returns
            // false when there are no entries or every Name is empty.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"Select Name from Win32_Keyboard");
            foreach (ManagementObject info in searcher.Get())
            {
                if (info.GetPropertyValue("Name").Equals(""))
                {
                    continue;
                }
                else
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Start the On Screen keyboard.
        /// </summary>
        private void StartOnScreenKB()
        {
            // Killing any running copy first means the process started below is the only TabTip
            // instance.
            StopOnScreenKB();
            string sCommand = "";
            // Three folders are probed in order: this fixed path, then the ProgramFiles folder,
            // then the ProgramFilesX86 folder. The first one that exists supplies the path.
            string sFilePath = @"C:\Program Files\Common Files\Microsoft shared\ink\";
            if (System.IO.Directory.Exists(sFilePath))
            { sCommand = sFilePath; }
            else//On Win7 there's no corressponding x86 folder.
            {
                if (System.IO.Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Common Files\Microsoft shared\ink\"))
                { sCommand = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Common Files\Microsoft shared\ink\"; }
                else
                {
                    if (System.IO.Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\Common Files\Microsoft shared\ink\"))
                    { sCommand = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\Common Files\Microsoft shared\ink\"; }
                }
            }
            // If none of the folders exists, sCommand stays empty and the bare name "TabTip.exe"
            // is passed to Process.Start to resolve.
            Process.Start(sCommand + "TabTip.exe");
        }
        /// <summary>
        /// Stop the On Screen Keyboard.
        /// </summary>
        private void StopOnScreenKB()
        {
            // GetProcessesByName takes the process name without the .exe extension.
            Process[] proc = Process.GetProcessesByName("tabtip");
            if (proc.Length > 0)
            {
                // The try wraps the whole loop, so if one Kill throws, the exception is swallowed
                // and any remaining processes are left running.
                try
                {
                    foreach (Process p in proc)
                        p.Kill();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Each click restarts the on-screen keyboard through StartOnScreenKB.
        /// </summary>
        private void OnScreenKB_Click(object sender, RoutedEventArgs e)
        {
            StartOnScreenKB();
        }

        private void PopupPanel_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
