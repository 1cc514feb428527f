/*
 * Checks that Publish calls every handler subscribed for the published type, here both string
 * handlers, and none subscribed for other types.
 */
using Dravevio.Tools.Common.Messaging;
using Xunit;

namespace Dravevio.Tools.Common.AppSettings.Tests
{
  public class MessagerTests
  {
    [Fact]
    public void PublishReachesOnlyHandlersOfThatType()
    {
      // A new instance keeps these handlers out of the shared Messager.Instance.
      var messager = new Messager();
      var texts = 0;
      var numbers = 0;
      messager.Subscribe<string>(m => texts++);
      messager.Subscribe<string>(m => texts++);
      messager.Subscribe<int>(m => numbers++);

      messager.Publish("text");

      Assert.Equal(2, texts);
      Assert.Equal(0, numbers);
    }
  }
}
