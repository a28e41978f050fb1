using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using BerryServer;

/// <summary>`peer tcp|udp`: opens a BerryPeer to the server, sends an ensured and a plain message, runs it a short while, closes.</summary>
public static class PeerCommand
{
    /// <summary>The caller's side of BerryPeer: names the client on first connect and collects what it hears.</summary>
    public class Listener : IBerryPeerListener
    {
        public readonly List<string> Lines = new List<string>();
        public readonly List<string> Received = new List<string>();
        public ConnectStatus Status = ConnectStatus.OnLine;

        /// <summary>Adds a printed line (the receive thread reports the status too).</summary>
        public void Say(string line)
        {
            lock (Lines) Lines.Add(line);
        }

        /// <summary>
        /// The ID is set before the line is printed, so the printed line always reads "connected as
        /// client 1".
        /// </summary>
        public void OnFristConnect(AClient client)
        {
            client.clientID = "1";
            Say("connected as client " + client.clientID);
        }

        public void OnReceiveHandler(MessageData data)
        {
            string text = (data.IsEnsureMessage() ? "ensured " : "plain ") + data.GetString();
            Received.Add(text);
            Say("received " + text);
        }

        public void OnConnectStatusChange(ConnectStatus status)
        {
            // Only a change of status is printed. Status starts as OnLine, so a first report of
            // OnLine prints nothing.
            if (status != Status) Say("status " + status);
            Status = status;
        }

        public void OnSyncResponse(AClient client)
        {
        }
    }

    public static string Run(string mode, string host, int port)
    {
        Listener listener = new Listener();
        // Any mode other than "udp", including a misspelt one, opens a TCP peer.
        BerryPeer peer = new BerryPeer(listener, host, port, mode == "udp" ? ConnectType.UDP : ConnectType.TCP);
        try
        {
            peer.LoginServer();
            peer.GetClient().SendMessage(Message(new SecureMessage(), "hello, ensured"));
            listener.Say("sent ensured message");
            // Between sends the peer is pumped with Run: 300 ms after the ensured message and 700
            // ms after the plain one.
            RunFor(peer, 300);
            peer.GetClient().SendMessage(Message(new MessageData(), "hello, plain"));
            listener.Say("sent plain message");
            RunFor(peer, 700);
        }
        finally
        {
            // The peer is closed even when login or a send throws. In that case "closed" is never
            // added, because the exception leaves Run first.
            peer.CloseServer();
        }
        listener.Say("closed");
        // Lines is read under the same lock that Say takes, since Say is also called from the
        // receive thread.
        lock (listener.Lines) return string.Join("\n", listener.Lines);
    }

    /// <summary>Op code 1 and a text; op code 0 with no operation is the UDP heartbeat.</summary>
    public static MessageData Message(MessageData msg, string text)
    {
        msg.SetOperationCode(1);
        msg.AddString(text);
        return msg;
    }

    /// <summary>Runs the peer once a frame (about 50 frames a second) for the given milliseconds.</summary>
    public static void RunFor(BerryPeer peer, int ms)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.ElapsedMilliseconds < ms)
        {
            peer.Run();
            // The 20 ms sleep gives about 50 calls a second, so 300 ms is roughly 15 Run calls and
            // 700 ms roughly 35.
            Thread.Sleep(20);
        }
    }
}
