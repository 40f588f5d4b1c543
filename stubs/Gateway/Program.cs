// Stand-in for the radio gateway (the Diver-Gate) and the loggers around it, which the handheld
// reaches over a Bluetooth serial line: a console program at the far end of a socat pty pair.
// It answers the requests that the protocol rows of Fennovik.Mobile.Data/Database/Protocol.sql define, serving
// the loggers of the data file it is given, and writes one line to stdout for each thing it did.
using System;
using System.Threading;
using OpenNETCF.IO.Serial;

namespace Gateway
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: mono Gateway.exe <data file> <pty path>");
                return 2;
            }

            var port = new Port(args[1]);
            var gateway = new Gateway(DataFile.Load(args[0]), port);
            port.DataReceived += gateway.Receive;
            port.Open();
            Console.WriteLine("ready {0} loggers on {1}", gateway.LoggerCount, args[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
