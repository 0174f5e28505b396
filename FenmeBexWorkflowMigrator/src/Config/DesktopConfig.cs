/*
 * Keeps the console's user settings as typed properties over a key-value repository: hidden
 * columns, folders, window layout, saved connections and recent sites. Each getter asks the
 * repository with a default. Each setter stores the value and then raises ConfigChanged with its
 * key, and nothing reaches disk until Save. The JSON repository loads its file on first access,
 * converts values with Json.NET and locks itself around every access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FenmeBex.Migrator.UI.Config;
using FenmeBex.WorkflowMigrator;

namespace FenmeBex.Migrator.UI.AppConfig
{
    public enum DesktopConfigKeys
    {
        ShowHiddenLists,
        LogFolderPath,
        ListsHiddenColumns,
        WorkflowsHiddenColumns,
        ContentTypesHiddenColumns,
        FilesUploadWizardSourceFolder,
        FilesDownloadWizardTargetFolder,
        WindowLayout,
        Connections,
        RecentSites
    }

    public class ConfigChangedEventArgs : EventArgs
    {
        public ConfigChangedEventArgs(DesktopConfigKeys settingId)
        {
            SettingId = settingId;
        }

        public DesktopConfigKeys SettingId { get; }
    }

    public class WindowLayout
    {
        /// <summary>
        /// Public fields, which Json.NET writes and reads directly.
        /// </summary>
        public int X, Y, Width, Height, SplitterDistance;
        public bool IsMaximized;
    }

    /// <summary>
    /// A folder (Url null) or a site connection of the console tree; Password is protected with
    /// SecurityUtils.
    /// </summary>
    public class ConnectionSetting
    {
        public string Title, Url, Username, Password;
        public SiteAuthenticationMethod AuthenticationMethod;
        public bool IsConnectOnStart;
        /// <summary>
        /// Child entries, so folders can nest connections and other folders to any depth.
        /// </summary>
        public List<ConnectionSetting> Nodes = new List<ConnectionSetting>();
    }

    public class RecentSite
    {
        public string Title, Url;
    }

    /// <summary>
    /// Typed settings over a repository; every change raises ConfigChanged, Save writes them.
    /// </summary>
    public class DesktopConfig
    {
        private readonly IConfigRepository<DesktopConfigKeys> repository;
        private readonly string commonAppDataFolder;

        public DesktopConfig(IConfigRepository<DesktopConfigKeys> repository, string commonAppDataFolder)
        {
            this.repository = repository;
            this.commonAppDataFolder = commonAppDataFolder;
        }

        public event EventHandler<ConfigChangedEventArgs> ConfigChanged;

        public bool ShowHiddenLists
        {
            get => Get(DesktopConfigKeys.ShowHiddenLists, false);
            set => Set(DesktopConfigKeys.ShowHiddenLists, value);
        }

        public string LogFolderPath
        {
            // Without a stored value, logs go to a Logs folder under the common application data
            // folder.
            get => Get(DesktopConfigKeys.LogFolderPath, Path.Combine(commonAppDataFolder, "Logs"));
            set => Set(DesktopConfigKeys.LogFolderPath, value);
        }

        public string[] ListsHiddenColumns
        {
            // A missing or null entry yields a new empty array, so callers need no null check.
            get => Get(DesktopConfigKeys.ListsHiddenColumns, new string[0]);
            set => Set(DesktopConfigKeys.ListsHiddenColumns, value);
        }

        public string[] WorkflowsHiddenColumns
        {
            get => Get(DesktopConfigKeys.WorkflowsHiddenColumns, new string[0]);
            set => Set(DesktopConfigKeys.WorkflowsHiddenColumns, value);
        }

        public string[] ContentTypesHiddenColumns
        {
            get => Get(DesktopConfigKeys.ContentTypesHiddenColumns, new string[0]);
            set => Set(DesktopConfigKeys.ContentTypesHiddenColumns, value);
        }

        public string FilesUploadWizardSourceFolder
        {
            // Null when no folder is stored.
            get => Get<string>(DesktopConfigKeys.FilesUploadWizardSourceFolder, null);
            set => Set(DesktopConfigKeys.FilesUploadWizardSourceFolder, value);
        }

        public string FilesDownloadWizardTargetFolder
        {
            get => Get<string>(DesktopConfigKeys.FilesDownloadWizardTargetFolder, null);
            set => Set(DesktopConfigKeys.FilesDownloadWizardTargetFolder, value);
        }

        public WindowLayout WindowLayout
        {
            get => Get<WindowLayout>(DesktopConfigKeys.WindowLayout, null);
            set => Set(DesktopConfigKeys.WindowLayout, value);
        }

        public List<ConnectionSetting> Connections
        {
            // The list returned is newly built from the JSON. Changing it alters nothing stored
            // until it is assigned back through the setter.
            get => Get(DesktopConfigKeys.Connections, new List<ConnectionSetting>());
            set => Set(DesktopConfigKeys.Connections, value);
        }

        public List<RecentSite> RecentSites
        {
            get => Get(DesktopConfigKeys.RecentSites, new List<RecentSite>());
            set => Set(DesktopConfigKeys.RecentSites, value);
        }

        public void Save()
        {
            repository.Save();
        }

        private T Get<T>(DesktopConfigKeys key, T defaultValue)
        {
            return repository.Get(key, defaultValue);
        }

        private void Set<T>(DesktopConfigKeys key, T value)
        {
            // The event fires after the value is stored, so handlers that read the property see
            // the new value. It fires even when the value did not change.
            repository.Set(key, value);
            ConfigChanged?.Invoke(this, new ConfigChangedEventArgs(key));
        }
    }
}

namespace FenmeBex.Migrator.UI.Config
{
    public interface IConfigRepository<TKey>
    {
        T Get<T>(TKey key, T defaultValue);
        void Set<T>(TKey key, T value);
        void Save();
    }

    /// <summary>
    /// Settings as one JSON object keyed by the key names, read at the first access.
    /// </summary>
    public class JsonFileConfigRepository<TKey> : IConfigRepository<TKey>
    {
        private readonly string path;
        /// <summary>
        /// Null until first use; after that the whole settings object stays in memory.
        /// </summary>
        private Newtonsoft.Json.Linq.JObject values;

        public JsonFileConfigRepository(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// A missing file then reads as no settings instead of throwing.
        /// </summary>
        public bool IgnoreIfNotExists { get; set; }

        private Newtonsoft.Json.Linq.JObject Values
        {
            get
            {
                // Without IgnoreIfNotExists, a missing file makes ReadAllText throw at the first
                // Get, Set or Save.
                if (values == null)
                    values = !File.Exists(path) && IgnoreIfNotExists ? new Newtonsoft.Json.Linq.JObject() : Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(path));
                return values;
            }
        }

        public T Get<T>(TKey key, T defaultValue)
        {
            lock (this)
            {
                // Values are stored under the enum member names, e.g.
                // DesktopConfigKeys.RecentSites as "RecentSites", so renaming a member leaves its
                // stored value unread.
                var token = Values[key.ToString()];
                // An absent key and a JSON null both give the default. Other tokens are converted
                // by Json.NET, which can throw when the stored shape does not fit T.
                return token == null || token.Type == Newtonsoft.Json.Linq.JTokenType.Null ? defaultValue : token.ToObject<T>();
            }
        }

        public void Set<T>(TKey key, T value)
        {
            // Null is written as an explicit JSON null, which Get reads back as the default.
            lock (this)
                Values[key.ToString()] = value == null ? Newtonsoft.Json.Linq.JValue.CreateNull() : Newtonsoft.Json.Linq.JToken.FromObject(value);
        }

        public void Save()
        {
            lock (this)
            {
                // The folder is created first. The full path makes a bare file name resolve
                // against the current directory rather than an empty directory name.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                // Reading Values here also loads the file if nothing was read yet;
                // JObject.ToString writes indented JSON.
                File.WriteAllText(path, Values.ToString());
            }
        }
    }
}
