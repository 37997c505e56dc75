/*
 * Models collection videos and the two lists built from them. YTItem carries a video's parse data,
 * file name and download state as notifying properties. YTItemList is the collection: it keeps an
 * id dictionary in step with the list and is read from and written to the Items element of
 * App.collectionXDoc. DownloadList is a queue drained by a single async loop, which fetches each
 * item's best muxed stream and its thumbnail into App.workingPath and saves the project after each
 * one. Paths are filename plus fileExt under a folder, so with an empty folder the current
 * directory decides where they point.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;
using YoutubeExplode;
using YoutubeExplode.Common;
using YoutubeExplode.Videos.Streams;

namespace RENVEVAN {
    /// <summary>
    /// One YouTube video: what parsing found, its file in the collection folder and its download.
    /// </summary>
    public class YTItem : BindableClass {
        public string id {
            get { return Get<string> ("id"); }
            set { Set (value, "id"); }
        }

        public string title {
            get { return Get<string> ("title"); }
            set { Set (value, "title"); }
        }

        public string filename {
            get { return Get<string> ("filename"); }
            set { Set (value, "filename"); }
        }

        /// <summary>The file's extension with its dot.</summary>
        public string fileExt {
            get { return Get<string> ("fileExt"); }
            set { Set (value, "fileExt"); }
        }

        /// <summary>
        /// 1 if the last CheckFileExists found the file, otherwise 0.
        /// </summary>
        public int fileExists {
            get { return Get<int> ("fileExists"); }
            set { Set (value, "fileExists"); }
        }

        /// <summary>
        /// 0 or 1 through ChangeExclusion. The download queue skips items set to 1, and the value
        /// is saved as Excluded.
        /// </summary>
        public int isExcluded {
            get { return Get<int> ("isExcluded"); }
            set { Set (value, "isExcluded"); }
        }

        public long filesize {
            get { return Get<long> ("filesize"); }
            set { Set (value, "filesize"); }
        }

        /// <summary>
        /// DateTime.MinValue until a download succeeds. It is stored as yyyyMMddHHmmss, and the
        /// missing-value default "00010101000000" reads back as MinValue.
        /// </summary>
        public DateTime downloaded {
            get { return Get<DateTime> ("downloaded"); }
            set { Set (value, "downloaded"); }
        }

        /// <summary>
        /// Set after any attempt, successful or not. The queue takes only items where it is false,
        /// so a failed item is not retried on its own.
        /// </summary>
        public bool downloadTried {
            get { return Get<bool> ("downloadTried"); }
            set { Set (value, "downloadTried"); }
        }

        /// <summary>
        /// Runs from 0 to 100, because the download callback scales YoutubeExplode's 0–1 fraction
        /// by 100.
        /// </summary>
        public double downloadProgress {
            get { return Get<double> ("downloadProgress"); }
            set { Set (value, "downloadProgress"); }
        }

        public string downloadStatus {
            get { return Get<string> ("downloadStatus"); }
            set { Set (value, "downloadStatus"); }
        }

        /// <summary>
        /// 0 for an id seen nowhere. Otherwise AddressParser counts earlier sightings: 1 for the
        /// collection plus one per copy in parsedList. AddItemAsNew sets it back to 0.
        /// </summary>
        public int dupOrder {
            get { return Get<int> ("dupOrder"); }
            set { Set (value, "dupOrder"); }
        }

        public string renamed {
            get { return Get<string> ("renamed"); }
            set { Set (value, "renamed"); }
        }

        public bool IsProcessChecked {
            get { return Get<bool> ("IsProcessChecked"); }
            set { Set (value, "IsProcessChecked"); }
        }

        /// <summary>
        /// Strings start empty because BindableClass gives null for a value never set. With "",
        /// paths and the XML writer get empty text instead of null.
        /// </summary>
        public YTItem () {
            this.id = string.Empty;
            this.title = string.Empty;
            this.filename = string.Empty;
            this.fileExt = string.Empty;
            this.downloadStatus = string.Empty;
            this.renamed = string.Empty;
        }

        /// <summary>
        /// The media file under folder; "" leaves it relative to the current directory, the
        /// collection folder.
        /// </summary>
        public string GetFilePath (string folder) {
            // With folder "C:\x", filename "Cats" and fileExt ".mp4" this gives "C:\x\Cats.mp4";
            // with "" it gives "Cats.mp4".
            return Path.Combine (folder, filename + fileExt);
        }

        public string GetFileAbsPath (string folder) {
            // A relative folder, or "", is resolved against the current directory at the time of
            // the call.
            return Path.GetFullPath (GetFilePath (folder));
        }

        public bool CheckFileExists (string folder) {
            bool exists = File.Exists (GetFilePath (folder));
            // Besides answering, the check refreshes fileExists, so a bound view updates.
            fileExists = exists ? 1 : 0;
            return exists;
        }

        /// <summary>The thumbnail, named by id, beside the media file.</summary>
        public string GetThumbPath (bool absolute) {
            string path = id + ".jpg";
            // The relative form carries no folder. Download puts it under the working path itself,
            // and the absolute form matches only while the current directory is that folder.
            return absolute ? Path.GetFullPath (path) : path;
        }

        public void ChangeExclusion (bool exclude) {
            isExcluded = exclude ? 1 : 0;
        }
    }

    /// <summary>
    /// The open collection's items, unique by id, kept in the collection file.
    /// </summary>
    public class YTItemList : ObservableCollection<YTItem> {
        /// <summary>
        /// Adding or removing through the inherited collection methods bypasses this map, and
        /// Contains then no longer matches the list. Only AddItemAsNew and LoadFromXDoc update
        /// both.
        /// </summary>
        private Dictionary<string, YTItem> uniqueItems = new Dictionary<string, YTItem> ();

        public bool Contains (string id) {
            return uniqueItems.ContainsKey (id);
        }

        /// <summary>
        /// Adds an item the collection lacks; with download it is queued for download too.
        /// </summary>
        public void AddItemAsNew (YTItem item, bool download) {
            // An id the collection already has is ignored: the item is not added, not queued and
            // not saved.
            if (Contains (item.id)) {
                return;
            }
            item.dupOrder = 0;
            this.Add (item);
            uniqueItems.Add (item.id, item);
            if (download) {
                App.downloadList.AddItem (item);
            }
            // Every new item saves the whole project at once.
            App.project.SaveProject ();
        }

        public void LoadFromXDoc () {
            uniqueItems.Clear ();
            this.Clear ();
            // A missing Items element leaves the list empty; a missing Root throws here.
            XElement items = App.collectionXDoc.Root.Element ("Items");
            if (items == null) {
                return;
            }
            foreach (XElement xItem in items.Elements ("Item")) {
                try {
                    YTItem item = new YTItem ();
                    item.id = XUtil.GetElement (xItem, "ID", "");
                    item.title = XUtil.GetElement (xItem, "Title", "");
                    item.filename = XUtil.GetElement (xItem, "FileName", "");
                    item.fileExt = XUtil.GetElement (xItem, "FileExt", "");
                    item.isExcluded = Converter.To<int> (XUtil.GetElement (xItem, "Excluded", ""));
                    item.filesize = Converter.To<long> (XUtil.GetElement (xItem, "FileSize", ""));
                    // An element that is present but in another format throws; the catch then logs
                    // the item and skips it.
                    item.downloaded = DateTime.ParseExact (XUtil.GetElement (xItem, "Downloaded", "00010101000000"), "yyyyMMddHHmmss", null);
                    item.downloadTried = Converter.To<bool> (XUtil.GetElement (xItem, "DownloadTried", ""));
                    // "" checks relative to the current directory, so fileExists is right only
                    // when that directory is the collection folder.
                    item.CheckFileExists ("");
                    // The map is filled first: a repeated id throws here, before the list add, so
                    // the repeat is logged and never reaches the list.
                    uniqueItems.Add (item.id, item);
                    this.Add (item);
                } catch (Exception ex) {
                    App.WriteLog ("XML items parse error : Value {0}, Error : {1}", xItem.Value, ex.Message);
                }
            }
        }

        public void SaveToXDoc () {
            XElement items = App.collectionXDoc.Root.Element ("Items");
            if (items == null) {
                App.collectionXDoc.Root.Add (items = new XElement ("Items"));
            }
            // The element is emptied and rewritten in list order. This changes only the in-memory
            // document; something else must write it to disk.
            items.RemoveAll ();
            foreach (YTItem item in this) {
                items.Add (new XElement ("Item",
                    new XElement ("ID", item.id),
                    new XElement ("Title", new XCData (item.title)),
                    new XElement ("FileName", new XCData (item.filename)),
                    new XElement ("FileExt", item.fileExt),
                    new XElement ("Excluded", item.isExcluded),
                    new XElement ("FileSize", item.filesize),
                    new XElement ("Downloaded", item.downloaded.ToString ("yyyyMMddHHmmss")),
                    new XElement ("DownloadTried", item.downloadTried)
                ));
            }
        }
    }

    /// <summary>
    /// The download queue; its items are downloaded into the collection folder one at a time.
    /// </summary>
    public class DownloadList : ObservableCollection<YTItem> {
        private YoutubeClient youtube = new YoutubeClient ();
        /// <summary>
        /// Ensures that only one DownloadQueue loop runs at a time.
        /// </summary>
        private bool isDownloading = false;

        /// <summary>
        /// An item already queued is not added twice, but the call still starts the loop if none is
        /// running.
        /// </summary>
        public void AddItem (YTItem item) {
            if (!this.Contains (item)) {
                this.Add (item);
            }
            if (!isDownloading) {
                DownloadQueue ();
            }
        }

        /// <summary>
        /// isDownloading is set before the first await, so an AddItem during the loop only
        /// enqueues. The loop searches the list again after each download, so later items are
        /// picked up. Finished items stay in the list with downloadTried set.
        /// </summary>
        private async void DownloadQueue () {
            isDownloading = true;
            YTItem item;
            // Excluded items are never downloaded. The loop ends because Download always sets
            // downloadTried.
            while ((item = this.FirstOrDefault (i => !i.downloadTried && i.isExcluded == 0)) != null) {
                await Download (item);
            }
            isDownloading = false;
        }

        private async Task Download (YTItem item) {
            // Read at the start of each download, so a change of working path affects the
            // following items.
            string folder = App.workingPath;
            try {
                item.downloadStatus = "Downloading";
                StreamManifest manifest = await youtube.Videos.Streams.GetManifestAsync (item.id);
                // A muxed stream holds audio and video together, so one file is enough; of those,
                // the highest bitrate is taken.
                IStreamInfo streamInfo = manifest.GetMuxedStreams ().GetWithHighestBitrate ();
                // Container "mp4" gives ".mp4" and "webm" gives ".webm". This must happen before
                // GetFilePath is built on the next line.
                item.fileExt = "." + streamInfo.Container.Name;
                await youtube.Videos.Streams.DownloadAsync (streamInfo, item.GetFilePath (folder), new Progress<double> (p => item.downloadProgress = p * 100));

                var video = await youtube.Videos.GetAsync (item.id);
                using (WebClient client = new WebClient ()) {
                    // The thumbnail is saved as the id with ".jpg" beside the media file.
                    await client.DownloadFileTaskAsync (video.Thumbnails.GetWithHighestResolution ().Url, Path.Combine (folder, item.GetThumbPath (false)));
                }

                item.CheckFileExists (folder);
                // Size in bytes of the file just written.
                item.filesize = new FileInfo (item.GetFilePath (folder)).Length;
                item.downloaded = DateTime.Now;
                item.downloadStatus = "Downloaded";
            } catch (Exception ex) {
                item.downloadStatus = "Failed : " + ex.Message;
                App.WriteLog ("Download {0} failed : {1}", item.id, ex.Message);
            }
            // Set on success and on failure, so the queue moves past this item either way; the
            // project is saved after each attempt.
            item.downloadTried = true;
            App.project.SaveProject ();
        }
    }
}
