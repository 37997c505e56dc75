/*
 * Keeps the program's shared objects in static fields that every other class reaches through App.
 * Addresses move from parseList through addressParser into parsedList or itemsList, and from
 * itemsList into downloadList. These objects are built with the class, so they exist before any
 * window. Start-up shows the main window, then starts the update check and the licence check. Exit
 * saves the project and the settings.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Sub.Utils;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using RENVEVAN.Dialogs;
using RENVEVAN.Pages.Download;
using RENVEVAN.Properties;

namespace RENVEVAN {
    /// <summary>
    /// Interaction logic for App.xaml: the program's shared state. Windows are made at start-up.
    /// </summary>
    public partial class App : Application {
        public const string CollectionHistoryFile = "collection.xml";
        public const string ProductName = "RENVEVAN";

        public static Settings config = Settings.Default;
        public static CollectionProject project = new CollectionProject ();
        public static GlobalView globalView = new GlobalView ();
        public static AddressParser addressParser = new AddressParser ();
        public static ParseAddressList parseList = new ParseAddressList ();
        public static ObservableCollection<YTItem> parsedList = new ObservableCollection<YTItem> ();
        public static YTItemList itemsList = new YTItemList ();
        public static DownloadList downloadList = new DownloadList ();
        /// <summary>
        /// YTItemList reads and rewrites the Items element under this document's root, so it must
        /// be loaded with a Root before those calls.
        /// </summary>
        public static XDocument collectionXDoc;
        /// <summary>
        /// Downloads are written here. While it is empty, file paths stay relative to the current
        /// directory.
        /// </summary>
        public static string workingPath = string.Empty;

        public static MainWindow mainWindow;
        public static DialogLog logWindow;
        public static ProdUpdate updateWindow;
        public static ParseStatus parseStatus;

        /// <summary>
        /// A single file in the temp folder, appended to by every run and never trimmed here.
        /// </summary>
        private static readonly string logFile = Path.Combine (Path.GetTempPath (), "RENVEVAN.log");

        public static void WriteLog (string format, params object[] args) {
            try {
                // All callers lock the same static string instance, so writes from this process do
                // not interleave.
                lock (logFile) {
                    File.AppendAllText (logFile, DateTime.Now.ToString ("yyyy-MM-dd HH:mm:ss ") + string.Format (format, args) + Environment.NewLine);
                }
            } catch (Exception) {
            }
        }

        private async void Application_Startup (object sender, StartupEventArgs e) {
            mainWindow = new MainWindow ();
            MainWindow = mainWindow;
            logWindow = new DialogLog ();
            updateWindow = new ProdUpdate ();
            // The window is already up when the checks start. Until the licence task returns,
            // BurenGorim keeps whatever GlobalView starts with.
            mainWindow.Show ();

            updateWindow.ProductName = ProductName;
            updateWindow.CurrentVersion = Assembly.GetExecutingAssembly ().GetName ().Version.ToString ();
            updateWindow.VersionURL = config.UpdateVersionURL;
            updateWindow.SetupURL = config.UpdateSetupURL;
            updateWindow.updateFilePath = Path.Combine (Path.GetTempPath (), "RENVEVAN_Setup.exe");
            updateWindow.CheckUpdate ();

            // Full mode only with the licence server's answer for the stored e-mail and key.
            globalView.BurenGorim = await Task.Run (() => new HeapSpace ().Allocate (ProductName, config.Email, config.ProductKey));
        }

        /// <summary>
        /// Settings are saved only here, so a crash loses settings changed in this run; the project
        /// is also saved after each parse and download.
        /// </summary>
        private void Application_Exit (object sender, ExitEventArgs e) {
            project.SaveProject ();
            config.Save ();
        }
    }
}
