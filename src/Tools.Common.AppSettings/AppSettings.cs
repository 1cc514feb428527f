/*
 * Keeps a process-wide list of string key/value settings in an XML file under the common
 * application data folder. The static constructor loads it once: it creates the folder and an
 * empty file if needed, then deserializes. A non-empty file that fails to load is remembered, and
 * later saves then refuse to overwrite it. SetValue changes the shared instance and writes the
 * whole list back. Save failures return false and publish a SaveSettingsFailedMessage instead of
 * throwing.
 */
using Dravevio.Tools.Common.AppSettings.Messages;
using Dravevio.Tools.Common.Messaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Dravevio.Tools.Common.AppSettings
{
  [Serializable]
  public class AppSettings
  {
    public List<Item> Items { get; set; }

    /// <summary>
    /// SetValue with this key still writes the file, but then reports failure.
    /// </summary>
    private static readonly string ReservedKey = "reserved.key";
    private static AppSettings instance;
    private static string _filePath;
    /// <summary>
    /// Set only when a non-empty file failed to load; it blocks every save until a Reload loads
    /// cleanly.
    /// </summary>
    private static Exception _loadError;

    /// <summary>
    /// Runs on first use of any static member; an exception here surfaces as
    /// TypeInitializationException.
    /// </summary>
    static AppSettings()
    {
      CreateInstance();
    }

    private AppSettings()
    {
      Items = new List<Item>();
    }

    private static void CreateInstance()
    {
      // CreateDirectory sets _filePath, which the next two steps rely on.
      CreateDirectory();
      CreateFile();
      instance = DeserializeXmlFileToObject();
    }

    private static void CreateDirectory()
    {
      var settingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "DRAVEVIO", "Settings");
      _filePath = Path.Combine(settingsPath, "Tools.Shared.Settings.xml");
      if (!Directory.Exists(settingsPath))
      {
        Directory.CreateDirectory(settingsPath);
      }
    }

    private static void CreateFile()
    {
      if (!File.Exists(_filePath))
      {
        // File.Create returns an open stream, and disposing it at once frees the file for the
        // reader below.
        File.Create(_filePath).Dispose();
      }
    }

    private static AppSettings DeserializeXmlFileToObject()
    {
      var serializer = new XmlSerializer(typeof(AppSettings));

      AppSettings result = null;
      _loadError = null;
      try
      {
        using (var reader = new StreamReader(_filePath))
        {
          result = (AppSettings)serializer.Deserialize(reader.BaseStream);
        }
      }
      catch (Exception e)
      {
        // A 0-byte file, as on first run, gives empty settings and no error; a malformed 200-byte
        // file stores its exception in _loadError.
        _loadError = File.Exists(_filePath) && new FileInfo(_filePath).Length > 0 ? e : null;
        result = new AppSettings();
      }

      return result;
    }

    private static bool SerializeObjectToXml(object obj, bool throwError = false)
    {
      try
      {
        // This keeps a file that could not be read from being replaced by the in-memory list.
        if (_loadError != null)
        {
          throw new InvalidOperationException($"Settings file {_filePath} could not be loaded and is not overwritten: {_loadError.Message}");
        }

        var serializer = new XmlSerializer(typeof(AppSettings));
        using (var writer = new StreamWriter(_filePath))
        {
          serializer.Serialize(writer.BaseStream, obj);
        }

        // The file is already written here, so for the reserved key the data is saved yet the
        // caller gets false.
        if (throwError)
        {
          throw new InvalidOperationException($"Settings file is being attempted to written ({ReservedKey}) to without the file being loaded. Concurrency issue.");
        }

        return true;
      }
      catch (Exception e)
      {
        Messager.Instance.Publish(new SaveSettingsFailedMessage() { ErrorMessage = e.Message });
        return false;
      }
    }

    /// <summary>
    /// Set a value
    /// </summary>
    /// <param name="key">Name is same as key</param>
    /// <param name="value">Value</param>
    public static bool SetValue(string key, string value)
    {
      // The in-memory value changes even if the save below fails, so GetValue still returns it.
      instance.SetInstanceValue(key, value);

      var throwError = key == ReservedKey;

      return SerializeObjectToXml(instance, throwError);
    }

    /// <summary>
    /// Set a value
    /// </summary>
    /// <param name="key">Name is same as key</param>
    /// <param name="value">Value</param>
    private void SetInstanceValue(string key, string value)
    {
      // Keys match exactly and case-sensitively; only the first match is updated.
      var item = Items.FirstOrDefault(x => x.Key == key);
      if (item != null)
      {
        item.Value = value;
      }
      else
      {
        // Item throws on a null or empty key, so such a key fails before any write.
        Items.Add(new Item(key, value));
      }
    }

    public static string GetValue(string key)
    {
      if (string.IsNullOrEmpty(key))
      {
        throw new ArgumentNullException("key");
      }

      return instance.GetInstanceValue(key);
    }

    private string GetInstanceValue(string key)
    {
      var item = Items.FirstOrDefault(x => x.Key == key);
      if (item != null)
      {
        return item.Value;
      }
      else
      {
        // Values set through Item are never null, so null here means the key is absent.
        return null;
      }
    }

    public static void Reload()
    {
      // Replaces the shared instance from disk and clears or resets _loadError.
      CreateInstance();
    }
  }
}
