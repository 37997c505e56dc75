using System.ComponentModel;
using System.IO;
using System.Xml.Linq;

namespace RENVEVAN {
    public static class XUtil {
        /// <summary>The text of the named child element, or the default when there is none.</summary>
        public static string GetElement (XElement parent, string name, string defaultValue) {
            XElement element = parent.Element (name);
            return element == null ? defaultValue : element.Value;
        }
    }

    public static class Converter {
        /// <summary>The text converted to T, or the default of T when it does not convert.</summary>
        public static T To<T> (string text) {
            try {
                return (T)TypeDescriptor.GetConverter (typeof (T)).ConvertFromInvariantString (text);
            } catch (System.Exception) {
                return default (T);
            }
        }
    }

    public static class FileUtils {
        public static void DeleteFile (string path) {
            if (File.Exists (path)) {
                File.Delete (path);
            }
        }
    }
}
