using System.Windows.Controls;

namespace RENVEVAN.Pages.Tools {
    /// <summary>
    /// Interaction logic for TestPage.xaml
    /// </summary>
    public partial class TestPage : UserControl {
        /// <summary>
        /// Builds the page's single button; no click handler is attached here.
        /// </summary>
        public TestPage() {
            InitializeComponent();
        }
    }
}
