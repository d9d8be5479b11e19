/*
 * Shows a modal error window with a short and a detailed text looked up in the application
 * resources by error code. The short text falls back to a generic unknown-error entry, and the
 * detailed text prefers a verbose resource over the caller's message. The buttons copy the detail,
 * open help or support links through the shell, or close the window.
 */
using System.Diagnostics;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Gui
{
	/// <summary>
	/// Interaction logic for ErrorDialog.xaml
	/// </summary>
	public partial class ErrorDialog : Window
	{
        public static void ShowDialog(string errorCode, string errorMessage)
                {
                        ErrorDialog dialog = new ErrorDialog(errorCode, errorMessage);
                        dialog.ShowDialog();

                }

        /// <summary>
        /// Gives a dash for missing or non-string resources, so callers always get a string.
        /// </summary>
        private string GetString(string key)
        {

            string text = Application.Current.Resources[key] as string;
            if (text == null)
                return "—";
            return text;
        }
                public ErrorDialog(string errorCode, string errorMessage)
                {
                        // For code "42" the keys are "error.42" and "error.verbose.42".
                        string simpleErrorKey = "error." + errorCode;
                        string verboseErrorKey = "error.verbose." + errorCode;
                        string simpleErrorMessage;

                        if (Application.Current.Resources.Contains(simpleErrorKey))
                        {
                                simpleErrorMessage = GetString(simpleErrorKey);
                        }
                        else
                        {
                                simpleErrorMessage = GetString("error.unknown_generic_error");
                        }

                        // A verbose resource overrides the message passed in; the short text fills
                        // in only when neither exists.
                        if (Application.Current.Resources.Contains(verboseErrorKey))
                        {
                                errorMessage = GetString(verboseErrorKey);
                        }

                        if (errorMessage == null)
                        {
                                errorMessage = simpleErrorMessage;
                        }

                        // The text boxes exist only after InitializeComponent, so filling them
                        // must follow it.
                        InitializeComponent();

                        SimpleErrorTextBox.Text = simpleErrorMessage;
                        ErrorMessageTextBox.Text = errorMessage;
                }



        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(ErrorMessageTextBox.Text);
        }
        private void SupportButton_Click(object sender, RoutedEventArgs e)
        {
            Process browser = new Process();
            browser.StartInfo.UseShellExecute = true;
            // The link comes from the resources, so it follows the loaded language; with shell
            // execution the default browser opens it.
            browser.StartInfo.FileName = GetString("tab.help.supportUrl");
            browser.Start();
            browser.Dispose();
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void FAQButton_Click(object sender, RoutedEventArgs e)
        {
            Process browser = new Process();
            browser.StartInfo.UseShellExecute = true;
            browser.StartInfo.FileName = GetString("tab.help.faqUrl");
            browser.Start();
            browser.Dispose();
        }


    }
}
