/*
 * Sets the WPF application's startup page from a string-table URI and stops startup on runtimes
 * whose major version is below 4.
 */
using System;
using System.Windows;
using App.Conversion;

namespace Gui {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application {
        public App() {
            StartupUri = new Uri(StringTable.ReadTextAt5754Len36(), UriKind.Relative);
        }

        protected override void OnStartup(StartupEventArgs e) {
            // Returning before base.OnStartup means Startup event handlers never run, and
            // Shutdown(-1) sets the exit code.
            if (Environment.Version.Major < 4) {
                MessageBox.Show(StringTable.ReadTextAt14562Len54(), StringTable.ReadTextAt14194Len26());
                this.Shutdown(-1);
                return;
            }
            base.OnStartup(e);
        }
    }
}
