/*
 * Previews and applies bulk renames to YTItems taken from another grid's selection. InitList fills
 * the list. btnRenameTest computes each item's renamed text from its title or filename, using
 * prefix, suffix or full replacement, a case change, or a regex. It marks items whose result
 * differs from the source and is not blank. btnRename, enabled by a test run, writes the marked
 * results to the title or filename and then clears the preview state.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;

namespace RENVEVAN.Dialogs
{
    /// <summary>
    /// Interaction logic for DialogRenamer.xaml
    /// </summary>
    public partial class DialogRenamer : ModernWindow
    {
        /// <summary>
        /// Holds the same YTItem objects as the source grid's selection, so renames change those
        /// items directly.
        /// </summary>
        ObservableCollection<YTItem> _renameList = new ObservableCollection<YTItem>();

        public DialogRenamer()
        {
            InitializeComponent();
            dgRenameList.ItemsSource = _renameList;
        }

        /// <summary>
        /// Copies the rows selected at call time; calling it again appends them again, duplicates
        /// included.
        /// </summary>
        public void InitList(ref DataGrid dgSource)
        {
            foreach (YTItem item in dgSource.SelectedItems)
            {
                _renameList.Add(item);
            }
        }

        private void btnRenameTest_Click(object sender, RoutedEventArgs e)
        {
            TextInfo ti = CultureInfo.CurrentCulture.TextInfo;
            foreach (YTItem item in _renameList)
            {
                // Cleared first, so an item whose rule throws below stays unmarked.
                item.IsProcessChecked = false;
                var nameFrom = item.title;
                // cbRenameFrom index 1 takes the filename as the source; any other index uses the
                // title.
                if (cbRenameFrom.SelectedIndex == 1)
                    nameFrom = item.filename;

                try
                {
                    if (rbReplace.IsChecked == true)
                    {
                        switch (cbReplacePosition.SelectedIndex)
                        {
                            case 0:
                                // Case-sensitive prefix match. For example, "Live - Song" with
                                // from "Live - " and with "" gives "Song". The length check keeps
                                // Substring from throwing on names shorter than the search text.
                                if (nameFrom.Length >= txtReplaceFrom.Text.Length && nameFrom.Substring(0, txtReplaceFrom.Text.Length) == txtReplaceFrom.Text)
                                {
                                    item.renamed = txtReplaceWith.Text + nameFrom.Substring(txtReplaceFrom.Text.Length);
                                    item.renamed = item.renamed.Trim();
                                }
                                break;
                            case 1:
                                // Suffix form of case 0: "Song (HD)" with from " (HD)" and with ""
                                // gives "Song".
                                if (nameFrom.Length >= txtReplaceFrom.Text.Length && nameFrom.Substring(nameFrom.Length - txtReplaceFrom.Text.Length) == txtReplaceFrom.Text)
                                {
                                    item.renamed = nameFrom.Substring(0, nameFrom.Length - txtReplaceFrom.Text.Length) + txtReplaceWith.Text;
                                    item.renamed = item.renamed.Trim();
                                }
                                break;
                            default:
                                // Any other position replaces every occurrence. An empty search
                                // text makes string.Replace throw ArgumentException, which the
                                // catch logs.
                                item.renamed = nameFrom.Replace(txtReplaceFrom.Text, txtReplaceWith.Text);
                                item.renamed = item.renamed.Trim();
                                break;
                        }
                    }

                    else if (rbCaseChange.IsChecked == true)
                    {
                        String strTemp;

                        if (rbMakeUpper.IsChecked == true)
                            item.renamed = nameFrom.ToUpper().Trim();
                        else if (rbMakeLower.IsChecked == true)
                            item.renamed = nameFrom.ToLower().Trim();
                        else if (rbMakeMixed.IsChecked == true)
                            item.renamed = ti.ToTitleCase(nameFrom).Trim();
                        else if (rbMakeCapitalize.IsChecked == true)
                        {
                            strTemp = nameFrom.ToLower().Trim();
                            // Guards empty names. "hELLO wORLD" becomes "Hello world": only the
                            // first character is upper-cased.
                            if (strTemp.Length > 0)
                                strTemp = char.ToUpper(strTemp[0]) + strTemp.Substring(1);
                            item.renamed = strTemp.Trim();
                        }
                    }

                    else if (rbRegex.IsChecked == true)
                        item.renamed = Regex.Replace(nameFrom, txtRegexFrom.Text, txtRegexWith.Text, cbRegexIgnoreCase.IsChecked == true ? RegexOptions.IgnoreCase : RegexOptions.None).Trim();

                    // Marked only when the result differs from its source and is not empty or
                    // whitespace.
                    item.IsProcessChecked = ((nameFrom != item.renamed) && (!string.IsNullOrWhiteSpace(item.renamed)));

                }
                catch (Exception ex)
                {
                    App.WriteLog("Renaming [{0}], Failed : {1}", item.title, ex.Message);
                }
            }
            // Rename is enabled after every test run, even when no item was marked.
            btnRename.IsEnabled = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnRename_Click(object sender, RoutedEventArgs e)
        {
            // Disabled so one preview is applied only once; a new test run enables it again.
            btnRename.IsEnabled = false;
            foreach (YTItem item in _renameList)
            {
                if (item.IsProcessChecked)
                {
                    // cbRenameTo index 0 writes to the title and any other index to the filename,
                    // whichever field was the source.
                    if (cbRenameTo.SelectedIndex == 0)
                        item.title = item.renamed;
                    else
                        item.filename = item.renamed;
                }
                // Every item is reset, marked or not, so the grid keeps no stale preview.
                item.IsProcessChecked = false;
                item.renamed = String.Empty;
            }
        }

        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
