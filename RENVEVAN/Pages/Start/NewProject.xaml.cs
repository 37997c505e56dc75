/*
 * Page for creating a collection project. The name and comment are bound to newProject, and the
 * folder is built from a chosen parent folder plus the name. On confirmation the folder is created
 * and App.project is filled in and loaded.
 */
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;

namespace RENVEVAN.Pages.Start {
    /// <summary>
    /// Interaction logic for NewProject.xaml
    /// </summary>
    public partial class NewProject : UserControl {
        public CollectionProject newProject = new CollectionProject ();

        public string projectPath = string.Empty;

        public NewProject () {
            InitializeComponent ();
            this.DataContext = newProject;
        }

        private void btnNewProject_Click (object sender, RoutedEventArgs e) {
            if (string.IsNullOrWhiteSpace (newProject.projectName)) {
                ModernDialog.ShowMessage ("Enter the collection name!", "Incomplete Entry", MessageBoxButton.OK);
                return;
            }
            if (string.IsNullOrWhiteSpace (txtProjectFolder.Text)) {
                ModernDialog.ShowMessage ("Select collection folder!", "Incomplete Entry", MessageBoxButton.OK);
                return;
            }

            // see if collection already exists
            var historyPath = System.IO.Path.Combine (newProject.projectPath, App.CollectionHistoryFile);
            // A collection counts as existing when App.CollectionHistoryFile is present under that
            // path; in that case nothing is created or loaded.
            if (System.IO.File.Exists (historyPath)) {
                ModernDialog.ShowMessage ("Collection already exists in the selected path!\r\nSelect different folder or open existing!", "Project Exists", MessageBoxButton.OK);
                return;
            }

            // create new dir
            if (!System.IO.Directory.Exists (txtProjectFolder.Text)) {
                // Only reached when the folder does not exist yet; an existing folder without a
                // history file is used as it is.
                System.IO.Directory.CreateDirectory (txtProjectFolder.Text);
            }

            App.WriteLog ("Created new collection project : {0}", newProject.projectName);

            // open project
            App.project.projectName = newProject.projectName;
            App.project.projectPath = txtProjectFolder.Text;
            App.project.projectComment = newProject.projectComment;
            // LoadProject runs only after name, folder and comment have been copied into the
            // shared App.project.
            App.project.LoadProject ();
        }

        private void btnOpenFolder_Click (object sender, RoutedEventArgs e) {
            using (System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog ()) {
                dlg.SelectedPath = App.config.lastFolder;
                if (dlg.ShowDialog () != System.Windows.Forms.DialogResult.OK) {
                    return;
                }

                projectPath = dlg.SelectedPath;
                // Recomputes the folder text for the new parent; the handler ignores its
                // arguments, so nulls are passed.
                txtProjectName_TextChanged (null, null);
            }
        }

        private void txtProjectName_TextChanged (object sender, TextChangedEventArgs e) {
            // Until a parent folder is picked, typing a name leaves the folder box unchanged.
            // Example: parent D:\Videos\ and name Music give D:\Videos\Music.
            if (!string.IsNullOrWhiteSpace (projectPath)) {
                txtProjectFolder.Text = projectPath.TrimEnd ('\\') + "\\" +  txtProjectName.Text;
            }
        }
    }
}
