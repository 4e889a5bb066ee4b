/*
 * Starts a TcpServer on the port given as the first argument, or 55555 if none is given. It keeps
 * the process alive until Ctrl+C, then stops the server and waits briefly before exiting.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace TcpQServer
{
    class Program
    {
        static TcpServer server;
        static bool shutDownInitiated;
        static void Main(string[] args)
        {
            Console.WriteLine("Starting server...");
            int port = 55555;
            if(args.Length >= 1)
            {
                int x;
                // A non-numeric argument is reported but does not end the program, and the default
                // port is kept. The range is not checked here, so an out-of-range number makes
                // Start return false.
                if (!int.TryParse(args[0], out x))
                {
                    Console.WriteLine("Syntax error! {0} is not a valid port number.", args[0]);
                }
                else
                    port = x;
            }
            server = new TcpServer(port);
            if (!server.Start())
            {
                Console.WriteLine("Error! Can not listen on port {0}.", port);
                return;
            }
            Console.WriteLine("Server is listening on port {0}", port);
            
            Console.CancelKeyPress += (sender, e) =>
            {
                // Cancelling the event keeps the process alive, so the polling loop below can run
                // the orderly shutdown.
                e.Cancel = true;
                shutDownInitiated = true;
            };
            while (!shutDownInitiated)
            {
                Thread.Sleep(100);
            }
            Console.WriteLine("Server is shutting down...");
            server.Stop();
            Console.WriteLine("Server is down!");
            Thread.Sleep(2000);
        }
    }
}
