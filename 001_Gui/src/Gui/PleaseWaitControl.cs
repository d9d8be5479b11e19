using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using App.Conversion;

namespace Gui
{
    /// <summary>
    /// Interaction logic for PleaseWaitControl.xaml
    /// </summary>
    public partial class PleaseWaitControl : UserControl
    {
        /// <summary>
        /// This only loads the markup. The class adds no behavior of its own.
        /// </summary>
        public PleaseWaitControl()
        {
            InitializeComponent();
        }
    }
}
