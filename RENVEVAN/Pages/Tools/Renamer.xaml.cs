using System.Windows.Controls;

namespace RENVEVAN.Pages.Tools {
    /// <summary>
    /// Interaction logic for Renamer.xaml
    /// </summary>
    public partial class Renamer : UserControl {

        /// <summary>
        /// Builds the declared controls only; this class attaches no handlers to them.
        /// </summary>
        public Renamer() {
            InitializeComponent();
        }
    }
}
