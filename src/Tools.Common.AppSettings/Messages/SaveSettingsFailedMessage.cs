/*
 * Published when writing the settings file fails; it carries the exception message.
 */
namespace Dravevio.Tools.Common.AppSettings.Messages
{
  public class SaveSettingsFailedMessage
  {
    public string ErrorMessage { get; set; }
  }
}
