/*
 * Listens for UDP datagrams on a local endpoint and hands each payload to the converter queue.
 * Begin binds the socket and arms one asynchronous receive. Each completion in OnReceive collects
 * the bytes, arms the next receive and enqueues the data, so the loop runs until a receive fails
 * or End closes the socket. All three methods share one lock.
 */
using System;
using System.Net;
using System.Net.Sockets;

using UnityEngine;

using Utility;

namespace Receiver
{
    public class Manager : Singleton.Template<Manager>
    {
        protected readonly object _asyncClient = new object();
        private UdpClient _client = null;

        /// <summary>
        /// The endpoint is the local address and port to bind; if binding fails, the UdpClient
        /// constructor throws out of this method.
        /// </summary>
        public void Begin(IPAddress address, int port)
        {
            lock (_asyncClient) {
                IPEndPoint endPoint = new IPEndPoint(address, port);
                _client = new UdpClient(endPoint);
                _client.BeginReceive(new AsyncCallback(OnReceive), _client);
            }
        }
        /// <summary>
        /// A second call does nothing because the field is already null. Closing makes a pending
        /// receive complete with ObjectDisposedException, which OnReceive logs as Closed.
        /// </summary>
        public void End()
        {
            lock (_asyncClient) {
                if (_client == null) {
                    return;
                }
                _client.Close();
                _client.Dispose();
                _client = null;
            }
        }
        private void OnReceive(IAsyncResult result)
        {
            string header = "Receiver.OnReceive(),";
            string message = "";
            var manager = Transfer.Manager.Instance;
            var level = Transfer.Logging.Level.Information;

            lock (_asyncClient) {
                UdpClient client = (UdpClient)result.AsyncState;
                IPEndPoint endPoint = null;
                byte[] data;
                // A socket error or a closed client is logged, and the method returns without
                // arming another receive, which ends the loop.
                try {
                    level = Transfer.Logging.Level.Information;
                    message = header + "client.EndReceive()";
                    data = client.EndReceive(result, ref endPoint);
                    manager.Output(level, message);
                } catch (SocketException exception) {
                    level = Transfer.Logging.Level.Error;
                    message += "," + exception.Message;
                    manager.Output(level, message);
                    return;
                } catch (ObjectDisposedException) {
                    level = Transfer.Logging.Level.Error;
                    message += ",Closed";
                    manager.Output(level, message);
                    return;
                }
                // The next receive is armed before the payload is enqueued, so the socket keeps
                // listening. A failure in either step is logged and reported as a yellow
                // communication error status with localized text.
                try {
                    message = header + "client.BeginReceive()";
                    _client.BeginReceive(new AsyncCallback(OnReceive), client);
                    Converter.Manager.Instance.Enqueue(data);
                } catch (Exception exception) {
                    level = Transfer.Logging.Level.Error;
                    message += exception.Message;
                    manager.Output(level, message);
                    Status.Manager.Instance.Update(
                        Status.EnumCategory.CommunicationError,
                        Localization.Manager.Instance.Acquisition("ErrorConverter"),
                        Color.yellow);
                }
            }
        }
     }
}
