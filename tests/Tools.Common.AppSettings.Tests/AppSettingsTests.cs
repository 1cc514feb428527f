/*
 * Tests AppSettings against the XML file it keeps under the common application data folder: values
 * survive Reload, empty keys throw, a deleted file is recreated empty, a non-XML file is left as
 * is and blocks saving, and failed saves are published.
 */
using Dravevio.Tools.Common.AppSettings.Messages;
using Dravevio.Tools.Common.Messaging;
using System;
using System.IO;
using Xunit;

namespace Dravevio.Tools.Common.AppSettings.Tests
{
  public class AppSettingsTests
  {
    /// <summary>
    /// The tests delete and overwrite this file directly, so it has to be the same file AppSettings
    /// reads.
    /// </summary>
    private static readonly string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "DRAVEVIO", "Settings", "Tools.Shared.Settings.xml");

    [Fact]
    public void SavedValueIsReadAfterReloadAndReplacedBySavingAgain()
    {
      Assert.True(AppSettings.SetValue(AppSettingsConstants.Language, "de"));
      AppSettings.Reload();
      Assert.Equal("de", AppSettings.GetValue(AppSettingsConstants.Language));

      Assert.True(AppSettings.SetValue(AppSettingsConstants.Language, "fr"));
      AppSettings.Reload();
      Assert.Equal("fr", AppSettings.GetValue(AppSettingsConstants.Language));
    }

    [Fact]
    public void KeysAndValuesFollowTheItemRules()
    {
      Assert.Null(AppSettings.GetValue("unknown.key"));
      Assert.Throws<ArgumentNullException>(() => AppSettings.GetValue(""));
      Assert.Throws<ArgumentNullException>(() => AppSettings.SetValue("", "x"));

      // A null value is accepted, and after Reload it comes back as an empty string rather than
      // null.
      Assert.True(AppSettings.SetValue("null.value", null));
      AppSettings.Reload();
      Assert.Equal("", AppSettings.GetValue("null.value"));
    }

    [Fact]
    public void MissingOrBrokenFileGivesEmptySettingsAndBrokenFileIsKept()
    {
      AppSettings.SetValue("kept.key", "v");
      File.Delete(FilePath);
      AppSettings.Reload();
      // After Reload with the file deleted, the file exists again but holds none of the earlier
      // keys.
      Assert.True(File.Exists(FilePath));
      Assert.Null(AppSettings.GetValue("kept.key"));

      AppSettings.SetValue("kept.key", "v");
      File.WriteAllText(FilePath, "not xml");
      AppSettings.Reload();
      Assert.Null(AppSettings.GetValue("kept.key"));
      // While the file holds text that is not XML, saving fails and the file keeps exactly the
      // text written.
      Assert.False(AppSettings.SetValue("other.key", "w"));
      Assert.Equal("not xml", File.ReadAllText(FilePath));

      // An empty file, unlike non-XML text, does not block saving.
      File.WriteAllText(FilePath, "");
      AppSettings.Reload();
      Assert.True(AppSettings.SetValue("other.key", "w"));
    }

    [Fact]
    public void FailedSaveIsPublished()
    {
      SaveSettingsFailedMessage received = null;
      Messager.Instance.Subscribe<SaveSettingsFailedMessage>(m => received = m);

      // The save of this key is expected to fail, and the handler above captures the published
      // message, whose text must name the key.
      Assert.False(AppSettings.SetValue("reserved.key", "x"));
      Assert.Contains("reserved.key", received.ErrorMessage);
    }
  }
}
