using System;
using System.Net;
using System.Net.Sockets;

namespace LORBETO.Ethernet
{
    /// <summary>
    /// Constains helper methods to hanlde UDP outgoing and incoming data
    /// </summary>
    public class UDPServices
    {
        /// <summary>
        /// Can stay null if the constructor that takes a port fails to bind. Available then reports
        /// 0, and ReceiveData returns false.
        /// </summary>
        UdpClient udpClient;

        Int32 destinationPort;

        public Int32 DestinationPort
        {
            get { return destinationPort; }
            set { destinationPort = value; }
        }
        public Int32 Available
        {
            get
            {
                if (udpClient == null)
                {
                    return 0;
                }

                return udpClient.Available;
            }
        }

        public UDPServices()
        {
            udpClient = new UdpClient();
        }
        /// <summary>
        /// Port 0 lets the OS choose a free local port on the given interface.
        /// </summary>
        public UDPServices(IPAddress localIPAddress)
        {
            udpClient = new UdpClient(new IPEndPoint(localIPAddress, 0));
        }
        public UDPServices(IPAddress localIPAddress, Int32 localPort)
        {
            try
            {
                // Binding errors, such as a port already in use, are only logged. The object is
                // still created.
                udpClient = new UdpClient(new IPEndPoint(localIPAddress, localPort));
            }
            catch (Exception e)
            {
                Console.WriteLine("Error trying to locad client:  " + localIPAddress.ToString() + " :" + localPort.ToString() + " - " + e.Message);
            }
            
        }

        public Boolean Connect()
        {
            try
            {
                // Replaces any client bound by a constructor with an unbound one. Any local
                // address or port given to the constructor is lost after this call.
                udpClient = new UdpClient();
                udpClient.Connect(IPAddress.Broadcast, destinationPort);
                return true;
            }
            catch (ArgumentNullException udpConnectionException)
            {
                Console.WriteLine("ArgumentNullException: {0}", udpConnectionException);
                return false;
            }
            catch (SocketException udpConnectionException)
            {
                Console.WriteLine("SocketException: {0}", udpConnectionException);
                return false;
            }
        }

        public void Disconnect()
        {
            try
            {
                udpClient.Close();
            }
            catch (Exception)
            {
            }
        }

        public Boolean SendData(Byte[] sendData)
        {
            try
            {
                // Every datagram goes to the limited broadcast address on DestinationPort. The
                // send is never unicast.
                var destinationEP = new IPEndPoint(IPAddress.Broadcast, destinationPort);
                if (udpClient.Client.Connected)
                {
                    udpClient.Send(sendData, sendData.Length);
                }
                else
                {
                    udpClient.Send(sendData, sendData.Length, destinationEP);
                }
                return true;
            }
            catch (ArgumentNullException udpConnectionException)
            {
                Console.WriteLine("ArgumentNullException: {0}", udpConnectionException);
                return false;
            }
            catch (SocketException udpConnectionException)
            {
                Console.WriteLine("SocketException: {0}", udpConnectionException);
                return false;
            }
            catch
            {
                Console.WriteLine("Unknown Send Exception");
                return false;
            }
        }

        public Boolean ReceiveData(ref Byte[] receivedData, ref String originIPAddress)
        {
            if (udpClient == null)
            {
                return false;
            }

            try
            {
                var senderEP = new IPEndPoint(IPAddress.Any, destinationPort);
                // Blocks until a datagram arrives. The endpoint passed in is overwritten with the
                // sender's address, and that address supplies originIPAddress.
                receivedData = udpClient.Receive(ref senderEP);

                // A zero-length datagram counts as no data: the method returns false and clears
                // the origin address.
                if (receivedData.Length != 0)
                {
                    originIPAddress = senderEP.Address.ToString();

                    return true;
                }
                else
                {
                    originIPAddress = "";

                    return false;
                }
            }
            catch (ArgumentNullException udpConnectionException)
            {
                Console.WriteLine("ArgumentNullException: {0}", udpConnectionException);
                return false;
            }
            catch (SocketException udpConnectionException)
            {
                Console.WriteLine("SocketException: {0}", udpConnectionException);
                return false;
            }
        }
    }
}
