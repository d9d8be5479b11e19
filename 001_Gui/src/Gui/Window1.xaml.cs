/*
 * Drives a graphics benchmark from its main window: persisted settings and the licensed edition
 * become benchmark XML, the benchmark runs, and its output becomes a scored result that is shown,
 * saved, exported or posted. Slow work runs on a worker thread or through benchmark events while
 * the UI thread waits in a nested dispatcher frame. Outcomes come back through shared fields such
 * as threadError, benchmarkCanceled and benchmarkError. The edition value decides which tabs and
 * panels appear, and preset buttons write fixed settings tuples that IsEntry, IsPerformance and
 * IsExtreme compare against. Language changes rebuild localized text and label fonts, and a
 * startup thread checks for a newer version.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using App.Conversion;
using Minotec.BenchmarkUtility;
using UiCore.Code;
using Gui.Code;

namespace Gui
{
    public partial class Window1 : Window
    {
        /// <summary>
        /// Error message handed back from a worker thread; null means the work succeeded. Callers
        /// clear it before starting the thread and rethrow it as an Exception once the nested frame
        /// returns.
        /// </summary>
        string threadError;
        /// <summary>
        /// Set by a Cancel event during the current run and reset at the start of each DoRunTest.
        /// It stops Loop repetition and keeps RunTest and RunButton from using the run's output.
        /// </summary>
        bool benchmarkCanceled;
        /// <summary>
        /// Set by an Error event during the current run and reset by DoRunTest, with the same
        /// effect on looping and result building as benchmarkCanceled.
        /// </summary>
        bool benchmarkError;
        /// <summary>
        /// First message reported by a Cancel or Error event in a run; later messages are dropped
        /// because the handler only fills it while it is null.
        /// </summary>
        string benchmarkMessage;
        /// <summary>
        /// Last value passed to SetResultControlFields.
        /// </summary>
        bool resultAvailable;
        /// <summary>
        /// Latches to true the first time a result is shown and is never reset in this class, so
        /// SetOfflineResult keeps the result status text from then on.
        /// </summary>
        bool hasResult;
        /// <summary>
        /// Validates, stores and loads licence keys and answers feature queries such as the edition
        /// value.
        /// </summary>
        FeatureManager featureManager;
        /// <summary>
        /// Holds the current result; it is cleared, built, loaded, saved, reparsed and posted
        /// through this object.
        /// </summary>
        ResultManager resultManager;
        /// <summary>
        /// Collected before runs when ScanSystemInfo is on, passed into the result, and shut down
        /// in Deinit.
        /// </summary>
        ISystemInfo systemInfo;
        /// <summary>
        /// Shared by CollectSystemInfoIfNeeded, PostOnline and DoRunTest to run a nested message loop. Each
        /// caller sets Continue to true before PushFrame, and the worker thread or the EndBenchmark
        /// event sets it to false so that PushFrame returns.
        /// </summary>
        DispatcherFrame dispatcherFrame = new DispatcherFrame();
        /// <summary>
        /// Turns result XML into a viewable or savable form, used when ShowResultsAsXML is on and
        /// by ExportResults.
        /// </summary>
        ResultFormatter resultFormatter = new ResultFormatter();

        /// <summary>
        /// References to three tabs so UpdateEdition can take them out of MainTabControl and put
        /// them back; once removed, a tab is no longer reachable through Items.
        /// </summary>
        TabItem tabItemEntry;
        TabItem tabItemAdvanced;
        TabItem tabItemDevelop;

        /// <summary>
        /// Directory of the executing assembly. DoRunTest makes it the current directory for the
        /// run, and RunTest records it in the result.
        /// </summary>
        string appDirectory;
        /// <summary>
        /// Written by the version-check thread on failure; nothing in this class displays it.
        /// </summary>
        string upgradeError = "";
        /// <summary>
        /// File version from the assembly's AssemblyFileVersionAttribute, shown in VersionLabel and
        /// sent with the version check.
        /// </summary>
        string binaryValue;
        /// <summary>
        /// Written by the version-check thread before it invokes ShowUpgradeResults on the UI
        /// thread, which reads it together with latestVersion.
        /// </summary>
        bool upgradeAvailable;
        string latestVersion = "";
        /// <summary>
        /// Becomes true the first time the licence box gets focus and clears its placeholder; after
        /// that ApplyLocale stops overwriting the box with localized placeholder text.
        /// </summary>
        bool licenseKeyCleared;
        /// <summary>
        /// Starts true so that selection events raised while the constructor fills LanguageComboBox
        /// are ignored; UpdateLanguageSelector clears it when it finishes.
        /// </summary>
        bool selectionChangedByCode = true;

        /// <summary>
        /// Label font sizes recorded by StoreFontSizes. DownscaleScreen restores them before
        /// UpscaleScreen enlarges labels for one locale, so repeated language switches never grow
        /// fonts cumulatively.
        /// </summary>
        Dictionary<System.Windows.Controls.Label, double> fontSizes = new Dictionary<System.Windows.Controls.Label, double>();

        /// <summary>
        /// Language item names are this prefix followed by the locale's LCID, and
        /// LanguageSelectionChanged strips the prefix to get the LCID back, so items are built and
        /// read with the same prefix.
        /// </summary>
        readonly static string MENU_LANGUAGE_PREFIX = StringTable.ReadTextAt8128Len20();

        /// <summary>
        /// Signature used to marshal ShowUpgradeResults onto the UI thread with Dispatcher.Invoke.
        /// </summary>
        private delegate void ShowUpgradeCallback();

        /// <summary>
        /// Looks the key up in the application resources; a missing key or a non-string resource
        /// yields a fixed fallback text from the string table instead of null.
        /// </summary>
        private string LoadAppLocalizedResource(string key)
        {
            string text = Application.Current.Resources[key] as string;
            if (text == null)
                return StringTable.ReadTextAt6192Len2();
            return text;
        }

        /// <summary>
        /// Order matters: controls exist only after InitializeComponent, the tab references must be
        /// taken before UpdateEdition removes tabs, and the saved tab index is checked against the
        /// item count only after UpdateEdition has settled which tabs are present.
        /// </summary>
        public Window1(FeatureManager featureManager, ISystemInfo systemInfo, ResultManager resultManager)
        {
            // Read first, before UpdateEdition and the tab restore below change the tab control.
            int tabIndex = Gui.Properties.Settings.Default.SelectedTabIndex;

            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            this.featureManager = featureManager;
            this.systemInfo = systemInfo;
            this.resultManager = resultManager;

            InitializeComponent();

            tabItemEntry = PresetTab;
            tabItemAdvanced = CustomTab;
            tabItemDevelop = ProTab;

            // Version reported by the system info component, shown next to this assembly's own
            // file version.
            BinaryVersionLabel.Content = this.systemInfo.GetBinaryVersion();

            System.Reflection.AssemblyFileVersionAttribute attr = System.Attribute.GetCustomAttribute(assembly, typeof(System.Reflection.AssemblyFileVersionAttribute)) as System.Reflection.AssemblyFileVersionAttribute;
            binaryValue = attr.Version;
            VersionLabel.Content = binaryValue;

            System.Reflection.AssemblyCopyrightAttribute attrCopyright = System.Attribute.GetCustomAttribute(assembly, typeof(System.Reflection.AssemblyCopyrightAttribute)) as System.Reflection.AssemblyCopyrightAttribute;
            CopyrightTextBlock.Text = attrCopyright.Copyright;

            // GetFullPath normalizes the assembly location before its directory is taken.
            appDirectory = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(assembly.Location));
            UpdateEdition();
            UpdateLanguageSelector();

            // Fills the setting labels from the current settings now that the controls exist.
            UpdateSettingLabels();

            // open the previously selected tab
            if (tabIndex < MainTabControl.Items.Count)
                MainTabControl.SelectedIndex = tabIndex;

            // Check for a result file given on the command line
            string[] args = System.Environment.GetCommandLineArgs();
            // args[0] is the program itself, so a non-empty second argument is taken as a result
            // file to load. LoadAndShowResult is not wrapped in a try here, so its exceptions
            // leave the constructor.
            if (args.Count() > 1 && args[1].Length > 0)
                LoadAndShowResult(args[1]);

            // create work folder in MyDocuments
            string myDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // The work folder is the Personal folder plus a fixed suffix. It becomes the current
            // directory, so relative file paths used later resolve there; DoRunTest switches to
            // appDirectory only for the length of a run.
            string workFolder = myDocumentsPath + StringTable.ReadTextAt1520Len20();
            if (!Directory.Exists(workFolder))
                Directory.CreateDirectory(workFolder);
            Directory.SetCurrentDirectory(workFolder);

            // Remember label font sizes once the window is fully built
            StoreFontSizes(this);
            // Starts the version check on its own thread and returns at once.
            CheckLatestVersion();
        }

        /// <summary>
        /// Shuts down system info and saves settings. Both calls share one try, so an exception
        /// from systemInfo.Deinit also skips the save, and no exception leaves this method.
        /// </summary>
        public void Deinit()
        {
            try
            {
                // final exit of systeminfo
                if (systemInfo != null)
                    systemInfo.Deinit();

                Gui.Properties.Settings.Default.Save();
            }
            catch (Exception) { }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            Deinit();
        }

        /// <summary>
        /// Z index 200 lifts the overlay above the other panels. Disabling the window blocks input
        /// while nested frames keep pumping messages during long work; hiding the overlay always
        /// re-enables the window.
        /// </summary>
        private void ShowWaitControl(bool show)
        {
            if(show)
            {
                Panel.SetZIndex(PleaseWaitOverlay, 200);
                PleaseWaitOverlay.Visibility = System.Windows.Visibility.Visible;
                IsEnabled = false;
            }
            else
            {
                PleaseWaitOverlay.Visibility = System.Windows.Visibility.Collapsed;
                IsEnabled = true;
            }
        }

        /// <summary>
        /// Hides the wait overlay but keeps the window disabled while the modal error dialog is up.
        /// If the error text contains one of two known marker texts, that marker replaces the
        /// title; the first marker is checked first.
        /// </summary>
        void ShowError(string title, string error)
        {
            ShowWaitControl(false);
            IsEnabled = false;

            if(error.Contains(StringTable.ReadTextAt988Len34()))
            {
                title = StringTable.ReadTextAt988Len34();
            }
            else if(error.Contains(StringTable.ReadTextAt8446Len62()))
            {
                title = StringTable.ReadTextAt8446Len62();
            }
            ErrorDialog.ShowDialog(title, error);
            IsEnabled = true;
        }

        /// <summary>
        /// Runs the preset flow. A Direct3D feature level below 11 stops here with an error that
        /// includes the reported level. Any exception during collection or runs ends in one error
        /// dialog, and the wait overlay is hidden at the end in every case.
        /// </summary>
        void RunButton(object sender, RoutedEventArgs e)
        {
            GraphicsDeviceCaps caps = GraphicsDeviceCaps.Instance;
            if (caps.DxFeatureLevel.MajorVersion < 11)
            {
                ShowError(StringTable.ReadTextAt7146Len44(), StringTable.ReadTextAt16790Len86() +
                          caps.DxFeatureLevel.ToString());
                return;
            }

            ShowWaitControl(true);
            try
            {
                CollectSystemInfoIfNeeded();

                // Edition 0 always runs the Performance preset whatever radio is checked;
                // otherwise the checked preset radio decides, with Extreme when neither Entry nor
                // Performance is checked.
                PresetType tests;
                if (Gui.Properties.Settings.Default.Edition == 0)
                    tests = PresetType.Performance;
                else if (EntryPresetRadio.IsChecked == true)
                    tests = PresetType.Entry;
                else if (PerformancePresetRadio.IsChecked == true)
                    tests = PresetType.Performance;
                else
                    tests = PresetType.Extreme;

                // The full run is a demo followed by the benchmark; the benchmark starts only if
                // the demo ended with neither a cancel nor an error, as DoRunTest recorded in the
                // flags.
                if (StartPresetRadio.IsChecked == true)
                {
                    RunDemo(tests);
                    if (!benchmarkError && !benchmarkCanceled)
                        RunTest(LaunchType.Benchmark, tests);
                }
                else
                {
                    // Otherwise the benchmark alone or the demo alone runs, chosen by radio; if
                    // neither radio is checked nothing runs.
                    if (BenchmarkRadio.IsChecked == true)
                        RunTest(LaunchType.Benchmark, tests);
                    else if (AdvancedPresetRadio.IsChecked == true)
                        RunDemo(tests);
                }
            }
            catch (System.Exception ex)
            {
                ShowError(StringTable.ReadTextAt4860Len54(), ex.Message);
            }

            ShowWaitControl(false);
        }

        /// <summary>
        /// Runs the custom benchmark with the same feature level gate, overlay and error handling
        /// as RunButton.
        /// </summary>
        private void AdvanceButton(object sender, EventArgs e)
        {
            GraphicsDeviceCaps caps = GraphicsDeviceCaps.Instance;
            if (caps.DxFeatureLevel.MajorVersion < 11)
            {
                ShowError(StringTable.ReadTextAt7146Len44(), StringTable.ReadTextAt16790Len86() +
                          caps.DxFeatureLevel.ToString());
                return;
            }

            ShowWaitControl(true);
            try
            {
                CollectSystemInfoIfNeeded();

                PresetType tests = PresetType.Custom;
                // Current settings are tagged with a named preset only when they match its full
                // tuple exactly; any other mix stays Custom. Entry is tested before Performance
                // and Extreme.
                if (IsEntry())
                    tests = PresetType.Entry;
                else if (IsPerformance())
                    tests = PresetType.Performance;
                else if (IsExtreme())
                    tests = PresetType.Extreme;

                RunTest(LaunchType.Advanced, tests);
            }
            catch (System.Exception ex)
            {
                ShowError(StringTable.ReadTextAt4860Len54(), ex.Message);
            }
            ShowWaitControl(false);
        }

        /// <summary>
        /// Demo output is discarded, and whether any test is selected is not checked here.
        /// </summary>
        void RunDemo(PresetType tests)
        {
            string demoXml = CreateTestXml(LaunchType.Demo, tests);
            DoRunTest(demoXml);
        }

        /// <summary>
        /// Runs a benchmark and, if it ends with neither cancel nor error, turns its output into
        /// the current result. The PresetType picks the Preset used for scoring; any value outside
        /// the three named presets becomes Custom.
        /// </summary>
        void RunTest(LaunchType test, PresetType tests)
        {
            Preset preset;
            switch (tests)
            {
            case PresetType.Entry: preset = new Preset(Preset.Enum.Entry); break;
            case PresetType.Performance: preset = new Preset(Preset.Enum.Performance); break;
            case PresetType.Extreme: preset = new Preset(Preset.Enum.Extreme); break;
            default: preset = new Preset(Preset.Enum.Custom); break;
            }

            // The previous result is cleared before anything else, so it is gone even when no
            // tests are selected and the method returns early.
            resultManager.Clear();

            bool testsSelected = false;
            // When no test is selected the run is skipped entirely.
            string testXml = CreateTestXml(test, tests, out testsSelected);
            if (!testsSelected)
                return;

            string resultXml = DoRunTest(testXml);

            if (!benchmarkCanceled && !benchmarkError)
            {
                // Result assembly: raw run output, the score for the chosen preset, then
                // application info. System info is included only when ScanSystemInfo is on;
                // otherwise null is passed.
                ResultXmlBuilder resultXmlBuilder = new ResultXmlBuilder();
                resultXmlBuilder.AddBenchmarkRunResults(resultXml);
                resultXmlBuilder.Calculate3DMarkScore(preset);
                resultXmlBuilder.AddApplicationInfo(VersionLabel.Content.ToString(),
                                                    appDirectory,
                                                    featureManager.LoadKey(),
                                                    preset,
                                                    Gui.Properties.Settings.Default.ScanSystemInfo ? systemInfo : null,
                                                    LocaleSetting.GetInstance().GetCurrentLocale().Name,
                                                    StringTable.ReadTextAt12650Len6());
                // ResultManager builds its stored result from the assembled XML;
                // SetResultControlFields then refreshes the score fields and switches to the
                // results tab.
                resultManager.BuildResult(resultXmlBuilder.Xml, systemInfo);

                SetResultControlFields(true);

                // XML view and automatic posting exclude each other: with ShowResultsAsXML on, the
                // result is not posted here. A posting failure throws out to the caller's error
                // dialog.
                if (Gui.Properties.Settings.Default.ShowResultsAsXML)
                {
                    resultFormatter.Format(resultXmlBuilder.Xml);
                    resultFormatter.View();
                }
                else
                {
                    if (Gui.Properties.Settings.Default.IsAutoOnlineEnabled)
                        PostOnline();
                }
            }
        }

        /// <summary>
        /// Convenience overload for callers that ignore whether any test is selected.
        /// </summary>
        string CreateTestXml(LaunchType testType, PresetType tests)
        {
            bool testsSelected;
            return CreateTestXml(testType, tests, out testsSelected);
        }

        /// <summary>
        /// Converts the persisted settings, launch type, preset and system info into benchmark
        /// settings and a test selection, builds the benchmark XmlDocument from both and returns it
        /// serialized as a string. testsSelected reports whether the selection has at least one
        /// test.
        /// </summary>
        string CreateTestXml(LaunchType testType, PresetType tests, out bool testsSelected)
        {
            UiCoreConverter converter = new UiCoreConverter();
            UiCore.Code.Settings settings = converter.ConvertSettings(Gui.Properties.Settings.Default, testType, tests, this, systemInfo);
            TestSelection testSelection = converter.ConvertTestSelection(Gui.Properties.Settings.Default, testType);
            testsSelected = testSelection.IsSomeSelected();

            BenchmarkXmlBuilder builder = new BenchmarkXmlBuilder();
            XmlDocument doc = builder.BuildBenchmarkXml(settings, testSelection);

            var writer = new StringWriter();
            // Disposing the XmlTextWriter flushes it into the StringWriter, so ToString must come
            // after the using block.
            using (var xw = new XmlTextWriter(writer))
            {
                doc.WriteTo(xw);
            }
            return writer.ToString();
        }

        /// <summary>
        /// Runs system info collection on a worker thread while the UI thread waits in a nested
        /// frame. Skipped entirely when ScanSystemInfo is off.
        /// </summary>
        private void CollectSystemInfoIfNeeded()
        {
            if (Gui.Properties.Settings.Default.ScanSystemInfo)
            {
                // Both fields are reset before the thread starts: if Continue were set after
                // Start, a fast worker could set it to false first and PushFrame would then never
                // return.
                threadError = null;
                dispatcherFrame.Continue = true;
                Thread thread = new Thread(new ThreadStart(CollectSystemInfo));
                thread.Start();
                // Blocks here while still processing UI messages, until the worker sets Continue
                // to false.
                Dispatcher.PushFrame(dispatcherFrame);
                // Only the message crosses the thread boundary; the original exception type and
                // stack are not kept.
                if (threadError != null)
                    throw new Exception(threadError);
            }
        }

        /// <summary>
        /// Worker thread body. Collect may return while collection continues, so the loop polls
        /// Collecting every 50 ms.
        /// </summary>
        private void CollectSystemInfo()
        {
            try
            {
                systemInfo.Collect();
                while (systemInfo.Collecting)
                {
                    Thread.Sleep(50);
                }
            }
            catch (Exception ex)
            {
                threadError = ex.Message;
            }
            // Runs after both success and failure, so the waiting frame is always released.
            dispatcherFrame.Continue = false;
        }

        /// <summary>
        /// Same worker-thread and nested-frame pattern as CollectSystemInfoIfNeeded. Callers must catch the
        /// exception that carries the posting error.
        /// </summary>
        private void PostOnline()
        {
            // Continue and threadError are reset before the thread starts, for the same ordering
            // reason as in CollectSystemInfoIfNeeded.
            dispatcherFrame.Continue = true;
            threadError = null;
            Thread thread = new Thread(new ThreadStart(DoPostOnline));
            thread.Start();
            Dispatcher.PushFrame(dispatcherFrame);
            if (threadError != null)
                throw new Exception(threadError);
        }

        /// <summary>
        /// Worker thread body for posting; a failure message gets a fixed suffix appended, and the
        /// frame is released in every case.
        /// </summary>
        private void DoPostOnline()
        {
            try
            {
                resultManager.Post();
            }
            catch (Exception ex)
            {
                threadError = ex.Message + StringTable.ReadTextAt12420Len68();
            }
            dispatcherFrame.Continue = false;
        }

        /// <summary>
        /// Runs one benchmark XML through a new run object and returns the run's XML output. Flags
        /// and message are reset first so they describe only this call. The window is minimized
        /// during the run and its earlier state is restored on both normal exit and exception.
        /// </summary>
        private string DoRunTest(string xml)
        {
            benchmarkCanceled = false;
            benchmarkError = false;
            benchmarkMessage = null;
            System.Windows.WindowState state = this.WindowState;
            this.WindowState = System.Windows.WindowState.Minimized;

            IBenchmarkRun benchmarkRun = BenchmarkUtilityFactory.CreateBenchmarkRun();
            // BenchmarkRunEvent records cancel and error and ends the nested frame on
            // EndBenchmark; it is attached to the new run object created on each call.
            benchmarkRun.OnBenchmarkRunEvent += new BenchmarkRunEventHandler(BenchmarkRunEvent);
            benchmarkRun.SetBenchmarkXml(XElement.Parse(xml));

            // Force default current directory for run time
            string currentDirectory = System.IO.Directory.GetCurrentDirectory();

            // The run uses appDirectory as its current directory; the previous one is put back
            // whether the run finishes or throws.
            try
            {
                System.IO.Directory.SetCurrentDirectory(appDirectory);

                // Start benchmark
                do
                {
                    // Continue is set before Run so an EndBenchmark raised during Run itself still
                    // releases the frame. With Loop on, runs repeat until a cancel or error is
                    // reported.
                    dispatcherFrame.Continue = true;
                    benchmarkRun.Run();
                    Dispatcher.PushFrame(dispatcherFrame);
                // Loop over until run time is finished
                } while (Gui.Properties.Settings.Default.Loop && !benchmarkCanceled && !benchmarkError);

                System.IO.Directory.SetCurrentDirectory(currentDirectory);
            }
            catch (Exception ex)
            {
                // On failure the window state and directory are restored before the exception is
                // rethrown to the button handler.
                this.WindowState = state;

                System.IO.Directory.SetCurrentDirectory(currentDirectory);

                throw ex;
            }

            this.WindowState = state;

            // A cancel is reported only when its message contains the known marker text; other
            // cancels end silently.
            if (benchmarkCanceled && benchmarkMessage != null && benchmarkMessage.Contains(StringTable.ReadTextAt988Len34()))
            {
                ShowError(StringTable.ReadTextAt988Len34(), benchmarkMessage);
            }

            // Errors are always shown, with the message already passed through TranslateXmlChars.
            if (benchmarkError)
                ShowError(StringTable.ReadTextAt2972Len68(), benchmarkMessage);

            // The benchmark XML is returned even after a cancel or error. Callers decide from
            // benchmarkCanceled and benchmarkError whether to use it.
            return benchmarkRun.GetBenchmarkXml().ToString();
        }

        /// <summary>
        /// Enables the default buttons according to the argument, while the save button is enabled
        /// regardless. Refreshes score fields and status text, then selects the results tab; if
        /// ResultsTab is not among the items, IndexOf gives -1 and no tab is selected.
        /// </summary>
        void SetResultControlFields(bool available)
        {
            ResetDefaultsButton.IsEnabled = available;
            SetDefaultsButton.IsEnabled = available;
            SaveResultButton.IsEnabled = true;
            resultAvailable = available;
            if (available)
                hasResult = true;

            ShowOfflineResultFields();
            SetOfflineResult();
            MainTabControl.SelectedIndex = MainTabControl.Items.IndexOf(ResultsTab);
        }

        /// <summary>
        /// Picks a resource key by hasResult, resolves it to localized text and writes the same
        /// text to both status blocks. ApplyLocale calls it again so the text follows a language
        /// change.
        /// </summary>
        void SetOfflineResult()
        {
            string message;
            if (hasResult)
            {
                message = StringTable.ReadTextAt11354Len42();
            }
            else
            {
                message = StringTable.ReadTextAt0Len82();
            }

            message = LoadAppLocalizedResource(message);

            StatusTextPrimary.Text = message;
            StatusTextSecondary.Text = message;
        }

        /// <summary>
        /// Lists resolutions in the order GraphicsDeviceCaps gives them. SelectResolution and
        /// IsResolution rely on combo index i meaning Resolutions[i].
        /// </summary>
        private void ResolutionComboBoxInitialized(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            comboBox.Items.Clear();
            foreach (Resolution resolution in GraphicsDeviceCaps.Instance.Resolutions)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = resolution.ToString();
                item.HorizontalAlignment = HorizontalAlignment.Right;
                comboBox.Items.Add(item);
            }
        }

        /// <summary>
        /// Replaces each occurrence of a separator read from the string table with a newline. After
        /// a match it resumes three characters past the start of the match; text with no separator
        /// comes back unchanged, and an empty message gives an empty result.
        /// </summary>
        private string TranslateXmlChars(string message)
        {
            string separator = StringTable.ReadTextAt8038Len6();
            string result = "";
            int position = 0;
            while (position < message.Length)
            {
                int index = message.IndexOf(separator, position);
                if (index >= 0)
                {
                    result += message.Substring(position, index - position);
                    result += '\n';
                    position = index + 3;
                }
                else
                {
                    result += message.Substring(position);
                    position = message.Length;
                }
            }
            return result;
        }

        /// <summary>
        /// Handles events from the benchmark run. Cancel and Error only record flags and the first
        /// message; only EndBenchmark ends the nested frame, so DoRunTest keeps waiting after a
        /// Cancel or Error until EndBenchmark arrives.
        /// </summary>
        void BenchmarkRunEvent(object sender, BenchmarkRunEventArgs e)
        {
            switch(e.m_Type)
            {
                case BenchmarkRunEventArgs.Type.Cancel:
                    benchmarkCanceled = true;

                    if(benchmarkMessage == null)
                        benchmarkMessage = e.m_Message;
                    break;
                case BenchmarkRunEventArgs.Type.Error:            
                    benchmarkError = true;

                    if(benchmarkMessage == null)
                        benchmarkMessage = TranslateXmlChars(e.m_Message);

                    break;
                case BenchmarkRunEventArgs.Type.EndBenchmark:            
                    dispatcherFrame.Continue = false;
                    break;
            }
        }

        /// <summary>
        /// An empty string from the dialog means it was dismissed, so nothing is loaded; load
        /// failures are shown as an error.
        /// </summary>
        private void BrowseResult(object sender, RoutedEventArgs e)
        {
            try
            {
                string result = ResultManager.OpenFileDialog();
                if (result.Length > 0)
                {
                    LoadAndShowResult(result);
                }
            }
            catch (System.Exception ex)
            {
                ShowError(StringTable.ReadTextAt15730Len36(), ex.Message);
            }
        }

        /// <summary>
        /// Loads a result file into resultManager, refreshes the result fields and switches to the
        /// results tab, then either shows the XML or posts automatically. Exceptions go to the
        /// caller: BrowseResult catches them, the constructor does not.
        /// </summary>
        private void LoadAndShowResult(string file)
        {
            resultManager.Load(file);
            SetResultControlFields(true);

            if (Gui.Properties.Settings.Default.ShowResultsAsXML)
            {
                XmlDocument doc = new XmlDocument();
                // With XmlResolver set to null, external DTDs and entities named in the file are
                // not fetched.
                doc.XmlResolver = null;
                doc.LoadXml(resultManager.Result);
                resultFormatter.Format(doc);
                resultFormatter.View();
            }
            else
            {
                if (Gui.Properties.Settings.Default.IsAutoOnlineEnabled)
                    PostOnline();

            }
        }

        /// <summary>
        /// Loads each chosen file through resultManager, which replaces its current result each
        /// time, so after an export the manager holds the last file's result. Empty names are
        /// skipped, and nothing is formatted or saved when every name is empty.
        /// </summary>
        private void ExportResults(object sender, RoutedEventArgs e)
        {
            try
            {
                string[] files = ResultManager.OpenFilesDialog();
                List<XmlDocument> documents = new List<XmlDocument>(files.Length);
                foreach (string file in files)
                {
                    if (file.Length > 0)
                    {
                        resultManager.Load(file);
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.LoadXml(resultManager.Result);
                        documents.Add(doc);
                    }
                }

                if (documents.Count > 0)
                {
                    resultFormatter.Format(documents, files);
                    resultFormatter.Save();
                }
            }
            catch (System.Exception ex)
            {
                ShowError(StringTable.ReadTextAt6396Len48(), ex.Message);
            }
        }

        /// <summary>
        /// Manual posting; a failure is shown with the posting error title.
        /// </summary>
        private void PostOnlineButton(object sender, RoutedEventArgs e)
        {
            try
            {
                PostOnline();
            }
            catch (System.Exception ex)
            {
                ShowError(StringTable.ReadTextAt8446Len62(), ex.Message);
            }
        }

        /// <summary>
        /// An empty name from the save dialog means it was dismissed.
        /// </summary>
        private void SaveResult(object sender, RoutedEventArgs e)
        {
            try
            {
                string file = ResultManager.SaveFileDialog();
                if (file.Length > 0)
                {
                    resultManager.Save(file);
                }
            }
            catch (System.Exception ex)
            {
                ShowError(StringTable.ReadTextAt13890Len42(), ex.Message);
            }
        }

        /// <summary>
        /// Selects the first tab whose Name matches; no match leaves the selection as it is.
        /// </summary>
        private void SelectTab(string name)
        {
            foreach (TabItem tab in MainTabControl.Items.Cast<TabItem>())
            {
                if (tab.Name == name)
                {
                    tab.IsSelected = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Opens a localized address through the shell, then switches to a tab by name.
        /// </summary>
        private void UpgradeButton(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.FileName = LoadAppLocalizedResource(StringTable.ReadTextAt12860Len38());
            process.Start();

            SelectTab(StringTable.ReadTextAt3948Len14());
        }

        /// <summary>
        /// After a Yes, the edition drops to 0 and the stored key is emptied. UpdateEdition then
        /// resets the free-edition settings and hides the licensed panels.
        /// </summary>
        private void DeactivateButtonClick(object sender, RoutedEventArgs e)
        {
            MessageBoxResult answer = MessageBox.Show(LoadAppLocalizedResource(StringTable.ReadTextAt4026Len70()),
                                                      LoadAppLocalizedResource(StringTable.ReadTextAt2204Len92()),
                                                      MessageBoxButton.YesNo);
            if (answer == MessageBoxResult.Yes)
            {
                Gui.Properties.Settings.Default.Edition = 0;
                featureManager.SaveKey("");
                UpdateEdition();
            }
        }

        /// <summary>
        /// Clears the placeholder on the first focus only, so a key the user has typed survives
        /// later focus changes.
        /// </summary>
        private void LicenseKeyGotFocus(object sender, RoutedEventArgs e)
        {
            if (licenseKeyCleared)
                return;

            LicenseKeyTextBox.Clear();
            licenseKeyCleared = true;
        }

        /// <summary>
        /// Validates the typed key offline, then reads the edition feature. Three recognized values
        /// map to editions 1, 2 and 3, and only then is the key saved and the layout updated; any
        /// other value leaves edition and stored key unchanged and shows an error.
        /// </summary>
        private void ActivateButtonClick(object sender, RoutedEventArgs e)
        {
            featureManager.ValidateKeyOffline(LicenseKeyTextBox.Text);
            string edition = featureManager.GetFeatureValue(StringTable.ReadTextAt1120Len14());

            if (edition == StringTable.ReadTextAt8716Len16())
            {
                Gui.Properties.Settings.Default.Edition = 1;
                featureManager.SaveKey(LicenseKeyTextBox.Text);
                UpdateEdition();
            }
            else if (edition == StringTable.ReadTextAt8258Len24())
            {
                Gui.Properties.Settings.Default.Edition = 2;
                featureManager.SaveKey(LicenseKeyTextBox.Text);
                UpdateEdition();
            }
            else if (edition == StringTable.ReadTextAt7908Len18())
            {
                Gui.Properties.Settings.Default.Edition = 3;
                featureManager.SaveKey(LicenseKeyTextBox.Text);
                UpdateEdition();
            }
            else
            {
                ShowError(StringTable.ReadTextAt16180Len38(), StringTable.ReadTextAt6614Len38());
            }
        }

        /// <summary>
        /// Runs the image quality mode with the Custom preset. The run's output is discarded, and
        /// failures are shown with a fixed prefix before the message.
        /// </summary>
        private void ImageQualityButton(object sender, RoutedEventArgs e)
        {
            ShowWaitControl(true);
            try
            {
                CollectSystemInfoIfNeeded();
                string xml = CreateTestXml(LaunchType.ImageQuality, PresetType.Custom);
                DoRunTest(xml);
            }
            catch (System.Exception ex)
            {
                ShowError(StringTable.ReadTextAt14422Len46(), StringTable.ReadTextAt13342Len48() + ex.Message);
            }
            ShowWaitControl(false);
        }

        /// <summary>
        /// Keeps only characters found in allowedChars, in their original order; for example
        /// KeepChars("a1b2", "0123456789") gives "12".
        /// </summary>
        private static string KeepChars(string text, string allowedChars)
        {
            string result = "";
            foreach (char c in text)
            {
                if (allowedChars.IndexOf(c) >= 0)
                    result += c;
            }
            return result;
        }

        /// <summary>
        /// Filters with a character set from the string table before integer parsing.
        /// </summary>
        private static string DigitsOnly(string text)
        {
            return KeepChars(text, StringTable.ReadTextAt4178Len20());
        }

        /// <summary>
        /// Filters with a second character set from the string table before decimal parsing.
        /// </summary>
        private static string NumberCharsOnly(string text)
        {
            return KeepChars(text, StringTable.ReadTextAt11916Len22());
        }

        /// <summary>
        /// Lets a decimal comma parse under the invariant culture: "2,5" becomes "2.5".
        /// </summary>
        private static string CommaToPoint(string text)
        {
            return text.Replace(',', '.');
        }

        /// <summary>
        /// Keeps a frame value between 0 and floor(30 × render scale). If the filtered text does
        /// not parse, including when it is empty or too large for int, TryParse leaves 0. With a
        /// render scale of 1.5 the cap is 45, so "60" becomes "45"; the result is always
        /// invariant-culture digits.
        /// </summary>
        private string ClampFrameValue(string text)
        {
            int value = 0;
            int.TryParse(DigitsOnly(text), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out value);
            value = Math.Max(0, value);
            int maxValue = (int)Math.Floor((double)(30f * ReadRenderScale()));
            value = Math.Min(value, maxValue);
            return value.ToString(NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Parses the render scale box after turning commas into points and filtering characters.
        /// If parsing fails, float.TryParse stores 0 in value, so an unparsable box reads as 0 and
        /// the frame cap becomes 0.
        /// </summary>
        private float ReadRenderScale()
        {
            NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowDecimalPoint;
            float value = 30f;
            float.TryParse(NumberCharsOnly(CommaToPoint(RenderScaleTextBox.Text)), styles, NumberFormatInfo.InvariantInfo, out value);
            return value;
        }

        /// <summary>
        /// Rewrites the box with its clamped value. Clamping an already clamped value returns the
        /// same text, so the rewrite settles after one pass.
        /// </summary>
        private void FrameTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            textBox.Text = ClampFrameValue(textBox.Text);
        }

        /// <summary>
        /// Tries a plain parse first and filters characters only when that fails. The value is
        /// clamped to 1..100, and the box is rewritten only when parsing failed or clamping changed
        /// the value, so an in-range entry like "2.50" keeps its form while "150" becomes "100".
        /// </summary>
        private void RenderScaleTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowDecimalPoint;
            float value = 30f;
            string text = CommaToPoint(textBox.Text);
            bool parsed = float.TryParse(text, styles, NumberFormatInfo.InvariantInfo, out value);
            if (!parsed)
                float.TryParse(NumberCharsOnly(text), styles, NumberFormatInfo.InvariantInfo, out value);

            float clamped = Math.Min(Math.Max(1f, value), 100f);
            if (!parsed || clamped != value)
                textBox.Text = clamped.ToString(NumberFormatInfo.InvariantInfo);

            // The frame caps depend on the render scale, so all three frame boxes are re-clamped;
            // the null checks let this run before those fields are set.
            if (FirstValueTextBox != null)
                FirstValueTextBox.Text = ClampFrameValue(FirstValueTextBox.Text);
            if (SecondValueTextBox != null)
                SecondValueTextBox.Text = ClampFrameValue(SecondValueTextBox.Text);
            if (ThirdValueTextBox != null)
                ThirdValueTextBox.Text = ClampFrameValue(ThirdValueTextBox.Text);
        }

        /// <summary>
        /// Adds step only when the text is a plain integer; anything else leaves the box untouched.
        /// No clamping happens in this method.
        /// </summary>
        private void StepFrameValue(TextBox textBox, int step)
        {
            int value = 0;
            if (int.TryParse(textBox.Text, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out value))
                textBox.Text = (value + step).ToString(NumberFormatInfo.InvariantInfo);
        }

        private void DecreaseFirstValue(object sender, RoutedEventArgs e)
        {
            StepFrameValue(FirstValueTextBox, -1);
        }

        private void IncreaseFirstValue(object sender, RoutedEventArgs e)
        {
            StepFrameValue(FirstValueTextBox, 1);
        }

        private void DecreaseSecondValue(object sender, RoutedEventArgs e)
        {
            StepFrameValue(SecondValueTextBox, -1);
        }

        private void IncreaseSecondValue(object sender, RoutedEventArgs e)
        {
            StepFrameValue(SecondValueTextBox, 1);
        }

        private void DecreaseThirdValue(object sender, RoutedEventArgs e)
        {
            StepFrameValue(ThirdValueTextBox, -1);
        }

        private void IncreaseThirdValue(object sender, RoutedEventArgs e)
        {
            StepFrameValue(ThirdValueTextBox, 1);
        }

        /// <summary>
        /// Steps the parsed render scale by one; no range check is applied in this method.
        /// </summary>
        private void DecreaseRenderScale(object sender, RoutedEventArgs e)
        {
            float value = ReadRenderScale();
            RenderScaleTextBox.Text = (value - 1f).ToString(NumberFormatInfo.InvariantInfo);
        }

        private void IncreaseRenderScale(object sender, RoutedEventArgs e)
        {
            float value = ReadRenderScale();
            RenderScaleTextBox.Text = (value + 1f).ToString(NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// The default output path is the user's Pictures folder plus a fixed suffix.
        /// </summary>
        private void OutputPathInitialized(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            textBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + StringTable.ReadTextAt2920Len36();
        }

        /// <summary>
        /// Starts from a fixed file name in the Pictures folder, then takes name and directory from
        /// the current box text; if the path methods throw on that text, the earlier values stay.
        /// The chosen name is written back only when the dialog returns true.
        /// </summary>
        private void BrowseOutputPath(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            string fileName = StringTable.ReadTextAt2922Len34();
            string directory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            try
            {
                fileName = System.IO.Path.GetFileName(OutputPathTextBox.Text);
                directory = System.IO.Path.GetDirectoryName(OutputPathTextBox.Text);
            }
            catch (Exception) { }

            dialog.Title = LoadAppLocalizedResource(StringTable.ReadTextAt1722Len52());
            dialog.Filter = LoadAppLocalizedResource(StringTable.ReadTextAt610Len46()) + StringTable.ReadTextAt17096Len28();
            dialog.InitialDirectory = directory;
            dialog.FileName = fileName;
            if (dialog.ShowDialog() == true)
                OutputPathTextBox.Text = dialog.FileName;
        }

        /// <summary>
        /// The anisotropy panel is usable only when the filtering combo's index is 2; the null
        /// check covers events raised before the panel field is set.
        /// </summary>
        private void TextureFilteringChanged(object sender, SelectionChangedEventArgs e)
        {
            if (AnisotropyPanel != null)
                AnisotropyPanel.IsEnabled = TextureFilteringComboBox.SelectedIndex == 2;
            UpdatePresetButton();
        }

        /// <summary>
        /// The initial state comes from the persisted filtering mode, not from the combo.
        /// </summary>
        private void AnisotropyPanelInitialized(object sender, EventArgs e)
        {
            AnisotropyPanel.IsEnabled = Gui.Properties.Settings.Default.TextureFilteringMode == 2;
        }

        /// <summary>
        /// Selects the combo entry equal to width × height, relying on the combo listing
        /// Resolutions in the same order. No equal entry leaves the selection unchanged.
        /// </summary>
        private void SelectResolution(int width, int height)
        {
            Resolution wanted = new Resolution(width, height);
            ResolutionEqualityComparer comparer = new ResolutionEqualityComparer();
            int index = 0;
            foreach (Resolution resolution in GraphicsDeviceCaps.Instance.Resolutions)
            {
                if (comparer.Equals(resolution, wanted))
                {
                    ResolutionComboBox.SelectedIndex = index;
                    break;
                }
                index++;
            }
        }

        /// <summary>
        /// Writes one preset: resolution through the combo, the passed quality values, and fixed
        /// values for window mode, color saturation (10), global tessellation (5), vertical sync,
        /// triple buffering and wireframe. MatchesPreset checks the same fixed values, so both must
        /// change together.
        /// </summary>
        private void ApplyPreset(int width, int height, int msaaSampleCount, int textureFilteringMode, int maxAFAnisotropy,
                                 int maxTessellationFactor, int maxShadowMapSize, int shadowCascadeCount,
                                 int surfaceShadowSampleCount, int volumetricIlluminationQuality,
                                 int ambientOcclusionQuality, int dofQuality)
        {
            SelectResolution(width, height);
            Gui.Properties.Settings settings = Gui.Properties.Settings.Default;
            settings.EnableWindowMode = false;
            settings.ColorSaturation = 10;
            settings.MsaaSampleCount = msaaSampleCount;
            settings.TextureFilteringMode = textureFilteringMode;
            settings.MaxAFAnisotropy = maxAFAnisotropy;
            settings.GlobalTessellationFactor = 5;
            settings.MaxTessellationFactor = maxTessellationFactor;
            settings.MaxShadowMapSize = maxShadowMapSize;
            settings.ShadowCascadeCount = shadowCascadeCount;
            settings.SurfaceShadowSampleCount = surfaceShadowSampleCount;
            settings.VolumetricIlluminationQuality = volumetricIlluminationQuality;
            settings.AmbientOcclusionQuality = ambientOcclusionQuality;
            settings.DofQuality = dofQuality;
            settings.EnableVerticalSync = false;
            settings.EnableTripleBuffering = false;
            settings.EnableWireframe = false;
            UpdatePresetButton();
        }

        /// <summary>
        /// Entry tuple; it must equal the one in IsEntry for UpdatePresetButton and AdvanceButton
        /// to recognize it.
        /// </summary>
        private void EntryPresetButton(object sender, RoutedEventArgs e)
        {
            ApplyPreset(1024, 600, 1, 1, 1, 1, 1, 1, 4, 1, 1, 1);
        }

        /// <summary>
        /// Performance tuple, mirrored in IsPerformance; ResetFreeEditionSettings also applies it.
        /// </summary>
        private void PerformancePresetButton(object sender, RoutedEventArgs e)
        {
            ApplyPreset(1280, 720, 1, 1, 1, 5, 2, 2, 5, 5, 2, 2);
        }

        /// <summary>
        /// Extreme tuple, mirrored in IsExtreme.
        /// </summary>
        private void ExtremePresetButton(object sender, RoutedEventArgs e)
        {
            ApplyPreset(1920, 1080, 3, 2, 4, 10, 3, 3, 5, 5, 3, 3);
        }

        /// <summary>
        /// Compares the resolution stored in ResolutionSelectedIndex, so a preset chosen through
        /// the combo is recognized only once that setting follows the combo. An index past the end
        /// falls back to the first resolution.
        /// </summary>
        private bool IsResolution(int width, int height)
        {
            List<Resolution> resolutions = GraphicsDeviceCaps.Instance.Resolutions;
            int index = Gui.Properties.Settings.Default.ResolutionSelectedIndex;
            Resolution current = index < resolutions.Count ? resolutions[index] : resolutions[0];
            ResolutionEqualityComparer comparer = new ResolutionEqualityComparer();
            return comparer.Equals(current, new Resolution(width, height));
        }

        /// <summary>
        /// True only when every value, including the fixed ones ApplyPreset writes, equals the
        /// given tuple; one differing setting makes the configuration Custom.
        /// </summary>
        private bool MatchesPreset(int width, int height, int msaaSampleCount, int textureFilteringMode, int maxAFAnisotropy,
                                   int maxTessellationFactor, int maxShadowMapSize, int shadowCascadeCount,
                                   int surfaceShadowSampleCount, int volumetricIlluminationQuality,
                                   int ambientOcclusionQuality, int dofQuality)
        {
            Gui.Properties.Settings settings = Gui.Properties.Settings.Default;
            return IsResolution(width, height)
                && !settings.EnableWindowMode
                && settings.ColorSaturation == 10
                && settings.MsaaSampleCount == msaaSampleCount
                && settings.TextureFilteringMode == textureFilteringMode
                && settings.MaxAFAnisotropy == maxAFAnisotropy
                && settings.GlobalTessellationFactor == 5
                && settings.MaxTessellationFactor == maxTessellationFactor
                && settings.MaxShadowMapSize == maxShadowMapSize
                && settings.ShadowCascadeCount == shadowCascadeCount
                && settings.SurfaceShadowSampleCount == surfaceShadowSampleCount
                && settings.VolumetricIlluminationQuality == volumetricIlluminationQuality
                && settings.AmbientOcclusionQuality == ambientOcclusionQuality
                && settings.DofQuality == dofQuality
                && !settings.EnableVerticalSync
                && !settings.EnableTripleBuffering
                && !settings.EnableWireframe;
        }

        /// <summary>
        /// Same tuple as EntryPresetButton.
        /// </summary>
        public bool IsEntry()
        {
            return MatchesPreset(1024, 600, 1, 1, 1, 1, 1, 1, 4, 1, 1, 1);
        }

        /// <summary>
        /// Same tuple as PerformancePresetButton.
        /// </summary>
        public bool IsPerformance()
        {
            return MatchesPreset(1280, 720, 1, 1, 1, 5, 2, 2, 5, 5, 2, 2);
        }

        /// <summary>
        /// Same tuple as ExtremePresetButton.
        /// </summary>
        public bool IsExtreme()
        {
            return MatchesPreset(1920, 1080, 3, 2, 4, 10, 3, 3, 5, 5, 3, 3);
        }

        /// <summary>
        /// A slider move can change both the displayed values and whether a named preset still
        /// matches.
        /// </summary>
        private void SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateSettingLabels();
            UpdatePresetButton();
        }

        /// <summary>
        /// Maps slider positions 1, 2, 3 and 4 to 1, 5, 10 and 11; the value is truncated first, so
        /// 2.7 maps like 2 to 5, and any other position gives 1.
        /// </summary>
        private int SliderValueToQuality(double value)
        {
            switch ((int)value)
            {
            case 1: return 1;
            case 2: return 5;
            case 3: return 10;
            case 4: return 11;
            default: return 1;
            }
        }

        /// <summary>
        /// Some labels come from the persisted settings through the converter, others straight from
        /// slider values. Shadow cascade shows 3 plus the converted count, and color saturation
        /// shows the converted factor as a whole percentage, so 0.857 displays as 85. The null
        /// checks let it run before every label field is set.
        /// </summary>
        private void UpdateSettingLabels()
        {
            UiCoreConverter converter = new UiCoreConverter();
            Gui.Properties.Settings settings = Gui.Properties.Settings.Default;

            if (MsaaSampleLabel != null)
                MsaaSampleLabel.Content = converter.EvaluateMsaaSampleCount(settings.MsaaSampleCount);
            if (AnisotropyLabel != null)
                AnisotropyLabel.Content = converter.EvaluateMaxAFAnisotropy(settings.MaxAFAnisotropy);
            if (GlobalTessellationLabel != null)
                GlobalTessellationLabel.Content = TessellationSlider.Value;
            if (MaxTessellationLabel != null)
                MaxTessellationLabel.Content = (int)converter.EvaluateMaxTessellationFactor(settings.MaxTessellationFactor);
            if (ShadowMapSizeLabel != null)
                ShadowMapSizeLabel.Content = SliderValueToQuality(ShadowMapSizeSlider.Value);
            if (ShadowCascadeLabel != null)
                ShadowCascadeLabel.Content = 3 + converter.EvaluateShadowCascadeCount(settings.ShadowCascadeCount);
            if (SurfaceShadowLabel != null)
                SurfaceShadowLabel.Content = converter.EvaluateSurfaceShadowSampleCount(settings.SurfaceShadowSampleCount);
            if (VolumetricIlluminationLabel != null)
                VolumetricIlluminationLabel.Content = VolumetricIlluminationSlider.Value;
            if (AmbientOcclusionLabel != null)
                AmbientOcclusionLabel.Content = SliderValueToQuality(AmbientOcclusionSlider.Value);
            if (DofLabel != null)
                DofLabel.Content = SliderValueToQuality(DofSlider.Value);
            if (ColorSaturationLabel != null)
                ColorSaturationLabel.Content = ((int)(100f * converter.EvaluateColorSaturation(settings.ColorSaturation))).ToString();
        }

        private void ResolutionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdatePresetButton();
        }

        private void CheckBoxClick(object sender, RoutedEventArgs e)
        {
            UpdatePresetButton();
        }

        /// <summary>
        /// Tests Entry, Performance and Extreme in that order and shows the first match's localized
        /// label, or the custom label when none match.
        /// </summary>
        private void UpdatePresetButton()
        {
            if (IsEntry())
                PresetButton.Content = LoadAppLocalizedResource(StringTable.ReadTextAt16706Len84());
            else if (IsPerformance())
                PresetButton.Content = LoadAppLocalizedResource(StringTable.ReadTextAt14878Len96());
            else if (IsExtreme())
                PresetButton.Content = LoadAppLocalizedResource(StringTable.ReadTextAt12332Len88());
            else
                PresetButton.Content = LoadAppLocalizedResource(StringTable.ReadTextAt11458Len86());
        }

        private void EditionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateEdition();
        }

        /// <summary>
        /// Rebuilds the edition layout from scratch: removes the three optional tabs, hides the
        /// edition widgets, then shows those for the current edition. Because edition 0 resets the
        /// free-edition settings here, every call on that edition, a language change included,
        /// resets them again. An edition outside 0..3 leaves everything hidden.
        /// </summary>
        private void UpdateEdition()
        {
            MainTabControl.Items.Remove(tabItemEntry);
            MainTabControl.Items.Remove(tabItemAdvanced);
            MainTabControl.Items.Remove(tabItemDevelop);

            FreeEditionLogo.Visibility = Visibility.Hidden;
            AdvancedEditionLogo.Visibility = Visibility.Hidden;
            ProEditionLogo.Visibility = Visibility.Hidden;
            PresetPanelBorder.Visibility = Visibility.Hidden;
            FreeBorderTop.Visibility = Visibility.Hidden;
            FreeBorderBottom.Visibility = Visibility.Hidden;
            ProPanelBorder.Visibility = Visibility.Hidden;
            DeactivateButton.Visibility = Visibility.Hidden;
            LicenseKeyTextBox.Visibility = Visibility.Hidden;
            ActivateButton.Visibility = Visibility.Hidden;

            switch (Gui.Properties.Settings.Default.Edition)
            {
            case 0:
                // Free edition: settings are forced back to defaults first, then the scene, mode,
                // offline and pro controls are locked and the licence entry is shown.
                ResetFreeEditionSettings();
                Title = LoadAppLocalizedResource(StringTable.ReadTextAt9848Len68());
                FreeEditionLogo.Visibility = Visibility.Visible;
                EditionDescriptionLabel.Content = LoadAppLocalizedResource(StringTable.ReadTextAt16876Len82());
                FreeBorderTop.Visibility = Visibility.Visible;
                FreeBorderBottom.Visibility = Visibility.Visible;
                ActivateButton.Visibility = Visibility.Visible;
                LicenseKeyTextBox.Visibility = Visibility.Visible;
                PresetsPanelBorder.Margin = new Thickness(0, 205, 0, 0);
                ScenePresetBorder.IsEnabled = false;
                ModeBorder.IsEnabled = false;
                CustomPresetBorder.IsEnabled = true;
                OfflineLeftBorder.IsEnabled = false;
                OfflineRightBorder.IsEnabled = false;
                ProControlsPanel.IsEnabled = false;
                FreeEditionBorder.Visibility = Visibility.Visible;
                ProContentBorder.Visibility = Visibility.Collapsed;
                FreeContentBorder.Visibility = Visibility.Visible;
                OfflineLeftBorder.Margin = new Thickness(0, 205, 0, 15);
                OfflineRightBorder.Margin = new Thickness(355, 205, 0, 15);
                string freeToolTip = LoadAppLocalizedResource(StringTable.ReadTextAt6870Len52());
                FirstPresetGrid.ToolTip = freeToolTip;
                SecondPresetGrid.ToolTip = freeToolTip;
                ThirdPresetGrid.ToolTip = freeToolTip;
                LicenseKeyLabel.Content = StringTable.ReadTextAt3336Len2();
                break;
            case 1:
                Title = LoadAppLocalizedResource(StringTable.ReadTextAt5830Len74());
                AdvancedEditionLogo.Visibility = Visibility.Visible;
                EditionDescriptionLabel.Content = LoadAppLocalizedResource(StringTable.ReadTextAt12132Len88());
                ShowLicensedEditionControls();
                break;
            case 2:
                Title = LoadAppLocalizedResource(StringTable.ReadTextAt10650Len82());
                ProEditionLogo.Visibility = Visibility.Visible;
                EditionDescriptionLabel.Content = LoadAppLocalizedResource(StringTable.ReadTextAt1038Len96());
                ShowLicensedEditionControls();
                // Editions 2 and 3 turn automatic posting off and reinsert the advanced tab at
                // index 2.
                Gui.Properties.Settings.Default.IsAutoOnlineEnabled = false;
                if (tabItemAdvanced != null)
                    MainTabControl.Items.Insert(2, tabItemAdvanced);
                break;
            case 3:
                Title = LoadAppLocalizedResource(StringTable.ReadTextAt7060Len76());
                ProEditionLogo.Visibility = Visibility.Visible;
                EditionDescriptionLabel.Content = LoadAppLocalizedResource(StringTable.ReadTextAt15070Len90());
                ShowLicensedEditionControls();
                Gui.Properties.Settings.Default.IsAutoOnlineEnabled = false;
                if (tabItemAdvanced != null)
                    MainTabControl.Items.Insert(2, tabItemAdvanced);
                // Edition 3 also reinserts the entry tab at index 4, after the advanced tab has
                // gone in.
                if (tabItemEntry != null)
                    MainTabControl.Items.Insert(4, tabItemEntry);
                break;
            }

            // The develop tab depends on the key's edition feature alone, not on the Edition
            // setting, and is appended last.
            if (tabItemDevelop != null && featureManager.GetFeatureValue(StringTable.ReadTextAt1120Len14()) == StringTable.ReadTextAt7908Len18())
                MainTabControl.Items.Add(tabItemDevelop);
        }

        /// <summary>
        /// Layout shared by editions 1 to 3: unlocks the controls the free edition locks, removes
        /// the free tooltips and shows the stored key.
        /// </summary>
        private void ShowLicensedEditionControls()
        {
            DeactivateButton.Visibility = Visibility.Visible;
            PresetsPanelBorder.Margin = new Thickness(0, 170, 0, 0);
            PresetPanelBorder.Visibility = Visibility.Visible;
            ProPanelBorder.Visibility = Visibility.Visible;
            OfflineLeftBorder.IsEnabled = true;
            OfflineRightBorder.IsEnabled = true;
            ScenePresetBorder.IsEnabled = true;
            ModeBorder.IsEnabled = true;
            ProControlsPanel.IsEnabled = true;
            FreeEditionBorder.Visibility = Visibility.Collapsed;
            ProContentBorder.Visibility = Visibility.Visible;
            FreeContentBorder.Visibility = Visibility.Collapsed;
            OfflineLeftBorder.Margin = new Thickness(0, 172, 0, 42);
            OfflineRightBorder.Margin = new Thickness(355, 172, 0, 42);
            FirstPresetGrid.ToolTip = null;
            SecondPresetGrid.ToolTip = null;
            ThirdPresetGrid.ToolTip = null;
            LicenseKeyLabel.Content = featureManager.LoadKey();
        }

        /// <summary>
        /// Forces the free edition's defaults: automatic posting and system scanning on, debugging
        /// options off, all tests checked, and the Performance tuple applied. The button handler is
        /// called with nulls because it ignores its arguments.
        /// </summary>
        private void ResetFreeEditionSettings()
        {
            Gui.Properties.Settings settings = Gui.Properties.Settings.Default;
            settings.IsPresetPerformanceChecked = true;
            settings.IsRunFullChecked = true;
            settings.IsAutoOnlineEnabled = true;
            settings.ScanSystemInfo = true;
            settings.DebugD3D = false;
            settings.DisableCPUPhysics = false;
            settings.EnableDebugLog = false;
            settings.GpuCount = 0;
            settings.ShowResultsAsXML = false;
            settings.UseOnlyImmediateContext = false;
            settings.UseRefrast = false;
            PerformancePresetButton(null, null);
            settings.IsDemoChecked = true;
            settings.IsGameTest1Checked = true;
            settings.IsGameTest2Checked = true;
            settings.IsGameTest3Checked = true;
            settings.IsGameTest4Checked = true;
            settings.IsGameTest5Checked = true;
            settings.IsGameTest6Checked = true;
        }

        /// <summary>
        /// Fills the offline score fields only while the offline panel is enabled, which
        /// UpdateEdition enables for editions 1 to 3 and disables for edition 0.
        /// </summary>
        private void ShowOfflineResultFields()
        {
            if (OfflineLeftBorder.IsEnabled)
            {
                if (resultManager.OffLinePreset == StringTable.ReadTextAt6922Len12())
                    OfflineResultText.ToolTip = LoadAppLocalizedResource(StringTable.ReadTextAt11270Len52());
                else
                    OfflineResultText.ToolTip = null;

                int score = 0;

                // The first character of OffLineResult is skipped before parsing, so for "x1234"
                // the parse sees "1234". An empty, unparsable or zero score shows a fixed
                // placeholder instead of the result text.
                Int32.TryParse(resultManager.OffLineResult.Length > 0 ? resultManager.OffLineResult.Substring(1) : "", out score);
                OfflineResultText.Text = score == 0 ? StringTable.ReadTextAt2654Len18() : resultManager.OffLineResult;
                OfflineGraphicsScoreLabel.Content = resultManager.OffLineGraphicsScore; 
                OfflinePhysicsScoreLabel.Content = resultManager.OffLinePhysicsScore; 
                OfflineCombinedScoreLabel.Content = resultManager.OffLineCombinedScore;
                OfflineGt1Label.Content = resultManager.OffLineGT1Result; 
                OfflineGt2Label.Content = resultManager.OffLineGT2Result; 
                OfflineGt3Label.Content = resultManager.OffLineGT3Result; 
                OfflineGt4Label.Content = resultManager.OffLineGT4Result; 
                OfflinePtLabel.Content = resultManager.OffLinePTResult; 
                OfflineCtLabel.Content = resultManager.OffLineCTResult;
                OfflineGpuLabel.Content = resultManager.OffLineGpuInfo;
                OfflineCpuLabel.Content = resultManager.OffLineCpuInfo;
                OfflineTimeLabel.Content = resultManager.OffLineTime;
            }
        }

        /// <summary>
        /// Rebuilds the language list from the supported locales and selects the current one. The
        /// guard flag is raised for the whole rebuild so the Clear, Add and selection changes do
        /// not start a locale switch.
        /// </summary>
        public void UpdateLanguageSelector()
        {
            selectionChangedByCode = true;

            if(LanguageComboBox.Items.Count != 0)
                LanguageComboBox.Items.Clear();

            LocaleSetting localeSetting = LocaleSetting.GetInstance();
            foreach (System.Globalization.CultureInfo locale in localeSetting.GetSupportedLocales())
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Name = MENU_LANGUAGE_PREFIX + locale.LCID;
                item.Content = localeSetting.GetLocalizedLocaleDisplayName(locale);
                LanguageComboBox.Items.Add(item);
            }

            UpdateSelectedLocaleItem();

            selectionChangedByCode = false;
        }

        /// <summary>
        /// Switches language when the user picks a different item. The LCID is recovered from the
        /// item name: with Name equal to the prefix plus 1031, the substring gives "1031" and a
        /// CultureInfo for 1031 is built.
        /// </summary>
        private void LanguageSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (selectionChangedByCode)
                return;

            CultureInfo currentLocale = LocaleSetting.GetInstance().GetCurrentLocale();
            string currentLocaleTag = MENU_LANGUAGE_PREFIX + currentLocale.LCID;
            string newLocaleTag = ((ComboBoxItem) e.AddedItems[0]).Name;

            if (newLocaleTag == currentLocaleTag)
                return;

            int newLCID = Int32.Parse(newLocaleTag.Substring(MENU_LANGUAGE_PREFIX.Length));
            CultureInfo newLocale = new CultureInfo(newLCID);
            ApplyLocale(newLocale);
        }

        /// <summary>
        /// Walks the logical tree depth first and records each Label's font size. The indexer
        /// overwrites, so calling it again replaces the stored baseline.
        /// </summary>
        private void StoreFontSizes(System.Windows.FrameworkElement parent)
        {
            foreach (System.Windows.FrameworkElement child in LogicalTreeHelper.GetChildren(parent).OfType<System.Windows.FrameworkElement>())
            {
                StoreFontSizes(child);
            }

            foreach (System.Windows.Controls.Label label in LogicalTreeHelper.GetChildren(parent).OfType<System.Windows.Controls.Label>())
            {
                fontSizes[label] = label.FontSize;
            }
        }

        /// <summary>
        /// Puts every recorded label back to its stored size; labels not recorded are left alone.
        /// </summary>
        private void DownscaleScreen(System.Windows.FrameworkElement parent)
        {
            foreach (System.Windows.FrameworkElement child in LogicalTreeHelper.GetChildren(parent).OfType<System.Windows.FrameworkElement>())
            {
                DownscaleScreen(child);
            }

            foreach (System.Windows.Controls.Label label in LogicalTreeHelper.GetChildren(parent).OfType<System.Windows.Controls.Label>())
            {
                if (fontSizes.ContainsKey(label))
                {
                    label.FontSize = fontSizes[label];
                }
            }
        }

        /// <summary>
        /// Raises any label smaller than fixedFontSize to that size and leaves larger ones as they
        /// are; the licence key label is skipped.
        /// </summary>
        private void UpscaleScreen(System.Windows.FrameworkElement parent, double fixedFontSize)
        {
            foreach (System.Windows.FrameworkElement child in LogicalTreeHelper.GetChildren(parent).OfType<System.Windows.FrameworkElement>())
            {
                UpscaleScreen(child, fixedFontSize);
            }

            foreach (System.Windows.Controls.Label label in LogicalTreeHelper.GetChildren(parent).OfType<System.Windows.Controls.Label>())
            {
                if (label.FontSize < fixedFontSize)
                {
                    if (label != LicenseKeyLabel) // do not alter the license key font
                    {
                        label.FontSize = fixedFontSize;
                    }
                }
            }
        }

        /// <summary>
        /// Selects the item whose name matches the current locale; when none matches, the selection
        /// is left unchanged.
        /// </summary>
        private void UpdateSelectedLocaleItem()
        {
            CultureInfo locale = LocaleSetting.GetInstance().GetCurrentLocale();
            string currentLocaleTag = MENU_LANGUAGE_PREFIX + locale.LCID;

            foreach (var item in LanguageComboBox.Items)
            {
                if (((ComboBoxItem)item).Name == currentLocaleTag)
                {
                    LanguageComboBox.SelectedItem = item;
                    return;
                }
            }
        }

        /// <summary>
        /// Applies a locale and refreshes everything that shows localized text.
        /// </summary>
        private void ApplyLocale(CultureInfo newLocale)
        {
            // SetApplicationLocale reports whether the switch happened.
            if(LocaleSetting.GetInstance().SetApplicationLocale(newLocale))
            {                
                UpdateLanguageSelector();
                UpdateEdition();
                UpdatePresetButton();

                // Fonts go back to their stored sizes first, so only one locale name gets the
                // 15-point minimum and switching away undoes it.
                DownscaleScreen(this);
                if (newLocale.Name == StringTable.ReadTextAt16618Len10())
                    UpscaleScreen(this, 15);

                SetOfflineResult();
                // The placeholder is rewritten in the new language only while the user has not yet
                // cleared the box.
                if(!licenseKeyCleared)
                    LicenseKeyTextBox.Text = LoadAppLocalizedResource(StringTable.ReadTextAt2148Len56());

                // only reparse if there is a result
                if (resultManager.HasResult)
                {
                    // A held result is reparsed so its fields are refreshed for the new language.
                    resultManager.Reparse();
                    ShowOfflineResultFields();
                }
            }
            else
            {
                // On failure the combo returns to the current locale. The flag is false here, so
                // that change raises LanguageSelectionChanged once more, which returns because the
                // item matches the current locale.
                UpdateSelectedLocaleItem();
            }
        }

        /// <summary>
        /// Opens a localized address from the resources through the shell; the address in the event
        /// arguments is not used.
        /// </summary>
        private void LinkClick(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.FileName = LoadAppLocalizedResource(StringTable.ReadTextAt1870Len38());
            process.Start();
        }

        /// <summary>
        /// Runs the version check on a separate thread so startup does not wait for the network.
        /// </summary>
        private void CheckLatestVersion()
        {
            Thread thread = new Thread(new ThreadStart(DoCheckLatestVersion));
            thread.Start();
        }

        /// <summary>
        /// Requests upgrade information with the program's version, the system info binary version
        /// and the locale name, parses the reply as XML and asks the UI thread to show the outcome.
        /// Every failure, whether network, XML or a missing node, only sets upgradeError.
        /// </summary>
        private void DoCheckLatestVersion()
        {
            try
            {
                string currentBinaryVersion = systemInfo.GetBinaryVersion();
                string ourBinaryVersion = binaryValue;
                string country = LocaleSetting.GetInstance().GetCurrentLocale().Name;

                // Update location in use
                string upgradeWebPageLocation = StringTable.ReadTextAt858Len130() + ourBinaryVersion
                    + StringTable.ReadTextAt15852Len40() + currentBinaryVersion
                    + StringTable.ReadTextAt7358Len16() + country;

                // Request the web page
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(upgradeWebPageLocation);
                // Timeout is in milliseconds.
                request.Timeout = 10000; // 10sec
                System.Net.HttpWebResponse res = (System.Net.HttpWebResponse)request.GetResponse();
                // The reply is decoded with the charset the server declares.
                Encoding encoding = Encoding.GetEncoding(res.CharacterSet);

                // Collect HTTP response as a string
                StreamReader sr = new StreamReader(res.GetResponseStream(), encoding);
                string document = sr.ReadToEnd();
                res.Close();

                // Convert HTTP response to XmlDocument
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(document);

                // Parse the upgrade information
                XmlNode node = doc.SelectSingleNode(StringTable.ReadTextAt14498Len18());
                XmlAttribute attribute = node.Attributes[StringTable.Τ()];

                // The attribute value decides: one expected value means the upgrade data can be
                // read, any other is recorded as an error together with that value.
                if (attribute.Value == StringTable.Υ())
                {
                    // Read the information and update the result
                    string upgrade = node.SelectSingleNode(StringTable.ReadTextAt1944Len32()).InnerText;
                    // Convert.ToBoolean accepts "True" or "False" in any case and throws on other
                    // text, which the catch turns into upgradeError.
                    upgradeAvailable = Convert.ToBoolean(upgrade);

                    latestVersion = node.SelectSingleNode(StringTable.Φ()).InnerText;
                }
                else // Error occured
                {
                    upgradeError = StringTable.ReadTextAt12758Len60() + attribute.Value;
                }

                // Invoke runs ShowUpgradeResults on the UI thread and waits, so the fields written
                // above are set before it reads them. It runs on the error branch too, where
                // upgradeAvailable stays false and nothing appears.
                this.Dispatcher.Invoke(new ShowUpgradeCallback(ShowUpgradeResults), new object[0]);
            }
            catch (Exception ex)
            {
                upgradeError = ex.Message;
            }
        }

        /// <summary>
        /// Shows the upgrade dialog with the latest version only when the check reported one.
        /// </summary>
        private void ShowUpgradeResults()
        {
            if (upgradeAvailable)
            {
                Upgrade3DMark11.ShowDialog(latestVersion);
            }
        }
        
        /// <summary>
        /// Index 0 selects centered scaling; the stretch handler below selects index 1.
        /// </summary>
        private void ScalerButtonCenterSourceImage(object sender, RoutedEventArgs e)
        {
            Gui.Properties.Settings.Default.ScalingModeSelectedIndex = 0;
        }

        private void ScalerButtonStretchToFitWindow(object sender, RoutedEventArgs e)
        {
            Gui.Properties.Settings.Default.ScalingModeSelectedIndex = 1;
        }

        /// <summary>
        /// Index 0 sets the centered flag and any other index sets the stretched flag; neither
        /// branch sets a flag to false.
        /// </summary>
        private void ScalingModeChanged(object sender, SelectionChangedEventArgs e)
        {
            var combobox = sender as ComboBox;
            if (combobox.SelectedIndex == 0)
            {
                Gui.Properties.Settings.Default.IsCenteredScalingChecked = true;
            }
            else
            {
                Gui.Properties.Settings.Default.IsStretchedScalingChecked = true;
            }

        }
    }
}
