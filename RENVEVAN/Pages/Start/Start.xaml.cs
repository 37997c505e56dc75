/*
 * Code-behind for the start page: after building the XAML content, the constructor opens the
 * previous-projects tab when App.config lists any earlier projects, and the new-project tab
 * otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.ModernUI.Windows.Navigation;

namespace RENVEVAN.Pages.Start {
    /// <summary>
    /// Interaction logic for Start.xaml
    /// </summary>
    public partial class Start : UserControl {
        public Start() {
            this.InitializeComponent();
            if ( App.config.prevProjects.Count > 0 ) {
                tabProjectList.SelectedSource = new Uri("/Pages/Start/PrevProjects.xaml", UriKind.Relative);
            } else {
                tabProjectList.SelectedSource = new Uri("/Pages/Start/NewProject.xaml", UriKind.Relative);
            }
        }
    }
}
