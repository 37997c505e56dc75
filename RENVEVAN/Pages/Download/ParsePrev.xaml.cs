/*
 * Page that re-queues URLs chosen in the source history view for parsing. It adds them to
 * App.parseList without triggering its auto-parse, flags them, and starts App.addressParser unless
 * a run is already going. The local parser only clears IsParsing when it raises
 * ParseCompletedEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RENVEVAN.UserControls;

namespace RENVEVAN.Pages.Download {
    /// <summary>
    /// Interaction logic for ParsePrev.xaml
    /// </summary>
    public partial class ParsePrev : UserControl {
        AddressParser parser = new AddressParser ();

        public ParsePrev () {
            InitializeComponent ();
            this.DataContext = App.globalView;
            parser.ParseCompletedEvent += (ParseAddress address) => { 
                    App.globalView.IsParsing = false;
                };
        }

        private void btnParsePrev_Click (object sender, RoutedEventArgs e) {
            bool isAdded = false;
            foreach (var source in ucSourcesView.dgSourceHistory.SelectedItems) {
                ItemSource curSource = source as ItemSource;
                // PasteAddresses returns the entry for the URL, whether new or already queued, or
                // null when the URL is blank; other entries keep their IsSelected flags.
                var address = App.parseList.PasteAddresses (curSource.url, false);
                if (address != null) {
                    isAdded = true;
                    address.IsSelected = true;
                }
            }
            if (isAdded) {
                if (!App.globalView.IsParsing) {
                    App.globalView.StopParsing = false;
                    App.globalView.IsParsing = true;
                    App.addressParser.StartParse ();
                }

                // Navigation happens whenever something was added, even if a run was already in
                // progress.
                if (App.globalView.BurenGorim && App.config.AutoDownload && App.project.projectOpen) {
                    App.mainWindow.ContentSource = new Uri ("/Pages/Download/DownloadStatus.xaml", UriKind.Relative);
                }
                else {
                    App.mainWindow.ContentSource = new Uri ("/Pages/Download/ParseStatus.xaml", UriKind.Relative);
                }
            }
        }
    }
}
