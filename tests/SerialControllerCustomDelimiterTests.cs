/*
 * Checks a delimiter-based serial controller. Sent bytes get 0x5A appended, received bytes are
 * split at 0x5A into messages without the delimiter, and disabling the controller closes the link.
 */
using UnityEngine;
using Xunit;

public class SerialControllerCustomDelimiterTests : SerialScene
{
    [Fact]
    public void BytesSplitAtTheSeparatorReachTheListenerAndSentOnesTheDevice()
    {
        var c = Enable<SerialControllerCustomDelimiter>();
        c.SendSerialMessage(new byte[] { 7, 8 });
        Expect(new byte[] { 7, 8, 0x5A });
        Write(new byte[] { 1, 2, 0x5A, 3, 0x5A });
        Until(() => got.Count == 2);
        Assert.Equal(new object[] { new byte[] { 1, 2 }, new byte[] { 3 } }, got);
        c.enabled = false;
        Assert.False(AppOpen);
    }
}
