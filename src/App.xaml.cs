/*
 * Starts the application. It logs the start, loads saved settings and exits if they can't be found
 * or loaded. It then merges a theme dictionary, points SQLite at the local database and exits if
 * that file is missing. Next it builds the remote data connector named by the configured system
 * type, and validates the license. An invalid license shows a license window and stops startup.
 * Otherwise, and whenever a ShowLoginScreenMessage arrives, ShowLogin opens the main application
 * window with the shared RemoteData, LocalData and Settings, closing the license window if it is
 * open.
 */
using System;
using System.Windows;
using System.Linq;
using TotalControlLite.ViewModel;
using TotalControlLite.Model;
using TotalControlLite.Logging;
using GalaSoft.MvvmLight.Messaging;
using TotalControlLite.Message;
using TotalControlLite.Helpers;
using TotalControlLite.Interfaces;

namespace TotalControlLite
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private IRemoteData _remoteData;
        public IRemoteData RemoteData
        {
            get { return _remoteData; }
            set { _remoteData = value; }
        }
        private ILocalData _localData;
        public ILocalData LocalData
        {
            get { return _localData; }
            set { _localData = value; }
        }
        private LoginView _loginView;
        public LoginView LoginView
        {
            get { return _loginView; }
            set { _loginView = value; }
        }
        private InvalidLicenseView _invalidLicenseView;
        public InvalidLicenseView InvalidLicenseView
        {
            get { return _invalidLicenseView; }
            set { _invalidLicenseView = value; }
        }
        private Settings _settings;
        public Settings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }
        public App()
        {
            // Registering in the constructor, before OnStartup runs, lets any later
            // ShowLoginScreenMessage reach ShowLogin, including one sent while the invalid-license
            // window is showing.
            Messenger.Default.Register<ShowLoginScreenMessage>(this, ShowLogin);
        }
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Set before the first message is written so the startup lines below use this logging
            // type.
            Log.CurrentLoggingType = Log.LogType.Information;

            Log.Message("-------", Log.LogType.Critical);
            Log.Message("TotalControlLite Version " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString() + " has started", Log.LogType.Critical);

            // This instance is only used to ask for the config path; the loaded copy replaces it
            // below.
            Settings = new Settings();
            // An empty path is taken to mean the settings file could not be created; Exit(0) ends
            // the process here, so nothing below runs.
            if (Settings.GetConfigPath() == string.Empty)
            {
                MessageBox.Show($"Unable to create settings file.{System.Environment.NewLine}{System.Environment.NewLine}Please ensure the application has permission and try again", "TotalControl Lite", MessageBoxButton.OK, MessageBoxImage.Error);
                System.Environment.Exit(0);
            }
            // A null result from Load is treated as settings that were never configured for this
            // machine, and the process exits.
            Settings = PersistableObject.Load<Settings>(Settings.GetConfigPath());
            if (Settings == null)
            {
                MessageBox.Show($"Configuration has not been configured for this Point Of Sale.{System.Environment.NewLine}{System.Environment.NewLine}Please confirm settings in TotalControl Lite Configruation tool.", "TotalControl Lite", MessageBoxButton.OK, MessageBoxImage.Error);
                System.Environment.Exit(0);
            }

            // Load theme
            if (Settings.SystemSettings.SystemLowDetail)
            {
                // Exactly one of the two dictionaries is merged, so styles resolved later come
                // from LowDetail.xaml when the low-detail flag is set and from Standard.xaml
                // otherwise.
                Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/TotalControlLite;component/ResourceDictionary/LowDetail.xaml", UriKind.RelativeOrAbsolute) });
            }
            else
            {
                Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/TotalControlLite;component/ResourceDictionary/Standard.xaml", UriKind.RelativeOrAbsolute) });
            }

            // The static connection string is set before LocalData is created and uses the same
            // DatabasePath that the existence check below tests.
            TotalControlLite.SQLite.SQLLiteDB.ConnectionString = string.Format(@"Data Source = {0}; Version = 3; New = False; Compress = True; datetimeformat = CurrentCulture", SQLite.SQLiteSetupDatabase.DatabasePath);
            // Create the LocalData instance
            LocalData = new DataGateway.LocalData();
            // A missing database file is logged at Debug level and reported, and the process exits
            // before any remote connector is built.
            if (!LocalData.DoesDatabaseExist(SQLite.SQLiteSetupDatabase.DatabasePath))
            {
                Log.Message(string.Format("LocalDatabase could not be found at {0}", SQLite.SQLiteSetupDatabase.DatabasePath), Log.LogType.Debug);
                MessageBox.Show("The local SQLite database could not be found." + Environment.NewLine + Environment.NewLine + "Please contact support for more information.", "TotalControl Lite missing database", MessageBoxButton.OK, MessageBoxImage.Error);
                System.Environment.Exit(0);
            }
            Log.Message("Created LocalData instance", Log.LogType.Debug);

            try
            {
                // Maps the configured ID to a connector type: 1 OOCXMLRPC, 2 TCXMLRPC, 3
                // DEBUGTEST, 4 OOCTESTXMLRPC. Any other value shows a message and exits, so
                // RemoteData is never left unset past this point.
                switch (Settings.SystemSettings.SystemTypeID)
                {
                    case 1:
                        RemoteData = new DataGateway.DataFactory(DataGateway.DataFactory.DataConnectorType.OOCXMLRPC, Settings);
                        break;
                    case 2:
                        RemoteData = new DataGateway.DataFactory(DataGateway.DataFactory.DataConnectorType.TCXMLRPC, Settings);
                        break;
                    case 3:
                        RemoteData = new DataGateway.DataFactory(DataGateway.DataFactory.DataConnectorType.DEBUGTEST, Settings);
                        break;
                    case 4:
                        RemoteData = new DataGateway.DataFactory(DataGateway.DataFactory.DataConnectorType.OOCTESTXMLRPC, Settings);
                        break;
                    default:
                        MessageBox.Show("Remote system type has not been selected. Please confirm settings in TotalControl Lite Configruation tool.");
                        Environment.Exit(0);
                        break;
                }
            }
            catch (UriFormatException)
            {
                string message = "Invalid proxy server address." + Environment.NewLine + Environment.NewLine;
                message += "Proxy server address must begin with either http:// or https://." + System.Environment.NewLine + System.Environment.NewLine;
                message += "Please confirm settings in TotalControl Lite Configruation tool.";
                MessageBox.Show(message, "TotalControl Lite", MessageBoxButton.OK, MessageBoxImage.Error);
                System.Environment.Exit(0);
            }

            // Check the License
            var validLicense = License.License.ValidateLicense();
            // On failure, the license window gets a view model built from the validation result,
            // and OnStartup returns without opening the application window. ShowLogin can still
            // run later through the messenger, and by then RemoteData, LocalData and Settings are
            // already set.
            if (!validLicense.Success)
            {
                InvalidLicenseView = new InvalidLicenseView();
                InvalidLicenseViewModel viewModel = new InvalidLicenseViewModel(validLicense);
                InvalidLicenseView.DataContext = viewModel;
                InvalidLicenseView.Show();
                return;
            }
            
            // Show the login screen
            ShowLogin(null);
        }
        /// <summary>
        /// With an empty name, the result is true if any open window is of type T. Otherwise it is
        /// true only if one such window's Name equals name exactly, so "Main" does not match
        /// "main".
        /// </summary>
        public static bool IsWindowOpen<T>(string name = "") where T : Window
        {
            return string.IsNullOrEmpty(name)
               ? Current.Windows.OfType<T>().Any()
               : Current.Windows.OfType<T>().Any(w => w.Name.Equals(name));
        }
        /// <summary>
        /// Each call builds a new ApplicationView and view model from the instance's RemoteData,
        /// LocalData and Settings, so it must run after OnStartup has set them. The message
        /// parameter is not read.
        /// </summary>
        private void ShowLogin(ShowLoginScreenMessage parameter)
        {
            ApplicationView appView = new ApplicationView();
            ApplicationViewModel viewModel = new ApplicationViewModel(RemoteData, LocalData, Settings);
            appView.DataContext = viewModel;
            appView.Show();
            // The new window is shown before the license window closes, so at least one window is
            // open throughout. That matters under WPF's default OnLastWindowClose shutdown mode.
            if (IsWindowOpen<InvalidLicenseView>(""))
            {
                InvalidLicenseView.Close();
            }
        }
    }
}
