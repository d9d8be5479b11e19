/*
 * Window reporting a settings problem, whose close button ends the whole process with exit code 0
 * rather than returning to the caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Gui
{
	/// <summary>
	/// Interaction logic for SettingsError.xaml
	/// </summary>
	public partial class SettingsError : Window
	{
        public SettingsError()
		{
			this.InitializeComponent();
		}

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            Environment.Exit(0);
        }
	}
}
