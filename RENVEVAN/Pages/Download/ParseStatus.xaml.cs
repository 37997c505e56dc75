/*
 * Page showing the results of parsing, bound to App.parsedList, which registers itself as
 * App.parseStatus. From here a run can be stopped, and parsed items can be moved into the main
 * items list, removed, edited or renamed in dialogs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using RENVEVAN.Dialogs;

namespace RENVEVAN.Pages.Download {
    /// <summary>
    /// Interaction logic for ParseStatus.xaml
    /// </summary>
    public partial class ParseStatus : UserControl {
        public ParseStatus () {
            InitializeComponent ();
            App.parseStatus = this;
            this.DataContext = App.globalView;
            dgParsedList.ItemsSource = App.parsedList;
        }

        private void btnStopParse_Click (object sender, RoutedEventArgs e) {
            // A failure while stopping is written to the log instead of propagating from the
            // click.
            try {
                if (App.addressParser != null) {
                    App.addressParser.StopParsing ();
                }
            }
            catch (Exception ex) {
                App.WriteLog ("Parser stop error : {0}", ex.Message);
            }
        }

        private void menuAdd_Click (object sender, RoutedEventArgs e) {
            int movedCount = 0;
            // Each pass handles the first selected item. An item with dupOrder 0 is added to
            // App.itemsList as a new download and removed from App.parsedList, which drops it from
            // the selection; any other item is only deselected and stays in the parsed list.
            // Example: with three selected items where the second has dupOrder 1, two are moved
            // and one remains.
            while (dgParsedList.SelectedItems.Count > 0) {
                YTItem item = dgParsedList.SelectedItems[0] as YTItem;
                if (item.dupOrder == 0) {
                    movedCount++;
                    item.downloadStatus = "New download";
                    App.itemsList.AddItemAsNew (item, true);
                    App.parsedList.Remove (item);
                }
                else {
                    dgParsedList.SelectedItems.RemoveAt (0);
                }
            }
        }

        private void menuAddAll_Click (object sender, RoutedEventArgs e) {
            dgParsedList.SelectAll ();
            menuAdd_Click (sender, e);
        }

        private void menuRemove_Click (object sender, RoutedEventArgs e) {
            if (dgParsedList.SelectedItem != null) {
                // Only the single SelectedItem is removed, even when several rows are selected.
                App.parsedList.Remove (dgParsedList.SelectedItem as YTItem);
            }
        }

        private void menuClearAll_Click (object sender, RoutedEventArgs e) {
            App.parsedList.Clear ();
        }

        private void menuEdit_Click (object sender, RoutedEventArgs e) {
            if (dgParsedList.SelectedItem != null) {
                DialogEditItem dlg = new DialogEditItem ();
                dlg.Owner = App.mainWindow;
                dlg.InitDialog (dgParsedList.SelectedItem as YTItem);
                dlg.ShowDialog ();
            }
        }

        private void menuRename_Click (object sender, RoutedEventArgs e) {
            if (dgParsedList.SelectedItems.Count < 1) {
                return;
            }

            // Several selected rows go to the batch renamer, which receives the grid itself; a
            // single row opens the same edit dialog as Edit.
            if (dgParsedList.SelectedItems.Count > 1) {
                DialogRenamer dialogRenamer = new DialogRenamer ();
                dialogRenamer.InitList (ref dgParsedList);
                dialogRenamer.Owner = App.mainWindow;
                dialogRenamer.ShowDialog ();
                return;
            }

            DialogEditItem dlg = new DialogEditItem ();
            dlg.Owner = App.mainWindow;
            dlg.InitDialog (dgParsedList.SelectedItem as YTItem);
            dlg.ShowDialog ();
        }
    }
}
