/*
 * Edits one YTItem in a window. InitDialog must run first: it binds the item, sets the checkboxes
 * from its integer flags and loads its thumbnail. When btnLocate picks a file, it sets
 * fileSelected. btnUpdate then moves that file into the working folder before storing its name;
 * otherwise the typed name is stored as it is. Title and the exclusion flag are written back only
 * on update.
 */
using FirstFloor.ModernUI.Windows.Controls;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;

namespace RENVEVAN.Dialogs
{
    /// <summary>
    /// Interaction logic for DialogEditItem.xaml
    /// </summary>
    public partial class DialogEditItem : ModernWindow
    {
        private YTItem item;
        /// <summary>
        /// Set only by btnLocate_Click. It tells btnUpdate_Click that txtFilename holds a full path
        /// picked from disk rather than a bare name.
        /// </summary>
        private bool fileSelected = false;

        public DialogEditItem()
        {
            InitializeComponent();
        }

        public void InitDialog(YTItem _item)
        {
            item = _item;
            DataContext = item;

            Title = item.title;
            // Flags are stored as integers, and any positive value counts as checked.
            cbFileExists.IsChecked = item.fileExists > 0;
            cbExcluded.IsChecked = item.isExcluded > 0;

            String ThumbUri = item.GetThumbPath(true);
            // The thumbnail is loaded only when that file exists; otherwise imThumb keeps its XAML
            // default.
            if (File.Exists(ThumbUri))
            {
                imThumb.Source = new BitmapImage(new Uri(ThumbUri));
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            String newPath = txtFilename.Text.Trim();

            if (fileSelected)
            {
                String newFolder = Path.GetDirectoryName(newPath);
                String newFileName = Path.GetFileName(newPath);

                // Case-insensitive folder compare. A file already inside App.workingPath is not
                // moved; only its name is taken.
                if (App.workingPath.ToUpper() != newFolder.ToUpper()) 
                {
                    // newFileName carries no folder, so File.Exists, File.Delete and File.Move
                    // resolve it against the process's current directory.
                    if (File.Exists(newFileName))
                    {
                        if (MessageBox.Show("Same file exists in collections folder! Overwrite?", "Action Required", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                            return;
                        else
                            File.Delete(newFileName);
                    }
                    File.Move(newPath, newFileName);
                }
                // Only the base name is kept here, and the extension comes from txtFileExt. For
                // example, C:\dl\clip.mp4 gives filename clip and fileExt .mp4.
                item.filename = Path.GetFileNameWithoutExtension(newFileName);
                item.fileExt = txtFileExt.Text.Trim();
            }
            else
            {
                // Without a located file, the typed text is taken as the name and no file on disk
                // is touched.
                item.filename = txtFilename.Text.Trim();
                item.fileExt = txtFileExt.Text.Trim();
            }

            item.title = txtTitle.Text.Trim();
            // IsChecked is bool?, so an indeterminate (null) state maps to 0.
            item.isExcluded = cbExcluded.IsChecked == true ? 1 : 0;
            Close();
        }

        private void btnLocate_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Multiselect = false;
            dlg.Filter = "All Files (*.*)|*.*";

            if (dlg.ShowDialog() == true)
            {
                txtFilename.Text = dlg.FileName;
                txtFileExt.Text = Path.GetExtension(dlg.FileName);
                fileSelected = true;
            }
        }
    }
}
