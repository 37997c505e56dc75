/*
 * Shows App.itemsList in the dgItems grid through a CollectionViewSource whose filter matches a
 * search keyword, and handles the grid's row and context-menu actions on the selected items. Edit
 * and rename open modal dialogs owned by the main window. Play opens a player only when the item's
 * file exists. Force redownload deletes each selected file, resets its download state and queues
 * it on App.downloadList, and exclude or include pass the choice to each selected item. The
 * keyword filter is re-run over the whole list only when btnSearch_Click refreshes the view.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows.Controls;
using System.Windows;
using RENVEVAN.Dialogs;

namespace RENVEVAN.UserControls {
    /// <summary>
    /// Interaction logic for CollectionView.xaml
    /// </summary>
    public partial class CollectionView : UserControl {
        public CollectionViewSource filteredCollection = new CollectionViewSource();
        public CollectionView() {
            InitializeComponent();

            // The grid binds to the view rather than the collection, so only items that pass
            // SearchFilter are shown.
            filteredCollection.Source = App.itemsList;    // Set the collection
            filteredCollection.Filter += SearchFilter;  // Set the filter event
            dgItems.ItemsSource = filteredCollection.View;
        }

        /// <summary>
        /// A blank or whitespace keyword accepts every item. Otherwise an item passes when its
        /// title, filename or id contains the keyword, ignoring case; for example, "abc" matches a
        /// filename "xABCy.mp4".
        /// </summary>
        public void SearchFilter( object sender, FilterEventArgs e ) {
            YTItem ytItem = (YTItem)e.Item;
            if ( String.IsNullOrWhiteSpace( txtSearchKeyword.Text ) ) {
                e.Accepted = true;
            } else {
                e.Accepted = ytItem.title.IndexOf( txtSearchKeyword.Text, StringComparison.OrdinalIgnoreCase ) > -1
                    || ytItem.filename.IndexOf( txtSearchKeyword.Text, StringComparison.OrdinalIgnoreCase ) > -1
                    || ytItem.id.IndexOf( txtSearchKeyword.Text, StringComparison.OrdinalIgnoreCase ) > -1;
            }
        }

        /// <summary>
        /// Cuts a row copy down to the single cell in the current column, located by its display
        /// index; if the current cell cannot be read, the error is logged and the whole row is
        /// copied as built.
        /// </summary>
        private void CopyingRowClipboardContent( object sender, DataGridRowClipboardEventArgs e ) {
            try {
                DataGrid grid = (DataGrid)sender;
                DataGridClipboardCellContent content = e.ClipboardRowContent[grid.CurrentCell.Column.DisplayIndex];
                e.ClipboardRowContent.Clear();
                e.ClipboardRowContent.Add( content );
            } catch ( Exception ex ) {
                App.WriteLog( "Copy cell to clipboard failed : {0}", ex.Message );
            }
        }

        private void RowDoubleClick( object sender, RoutedEventArgs e ) {
            try {
                DataGridRow dgRow = (DataGridRow)sender;
                YTItem selectedItem = (YTItem)dgRow.Item;
                // Selects the clicked row's item first, because menuPlay_Click plays whatever
                // dgItems.SelectedItem holds.
                dgItems.SelectedItem = selectedItem;
                menuPlay_Click( sender, e );
            } catch ( Exception ex ) {
                App.WriteLog( "Selected item play error : {0}", ex.Message );     
            }
        }

        private void menuEdit_Click( object sender, RoutedEventArgs e ) {
            if ( dgItems.SelectedItem != null ) {
                DialogEditItem dialogEditItem = new DialogEditItem();
                dialogEditItem.Owner = App.mainWindow;
                dialogEditItem.InitDialog( (YTItem)dgItems.SelectedItem );
                dialogEditItem.ShowDialog();
            }
        }

        private void menuRename_Click( object sender, RoutedEventArgs e ) {
            // With no selection nothing happens; several items open the batch renamer on the grid,
            // and a single item opens the edit dialog.
            if ( dgItems.SelectedItems.Count < 1 ) { return; }
            if ( dgItems.SelectedItems.Count > 1 ) {
                DialogRenamer dialogRenamer = new DialogRenamer();
                dialogRenamer.InitList( ref dgItems );
                dialogRenamer.Owner = App.mainWindow;
                dialogRenamer.ShowDialog();
            } else {
                DialogEditItem dialogEditItem = new DialogEditItem();
                dialogEditItem.Owner = App.mainWindow;
                dialogEditItem.InitDialog( (YTItem)dgItems.SelectedItem );
                dialogEditItem.ShowDialog();
            }
        }

        private void menuPlay_Click( object sender, RoutedEventArgs e ) {
            if ( dgItems.SelectedItem != null ) {
                YTItem selectedItem = (YTItem)dgItems.SelectedItem;

                if ( selectedItem.CheckFileExists( "" ) ) {
                    DialogPlayer dialogPlayer = new DialogPlayer();
                    dialogPlayer.InitPlayer( selectedItem );
                    dialogPlayer.Owner = App.mainWindow;
                    dialogPlayer.ShowDialog();
                } else {
                    ModernDialog.ShowMessage( "The media file not found!", "File not found", MessageBoxButton.OK, null );
                }
            }
        }

        private void menuReDownload_Click( object sender, RoutedEventArgs e ) {
            MessageBoxResult result = ModernDialog.ShowMessage( "Existing files will be deleted, Continue", "Force Redownload", MessageBoxButton.YesNo, null );
            // Only an explicit Yes goes on to delete files; No or closing the dialog stops.
            if ( result != MessageBoxResult.Yes ) { return; }

            YTItem selectedItem;
            string filePath;
            foreach ( object item in dgItems.SelectedItems ) {
                selectedItem = (YTItem)item;
                try {
                    // The file is deleted before any state is reset, so when deletion throws, the
                    // item keeps its old state and is not queued, and the loop logs it and moves
                    // on to the next item.
                    filePath = selectedItem.GetFilePath( "" );
                    FileUtils.DeleteFile( filePath );
                    selectedItem.fileExists = 0;
                    selectedItem.filesize = 0;
                    selectedItem.downloaded = DateTime.MinValue;
                    selectedItem.downloadTried = false;
                    selectedItem.downloadProgress = 0;
                    selectedItem.downloadStatus = "Force redownload";
                    App.downloadList.AddItem( selectedItem );
                    App.WriteLog( "Item {0} set redownload, deleted the file : {1}", selectedItem.id, filePath );
                } catch ( Exception ex ) {
                    App.WriteLog( "Reforce download set error, id : {0}, title : {1}, error : {2}", selectedItem.id, selectedItem.title, ex.Message );
                }
            }
        }
        /// <summary>
        /// Applies one include or exclude choice to each selected item; the two menu handlers below
        /// differ only in the flag they pass.
        /// </summary>
        public void ChangeExclusion( bool exclude ) {
            foreach ( object item in dgItems.SelectedItems ) {
                ((YTItem)item).ChangeExclusion( exclude );
            }
        }
        private void menuExclude_Click( object sender, RoutedEventArgs e ) { ChangeExclusion( true ); }
        private void menuInclude_Click( object sender, RoutedEventArgs e ) { ChangeExclusion( false ); }

        /// <summary>
        /// Needed because the filter is not tied to typing in txtSearchKeyword; Refresh re-runs
        /// SearchFilter on every item.
        /// </summary>
        private void btnSearch_Click( object sender, RoutedEventArgs e ) {
            filteredCollection.View.Refresh();
        }


    }

}
