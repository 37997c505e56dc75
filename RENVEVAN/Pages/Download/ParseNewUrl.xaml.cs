/*
 * Page where addresses to be parsed are collected into the shared App.parseList by typing, pasting
 * or dropping text, and from which parsing is started. Every input path hands raw text to
 * PasteAddresses, which splits and de-duplicates it. The Parse Selected and Parse All commands
 * first set the IsSelected flags on list entries. StartParse then clears the stop request,
 * switches the main window to a status page and starts the shared App.addressParser.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RENVEVAN.Properties;

namespace RENVEVAN.Pages.Download {
    /// <summary>
    /// Interaction logic for ParseNewUrl.xaml
    /// </summary>
    public partial class ParseNewUrl : UserControl {
        /// <summary>
        /// Only serves as the source of ParseCompletedEvent below; parsing itself is started on
        /// App.addressParser.
        /// </summary>
        AddressParser parser = new AddressParser ();

        public ParseNewUrl () {
            InitializeComponent ();
            this.DataContext = App.globalView;
            dgParseList.ItemsSource = App.parseList;
            DataObject.AddPastingHandler (dgParseList, OnPaste);

            // When this parser reports a completed address, a pending stop request ends the run by
            // clearing IsParsing; otherwise StartParse is called again, which also navigates
            // again.
            parser.ParseCompletedEvent += (ParseAddress address) => { 
                if (App.globalView.StopParsing) {
                    App.globalView.IsParsing = false;
                }
                else {
                    StartParse();
                }
            };
        }

        private void OnPaste (object sender, DataObjectPastingEventArgs e) {
            bool isText = e.SourceDataObject.GetDataPresent (DataFormats.UnicodeText, true);
            if (!isText) {
                return;
            }

            string text = e.SourceDataObject.GetData (DataFormats.UnicodeText) as string;
            if (text != null) {
                App.parseList.PasteAddresses (text);
            }

            // Reached only for text; cancelling keeps the DataGrid from running its own paste
            // after the addresses were added.
            e.CancelCommand ();
        }

        private void btnAddAddress_Click (object sender, RoutedEventArgs e) {
            if (!string.IsNullOrWhiteSpace (txtAddresses.Text)) {
                App.parseList.PasteAddresses (txtAddresses.Text);
                txtAddresses.Text = string.Empty;
            }
        }

        private void dgParseList_Drop (object sender, DragEventArgs e) {
            bool isText = e.Data.GetDataPresent (DataFormats.Text, true) || e.Data.GetDataPresent (DataFormats.UnicodeText, true);
            if (!isText) {
                return;
            }

            string text = e.Data.GetData (DataFormats.UnicodeText) as string;
            App.parseList.PasteAddresses (text);
        }

        private void menuRemove_Click (object sender, RoutedEventArgs e) {
            // Removing an entry from App.parseList also drops it from the grid's selection, so the
            // loop keeps taking the first selected item until none is left.
            while (dgParseList.SelectedItems.Count > 0) {
                ParseAddress address = dgParseList.SelectedItems[0] as ParseAddress;
                App.parseList.RemoveAddress (address.address);
            }
        }

        private void menuClear_Click (object sender, RoutedEventArgs e) {
            App.parseList.ClearAll ();
        }

        private void menuRetry_Click (object sender, RoutedEventArgs e) {
            if (dgParseList.SelectedItem != null) {
                ParseAddress address = dgParseList.SelectedItem as ParseAddress;
                // Only marks the entry as unparsed and clears its log; no parse is started here.
                address.isParsed = false;
                address.log = string.Empty;
            }
        }

        private void menuLog_Click (object sender, RoutedEventArgs e) {
            if (dgParseList.SelectedItem != null) {
                ParseAddress address = dgParseList.SelectedItem as ParseAddress;
                App.logWindow.ShowLog (address.log);
            }
        }

        private void menuParseSelected_Click (object sender, RoutedEventArgs e) {
            if (!App.globalView.IsParsing) {
                // All flags are cleared first so that, after the loop, exactly the rows selected
                // in the grid are flagged.
                App.parseList.SelectStatus (false);
                foreach (var item in dgParseList.SelectedItems) {
                    (item as ParseAddress).IsSelected = true;
                }

                if (dgParseList.SelectedItems.Count > 0)
                    StartParse ();
            }
        }

        private void menuParseAll_Click (object sender, RoutedEventArgs e) {
            if (!App.globalView.IsParsing) {
                App.parseList.SelectStatus (true);
                if (App.parseList.Count > 0)
                    StartParse ();
            }
        }

        public void StartParse () {
            App.globalView.StopParsing = false;
            // The download status page is shown only when BurenGorim, AutoDownload and an open
            // project all hold; otherwise the parse status page is shown.
            if (App.globalView.BurenGorim && App.config.AutoDownload && App.project.projectOpen) {
                App.mainWindow.ContentSource = new Uri ("/Pages/Download/DownloadStatus.xaml", UriKind.Relative);
            }
            else {
                App.mainWindow.ContentSource = new Uri ("/Pages/Download/ParseStatus.xaml", UriKind.Relative);
            }

            App.addressParser.StartParse ();
        }

        private void btnStartParse_Click (object sender, RoutedEventArgs e) {
            // Same as Parse All.
            menuParseAll_Click (sender, e);
        }
    }
}
