// Stand-in for BepInEx.Configuration: a plugin's .cfg file, read once, with an entry bound for each setting; a written
// value that does not parse keeps the entry's default.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BepInEx.Logging;

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        private static readonly ManualLogSource log = new ManualLogSource("BepInEx");
        private readonly Dictionary<string, string> written = new Dictionary<string, string>();
        private readonly List<ConfigEntryBase> entries = new List<ConfigEntryBase>();

        public ConfigFile(string configPath)
        {
            ConfigFilePath = configPath;
            if (!File.Exists(configPath))
            {
                return;
            }
            string section = "";
            foreach (string line in File.ReadAllLines(configPath).Select(line => line.Trim()))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2);
                }
                else if (!line.StartsWith("#") && line.Contains("="))
                {
                    int split = line.IndexOf('=');
                    written[section + "\n" + line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                }
            }
        }

        public string ConfigFilePath { get; }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            // Only an entry of the same type is found here, so binding a key again with another
            // type adds a second entry; BepInEx throws instead.
            ConfigEntry<T> entry = entries.OfType<ConfigEntry<T>>().FirstOrDefault(e => e.Section == section && e.Key == key);
            if (entry != null)
            {
                return entry;
            }
            entry = new ConfigEntry<T>(section, key, defaultValue, description);
            if (written.TryGetValue(section + "\n" + key, out string text))
            {
                try
                {
                    // An enum setting written in the file throws here, while BepInEx parses enum
                    // names.
                    entry.Value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
                }
                catch (Exception e) when (e is FormatException || e is OverflowException)
                {
                    log.LogWarning("[" + section + "] " + key + " = " + text + " is not a " + typeof(T).Name + "; the default " + entry.Value + " is kept");
                }
            }
            entries.Add(entry);
            Save();
            return entry;
        }

        private void Save()
        {
            StringBuilder builder = new StringBuilder();
            foreach (IGrouping<string, ConfigEntryBase> section in entries.GroupBy(e => e.Section))
            {
                builder.AppendLine("[" + section.Key + "]").AppendLine();
                foreach (ConfigEntryBase entry in section)
                {
                    builder.AppendLine("## " + entry.Description)
                        .AppendLine("# Setting type: " + entry.SettingType.Name)
                        .AppendLine("# Default value: " + Convert.ToString(entry.DefaultValue, CultureInfo.InvariantCulture))
                        .AppendLine(entry.Key + " = " + Convert.ToString(entry.BoxedValue, CultureInfo.InvariantCulture))
                        .AppendLine();
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath));
            File.WriteAllText(ConfigFilePath, builder.ToString());
        }
    }

    public abstract class ConfigEntryBase
    {
        protected ConfigEntryBase(string section, string key, object defaultValue, string description)
        {
            Section = section;
            Key = key;
            DefaultValue = defaultValue;
            Description = description;
        }

        public string Section { get; }
        public string Key { get; }
        public object DefaultValue { get; }
        public string Description { get; }
        public abstract Type SettingType { get; }
        public abstract object BoxedValue { get; }
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        internal ConfigEntry(string section, string key, T defaultValue, string description) : base(section, key, defaultValue, description)
        {
            Value = defaultValue;
        }

        /// <summary>
        /// Setting Value only stores it here; in BepInEx the setter also raises SettingChanged and
        /// saves the file.
        /// </summary>
        public T Value { get; set; }

        public override Type SettingType => typeof(T);

        public override object BoxedValue => Value;
    }
}
