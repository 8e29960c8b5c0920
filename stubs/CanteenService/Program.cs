// Stands in for the canteen service that the XML-RPC connectors talk to, which cannot be had here.
using System;
using System.Threading;

namespace CanteenService
{
    /// <summary>
    /// Runs the stand-in canteen service on the URL prefix given as the first argument, or on
    /// CanteenServer.DefaultPrefix, until Enter is pressed (forever when there is no console input).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : CanteenServer.DefaultPrefix;
            using (CanteenServer server = new CanteenServer())
            {
                server.Start(prefix);
                Console.WriteLine("Canteen service listening on " + prefix + " - press Enter to stop.");
                if (Console.ReadLine() == null)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
            }
        }
    }
}
