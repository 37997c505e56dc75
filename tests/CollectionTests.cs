/*
 * xUnit checks of the parse side: the URL type ItemSource reports, how SourceHistory and
 * ParseAddressList fold repeated addresses, when BindableClass raises change notices, and where
 * YTItem places its file.
 */
using System.IO;
using RENVEVAN;
using Xunit;

namespace Tests
{
    public class CollectionTests
    {
        [Theory]
        [InlineData("https://www.youtube.com/watch?v=abc&list=PL123", YTURLTypes.Playlist)]
        [InlineData("https://www.youtube.com/channel/UC123?list=UU123", YTURLTypes.Playlist)]
        [InlineData("https://www.youtube.com/channel/UC123", YTURLTypes.Channel)]
        [InlineData("https://www.youtube.com/user/someone", YTURLTypes.User)]
        [InlineData("https://youtu.be/abc", YTURLTypes.Video)]
        public void UrlTypeOfAnAddress(string url, YTURLTypes expected)
        {
            Assert.Equal(expected, new ItemSource { url = url }.urlType);
        }

        [Fact]
        public void RepeatedSourceStaysOneEntry()
        {
            var history = new SourceHistory();
            history.AddSource("https://youtu.be/abc");
            history.AddSource("https://youtu.be/def");
            // Repeating a URL keeps one entry, raises its downloadCount to 2 and makes it
            // lastItem. AddressParser relies on this when it writes counts to lastItem.
            history.AddSource("https://youtu.be/abc");
            Assert.Equal(2, history.Count);
            Assert.Equal(2, history[0].downloadCount);
            Assert.Same(history[0], history.lastItem);
        }

        [Fact]
        public void ParseQueueKeepsListAndMapTogether()
        {
            var list = new ParseAddressList();
            // Pasted text is split on line breaks and trimmed; blank lines and an address already
            // present are skipped. The result is the last address line handled, here the repeated
            // a.
            ParseAddress last = list.PasteAddresses(" https://youtu.be/a \r\n\r\n   \nhttps://youtu.be/b\nhttps://youtu.be/a", false);
            Assert.Equal(2, list.Count);
            Assert.Equal("https://youtu.be/a", last.address);

            list.UpdateStatus("https://youtu.be/b", true, "2 items");
            // An address that is not in the list is ignored by UpdateStatus and by RemoveAddress
            // alike.
            list.UpdateStatus("https://youtu.be/unknown", true, "ignored");
            Assert.True(list[1].isParsed);
            Assert.Equal("2 items", list[1].status);

            list.RemoveAddress("https://youtu.be/a");
            list.RemoveAddress("https://youtu.be/unknown");
            Assert.Single(list);
            // Once removed, an address can be pasted again, so the list's lookup forgets removed
            // entries.
            list.PasteAddresses("https://youtu.be/a", false);
            Assert.Equal(2, list.Count);
            // Text with no address returns null.
            Assert.Null(list.PasteAddresses("\r\n  \n", false));
        }

        [Fact]
        public void ChangeIsNotifiedOnlyForANewValue()
        {
            var address = new ParseAddress();
            var changed = new System.Collections.Generic.List<string>();
            address.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            Assert.False(address.isModified);
            address.status = "Parsing";
            // Setting an equal value raises no second notice, so "status" is reported once. A real
            // change also sets isModified, and a string never set reads as null.
            address.status = "Parsing";
            Assert.Equal(new[] { "status" }, changed);
            Assert.True(address.isModified);
            Assert.Null(address.log);
        }

        [Fact]
        public void ItemFileInCollectionFolder()
        {
            // A fresh random folder ensures the first existence check starts false; it is deleted
            // at the end.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var item = new YTItem { id = "abc", filename = "Cats", fileExt = ".mp4" };
            Assert.Equal(Path.Combine(folder, "Cats.mp4"), item.GetFilePath(folder));
            Assert.Equal("Cats.mp4", item.GetFilePath(""));

            Assert.False(item.CheckFileExists(folder));
            Assert.Equal(0, item.fileExists);
            File.WriteAllText(item.GetFilePath(folder), "");
            Assert.True(item.CheckFileExists(folder));
            Assert.Equal(1, item.fileExists);
            Directory.Delete(folder, true);
        }
    }
}
