/*
 * Gates startup on two checks, a single running copy and a runtime major version of at least 4,
 * and calls base startup only when both pass.
 */
using System;
using System.Windows;
using System.Diagnostics;


namespace Gui
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            string processName = Process.GetCurrentProcess().ProcessName;
            // The lookup by name includes this process itself, so only a count above one means
            // another copy exists.
            Process[] sameProcesses = Process.GetProcessesByName(processName);
            if (sameProcesses.Length > 1)
            {
                // another instance is already running, quit this one
                Process.GetCurrentProcess().Kill();
                return;
            }


            if (Environment.Version.Major < 4)
            {
                MessageBox.Show(".NET Framework 4.0 required", "3DMark 11 GUI");
                Application.Current.Shutdown();
                return;
            }
            base.OnStartup(e);
        }

    }

}
