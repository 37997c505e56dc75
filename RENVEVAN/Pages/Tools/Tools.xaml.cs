/*
 * Code-behind for the Tools page; its constructor only builds the XAML-defined content.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Controls;

namespace RENVEVAN.Pages.Tools {
    /// <summary>
    /// Interaction logic for Tools.xaml
    /// </summary>
    public partial class Tools : UserControl {
        public Tools() {
            InitializeComponent();
        }
    }
}
