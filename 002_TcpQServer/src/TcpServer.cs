/*
 * Runs a line-based TCP command server. One listening socket accepts clients asynchronously, and
 * each accepted socket is wrapped in a TcpConnection. The client is greeted on a thread-pool
 * thread and then read through zero-byte BeginReceive notifications. Every complete line received
 * gets one reply line, chosen by command (BYE, REPEAT n, RANDOM n, HELP, TIME, SESSIONS, KILL n)
 * or otherwise an echo. The connection list is shared by the accept, receive and stop paths and
 * guarded by lock(this), and DropConnection is the single place that closes a socket and removes
 * it from that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.Net;

namespace TcpQServer
{
    /// <summary>
    /// Per-client state, filled in by ConnectionReady_Handler and then shared by the greeting,
    /// receive and drop paths.
    /// </summary>
    public class TcpConnection
    {
        internal Socket socket;
        internal TcpServer server;
        internal byte[] buffer;
        /// <summary>
        /// Text received but not yet ended by a newline, carrying partial lines across reads.
        /// </summary>
        internal string data = "";
        /// <summary>
        /// Echo repeat count; only REPEAT changes it, and only to a value from 1 to 20.
        /// </summary>
        internal int factor = 1;
        /// <summary>
        /// Time of the last receive callback; the sweep in AcceptConnection_Handler drops
        /// connections idle for more than 60 seconds.
        /// </summary>
        internal DateTime active;
        internal string name = "";
    }
    public class TcpServer
    {
        int _port;
        Socket _listener;
        List<TcpConnection> _connections;
        AsyncCallback ConnectionReady;
        WaitCallback AcceptConnection;
        AsyncCallback ReceivedDataReady;
        Random rnd = new Random();
        /// <summary>
        /// Checked at accept time: a client arriving when the list already holds this many entries
        /// gets a busy message and is closed.
        /// </summary>
        int _maxConnections = 100; 

        public TcpServer(int port)
        {
            _port = port;
            _listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _connections = new List<TcpConnection>();

            // Funtion to invoke every time new connection is avalable.
            ConnectionReady = new AsyncCallback(ConnectionReady_Handler);

            // The function to invoke on new thread, every time we accept a new connection.
            AcceptConnection = new WaitCallback(AcceptConnection_Handler);

            // The function that is executed whenever we receive incoming data.
            ReceivedDataReady = new AsyncCallback(ReceivedDataReady_Handler);
        }

        public bool Start()
        {
            try
            {
                _listener.Bind(new IPEndPoint(IPAddress.Any, _port));
                // Backlog of 100 pending connects, independent of _maxConnections.
                _listener.Listen(100); 
                // Only one accept is outstanding at a time, and each completion re-arms the next
                // in ConnectionReady_Handler. Any bind or listen failure, such as the port already
                // being in use, makes Start return false.
                _listener.BeginAccept(ConnectionReady, null); 
                return true;
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// Runs when an accept completes. The whole body holds lock(this), so the count check and
        /// the Add cannot interleave with DropConnection or Stop.
        /// </summary>
        private void ConnectionReady_Handler(IAsyncResult ar)
        {
            lock (this)
            {
                // Stop nulls _listener under the same lock, so an accept completing after shutdown
                // ends the accept chain here.
                if (_listener == null) return;
                Socket s = _listener.EndAccept(ar);
                // A client that is gone again before it is served is only closed.
                try
                {
                    if (_connections.Count >= _maxConnections)
                    {
                        // Too many Connections, go away!
                        string msg = "Error 001: Server busy";
                        // The busy client is never added to _connections, so it does not count
                        // toward the limit.
                        s.Send(Encoding.Default.GetBytes(msg), 0, msg.Length, SocketFlags.None);
                        s.Shutdown(SocketShutdown.Both);
                        s.Close();
                    }
                    else
                    {
                        // Great, let's serve it.
                        TcpConnection tc = new TcpConnection();
                        tc.socket = s;
                        tc.server = this;
                        tc.buffer = new byte[4]; //We don't care need no stinking buffers!
                        tc.data = "";
                        tc.active = DateTime.Now;
                        // The remote endpoint text is the name used in logs, in the greeting and
                        // in the SESSIONS list.
                        tc.name = s.RemoteEndPoint.ToString();
                        _connections.Add(tc);
                        // Queue a new work item.
                        ThreadPool.QueueUserWorkItem(AcceptConnection, tc);
                    }
                }
                catch
                {
                    s.Close();
                }
                // Accept NEXT connection.
                _listener.BeginAccept(ConnectionReady, null);
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread so that the greeting send and the idle sweep do not hold up
        /// the accept chain. It greets the client, arms reading, then drops every connection whose
        /// last activity is over 60 seconds old. Idle clients are therefore reaped only when
        /// someone new connects.
        /// </summary>
        private void AcceptConnection_Handler(object state)
        { 
            TcpConnection connection = state as TcpConnection;
            Console.WriteLine("New connection from {0}. ", connection.name);
            string msg = string.Format("Hello {0}\r\n", connection.name);
            byte[] buff = Encoding.Default.GetBytes(msg);
            try
            {
                connection.socket.Send(buff);
            }
            catch
            {
                DropConnection(connection);
                return;
            }
            if(connection.socket.Connected)
            {
                // A zero-length receive completes when the socket becomes readable without
                // consuming bytes. The real read happens in ReceivedDataReady_Handler, so the
                // 4-byte buffer is never filled.
                connection.socket.BeginReceive(connection.buffer, 0, 0, SocketFlags.None, ReceivedDataReady, connection);
            }
            // Stale connections are collected under the lock and dropped after it, because
            // DropConnection removes entries from the list being enumerated.
            List<TcpConnection> lostConns = new List<TcpConnection>();
            lock (this)
            {
                foreach(TcpConnection conn in _connections)
                {
                    if(DateTime.Now.Subtract(conn.active).TotalSeconds > 60d)
                    {
                        lostConns.Add(conn);
                    }
                }
            }
            foreach(TcpConnection lost in lostConns)
            {
                Console.WriteLine("Dropping connection {0} due to inactivity.", lost.name);
                DropConnection(lost);
            }
            Console.WriteLine("Total number of connections is {0}.", _connections.Count);
        }
        /// <summary>
        /// Called when a zero-byte receive completes. It reads whatever is waiting, answers each
        /// complete line in order, and re-arms the zero-byte receive unless the connection was
        /// dropped along the way.
        /// </summary>
        private void ReceivedDataReady_Handler(IAsyncResult ar)
        {
            TcpConnection connection = ar.AsyncState as TcpConnection;
            // Activity is stamped before anything can fail, so even a closing peer resets its idle
            // timer.
            connection.active = DateTime.Now;
            try
            {
                connection.socket.EndReceive(ar);
            }
            catch
            {
                DropConnection(connection);
                return;
            }
            // Readable with no bytes waiting means the peer closed, so the connection is dropped
            // rather than re-armed.
            if (connection.socket.Available == 0)
            {
                DropConnection(connection);
                return;
            }
            byte[] buffer = new byte[1024];
            // Reads at most 1024 bytes per notification; anything more stays queued in the socket
            // and triggers the next zero-byte receive.
            int size = connection.socket.Receive(buffer, 0, buffer.Length, SocketFlags.None);
            if (size > 0)
            {
                connection.data += Encoding.Default.GetString(buffer, 0, size);
                int idx = connection.data.IndexOf('\n');
                // Each whole line is answered; the rest waits for the next read.
                while (idx >= 0)
                {
                    // For data "abc\r\nde", idx is 4: rest becomes "de" and the line becomes "abc"
                    // once the carriage return is removed. "de" then waits for its own newline.
                    string rest = connection.data.Substring(idx + 1);
                    // The current line is held in connection.data while commands are matched, so
                    // the branches below can rewrite it before rest is restored.
                    connection.data = connection.data.Substring(0, idx).Replace("\r", "");
                    string snd = "";
                    // Commands match case-insensitively, on the whole line or on its prefix. BYE
                    // returns at once, so any later lines from the same read are discarded with
                    // the connection.
                    if (connection.data.ToUpper() == "BYE")
                    {
                        Console.WriteLine("Received goodbye from {0}", connection.name);
                        DropConnection(connection);
                        return;
                    }
                    else if(connection.data.ToUpper().StartsWith("REPEAT "))
                    {
                        // Strips the prefix: "repeat 3" becomes "3", sets factor to 3 and replies
                        // OK, while "repeat 30" leaves the old factor in place.
                        connection.data = connection.data.ToUpper().Replace("REPEAT ", "");
                        int f = 1;
                        if (int.TryParse(connection.data, out f))
                        {
                            if (f >= 1 && f <= 20)
                            {
                                connection.factor = f;
                                snd = "OK";
                            }
                            else
                                snd = "Error: Repeat must be from 1 to 20.";
                        }
                        else
                            snd = "Syntax Error!";
                    }
                    else if(connection.data.ToUpper().StartsWith("RANDOM "))
                    {
                        // The remaining text is the length argument, which RandomString validates.
                        connection.data = connection.data.ToUpper().Replace("RANDOM ", "");
                        snd = RandomString(connection.data);
                    }
                    else if(connection.data.ToUpper() == "HELP" || connection.data == "?")
                    {
                        snd = "There is no idea crying for help here, you are on you own.";
                    }
                    else if(connection.data.ToUpper() == "TIME")
                    {
                        snd = DateTime.Now.ToString();
                    }
                    else if(connection.data.ToUpper() == "SESSIONS")
                    {
                        // The numbers listed here are positions in _connections, the same indexes
                        // that KILL accepts.
                        lock(this)
                        {
                            for(int i = 0; i<_connections.Count;i++)
                            {
                                snd += string.Format("{0}: {1}\r\n", i, _connections[i].name);
                            }
                        }
                    }
                    else if (connection.data.ToUpper().StartsWith("KILL "))
                    {
                        connection.data = connection.data.ToUpper().Replace("KILL ", "");
                        int f = 0;
                        if (int.TryParse(connection.data, out f))
                        {
                            TcpConnection sessionToKill = null;
                            lock (this)
                            {
                                // The index is checked and looked up under the lock, and a client
                                // cannot kill its own session.
                                if (f >= 0 && f < _connections.Count)
                                {
                                    if (_connections[f] != connection)
                                    {
                                        sessionToKill = _connections[f];
                                        snd = string.Format("Killing session {0} (Killing in the name of {1}!).", sessionToKill.name, connection.name);
                                    }
                                    else
                                        snd = "Suicide is not accepted.";
                                }
                                else
                                    snd = "Error: No such session.";
                            }
                            // The target is dropped after the lock is released; DropConnection
                            // takes the lock itself.
                            if(sessionToKill != null)
                                DropConnection(sessionToKill);
                        }
                        else
                            snd = "Syntax Error!";
                    }
                    else
                    {
                        // Stupid echo service!
                        for (int i = 0; i < connection.factor; i++ )
                            snd += connection.data;
                    }
                    // Every reply ends with one CRLF, including the multi-line SESSIONS text; an
                    // empty line echoed any number of times replies with just "\r\n".
                    snd = snd + "\r\n";
                    byte[] data = Encoding.Default.GetBytes(snd);
                    try
                    {
                        connection.socket.Send(data, 0, data.Length, SocketFlags.None);
                    }
                    catch
                    {
                        DropConnection(connection);
                        return;
                    }
                    // Restores the unprocessed tail and searches it for the next newline, so
                    // several lines from one read are answered in arrival order.
                    connection.data = rest;
                    idx = connection.data.IndexOf('\n');
                }
            }
            // Re-arms the readiness notification; without it, no further data from this client
            // would be processed.
            if (connection.socket.Connected)
            {
                connection.socket.BeginReceive(connection.buffer, 0, 0, SocketFlags.None, ReceivedDataReady, connection);
            }
        }
        /// <summary>
        /// Closes the listener and drops every connection under one lock. DropConnection removes
        /// each entry, so taking index 0 repeatedly empties the list.
        /// </summary>
        public void Stop()
        {
            lock(this)
            {
                _listener.Close();
                // Signals shutdown to ConnectionReady_Handler, which checks for null before ending
                // an accept.
                _listener = null;
                while (_connections.Count > 0)
                {
                    TcpConnection conn = _connections[0];
                    DropConnection(conn);
                }
            }
        }
        /// <summary>
        /// The single teardown path. Errors from shutdown or close are swallowed so the entry is
        /// still removed from _connections. Calling it again for a connection already removed only
        /// logs and retries the close.
        /// </summary>
        internal void DropConnection(TcpConnection conn)
        {
            lock (this)
            {
                try
                {
                    Console.WriteLine("Dropping connection {0}", conn.name);
                    conn.socket.Shutdown(SocketShutdown.Both);
                    conn.socket.Close();
                }
                catch { }
                if (_connections.Contains(conn))
                    _connections.Remove(conn);
            }
        }
        //C Sharp < 3.0 does not have a sugar syntax for automatic getter/setters. 
        public int MaxConnections
        {
            get
            {
                return _maxConnections;
            }
            set
            {
                _maxConnections = value;
            }
        }
        public int CurrentConnections
        {
            get
            {
                // Locked so the count stays consistent with adds and removals made on other
                // threads.
                lock (this)
                {
                    return _connections.Count;
                }
            }
        }

        /// <summary>
        /// Parses the requested length and builds that many characters, each taken from a random
        /// position in possibleCharacters. For example, "5" yields five characters, "0" and "2049"
        /// yield error text, and non-numeric input yields the syntax error.
        /// </summary>
        public string RandomString(string length)
        {
            int len = 1;
            if (!int.TryParse(length, out len))
                return "Syntax error!";
            if (len > 2048)
                return "Error: Maximum length is 2048";
            if (len < 1)
                return "Error: Minimum length is 1";
            string possibleCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ abcdefghijklmnopqrstuvwxyz 01234567890        "; //Spaces atop other spaces.
            string ret = "";
            for(int i = 0; i<len; i++)
            {
                // Every position is equally likely, so characters listed several times, such as
                // the space, come up more often.
                int pos = rnd.Next(possibleCharacters.Length);
                ret += possibleCharacters[pos];
            }
            return ret;
        }
    }
}
