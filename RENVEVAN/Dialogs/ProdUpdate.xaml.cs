/*
 * Checks an XML version file against the running version and, when a newer one exists, downloads
 * and launches a setup program. Callers set ProductName, CurrentVersion, VersionURL, SetupURL and
 * updateFilePath before calling CheckUpdate. CheckUpdate reads the root's version element, records
 * the result in prodUpdated and, once the user agrees, starts an asynchronous download and shows
 * App.updateWindow. The shared WebClient's events drive the progress bar and enable btnUpdate when
 * the file arrives; btnUpdate runs the setup and shuts the application down. Check errors are
 * stored in ErrorMsg rather than thrown.
 */
using System;
using System.Xml.Linq;
using System.IO;
using System.Net;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;

namespace RENVEVAN.Dialogs
{
    /// <summary>
    /// Interaction logic for ProdUpdate.xaml
    /// </summary>
    public partial class ProdUpdate : Window
    {
        /// <summary>
        /// Set by CheckUpdate only after the remote version has been read and compared.
        /// </summary>
        public bool prodUpdated = false;
        public String ProductName = string.Empty;
        public String CurrentVersion = String.Empty;
        public String VersionURL = String.Empty;
        public String SetupURL = String.Empty;

        public String updateFilePath = String.Empty;
        public String ErrorMsg = String.Empty;

        public String productUpdateMessage = "There is new version released, do you want to update?";
        public String productUpdateTitle = "Product Update";

        /// <summary>
        /// One WebClient serves both the version read and the setup download.
        /// </summary>
        WebClient client = new WebClient();

        public ProdUpdate()
        {
            InitializeComponent();
            // Attached once here, so repeated update checks do not add them again.
            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(client_DownloadFileCompleted);
        }

        /// <summary>
        /// The version file is read synchronously through OpenRead. With openUpdate false, only
        /// prodUpdated is set, with no prompt and no download.
        /// </summary>
        public async void CheckUpdate(Boolean openUpdate = true)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(ProductName))
                    productUpdateTitle = string.Format("Product Update : {0}", ProductName);
                XDocument xDoc;
                using (Stream versionStream = client.OpenRead(VersionURL))
                    xDoc = XDocument.Load(versionStream);
                // System.Version compares component by component, so 1.10.0 is newer than 1.9.5. A
                // malformed string throws, and its message lands in ErrorMsg.
                Version curVer = new Version(CurrentVersion);
                Version updVer = new Version(xDoc.Root.Element("version").Value);
                // Only a strictly newer remote version counts; equal versions leave prodUpdated
                // false.
                prodUpdated = updVer > curVer;
                if (prodUpdated)
                {
                    if (openUpdate)
                    {
                        if (MessageBox.Show(productUpdateMessage, productUpdateTitle, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) != MessageBoxResult.Yes)
                            return;

                        // Any earlier installer at that path is removed before the new download
                        // starts.
                        if (File.Exists(updateFilePath))
                            File.Delete(updateFilePath);

                        // Returns at once; progress and completion arrive through the handlers
                        // attached in the constructor.
                        client.DownloadFileAsync(new Uri(SetupURL), updateFilePath);
                        // Queued on the UI dispatcher, so the window appears after the current
                        // call returns.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => 
                            { 
                                App.updateWindow.Title = productUpdateTitle;
                                App.updateWindow.Show(); 
                            }));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMsg = ex.Message;
            }
        }

        void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            double bytesIn = e.BytesReceived;
            double totalBytes = e.TotalBytesToReceive;
            // Percent of bytes received so far: 2,500,000 of 10,000,000 gives 25.
            double progress = bytesIn / totalBytes * 100;

            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                pbDownloadStatus.Value = progress;
            }));
        }

        // The event that will fire when the download ends, completed or not
        void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                // A failed or cancelled download leaves no installer to run.
                if (e.Error != null || e.Cancelled)
                {
                    ErrorMsg = e.Error != null ? e.Error.Message : "Download cancelled";
                    lblProgress.Content = "Download Failed! " + ErrorMsg;
                    btnUpdate.IsEnabled = false;
                    return;
                }
                lblProgress.Content = "Download Completed!";
                btnUpdate.IsEnabled = true;
                this.Activate();
            }));
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Covers the file having been removed between the download and the click.
            if (!File.Exists(updateFilePath))
            {
                MessageBox.Show("Downloaded update file could not found!", productUpdateTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                this.Close();
                return;
            }

            if (MessageBox.Show("The current application will be closed and start the new downloaded update setup, Continue?", productUpdateTitle, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) != MessageBoxResult.Yes)
                return;

            this.Hide();
            // The setup gets its own folder as its argument, and the application shuts down right
            // after starting it, without waiting for it.
            System.Diagnostics.Process.Start(updateFilePath, Path.GetDirectoryName(updateFilePath));
            Application.Current.Shutdown();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Hidden instead of closed, so the same window can be shown again by later update
            // checks.
            e.Cancel = true;
            this.Hide();
        }
    }
}
