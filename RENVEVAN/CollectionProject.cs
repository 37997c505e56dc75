using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace RENVEVAN {
    /// <summary>
    /// A remembered collection in the settings.
    /// </summary>
    public class PrevProject {
        public string Name { get; set; }
        public string ProjectPath { get; set; }
    }

    /// <summary>
    /// The state the pages share: the licence's full mode and the parse run.
    /// </summary>
    public class GlobalView : BindableClass {
        public bool BurenGorim {
            get { return Get<bool> ("BurenGorim"); }
            set { Set (value, "BurenGorim"); }
        }

        public bool IsParsing {
            get { return Get<bool> ("IsParsing"); }
            set { Set (value, "IsParsing"); }
        }

        public bool StopParsing {
            get { return Get<bool> ("StopParsing"); }
            set { Set (value, "StopParsing"); }
        }
    }

    /// <summary>
    /// The open collection: its folder, the collection file in it, the source history and items.
    /// </summary>
    public class CollectionProject : BindableClass {
        public SourceHistory SourceHistory = new SourceHistory ();
        public bool projectOpen = false;

        public string projectName {
            get { return Get<string> ("projectName"); }
            set { Set (value, "projectName"); }
        }

        public string projectPath {
            get { return Get<string> ("projectPath"); }
            set { Set (value, "projectPath"); }
        }

        public string projectComment {
            get { return Get<string> ("projectComment"); }
            set { Set (value, "projectComment"); }
        }

        /// <summary>
        /// Opens the collection in projectPath, creating its file with name and comment when it
        /// has none, remembers it and shows it.
        /// </summary>
        public void LoadProject () {
            try {
                SaveProject ();
                string historyPath = Path.Combine (projectPath, App.CollectionHistoryFile);
                if (File.Exists (historyPath)) {
                    App.collectionXDoc = XDocument.Load (historyPath);
                    projectName = XUtil.GetElement (App.collectionXDoc.Root, "Name", "");
                    projectComment = XUtil.GetElement (App.collectionXDoc.Root, "Comment", "");
                } else {
                    App.collectionXDoc = new XDocument (new XElement ("Collection",
                        new XElement ("Name", projectName), new XElement ("Comment", projectComment ?? ""),
                        new XElement ("Sources"), new XElement ("Items")));
                    App.collectionXDoc.Save (historyPath);
                }
                // Items check their files by bare file name, so the folder is made current first.
                App.workingPath = projectPath;
                Directory.SetCurrentDirectory (projectPath);
                SourceHistory.LoadFromFile ();
                App.itemsList.LoadFromXDoc ();
                projectOpen = true;

                foreach (PrevProject prev in App.config.prevProjects.Where (p => string.Equals (p.ProjectPath, projectPath, StringComparison.OrdinalIgnoreCase)).ToList ()) {
                    App.config.prevProjects.Remove (prev);
                }
                App.config.prevProjects.Insert (0, new PrevProject { Name = projectName, ProjectPath = projectPath });
                App.config.lastFolder = Path.GetDirectoryName (projectPath.TrimEnd ('\\'));
                App.config.Save ();

                App.mainWindow.ContentSource = new Uri ("/UserControls/CollectionView.xaml", UriKind.Relative);
            } catch (Exception ex) {
                App.WriteLog ("Opening collection {0} failed : {1}", projectPath, ex.Message);
            }
        }

        /// <summary>
        /// Writes the sources and items of the open collection into its file.
        /// </summary>
        public void SaveProject () {
            if (!projectOpen) {
                return;
            }
            try {
                // A Sources node that failed to build is not written over the file.
                if (!SourceHistory.SaveToXDoc ()) {
                    return;
                }
                App.itemsList.SaveToXDoc ();
                App.collectionXDoc.Save (Path.Combine (App.workingPath, App.CollectionHistoryFile));
            } catch (Exception ex) {
                App.WriteLog ("Saving collection {0} failed : {1}", App.workingPath, ex.Message);
            }
        }
    }
}
