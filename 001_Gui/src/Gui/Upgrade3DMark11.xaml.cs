/*
 * Modal prompt holding an upgrade URL given by the caller. The upgrade button opens that URL
 * through the shell's default handler and leaves the window open, while the later button just
 * closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Gui
{
	/// <summary>
	/// Interaction logic for Upgrade3DMark11.xaml
	/// </summary>
	public partial class Upgrade3DMark11 : Window
	{

                /// <summary>
                /// Set once in the constructor and passed unchanged to the shell, so it must be a
                /// URL or path the shell can open.
                /// </summary>
                private string m_upgradeUrl;
                /// <summary>
                /// Returns only after the window closes.
                /// </summary>
                public static void ShowDialog(string upgradeUrl)
                {
                        Upgrade3DMark11 dialog = new Upgrade3DMark11(upgradeUrl);
                        dialog.ShowDialog();

                }

        private string GetString(string key)
        {
            string text = Application.Current.Resources[key] as string;
            if (text == null)
                return "—";
            return text;
        }


        public Upgrade3DMark11(string upgradeUrl)
        {
            m_upgradeUrl = upgradeUrl;
            this.InitializeComponent();
        }

        private void UpgradeButton_Click(object sender, RoutedEventArgs e)
        {
                System.Diagnostics.Process browser = new System.Diagnostics.Process();
		browser.StartInfo.UseShellExecute = true;
                browser.StartInfo.FileName = m_upgradeUrl;
                browser.Start();


        }

        private void LaterButton_Click(object sender, RoutedEventArgs e)
        {

	        this.Close();
        }
	}
}
