/*
 * Keeps a history of download source URLs. ItemSource holds one source's URL, its detected kind,
 * counts and download dates as bindable properties. SourceHistory is the observable list of these,
 * with a URL-keyed dictionary that keeps each URL once. AddSource either appends a new source or
 * updates the date and count of a known one. LoadFromFile rebuilds the list from the Sources node
 * of App.collectionXDoc, and SaveToXDoc writes it back under the same element names, so the two
 * methods must change together.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Xml.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using System.Windows.Controls;

namespace RENVEVAN {
    public class ItemSource : BindableClass {
        public int order {
            get { return Get<int>( "order" ); }
            set { Set( value, "order" ); }
        }

        /// <summary>
        /// Setting url also re-detects urlType, so code that wants a stored type must set urlType
        /// after url, as LoadFromFile does.
        /// </summary>
        public string url {
            get { return Get<string>( "url" ); }
            set { Set( value, "url" ); IdentifyURLType( value ); }
        }

        public string description {
            get { return Get<string>( "description" ); }
            set { Set( value, "description" ); }
        }

        public YTURLTypes urlType {
            get { return Get<YTURLTypes>( "urlType" ); }
            set { Set<YTURLTypes>( value, "urlType" ); }
        }

        public int itemCount {
            get { return Get<int>( "itemCount" ); }
            set { Set( value, "itemCount" ); }
        }

        public int dupCount {
            get { return Get<int>( "dupCount" ); }
            set { Set( value, "dupCount" ); }
        }

        public DateTime firstDownloaded {
            get { return Get<DateTime>( "firstDownloaded" ); }
            set { Set( value, "firstDownloaded" ); }
        }

        public DateTime lastDownloaded {
            get { return Get<DateTime>( "lastDownloaded" ); }
            set { Set( value, "lastDownloaded" ); }
        }

        public int downloadCount {
            get { return Get<int>( "downloadCount" ); }
            set { Set( value, "downloadCount" ); }
        }

        public void IdentifyURLType( string url ) {
            url = url.ToUpper();
            if ( url.IndexOf( "LIST=" ) > 0 ) {
                this.urlType = YTURLTypes.Playlist;
            } else if ( url.IndexOf( "/CHANNEL/" ) > 0 ) {
                this.urlType = YTURLTypes.Channel;
            } else if ( url.IndexOf( "/USER/" ) > 0 ) {
                this.urlType = YTURLTypes.User;
            } else {
                this.urlType = YTURLTypes.Video;
            }
        }

        public ItemSource() {
            this.order = 0;
            this.url = String.Empty;
            this.description = String.Empty;
            this.urlType = YTURLTypes.Video;
            this.itemCount = 0;
            this.dupCount = 0;
            this.firstDownloaded = DateTime.Now;
            this.lastDownloaded = DateTime.Now;
            // A new source counts its first download, so downloadCount starts at 1 rather than 0.
            this.downloadCount = 1;
        }
    }

    public class SourceHistory : ObservableCollection<ItemSource> {
        /// <summary>
        /// Maps each URL to its entry in this list, with URLs compared case-sensitively by the
        /// default comparer; ClearAll and LoadFromFile keep the map in step with the list.
        /// </summary>
        private Dictionary<string, ItemSource> sourceUniqueMap = new Dictionary<string, ItemSource>();
        private ItemSource emptyItem = new ItemSource();
        public ItemSource lastItem = new ItemSource();

        public void AddSource( string url ) {
            // TryGetValue writes lastItem directly: on a hit it already refers to the stored
            // entry, and on a miss it is replaced by a new one before use.
            if ( ! sourceUniqueMap.TryGetValue( url, out lastItem ) ) {
                lastItem = new ItemSource();
                lastItem.url = url;
                this.Add( lastItem );
                sourceUniqueMap.Add( url, lastItem );
            } else {
                lastItem.lastDownloaded = DateTime.Now;
                lastItem.downloadCount++;
            }
        }

        public void ClearAll() {
            sourceUniqueMap.Clear();
            this.Clear();
        }

        public bool LoadFromFile() {
            this.ClearAll();

            // Assumes App.collectionXDoc is already loaded with a root element; the list is
            // cleared either way, so a false return leaves it empty.
            XElement sources = App.collectionXDoc.Root.Element( "Sources" );
            if ( sources == null ) {
                App.WriteLog( "XML file does not have Sources node!" ); return false;
            }

            ItemSource source;
            foreach ( XElement xSource in sources.Descendants( "Source" ) ) {
                try {
                    source = new ItemSource();
                    // Order is 1-based in load order; entries that fail to parse are not added, so
                    // they leave no gap in the numbering.
                    source.order = this.Count + 1;
                    source.url = XUtil.GetElement( xSource, "URL", "" );
                    source.description = XUtil.GetElement( xSource, "Description", "" );
                    // Set after url so the stored type overrides the one detected from url; an
                    // empty or unknown URLType makes Enum.Parse throw, and the entry is skipped.
                    source.urlType = (YTURLTypes)Enum.Parse( typeof( YTURLTypes ), XUtil.GetElement( xSource, "URLType", "" ) );
                    // A missing date falls back to "00010101", which parses to DateTime.MinValue.
                    source.firstDownloaded = DateTime.ParseExact( XUtil.GetElement( xSource, "FirstDownloaded", "00010101" ), "yyyyMMdd", null );
                    source.lastDownloaded = DateTime.ParseExact( XUtil.GetElement( xSource, "LastDownloaded", "00010101" ), "yyyyMMdd", null );
                    source.downloadCount = Converter.To<int>( XUtil.GetElement( xSource, "DownloadedCount", "" ) );
                    source.itemCount = Converter.To<int>( XUtil.GetElement( xSource, "ItemCount", "" ) );
                    source.dupCount = Converter.To<int>( XUtil.GetElement( xSource, "Duplicates", "" ) );
                    // Added to the dictionary before the list: a repeated URL makes Add throw, so
                    // only the first entry with that URL is kept and the repeat is logged.
                    sourceUniqueMap.Add( source.url, source );
                    this.Add( source );
                } catch ( Exception ex ) {
                    App.WriteLog( "XML sources parse error : Value {0}, Error : {1}", xSource.Value, ex.Message );
                }
            }
            return ( this.Count > 0 );
        }

        /// <summary>
        /// Rewrites the whole Sources node from the list; false, and logged, when building failed.
        /// </summary>
        public bool SaveToXDoc() {
            try {
                XElement sources = App.collectionXDoc.Root.Element( "Sources" );
                if ( sources == null ) {
                    App.collectionXDoc.Root.Add( new XElement( "Sources" ) );
                    sources = App.collectionXDoc.Root.Element( "Sources" );
                }
                // RemoveAll drops every child and attribute of Sources, so nothing from a previous
                // save survives.
                sources.RemoveAll();
                foreach ( ItemSource source in this ) {
                    if ( source.urlType != YTURLTypes.None ) {
                        // Sources of type None are left out. URL and description go in CDATA, and
                        // dates keep only the day in yyyyMMdd to match the ParseExact format in
                        // LoadFromFile.
                        sources.Add( new XElement( "Source",
                            new XElement( "URL", new XCData( source.url ) ),
                            new XElement( "Description", new XCData( source.description ) ),
                            new XElement( "URLType", source.urlType.ToString() ),
                            new XElement( "ItemCount", source.itemCount.ToString() ),
                            new XElement( "Duplicates", source.dupCount.ToString() ),
                            new XElement( "FirstDownloaded", source.firstDownloaded.ToString( "yyyyMMdd" ) ),
                            new XElement( "LastDownloaded", source.lastDownloaded.ToString( "yyyyMMdd" ) ),
                            new XElement( "DownloadedCount", source.downloadCount.ToString() )
                        ) );
                    }
                }
            } catch ( Exception ex ) {
                App.WriteLog( "Adding sources to XML failed : {0}", ex.Message );
                return false;
            }
            return true;
        }
    }
}
