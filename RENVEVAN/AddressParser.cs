/*
 * Turns queued YouTube addresses into video items. StartParse keeps taking the first selected,
 * unparsed ParseAddress in App.parseList, awaits Parse on it and raises ParseCompletedEvent after
 * each one. Parse asks YoutubeExplode for the playlist, channel uploads, user uploads or single
 * video the address names, and makes one YTItem per video. Each item either goes straight into
 * App.itemsList for download or waits in App.parsedList. Every outcome, failure included, marks
 * the address parsed, so the loop always moves on. A successful address is also recorded in the
 * project's SourceHistory, and the project is saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using YoutubeExplode;
using YoutubeExplode.Common;
using YoutubeExplode.Videos;

namespace RENVEVAN {
    public enum YTURLTypes { None, Video, Playlist, Channel, User }

    /// <summary>
    /// One address in the parse queue.
    /// </summary>
    public class ParseAddress : BindableClass {
        public int order {
            get { return Get<int> ("order"); }
            set { Set (value, "order"); }
        }

        public string address {
            get { return Get<string> ("address"); }
            set { Set (value, "address"); }
        }

        public bool isParsed {
            get { return Get<bool> ("isParsed"); }
            set { Set (value, "isParsed"); }
        }

        public string status {
            get { return Get<string> ("status"); }
            set { Set (value, "status"); }
        }

        public string log {
            get { return Get<string> ("log"); }
            set { Set (value, "log"); }
        }

        /// <summary>
        /// StartParse takes only addresses with this set and isParsed clear, so an unselected
        /// address stays queued but is never parsed.
        /// </summary>
        public bool IsSelected {
            get { return Get<bool> ("IsSelected"); }
            set { Set (value, "IsSelected"); }
        }
    }

    public delegate void ParseCompletedHandler (ParseAddress address);

    /// <summary>
    /// Parses the selected, unparsed addresses of App.parseList into items of App.parsedList, one
    /// after another, until none is left or StopParsing is set.
    /// </summary>
    public class AddressParser {
        public event ParseCompletedHandler ParseCompletedEvent;

        /// <summary>
        /// One client is reused for every address this parser handles.
        /// </summary>
        private YoutubeClient youtube = new YoutubeClient ();

        public void StopParsing () {
            // Only sets the shared flag: the address being parsed runs to its end, and the loop
            // stops before it picks the next one.
            App.globalView.StopParsing = true;
        }

        /// <summary>
        /// Each address is awaited before the list is searched again, so addresses are parsed one
        /// at a time in list order. Because the search is repeated on every pass, addresses added
        /// or selected during parsing are picked up too.
        /// </summary>
        public async void StartParse () {
            App.globalView.IsParsing = true;
            ParseAddress address;
            // Parse always sets isParsed, so the same address is never picked twice, and the loop
            // ends once no selected address is left unparsed.
            while (!App.globalView.StopParsing && (address = App.parseList.FirstOrDefault (a => a.IsSelected && !a.isParsed)) != null) {
                await Parse (address);
                if (ParseCompletedEvent != null) {
                    ParseCompletedEvent (address);
                }
            }
            // Cleared whether the loop ran out of addresses or was stopped.
            App.globalView.IsParsing = false;
        }

        private async Task Parse (ParseAddress address) {
            StringBuilder log = new StringBuilder ();
            int itemCount = 0, dupCount = 0;
            try {
                address.status = "Parsing";
                string url = address.address;
                string description;
                IEnumerable<IVideo> videos;
                // ItemSource decides the kind from the URL. Anything that is not a playlist,
                // channel or user, including None, is fetched as one video, so an address that
                // names no video throws there and ends in the catch.
                switch (new ItemSource { url = url }.urlType) {
                    case YTURLTypes.Playlist:
                        var playlist = await youtube.Playlists.GetAsync (url);
                        description = playlist.Title;
                        videos = await youtube.Playlists.GetVideosAsync (playlist.Id);
                        break;
                    case YTURLTypes.Channel:
                        var channel = await youtube.Channels.GetAsync (url);
                        description = channel.Title;
                        videos = await youtube.Channels.GetUploadsAsync (channel.Id);
                        break;
                    case YTURLTypes.User:
                        var user = await youtube.Channels.GetByUserAsync (url);
                        description = user.Title;
                        videos = await youtube.Channels.GetUploadsAsync (user.Id);
                        break;
                    default:
                        var single = await youtube.Videos.GetAsync (url);
                        description = single.Title;
                        videos = new IVideo[] { single };
                        break;
                }
                // The first log line is the source's title; one line per video follows.
                log.AppendLine (description);

                foreach (IVideo video in videos) {
                    YTItem item = new YTItem ();
                    item.id = video.Id.Value;
                    item.title = video.Title;
                    // Every character not allowed in a file name becomes a cut point, and the
                    // pieces are joined with "_": "A/B: C" splits on '/' and ':' into "A", "B", "
                    // C" and gives "A_B_ C".
                    item.filename = string.Join ("_", video.Title.Split (System.IO.Path.GetInvalidFileNameChars ()));
                    // Placeholder only: DownloadList.Download replaces it with the extension of
                    // the container it actually fetches.
                    item.fileExt = ".mp4";
                    // Above 0 when the collection or the results so far already hold the id.
                    item.dupOrder = (App.itemsList.Contains (item.id) ? 1 : 0) + App.parsedList.Count (i => i.id == item.id);
                    // Counts every video, duplicates included, so "5 items, 2 duplicates" means 3
                    // new ids.
                    itemCount++;
                    // Example: an id already in the collection and present once in parsedList gets
                    // 1 + 1 = 2. A video repeated within one playlist counts as a duplicate from
                    // its second copy on, because the first copy is already in parsedList.
                    if (item.dupOrder > 0) {
                        dupCount++;
                    }
                    log.AppendLine (string.Format ("{0} {1}{2}", item.id, item.title, item.dupOrder > 0 ? " (duplicate)" : ""));

                    // Only an id seen nowhere goes straight to the collection, and only when
                    // BurenGorim, AutoDownload and an open project all hold. AddItemAsNew then
                    // queues it for download, and its id makes later copies count as duplicates.
                    // Everything else waits in parsedList.
                    if (item.dupOrder == 0 && App.globalView.BurenGorim && App.config.AutoDownload && App.project.projectOpen) {
                        item.downloadStatus = "New download";
                        App.itemsList.AddItemAsNew (item, true);
                    } else {
                        App.parsedList.Add (item);
                    }
                }

                // A repeated URL keeps a single history entry and makes it lastItem, so the counts
                // below describe this parse.
                App.project.SourceHistory.AddSource (url);
                App.project.SourceHistory.lastItem.itemCount = itemCount;
                App.project.SourceHistory.lastItem.dupCount = dupCount;
                App.project.SourceHistory.lastItem.description = description;
                // Saved after every successful address, so a stopped or crashed run keeps the
                // results so far.
                App.project.SaveProject ();
                address.status = string.Format ("{0} items, {1} duplicates", itemCount, dupCount);
            } catch (Exception ex) {
                log.AppendLine (ex.Message);
                address.status = "Failed";
                App.WriteLog ("Parse {0} failed : {1}", address.address, ex.Message);
            }
            // A failed address is done too; Retry queues it again.
            address.isParsed = true;
            // Holds the title and video lines, or whatever was logged before the error plus its
            // message.
            address.log = log.ToString ();
        }
    }
}
