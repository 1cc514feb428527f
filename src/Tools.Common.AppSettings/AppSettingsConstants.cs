/*
 * Holds shared key names for AppSettings lookups, such as language.
 */
namespace Dravevio.Tools.Common.AppSettings
{
  public class AppSettingsConstants
  {
    public const string Language = "language";
  }
}
