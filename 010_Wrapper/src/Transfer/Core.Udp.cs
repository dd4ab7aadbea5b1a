/*
 * Holds one UDP client, its endpoint and the lowest level to send; all three are read and replaced
 * under m_async_transfer. Initialize must run first, because until then, and after Destroy, Output
 * drops every log. Initialize closes any earlier client before it makes a new one. Output filters
 * each log by level, formats it, and sends it as one datagram.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Wrapper.Transfer
{
    /// <summary>
    /// Sends log lines by UDP in the datagram of 004's Transfer.Manager:
    /// "&lt;TickCount&gt;,&lt;level as int&gt;,&lt;message&gt;" in UTF-8 followed by one 0x03 byte.
    /// </summary>
    public partial class Core
    {
        private const string Separator = ",";
        private const byte Term = 0x03;

        private readonly object m_async_transfer = new object();
        private UdpClient m_client = null;
        private IPEndPoint m_endpoint = null;
        /// <summary>
        /// Levels below this are dropped without being sent.
        /// </summary>
        private LoggingLevel m_lower = LoggingLevel.Information;

        /// <summary>
        /// 転送先とレベルの下限を設定して初期化します
        /// </summary>
        public void Initialize(string address, int port, LoggingLevel lower)
        {
            // The endpoint is built before Destroy, so a bad address or port throws here and the
            // current client keeps working.
            var endpoint = new IPEndPoint(IPAddress.Parse(address), port);

            this.Destroy();

            lock (m_async_transfer)
            {
                m_client = new UdpClient();
                m_endpoint = endpoint;
                m_lower = lower;
            }
        }

        /// <summary>
        /// 転送を終了します
        /// </summary>
        public void Destroy()
        {
            lock (m_async_transfer)
            {
                // Repeated calls, or a call before Initialize, do nothing.
                if (m_client == null)
                    return;

                m_client.Close();
                m_client = null;
            }
        }

        /// <summary>
        /// ログを転送します
        /// </summary>
        public void Output(Logging logging)
        {
            lock (m_async_transfer)
            {
                if (m_client == null)
                    return;

                // This compares enum values: with the default Information, Debug (0) is dropped,
                // while Information (1) and Error (2) go out.
                if (logging.Target < m_lower)
                    return;

                var datagram = System.Environment.TickCount.ToString() + Separator + ((int)logging.Target).ToString() + Separator + logging.Message;
                var datagrams = Encoding.UTF8.GetBytes(datagram);
                // The array has one extra byte for the terminator: a 9-byte text such as
                // "12345,2,x" gives a 10-byte datagram ending in 0x03.
                var bytes = new byte[datagrams.Length + 1];

                System.Array.Copy(datagrams, 0, bytes, 0, datagrams.Length);
                bytes[datagrams.Length] = Term;

                m_client.Send(bytes, bytes.Length, m_endpoint);
            }
        }
    }
}
