/*
 * User-scoped settings, read and written through ApplicationSettingsBase's indexer. When the
 * user's file has no value, the DefaultSettingValue string is converted to the property's type, so
 * "False" reads as false. Changes are stored only when Save is called, which App does on exit.
 */
using System.Collections.ObjectModel;
using System.Configuration;

namespace RENVEVAN.Properties {
    /// <summary>
    /// The user's settings, kept between runs in the user's configuration file.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase {
        /// <summary>
        /// Synchronized marks the instance thread-safe and returns that same instance, so the cast
        /// holds and every caller shares this one object.
        /// </summary>
        public static readonly Settings Default = (Settings)Synchronized (new Settings ());

        [UserScopedSetting, DefaultSettingValue ("")]
        public string lastFolder {
            get { return (string)this["lastFolder"]; }
            set { this["lastFolder"] = value; }
        }

        [UserScopedSetting, SettingsSerializeAs (SettingsSerializeAs.Xml)]
        public ObservableCollection<PrevProject> prevProjects {
            get {
                // Has no default value, so the first read stores an empty collection; callers
                // never get null, and the list is written as XML with the rest.
                if (this["prevProjects"] == null) this["prevProjects"] = new ObservableCollection<PrevProject> ();
                return (ObservableCollection<PrevProject>)this["prevProjects"];
            }
        }

        [UserScopedSetting, DefaultSettingValue ("False")]
        public bool AutoParse {
            get { return (bool)this["AutoParse"]; }
            set { this["AutoParse"] = value; }
        }

        /// <summary>
        /// One of the conditions under which AddressParser sends a new item straight to download.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue ("False")]
        public bool AutoDownload {
            get { return (bool)this["AutoDownload"]; }
            set { this["AutoDownload"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue ("True")]
        public bool MinimizeShowDropWindow {
            get { return (bool)this["MinimizeShowDropWindow"]; }
            set { this["MinimizeShowDropWindow"] = value; }
        }

        /// <summary>E-mail and product key the licence is activated with.</summary>
        [UserScopedSetting, DefaultSettingValue ("")]
        public string Email {
            get { return (string)this["Email"]; }
            set { this["Email"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue ("")]
        public string ProductKey {
            get { return (string)this["ProductKey"]; }
            set { this["ProductKey"] = value; }
        }

        /// <summary>Where ProdUpdate reads the newest version (an XML file with a version element) and its setup.</summary>
        [UserScopedSetting, DefaultSettingValue ("")]
        public string UpdateVersionURL {
            get { return (string)this["UpdateVersionURL"]; }
            set { this["UpdateVersionURL"] = value; }
        }

        /// <summary>
        /// Both update URLs default to empty. App hands them to the update window at start-up,
        /// which saves the setup to the temp folder as RENVEVAN_Setup.exe.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue ("")]
        public string UpdateSetupURL {
            get { return (string)this["UpdateSetupURL"]; }
            set { this["UpdateSetupURL"] = value; }
        }
    }
}
