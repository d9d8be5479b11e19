/*
 * Modal window offering an upgrade. The static ShowDialog constructs it with a target address and
 * blocks until it is closed. The constructor stores the address before InitializeComponent, and
 * the buy button passes it to the shell, which opens it with the default handler. The close button
 * only closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using App.Conversion;

namespace Gui
{
    /// <summary>
    /// Dialog that offers an upgrade and opens the given address in the browser.
    /// </summary>
    public partial class Upgrade3DMark11 : Window
    {
        String upgradeUrl;

        public static void ShowDialog(string upgradeUrl)
        {
            Upgrade3DMark11 upgradeDialog = new Upgrade3DMark11(upgradeUrl);
            upgradeDialog.ShowDialog();
        }

        private string GetResString(string resourceName)
        {
            string resString = Application.Current.Resources[resourceName] as string;
            return resString ?? StringTable.ReadTextAt6192Len2();
        }

        public Upgrade3DMark11(string upgradeUrl)
        {
            this.upgradeUrl = upgradeUrl;

            InitializeComponent();
        }

        private void buybtnClick(object sender, RoutedEventArgs e)
        {
            Process browser = new Process();
            browser.StartInfo.UseShellExecute = true;
            browser.StartInfo.FileName = upgradeUrl;
            browser.Start();
        }


        private void closebtnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
