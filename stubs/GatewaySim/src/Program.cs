// Stand-in for the gateway device, used by the examples and tests: not a device, only enough of
// one for the project's code to run. This file reads the command line and starts the server.
using System;
using System.Collections.Generic;
using System.Threading;

namespace GatewaySim
{
    public static class Program
    {
        const string Usage =
            "usage: GatewaySim --kind pa|ff|ilx56|hart|hart8 [--port N] [--stations 3,5,7] [--name PRODUCTNAME]\n" +
            "  Answers EtherNet/IP on 127.0.0.1, port N (default 44818), as a gateway of that kind\n" +
            "  with those field stations; --name replaces the kind's product name.";

        public static int Main(string[] args)
        {
            string kind = null;
            string name = null;
            int port = 44818;
            List<byte> stations = new List<byte>();
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "--kind": kind = args[++i]; break;
                        case "--port": port = ushort.Parse(args[++i]); break;
                        case "--name": name = args[++i]; break;
                        case "--stations":
                            foreach (string station in args[++i].Split(',')) stations.Add(byte.Parse(station.Trim()));
                            break;
                        default: throw new ArgumentException(args[i]);
                    }
                }
                if (GatewayDevice.IdentityForKind(kind) == null) throw new ArgumentException("kind");
            }
            catch (Exception)
            {
                Console.Error.WriteLine(Usage);
                return 1;
            }

            GatewayServer server = new GatewayServer(new GatewayDevice(kind, stations, name), port);
            server.Start();
            Console.WriteLine("GatewaySim " + kind + " \"" + server.Device.Identity.ProductName + "\" on 127.0.0.1:" + server.Port +
                              ", stations " + string.Join(",", stations));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
