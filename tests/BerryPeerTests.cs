/*
 * Exercises BerryPeer's TCP and UDP clients against a local PeerServer whose behaviour each test
 * switches before Open: acknowledging, sending ensured messages twice, and heartbeats on or off. A
 * PeerCommand.Listener records what reaches the game. Open builds the peer on the server's port
 * and logs in; a test then sends through peer.GetClient() and calls RunUntil, which pumps peer.Run
 * every 20 ms until a condition holds or the time limit passes. Results are read from the server's
 * Received, Acks and HeartbeatAnswers lists, from the listener, and from the static
 * BerryPeer.connectStatus. Dispose closes the peer and stops the server after each test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using BerryServer;
using GameServer;
using Xunit;

public class BerryPeerTests : IDisposable
{
    /// <summary>
    /// Port 0 lets the system choose a free port, which Open reads back from server.Port.
    /// </summary>
    readonly PeerServer server = new PeerServer(0);
    readonly PeerCommand.Listener listener = new PeerCommand.Listener();
    BerryPeer peer;

    void Open(ConnectType type)
    {
        peer = new BerryPeer(listener, "127.0.0.1", server.Port, type);
        peer.LoginServer();
    }

    static int IdOf(byte[] bytes)
    {
        // Reads the 4-byte int at offset 2 of a serialized message. That value is the key under
        // which CheckServer's checkMap tracks the message.
        return MessageData.Bytes2Int(bytes, 2, 4);
    }

    /// <summary>Runs the peer each frame until the condition holds or the time is up.</summary>
    bool RunUntil(Func<bool> done, int ms)
    {
        Stopwatch clock = Stopwatch.StartNew();
        // The last done() call after the loop lets a condition met during the final pass still
        // count. Passing () => false turns this into a fixed wait that keeps the peer running.
        while (!done() && clock.ElapsedMilliseconds < ms)
        {
            peer.Run();
            Thread.Sleep(20);
        }
        return done();
    }

    int ReceivedCopies(byte[] bytes)
    {
        // Counts only byte-for-byte identical copies, so a message that arrives split or merged
        // with another does not count as received.
        lock (server.Received) return server.Received.Count(b => b.SequenceEqual(bytes));
    }

    public void Dispose()
    {
        // peer is null when a test failed before a peer was built.
        if (peer != null) peer.CloseServer();
        server.Stop();
    }

    [Fact]
    public void TcpEnsuredMessageReachesServerWholeAndIsAcknowledged()
    {
        Open(ConnectType.TCP);
        MessageData msg = PeerCommand.Message(new SecureMessage(), "over tcp");
        byte[] bytes = msg.ToDataBytes();
        peer.GetClient().SendMessage(msg);
        // checkMap is private, so reflection reads it from the CheckServer singleton. Right after
        // sending, the message must be tracked but not yet Reached; once the server acknowledges
        // it, the entry must be gone.
        var checkMap = (Dictionary<int, BerryServer.MessageBundle>)typeof(CheckServer).GetField("checkMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CheckServer.Instance);
        BerryServer.MessageBundle bundle = checkMap[IdOf(bytes)];
        Assert.NotEqual(CheckStatus.Reached, bundle.checkStatus);

        Assert.True(RunUntil(() => bundle.checkStatus == CheckStatus.Reached, 3000));
        Assert.Equal(1, ReceivedCopies(bytes));
        Assert.False(checkMap.ContainsKey(IdOf(bytes)));
    }

    [Fact]
    public void EnsuredMessageFromServerReachesListenerOnceAndIsAcknowledged()
    {
        server.SendEnsuredTwice = true;
        Open(ConnectType.TCP);
        peer.GetClient().SendMessage(PeerCommand.Message(new MessageData(), "twice"));

        Assert.True(RunUntil(() => { lock (server.Acks) return server.Acks.Count > 0; }, 3000));
        // The extra 200 ms gives a duplicate ensured message time to arrive, so the next assertion
        // catches a second delivery to the listener.
        RunUntil(() => false, 200);
        Assert.Equal(new[] { "plain twice", "ensured twice" }, listener.Received);
    }

    [Fact]
    public void UnacknowledgedMessageIsResentWholeAtMostFiveTimes()
    {
        server.Acknowledge = false;
        Open(ConnectType.TCP);
        MessageData msg = PeerCommand.Message(new SecureMessage(), "never acknowledged");
        byte[] bytes = msg.ToDataBytes();
        peer.GetClient().SendMessage(msg);

        // 重发间隔 1.5、1.7、1.9、2.1、2.3 秒，第六次本应在 12 秒时
        Assert.True(RunUntil(() => ReceivedCopies(bytes) == 6, 11000));
        // Waiting past the time of a further resend shows the count stops at six: the first send
        // plus five resends.
        RunUntil(() => false, 2700);
        Assert.Equal(6, ReceivedCopies(bytes));
    }

    [Fact]
    public void UdpHeartbeatIsAnswered()
    {
        // A 200 ms heartbeat lets at least two heartbeats and their answers fit inside the
        // 3-second window.
        server.HeartbeatMs = 200;
        Open(ConnectType.UDP);
        peer.GetClient().SendMessage(PeerCommand.Message(new MessageData(), "hello"));

        Assert.True(RunUntil(() => server.HeartbeatAnswers >= 2, 3000));
        Assert.Equal(ConnectStatus.OnLine, listener.Status);
    }

    [Fact]
    public void MissingUdpHeartbeatTurnsStatusOffLine()
    {
        server.Heartbeat = false;
        // connectStatus is static, so it is set to OnLine first to make the later OffLine a real
        // change rather than a leftover from another test.
        BerryPeer.connectStatus = ConnectStatus.OnLine;
        Open(ConnectType.UDP);
        peer.GetClient().SendMessage(PeerCommand.Message(new MessageData(), "hello"));

        Assert.True(RunUntil(() => listener.Status == ConnectStatus.OffLine, 8000));
        Assert.Equal(ConnectStatus.OffLine, BerryPeer.connectStatus);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ServerClosingTheTcpConnectionTurnsStatusOffLine(bool reset)
    {
        // A bare TcpListener replaces PeerServer here, so the test owns the accepted socket and
        // decides how the connection closes.
        TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        BerryPeer.connectStatus = ConnectStatus.OnLine;
        peer = new BerryPeer(listener, "127.0.0.1", ((IPEndPoint)tcp.LocalEndpoint).Port, ConnectType.TCP);
        peer.LoginServer();
        // AcceptSocket blocks until the peer's login has connected.
        Socket s = tcp.AcceptSocket();
        if (reset) s.LingerState = new LingerOption(true, 0);   // closed with a reset, Receive throws; else it reads 0 bytes
        s.Close();
        tcp.Stop();

        Assert.True(RunUntil(() => BerryPeer.connectStatus == ConnectStatus.OffLine, 3000));
        Assert.Equal(ConnectStatus.OffLine, listener.Status);
    }
}
