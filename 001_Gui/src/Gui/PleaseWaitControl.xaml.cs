/*
 * Code-behind for a waiting indicator control; the constructor only builds the visual tree defined
 * in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace Gui
{
    /// <summary>
    /// Interaction logic for PleaseWaitControl.xaml
    /// </summary>
    public partial class PleaseWaitControl : UserControl
    {
		public PleaseWaitControl()
		{
			this.InitializeComponent();
        }

    }
}
