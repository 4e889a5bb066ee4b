/*
 * Tests the TcpQServer line protocol over loopback sockets. Each test gets its own TcpServer,
 * started in-process on a free port and stopped in Dispose. StartExe runs TcpQServer.exe under
 * mono where a separate process is needed: for the command-line port, for clients that reset
 * connections, and for the connection limit. Client sends ASCII lines ended by CR LF and reads one
 * answer line at a time. Its 5-second receive timeout makes a missing answer fail the test instead
 * of hanging it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using TcpQServer;
using Xunit;

namespace Tests
{
    public class TcpServerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets a fresh port and server.
        /// </summary>
        private readonly int port = FreePort();
        private readonly TcpServer server;

        public TcpServerTests()
        {
            server = new TcpServer(port);
            // Start has to report true, or every test in the class fails here.
            Assert.True(server.Start());
        }

        public void Dispose()
        {
            server.Stop();
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the system pick an unused port. The port is read and then
            // released for the server to take.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        private class Client : IDisposable
        {
            private readonly TcpClient tcp = new TcpClient();
            private readonly StreamReader reader;
            public readonly string Greeting;

            /// <summary>Connects, and reads the greeting unless told not to wait for it.</summary>
            public Client(int port, bool waitForGreeting = true)
            {
                // With a 5000 ms receive timeout, a ReadLine that gets no data throws IOException
                // after 5 seconds.
                tcp.ReceiveTimeout = 5000;
                tcp.Connect(IPAddress.Loopback, port);
                reader = new StreamReader(tcp.GetStream());
                // Without waiting for the greeting, many clients can connect before any of them
                // reads; the greeting is then read with Read.
                if (waitForGreeting) Greeting = reader.ReadLine();
            }

            public string Ask(string line)
            {
                byte[] data = System.Text.Encoding.ASCII.GetBytes(line + "\r\n");
                tcp.GetStream().Write(data, 0, data.Length);
                // Only the first answer line is returned; any more lines are left for Read. The
                // result is null once the server has closed the connection.
                return reader.ReadLine();
            }

            public string Read()
            {
                return reader.ReadLine();
            }

            public string LocalEndPoint
            {
                get { return tcp.Client.LocalEndPoint.ToString(); }
            }

            public void Dispose()
            {
                tcp.Close();
            }
        }

        [Fact]
        public void StartsOnTheGivenPortAndKeeps55555ForANonNumericOne()
        {
            // A port of "abc" is reported and the default 55555 is used; StartExe stops reading at
            // "listening".
            Assert.Contains("Syntax error! abc is not a valid port number.\nServer is listening on port 55555", StartExe("abc"));
            // The port that the in-process server holds.
            Assert.Equal("Starting server...\nError! Can not listen on port " + port + ".\n", StartExe(port.ToString()));
            int other = FreePort();
            // On a free port the process serves, and its greeting is returned in place of the
            // printed output.
            Assert.StartsWith("Hello 127.0.0.1:", StartExe(other.ToString(), () =>
            {
                using (Client c = new Client(other)) return c.Greeting;
            }));
        }

        /// <summary>
        /// Starts TcpQServer.exe and returns what it printed up to "listening" or its end, or what
        /// whileRunning returns.
        /// </summary>
        private static string StartExe(string args, Func<string> whileRunning = null)
        {
            // The exe is run under mono from the test's output folder, with its standard output
            // piped back.
            ProcessStartInfo si = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TcpQServer.exe") + " " + args);
            si.UseShellExecute = false;
            si.RedirectStandardOutput = true;
            using (Process p = Process.Start(si))
            {
                try
                {
                    // Output is read line by line until it contains "listening" or the stream
                    // ends. A process that fails to listen is therefore read to its exit. Whatever
                    // happens, the process is killed in finally, and the exceptions for one that
                    // has already exited are swallowed.
                    string output = "", line;
                    while (!output.Contains("listening") && (line = p.StandardOutput.ReadLine()) != null) output += line + "\n";
                    return whileRunning == null ? output : whileRunning();
                }
                finally { try { if (!p.HasExited) p.Kill(); } catch (InvalidOperationException) { } catch (System.ComponentModel.Win32Exception) { } }
            }
        }

        [Fact]
        public void GreetsAndEchoesLinesRepeatedByTheFactor()
        {
            using (Client c = new Client(port))
            {
                // The greeting names the client's own endpoint.
                Assert.Equal("Hello " + c.LocalEndPoint, c.Greeting);
                Assert.Equal("hello world", c.Ask("hello world"));
                // The command is case-insensitive, and from now on each echo is repeated: "ab"
                // three times gives "ababab".
                Assert.Equal("OK", c.Ask("repeat 3"));
                Assert.Equal("ababab", c.Ask("ab"));
                // Two lines that arrive in one read are both answered.
                Assert.Equal("OK", c.Ask("REPEAT 2\r\ncc"));
                // The answer to "cc", sent in the same write, is "cccc" under the new factor of 2.
                Assert.Equal("cccc", c.Read());
            }
        }

        [Fact]
        public void RepeatAndRandomRejectValuesOutOfRange()
        {
            using (Client c = new Client(port))
            {
                // The factor must be from 1 to 20 inclusive: 0 and 21 are refused and 20 is
                // accepted. The two commands' syntax messages differ in case, and each assert
                // matches its own exactly.
                Assert.Equal("Error: Repeat must be from 1 to 20.", c.Ask("REPEAT 0"));
                Assert.Equal("Error: Repeat must be from 1 to 20.", c.Ask("REPEAT 21"));
                Assert.Equal("Syntax Error!", c.Ask("REPEAT x"));
                Assert.Equal("OK", c.Ask("REPEAT 20"));
                // REPEAT 20 is still in force, yet the answer is exactly n characters, so the
                // factor does not multiply RANDOM's line.
                Assert.Equal(2048, c.Ask("RANDOM 2048").Length);
                Assert.Equal(1, c.Ask("random 1").Length);
                Assert.Equal("Error: Maximum length is 2048", c.Ask("RANDOM 2049"));
                Assert.Equal("Error: Minimum length is 1", c.Ask("RANDOM 0"));
                Assert.Equal("Syntax error!", c.Ask("RANDOM x"));
            }
        }

        [Fact]
        public void TimeAndHelpAnswer()
        {
            using (Client c = new Client(port))
            {
                // TIME's answer has to parse under the current culture and lie within 5 seconds of
                // the test's clock.
                DateTime time = DateTime.Parse(c.Ask("TIME"));
                Assert.True(Math.Abs((DateTime.Now - time).TotalSeconds) < 5);
                string help = c.Ask("HELP");
                Assert.StartsWith("There is no idea crying for help here", help);
                // "?" gives the same text as HELP.
                Assert.Equal(help, c.Ask("?"));
            }
        }

        [Fact]
        public void SessionsListsConnectionsAndKillDropsAnotherOne()
        {
            using (Client a = new Client(port))
            using (Client b = new Client(port))
            {
                // SESSIONS lists the connections one per line, numbered from 0 in the order they
                // connected. An empty line ends the list, so here 0 is a and 1 is b.
                Assert.Equal("0: " + a.LocalEndPoint, a.Ask("SESSIONS"));
                Assert.Equal("1: " + b.LocalEndPoint, a.Read());
                Assert.Equal("", a.Read());
                // KILL refuses the caller's own number and any number past the end, here 2 with
                // two sessions.
                Assert.Equal("Suicide is not accepted.", a.Ask("KILL 0"));
                Assert.Equal("Error: No such session.", a.Ask("KILL 2"));
                Assert.Equal("Syntax Error!", a.Ask("KILL x"));
                // The lowercase command kills b. Its stream then ends with null, and the server
                // counts only a.
                Assert.Equal("Killing session " + b.LocalEndPoint + " (Killing in the name of " + a.LocalEndPoint + "!).", a.Ask("kill 1"));
                Assert.Null(b.Read());
                Assert.Equal(1, server.CurrentConnections);
            }
        }

        [Fact]
        public void KeepsServingWhenClientsResetRightAfterConnectingOrAsking()
        {
            int other = FreePort();
            Assert.StartsWith("Hello ", StartExe(other.ToString(), () =>
            {
                for (int i = 0; i < 200; i++)
                {
                    // A linger time of zero makes Close reset the connection instead of closing it
                    // in order.
                    TcpClient reset = new TcpClient();
                    reset.LingerState = new LingerOption(true, 0);
                    reset.Connect(IPAddress.Loopback, other);
                    if (i % 2 == 1)
                    {
                        // Gone while its request is answered.
                        reset.GetStream().Read(new byte[100], 0, 100);
                        // The 13 bytes are the whole "RANDOM 2048\r\n", sent after the greeting
                        // has been read.
                        reset.GetStream().Write(System.Text.Encoding.ASCII.GetBytes("RANDOM 2048\r\n"), 0, 13);
                    }
                    else
                    {
                        // Gone before, or while, it is greeted.
                        Stopwatch wait = Stopwatch.StartNew();
                        // i is even here, so the spin lasts i % 20 / 10.0 ms, from 0 up to 1.8 ms:
                        // for i = 18 it is 1.8 ms.
                        while (wait.Elapsed.TotalMilliseconds < i % 20 / 10.0) { }
                    }
                    reset.Close();
                }
                // After the burst the process still has to greet a normal client.
                System.Threading.Thread.Sleep(500);
                using (Client c = new Client(other)) return c.Greeting;
            }));
        }

        [Fact]
        public void ByeClosesTheConnection()
        {
            using (Client c = new Client(port))
            {
                Assert.Null(c.Ask("bye"));
            }
        }

        [Fact]
        public void RefusesTheClientPastOneHundredAndDropsIdleOnes()
        {
            // Not every burst adds a client while the server walks its list for idle ones, so three servers take one each.
            for (int round = 0; round < 3; round++)
            {
                int other = FreePort();
                StartExe(other.ToString(), () =>
                {
                    List<Client> clients = new List<Client>();
                    try
                    {
                        // One hundred clients connect at once, without waiting for one another's greeting.
                        Parallel.For(0, 100, i => { Client c = new Client(other, false); lock (clients) clients.Add(c); });
                        // Every one of the hundred clients has to be greeted, each with its own
                        // endpoint.
                        foreach (Client c in clients) Assert.Equal("Hello " + c.LocalEndPoint, c.Read());
                        using (Client busy = new Client(other))
                        {
                            // The hundred-and-first client gets the busy error, and then its
                            // connection closes.
                            Assert.Equal("Error 001: Server busy", busy.Greeting);
                            Assert.Null(busy.Read());
                        }
                    }
                    finally
                    {
                        foreach (Client c in clients) c.Dispose();
                    }
                    // StartExe's result is not used here.
                    return null;
                });
            }
            using (Client a = new Client(port))
            {
                // The first connection was last active over 60 seconds ago.
                IList connections = (IList)typeof(TcpServer).GetField("_connections", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(server);
                // _connections and active are read by name through reflection. Index 0 is a, the
                // only connection so far. Setting its activity to 61 seconds ago lets the test
                // expect that the next connection drops a while the new client is still answered.
                FieldInfo active = typeof(TcpConnection).GetField("active", BindingFlags.Instance | BindingFlags.NonPublic);
                active.SetValue(connections[0], DateTime.Now.AddSeconds(-61));
                using (Client next = new Client(port))
                {
                    Assert.Null(a.Read());
                    Assert.Equal("hi", next.Ask("hi"));
                }
            }
        }
    }
}
