/*
 * One stored setting: a non-empty key and its string value, where a null value becomes empty, kept
 * in AppSettings.Items.
 */
using System;
using System.Xml.Serialization;

namespace Dravevio.Tools.Common.AppSettings
{
  [Serializable]
  public class Item
  {
    public string Key { get; set; }
    public string Value { get; set; }

    internal Item()
    {
    }

    public Item(string key, string value)
    {
      if (string.IsNullOrEmpty(key))
      {
        throw new ArgumentNullException("key", key);
      }

      this.Key = key;
      this.Value = value ?? string.Empty;
    }
  }
}
