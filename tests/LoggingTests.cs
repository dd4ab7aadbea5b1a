/*
 * Checks that TransferLogger sends one UDP datagram per line at or above its level. The Debug call
 * below Information sends nothing, so the first datagram received must be the Info line: a number,
 * level 1, the text, and a trailing 0x03.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using FOCUSLE.Util;
using Wrapper.Transfer;
using Xunit;

public class LoggingTests
{
    [Fact]
    public void InfoArrivesAsDatagramAndDebugBelowTheLevelDoesNot()
    {
        // Port 0 lets the system choose a free port, which is read back for Initialize.
        using var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        listener.Client.ReceiveTimeout = 2000;
        var logger = new TransferLogger();
        logger.Initialize("127.0.0.1", ((IPEndPoint)listener.Client.LocalEndPoint).Port, LoggingLevel.Information);

        logger.Debug("below");
        logger.Info("hello");

        var from = new IPEndPoint(IPAddress.Any, 0);
        Assert.Matches(@"^-?\d+,1,hello\x03$", Encoding.UTF8.GetString(listener.Receive(ref from)));
    }
}
