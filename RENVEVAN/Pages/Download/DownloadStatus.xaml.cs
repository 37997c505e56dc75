using System.Windows.Controls;

namespace RENVEVAN.Pages.Download {
    /// <summary>
    /// Interaction logic for DownloadStatus.xaml: the download queue with its progress.
    /// </summary>
    public partial class DownloadStatus : UserControl {
        public DownloadStatus () {
            InitializeComponent ();
            dgDownloadList.ItemsSource = App.downloadList;
        }
    }
}
