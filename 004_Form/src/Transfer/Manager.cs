using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Transfer
{
    /// <summary>
    /// Sends log lines as UDP datagrams, one at a time; lines that arrive while a send is in flight
    /// wait in a queue.
    /// </summary>
    public class Manager : Singleton.Template<Manager>, System.IDisposable
    {
        public Manager() { }

        public void Dispose()
        {
            Destroy();
        }

        /// <summary>
        /// Send completion callback: finishes the send, then starts the next queued line, or
        /// signals idle if none are left.
        /// </summary>
        private void OnSend(System.IAsyncResult result)
        {
            lock (_async_communication)
            {
                var client = (UdpClient)result.AsyncState;
                // EndSend must be called once per BeginSend, before the next send starts. A failed
                // send loses only its line: the queue still drains and idle is still signalled.
                try
                {
                    client.EndSend(result);
                }
                catch (System.Exception)
                {
                }

                if (_buffers.Count > 0)
                {
                    var logging = _buffers.Dequeue();
                    // Queued messages already carry the level prefix, so the private Output adds
                    // only the tick count.
                    Output(logging.Message);
                }
                else
                    _complete.Set();
            }
        }

        // -----------------------------------------------------------------------------------

        private const byte Term = 0x03;

        private readonly object _async_communication = new object();
        /// <summary>
        /// Signalled means no send in flight; starts signalled so the first Output sends at once.
        /// </summary>
        private readonly EventWaitHandle _complete = new EventWaitHandle(true, EventResetMode.AutoReset);

        private UdpClient _client = null;
        private IPEndPoint _endpoint = null;
        /// <summary>
        /// Levels below this are dropped without being sent.
        /// </summary>
        private Logging.Level _lower = Logging.Level.Information;

        private readonly Queue<Logging> _buffers = new Queue<Logging>();  // 出力待ち文字列用キュー

        /// <summary>
        /// Parse runs before teardown, so a bad address throws and the current client stays as it
        /// is.
        /// </summary>
        public void Initialize(string address, int port, Logging.Level lower)
        {
            var endpoint = new IPEndPoint(IPAddress.Parse(address), port);

            Destroy();

            lock (_async_communication)
            {
                // Not connected: on Linux a connected socket turns a missing listener into a
                // send error, which would end the program.
                _client = new UdpClient();
                _endpoint = endpoint;

                _lower = lower;
            }
        }

        /// <summary>
        /// Waits for any in-flight send to finish, in one-second steps with no time limit, before
        /// closing the socket.
        /// </summary>
        public void Destroy()
        {
            while (!_complete.WaitOne(1000))
                ;

            lock (_async_communication)
            {
                // WaitOne on the auto-reset event consumed the signal; set it again so later waits
                // do not block. Set under the lock, so no send can start before the socket closes.
                _complete.Set();

                if (_client == null)
                    return;

                _client.Close();
                _client.Dispose();
                _client = null;
            }
        }

        /// <summary>
        /// Datagram is "&lt;TickCount&gt;,&lt;message&gt;" in UTF-8 followed by one 0x03 byte, e.g.
        /// "1234,1,hello"+0x03.
        /// </summary>
        private System.IAsyncResult Output(string message)
        {
            System.IAsyncResult result = null;

            lock (_async_communication)
            {
                if (_client != null)
                {
                    // Marks a send as in flight; OnSend sets the event again only once the queue
                    // is empty.
                    _complete.Reset();

                    var datagram = System.Environment.TickCount.ToString() + Logging.Separator + message;
                    var datagrams = Encoding.UTF8.GetBytes(datagram);
                    var bytes = new byte[datagrams.Length + 1];

                    System.Array.Copy(datagrams, 0, bytes, 0, datagrams.Length);
                    bytes[datagrams.Length] = Term;

                    result = _client.BeginSend(bytes, bytes.Length, _endpoint, OnSend, _client);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds "&lt;level&gt;,&lt;message&gt;" with the level as its int, e.g. Error gives
        /// "2,text".
        /// </summary>
        public void Output(Logging.Level level, string message)
        {
            lock (_async_communication)
            {
                if (_client == null)
                    return;

                if (level < _lower)
                    return;

                var datagram = ((int)level).ToString() + Logging.Separator + message;
                // WaitOne(0) on an auto-reset event consumes the idle signal, and the send below
                // keeps it cleared.
                if (_complete.WaitOne(0) == false)
                {
                    _buffers.Enqueue(new Logging(level, datagram));
                }
                else
                    _ = Output(datagram);
            }
        }
    }
}
