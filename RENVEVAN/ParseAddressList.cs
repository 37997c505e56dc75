/*
 * Queue of addresses waiting to be parsed, kept as an observable collection for binding. Alongside
 * it, a dictionary keyed by trimmed address text prevents duplicates and serves lookups by
 * address. Every method that adds or removes entries updates both, so they stay in step.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RENVEVAN {
    public class ParseAddressList : ObservableCollection<ParseAddress> {
        Dictionary <string, ParseAddress> uniqAddresses = new Dictionary<string, ParseAddress> ();
        ParseAddress emptyAddress = new ParseAddress ();

        public ParseAddress PasteAddresses (string addresses, bool parseImmediately = true) {
            ParseAddress address = null;

            // Input is split on CRLF or LF, and each non-blank line is trimmed and added once, so
            // pasting a, b, a adds two entries.
            var lines = addresses.Split (new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines) {
                if (!string.IsNullOrWhiteSpace (line)) {
                    var ad = line.Trim ();
                    if (!uniqAddresses.TryGetValue (ad, out address)) {
                        address = new ParseAddress ();
                        // Order is the 1-based position at the time of adding, e.g. 4 for a list
                        // of three; it is not renumbered on removal.
                        address.order = this.Count () + 1;
                        address.address = ad;
                        address.isParsed = false;
                        address.status = string.Empty;
                        this.Add (address);
                        uniqAddresses.Add (ad, address);
                    }
                }
            }

            // parse immediately
            if (parseImmediately) {
                ParseImmediately ();
            }
            // Returns the entry for the last non-blank line, new or existing, or null when no line
            // had text.
            return address;
        }

        // Kept apart so that the queue itself runs without the WPF application (tests under Mono).
        private void ParseImmediately () {
            // Starts only when BurenGorim, AutoParse and an open project hold and no run is
            // active, and then flags every queued entry, not just the new ones.
            if (App.globalView.BurenGorim && App.config.AutoParse && App.project.projectOpen && !App.globalView.IsParsing) {
                SelectStatus (true);
                App.globalView.StopParsing = false;
                App.addressParser.StartParse ();
            }
        }

        public void UpdateStatus (string address, bool isParsed, string status) {
            ParseAddress pAddress = null;
            // Lookup is exact, so the address must match the trimmed key; unknown addresses are
            // ignored.
            if (uniqAddresses.TryGetValue (address, out pAddress)) {
                pAddress.isParsed = isParsed;
                pAddress.status = status;
            }
        }

        public void RemoveAddress (string address) {
            ParseAddress pAddress = null;
            if (uniqAddresses.TryGetValue (address, out pAddress)) {
                this.Remove (pAddress);
                uniqAddresses.Remove (address);
            }
        }

        public void ClearAll () {
            this.Clear ();
            uniqAddresses.Clear ();
        }

        public void SelectStatus (bool isSelected) {
            foreach (var ad in this) {
                ad.IsSelected = isSelected;
            }
        }

    }
}
