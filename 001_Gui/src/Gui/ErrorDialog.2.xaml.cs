/*
 * Modal error window whose title and body come from application resources keyed by the error code.
 * The static ShowDialog builds the dialog and blocks until it closes. The constructor resolves
 * both texts before InitializeComponent and then fills TitleText and MessageText. The buttons copy
 * the body to the clipboard, open a resource-named target through the shell, or close the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using App.Conversion;

namespace Gui {
    /// <summary>
    /// Interaction logic for ErrorDialog.xaml
    /// </summary>
    public partial class ErrorDialog : Window {
        public static void ShowDialog(string errorCode, string errorMessage) {
            ErrorDialog dlg = new ErrorDialog(errorCode, errorMessage);
            dlg.ShowDialog();
        }

        private string GetResString(string resourceName) {
            string resString = Application.Current.Resources[resourceName] as string;
            // A missing key or a non-string value yields the string-table fallback, so callers
            // never receive null from here.
            return resString ?? StringTable.ReadTextAt6192Len2();
        }

        public ErrorDialog(string errorCode, string errorMessage) {
            // Two resource names are formed by appending the error code to two different prefixes,
            // one for the title and one for the message.
            string primaryRes = StringTable.ReadTextAt3612Len12() + errorCode;
            string fallbackRes = StringTable.ReadTextAt3612Len28() + errorCode;

            string primaryMessage;
            if (Application.Current.Resources.Contains(primaryRes)) {
                primaryMessage = GetResString(primaryRes);
            } else {
                // Without a code-specific title, the generic title resource is used.
                primaryMessage = GetResString(StringTable.ReadTextAt10382Len54());
            }

            // A code-specific message resource replaces the caller's text. If the caller passed
            // null and no such resource exists, the title text is shown as the message.
            if (Application.Current.Resources.Contains(fallbackRes)) {
                errorMessage = GetResString(fallbackRes);
            }

            if (errorMessage == null) {
                errorMessage = primaryMessage;
            }

            // TitleText and MessageText exist only after InitializeComponent has run.
            InitializeComponent();
            TitleText.Text = primaryMessage;
            MessageText.Text = errorMessage;
        }

        private void copyClick(object sender, RoutedEventArgs e) {
            Clipboard.SetText(MessageText.Text);
        }

        private void helpClick(object sender, RoutedEventArgs e) {
            Process browser = new Process();
            browser.StartInfo.UseShellExecute = true;
            // The target is read from the merged resources, so the active locale dictionary
            // decides what the shell opens.
            browser.StartInfo.FileName = GetResString(StringTable.ReadTextAt1870Len38());

            browser.Start();
        }

        private void closeClick(object sender, RoutedEventArgs e) {
            this.Close();
        }
    }
}
