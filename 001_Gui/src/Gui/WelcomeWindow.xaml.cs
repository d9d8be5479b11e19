namespace Gui
{
    using Diag = System.Diagnostics;
    using Windows = System.Windows;
    using Xml = System.Xml;
    using Configuration = System.Configuration;
    using Reflection = System.Reflection;
    using Minotec.BenchmarkUtility;
    using IO = System.IO;
    using UiCore.Code;

    /// <summary>
    /// Welcome window.
    /// </summary>
    public partial class WelcomeWindow : Windows.Window
    {
        /// <summary>
        /// On success the constructor always ends in Launch, which opens the main window and closes
        /// this one.
        /// </summary>
        public WelcomeWindow()
        {
            try
            {
                LocaleSetting.GetInstance().Init();
            }
            catch (Configuration.ConfigurationErrorsException)
            {
                // A ConfigurationErrorsException shows this dialog, and startup then continues.
                SettingsError errorWindow = new SettingsError();
                System.Drawing.Rectangle rect = System.Windows.Forms.Screen.GetBounds(new System.Drawing.Point(0, 0));
                // The dialog sits near the centre of the screen containing (0,0), but never closer
                // than 100 pixels to its left or top edge. For example, 1920x1080 gives Left 860
                // and Top 440.
                errorWindow.Left = System.Math.Max(100, rect.Width / 2 - 100);
                errorWindow.Top = System.Math.Max(100, rect.Height / 2 - 100);
                errorWindow.ShowDialog();
            }

            // The named controls, such as AdTitle, exist only after this call, so the font changes
            // below must follow it.
            this.InitializeComponent();

            try
            {
                // Get AssemblyFileVersion.
                Reflection.Assembly assembly = Reflection.Assembly.GetExecutingAssembly();
                // 3DMarks 11 assembly always has the version attribute.
                Reflection.AssemblyFileVersionAttribute version = System.Attribute.GetCustomAttribute(assembly, typeof(Reflection.AssemblyFileVersionAttribute)) as Reflection.AssemblyFileVersionAttribute;
                // If the attribute is missing, "as" yields null and the access throws; the generic
                // catch below handles it.
                this.m_AssemblyVersion = version.Version;
                // Create and initialize the system information.
                this.m_SystemInfo = BenchmarkUtilityFactory.CreateSystemInfo();
                this.m_SystemInfo.Init();

                // Initialize the graphics device capabilities.
                GraphicsDeviceCaps.Initialize();

                // Check that the best device supports DirectX 11 feature level.
                GraphicsDeviceCaps caps = GraphicsDeviceCaps.BestInstance;
                // This only warns the user; startup continues below feature level 11.
                if (caps.DxFeatureLevel.MajorVersion < 11)
                {
                    // Warn the user that the hardware does not support DirectX 11.
                    ErrorDialog.ShowDialog("dx11_hardware_required", "3DMark 11 has found DirectX 11 system files, but your graphics adapter reports that it supports only Direct X " + caps.DxFeatureLevel.ToString() + ".\n\n3DMark 11 requires both DirectX 11 system files and DirectX 11 capable hardware to run. If you are certain that you have DirectX 11 hardware present, there may be a problem with your video drivers. See 3DMark 11 FAQ for more information.");
                }

                // German gets smaller titles than the XAML values, 16 instead of 18 and 12 instead
                // of 14.
                if(LocaleSetting.GetInstance().GetCurrentLocale().Name == "de-DE")
                {
                    AdTitle.FontSize = 12;
                    WelcomeTitle.FontSize = 16;
                }

                // This must exist before CheckFirstRunSettings, which sets its installation id.
                this.m_FeatureManager = new FeatureManager();
            
                // Check the first run settings.
                CheckFirstRunSettings();

                // Read the software registry to check if key is found. Since the upgrade key can be also put in with the 3dmark11_keys.dmk file,
                // its not enough to check the validity of the key only from registry.
                string key = this.m_FeatureManager.LoadKey();
            
                // An empty key from the file falls back to the registry. If both are empty, the
                // empty key is still validated online.
                if (key.Length == 0)
                {
                    // LoadKey() return empty if key was not saved as 3dmark keyfile. Check the registry if the key can be read from there.
                    key = this.readKeyFromRegistry();
                }

                // IsKeyUpgraded also sets Settings.Edition. A rejected key stores "" instead.
                if (this.IsKeyUpgraded(key))
                {
                    // save key.
                    this.m_FeatureManager.SaveKey(key);
                }
                else
                {
                    // no upgrade key, or invalid upgrade key, use default key.
                    this.m_FeatureManager.SaveKey("");
                }

                // Launch the application.
                this.Launch();
            }
            catch (Xml.XmlException ex)
            {
                // On any error no main window opens and this window closes.
                ErrorDialog.ShowDialog("unknown_generic_error", ex.Message);
                this.Close();
            }
            catch (System.Exception ex)
            {
                ErrorDialog.ShowDialog("unknown_generic_error", ex.Message);
                this.Close();
            }
        }

        /// <summary>
        /// Validate the key.
        /// </summary>
        /// <param name="upgradeKey">Ugrade key.</param>
        /// <returns>True if key validated.</returns>
        private bool IsKeyUpgraded(string upgradeKey)
        {
            string fail_code;
            string fail_reason;

            // The outcome is read back through the "Edition" feature value, not through a return
            // value.
            this.m_FeatureManager.ValidateKeyOnline(upgradeKey, this.m_AssemblyVersion, this.m_SystemInfo.GetBinaryVersion(), LocaleSetting.GetInstance().GetCurrentLocale().Name, out fail_code, out fail_reason);
            
            // fetch edition info.
            string edition = this.m_FeatureManager.GetFeatureValue("Edition");

            // Basic=0, Advanced=1, Professional=2, Developer=3. Any other value, including null,
            // falls back to 0.
            if (edition == "Basic")
                Gui.Properties.Settings.Default.Edition = 0;
            else if (edition == "Advanced")
                Gui.Properties.Settings.Default.Edition = 1;
            else if (edition == "Professional")
                Gui.Properties.Settings.Default.Edition = 2;
            else if (edition == "Developer")
                Gui.Properties.Settings.Default.Edition = 3;
            else
                Gui.Properties.Settings.Default.Edition = 0;

            // Upgraded editions are valid keys.
            if (edition == "Advanced" || edition == "Professional" || edition == "Developer")
            {
                return true;
            }

            // The failure dialog appears only when validation supplied a non-empty code.
            if (fail_code != null && fail_code.Length > 0)
            {
                ErrorDialog.ShowDialog("invalid_upgrade_key", fail_code + "\n" + fail_reason);
            }

            return false;
        }

        /// <summary>
        /// Handles the Click event of the register button.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void RegisterButton_Click(object sender, Windows.RoutedEventArgs e)
        {
            // Any earlier error is cleared so the label reflects only this attempt. Validation
            // rewrites Settings.Edition even when the key is rejected.
            this.ErrorInvalidUpgradeKey.Visibility = Windows.Visibility.Hidden;

            if (this.IsKeyUpgraded(this.RegisterTextBox.Text))
            {
                // Valid upgrade key, save upgrade key into reg.
                this.m_FeatureManager.SaveKey(this.RegisterTextBox.Text);

                // Launch the application.
                this.Launch();
                return;
            }

            // show error message
            this.ErrorInvalidUpgradeKey.Visibility = Windows.Visibility.Visible;
        }

        /// <summary>
        /// Check if the application is running first time.
        /// </summary>        
        private void CheckFirstRunSettings()
        {
            string currentVersion = "";

            try 
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(assembly.Location);
                // The executable's last write time serves as the version string. DateTime.ToString
                // follows the current culture, so a culture change also counts as a new version.
                // If reading fails, the empty string is used.
                currentVersion = fileInfo.LastWriteTime.ToString();
            }
            catch (System.Exception)
            {
                // ok to fail
            }

            m_FeatureManager.SetInstallationId(currentVersion);

            this.m_FeatureManager.SetInstallationId(currentVersion);

            // Any change in that string resets all user settings once. The new string is then
            // stored, so the next start is not a first run.
            if (Gui.Properties.Settings.Default.App_FirstRun != currentVersion)
            {
                this.IsFirstRun = true;
                // Reset must come before the assignments below, or it would wipe them.
                Gui.Properties.Settings.Default.Reset();   
                Gui.Properties.Settings.Default.App_FirstRun = currentVersion; 
                Gui.Properties.Settings.Default.SelectedTabIndex = 0;                
            }
        }

        /// <summary>
        /// Launch
        /// </summary>
        private void Launch()
        {
            this.Hide();

            try
            {
                ResultManager resultManager = new ResultManager(this.m_AssemblyVersion, this.m_SystemInfo.GetBinaryVersion());
                Window1 mainWindow = new Window1(this.m_FeatureManager, this.m_SystemInfo, resultManager);
                mainWindow.Show();
            }
            catch (System.Exception ex)
            {
                // If the main window cannot be created, the application exits with code 1.
                ErrorDialog.ShowDialog("unknown_generic_error", ex.Message);
                this.Close();
                Windows.Application.Current.Shutdown(1);
            }

            // This runs after Window1.Show, so the main window is already open when this one
            // closes.
            this.Close();
        }

        /// <summary>
        /// Gets the string from application resources (localization files)
        /// Returns "—" if the string does not exist
        /// </summary>
        /// <param name="key">The key of the string to return.</param>
        /// <returns>A string, either the found resource string or "—"</returns>
        private string GetString(string key)
        {
            // A missing or non-string resource yields "—".
            string s = Windows.Application.Current.Resources[key] as string;
            if (s != null)
                return s;
            else
                return "—";
        }

        private string readKeyFromRegistry()
        {
            string upgradeKey = "";

            try
            {
                Microsoft.Win32.RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey pKey = rKey.OpenSubKey(@"Software\Minotec\3DMark11\");

                // A missing subkey or value makes this line throw. The catch turns that into an
                // empty key.
                upgradeKey = pKey.GetValue("KeyCode").ToString();      
            }
            catch (System.Exception)
            {
                upgradeKey = "";
            }

            return upgradeKey;
        }

        private void UpgradeButton_Click(object sender, Windows.RoutedEventArgs e)
        {
            Diag.Process process = new Diag.Process();
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.FileName = this.GetString("tab.help.upgradeUrl");
            process.Start();
        }

        private void UpgradeLaterButton_Click(object sender, Windows.RoutedEventArgs e)
        {
            this.Launch();
        }

        /// <summary>
        /// Clear the text box if it's first time user focuses on it
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event args</param>
        private void RegisterTextBox_GotFocus(object sender, Windows.RoutedEventArgs e)
        {           
            // Only the first focus clears the placeholder; later focus keeps what the user typed.
            if (!this.RegisterTextBox_Cleared)
            {
                (sender as Windows.Controls.TextBox).Clear();
                this.RegisterTextBox_Cleared = true;
            }       
        }

        private UiCore.Code.FeatureManager m_FeatureManager = null;

        private string m_AssemblyVersion = "";

        private ISystemInfo m_SystemInfo = null;

        private bool IsFirstRun = false;

        private bool RegisterTextBox_Cleared = false;
    }
}
