namespace Gui
{
    using System.Windows.Data;

    /// <summary>
    /// A two-way binding whose source is the application settings in the .config file.
    /// </summary>
    public class SettingsBindingExtension : Binding
    {
        public SettingsBindingExtension()
        {
            this.Initialize();
        }

        public SettingsBindingExtension(string path)
            : base(path)
        {
            this.Initialize();
        }

        private void Initialize()
        {
            // Every constructor ends here, so these bindings always read and write
            // Settings.Default in both directions.
            this.Source = Gui.Properties.Settings.Default;
            this.Mode = BindingMode.TwoWay;
        }
    } 
}
