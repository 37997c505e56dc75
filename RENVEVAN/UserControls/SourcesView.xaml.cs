using System.Windows.Controls;

namespace RENVEVAN.UserControls {
    /// <summary>
    /// Interaction logic for SourcesView.xaml: the open collection's source history.
    /// </summary>
    public partial class SourcesView : UserControl {
        public SourcesView () {
            InitializeComponent ();
            dgSourceHistory.ItemsSource = App.project.SourceHistory;
        }
    }
}
