/*
 * Command-line example that prints one app setting, first saving a new value when a second
 * argument is given, and prints any save failure that the shared messager reports.
 */
using Dravevio.Tools.Common.AppSettings.Messages;
using Dravevio.Tools.Common.Messaging;
using System;

namespace Dravevio.Tools.Common.AppSettings.Example
{
  public static class Program
  {
    public static int Main(string[] args)
    {
      if (args.Length == 0)
      {
        Console.Error.WriteLine("usage: KEY [VALUE]");
        return 1;
      }

      // The handler is subscribed before SetValue, so a failure message published during the save
      // gets printed.
      Messager.Instance.Subscribe<SaveSettingsFailedMessage>(m => Console.WriteLine($"Save failed: {m.ErrorMessage}"));
      if (args.Length > 1)
      {
        Console.WriteLine(AppSettings.SetValue(args[0], args[1]) ? "Saved" : "Not saved");
      }

      Console.WriteLine($"{args[0]} = {AppSettings.GetValue(args[0])}");
      return 0;
    }
  }
}
