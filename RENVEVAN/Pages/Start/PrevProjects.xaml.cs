/*
 * Shows the saved list of earlier projects in a grid, then reopens, removes or clears entries in
 * the shared App.config.prevProjects list that the grid is bound to.
 */
namespace RENVEVAN.Pages.Start
{
    using System.Windows;
    using System.Windows.Threading;
    using FirstFloor.ModernUI.Windows.Controls;

    public partial class PrevProjects
    {
        public PrevProjects()
        {
            InitializeComponent();
            // The grid is bound to the list object itself, so the edits below change the same
            // collection.
            dgPrevProjects.ItemsSource = App.config.prevProjects;
        }

        private void btnLoadProject_Click(object sender, RoutedEventArgs e)
        {
            if (dgPrevProjects.SelectedItem != null)
            {
                PrevProject collection = (PrevProject)(dgPrevProjects.SelectedItem);
                // The chosen path is stored before LoadProject is called; with nothing selected
                // the click does nothing.
                App.project.projectPath = collection.ProjectPath;

                App.WriteLog("Opening previous collection project : {0}", App.project.projectPath);
                App.project.LoadProject();
            }
        }

        private void menuRemove_Click(object sender, RoutedEventArgs e)
        {
            // Any answer but Yes returns before the selection is checked.
            if (ModernDialog.ShowMessage("The selected collection name will be removed from the colleciton history list, Continue?", "Confirmation", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }
            if (dgPrevProjects.SelectedItem != null)
            {
                PrevProject collection = (PrevProject)dgPrevProjects.SelectedItem;
                App.WriteLog("Remove project from previous list : {0}", collection.Name);
                App.config.prevProjects.Remove(collection);

                // Reassigning the same list would not count as a change, so clearing it first
                // makes the grid rebuild its rows.
                dgPrevProjects.ItemsSource = null;
                dgPrevProjects.ItemsSource = App.config.prevProjects;
            }
        }

        private void menuClear_Click(object sender, RoutedEventArgs e)
        {
            if (ModernDialog.ShowMessage("The colleciton history list will be cleared and become empty, Continue?", "Confirmation", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }
            App.config.prevProjects.Clear();
        }
    }
}
