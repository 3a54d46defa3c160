using System;
using System.IO;
using System.Net.Sockets;

namespace LORBETO.Ethernet
{
    /// <summary>
    /// Constains helper methods to hanlde TCP outgoing and incoming data
    /// </summary>
    public class TCPServices
    {
        /// <summary>
        /// A single client and stream, replaced on each Connect. The connectedFlag field is the
        /// state that SendData and ReceiveData check first.
        /// </summary>
        TcpClient tcpClient;
        NetworkStream stream;

        String hostName;
        Int32 localPort;
        Boolean connectedFlag;
        Double connectionTimeOut;

        public String HostName
        {
            get { return hostName; }
            set { hostName = value; }
        }
        public Int32 LocalPort
        {
            get { return localPort; }
            set { localPort = value; }
        }
        public Double ConnectionTimeOut
        {
            get { return connectionTimeOut; }
            set { connectionTimeOut = value; }
        }
        /// <summary>
        /// The refresh here can only clear the flag, never set it. A true value therefore means
        /// Connect succeeded and nothing has since shown the socket to be closed.
        /// </summary>
        public Boolean Connected
        {
            get
            {
                IsConnectionValid();

                return connectedFlag;
            }
        }
        /// <summary>
        /// Returns 0, rather than throwing, when there is no client, when the client is not
        /// connected, or when the query fails. The two failure cases also clear the connected flag.
        /// </summary>
        public Int32 ReceiveBufferCount
        {
            get
            {
                try
                {
                    if (tcpClient == null)
                    {
                        return 0;
                    }

                    if (!tcpClient.Connected)
                    {
                        connectedFlag = false;
                        return 0;
                    }

                    return tcpClient.Available;
                }
                catch
                {
                    connectedFlag = false;
                    return 0;
                }
            }
        }

        public TCPServices()
        {
            connectionTimeOut = 2;
            tcpClient = new TcpClient();
        }

        public Boolean Connect()
        {
            try
            {
                // A new TcpClient is created for each attempt, because a closed or failed client
                // cannot be reused.
                tcpClient = new TcpClient();

                var task = tcpClient.BeginConnect(
                    hostName,
                    localPort,
                    null,
                    null);

                // The wait here is a fixed 1 second. On timeout, the client is set to null, so
                // later Send and Receive calls fail fast through their null checks.
                if (!task.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(1)))
                {
                    Console.WriteLine("TCP Connection take more time that 1 second");
                    tcpClient = null;
                    connectedFlag = false;
                    return false;
                }

                tcpClient.EndConnect(task);

                // Sets a 1000 ms limit on writes, so SendData cannot block indefinitely on a
                // stalled peer.
                tcpClient.SendTimeout = 1000;
                stream = tcpClient.GetStream();

                // The method returns true once the connect completes, even if the flag ends up
                // false. Callers should check Connected as well.
                if (stream == null)
                {
                    connectedFlag = false;
                }
                else
                {
                    connectedFlag = true;
                }

                return true;
            }
            catch (ArgumentNullException tcpConnectionException)
            {
                Console.WriteLine("ArgumentNullException: {0}", tcpConnectionException);
                return false;
            }
            catch (SocketException tcpConnectionException)
            {
                Console.WriteLine("SocketException: {0}", tcpConnectionException);
                return false;
            }
            catch (Exception tcpConnectionException)
            {
                Console.WriteLine("Exception: " + tcpConnectionException.Message);
                return false;
            }
        }

        public void Disconnect()
        {
            // The flag is cleared before closing, so that Send and Receive reject calls even if
            // either Close throws. Both Close errors are swallowed on purpose, so that Disconnect
            // never throws.
            connectedFlag = false;

            try
            {
                if (tcpClient != null)
                {
                    tcpClient.Close();
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Each guard clears the flag when it fails, so one failed check makes all later calls
        /// return false until Connect runs again. Any exception thrown during the write also counts
        /// as a lost connection.
        /// </summary>
        public Boolean SendData(Byte[] sendData)
        {
            // Check if it is connected
            if (!connectedFlag)
            {
                return false;
            }

            // Check if stream object is consistent
            if (stream == null)
            {
                connectedFlag = false;
                return false;
            }

            // Check if tcp object is consistent
            if (tcpClient == null)
            {
                connectedFlag = false;
                return false;
            }

            // Check if tcp is connected
            if (!tcpClient.Connected)
            {
                connectedFlag = false;
                return false;
            }


            try
            {
                if (!stream.CanWrite)
                {
                    connectedFlag = false;
                    return false;
                }

                stream.Write(sendData, 0, sendData.Length);
                return true;
            }
            catch (ArgumentNullException tcpConnectionException)
            {
                Console.WriteLine("ArgumentNullException: {0}", tcpConnectionException);
                connectedFlag = false;
                return false;
            }
            catch (SocketException tcpConnectionException)
            {
                Console.WriteLine("SocketException: {0}", tcpConnectionException);
                connectedFlag = false;
                return false;
            }
            catch
            {
                Console.WriteLine("Unknown Send Exception");
                connectedFlag = false;
                return false;
            }
        }

        public Boolean ReceiveData(ref Byte[] receivedData)
        {
            // Check if it is connected
            if (!connectedFlag)
            {
                return false;
            }

            // Check if stream object is consistent
            if (stream == null)
            {
                connectedFlag = false;
                return false;
            }

            // Check if tcp object is consistent
            if (tcpClient == null)
            {
                connectedFlag = false;
                return false;
            }

            // Check if tcp is connected
            if (!tcpClient.Connected)
            {
                connectedFlag = false;
                return false;
            }

            try
            {
                if (!stream.CanRead)
                {
                    connectedFlag = false;
                    return false;
                }

                // Reads only the bytes already buffered, so it does not wait for more data. If
                // nothing is pending, this yields an empty array and still returns true. A message
                // may arrive split over several calls.
                Byte[] readValue = new Byte[tcpClient.Available];
                stream.Read(readValue, 0, readValue.Length);
                receivedData = readValue;
                return true;
            }
            catch (ArgumentNullException tcpConnectionException)
            {
                Console.WriteLine("ArgumentNullException: {0}", tcpConnectionException);
                connectedFlag = false;
                return false;
            }
            catch (SocketException tcpConnectionException)
            {
                Console.WriteLine("SocketException: {0}", tcpConnectionException);
                connectedFlag = false;
                return false;
            }
            catch (IOException tcpConnectionException)
            {
                Console.WriteLine("IOException: {0}", tcpConnectionException);
                connectedFlag = false;
                return false;
            }
        }

        private void IsConnectionValid()
        {
            if (tcpClient == null)
            {
                connectedFlag = false;
                return;
            }
            if (!tcpClient.Connected)
            {
                connectedFlag = false;
                return;
            }


        }
    }
}
