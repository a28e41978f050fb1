// Stands in for the game server's socket side, the far end of BerryServer.BerryPeer: TCP and UDP on 127.0.0.1.
// It acknowledges ensured messages with a CheckMessage, echoes each message's payload back plainly and as an
// ensured SecureMessage, and sends the UDP heartbeat (op 0, operation None) to UDP peers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BerryServer;

namespace GameServer
{
    public class PeerServer
    {
        public readonly int Port;
        public bool Acknowledge = true;          // false: ensured messages get no CheckMessage
        public bool SendEnsuredTwice;            // true: each ensured echo is sent twice (same id)
        public bool Heartbeat = true;
        public int HeartbeatMs = 1000;
        public readonly List<byte[]> Received = new List<byte[]>();   // messages from peers, heartbeat answers aside
        public readonly List<int> Acks = new List<int>();             // ids in the CheckMessages peers sent
        public int HeartbeatAnswers;
        readonly TcpListener tcp;
        readonly Socket udp;
        readonly List<Socket> tcpPeers = new List<Socket>();
        readonly List<EndPoint> udpPeers = new List<EndPoint>();
        volatile bool running = true;

        /// <summary>Listens on TCP and UDP at 127.0.0.1:port (0 = a free port, the same for both).</summary>
        public PeerServer(int port)
        {
            tcp = new TcpListener(IPAddress.Loopback, port);
            tcp.Start();
            Port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            udp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            udp.Bind(new IPEndPoint(IPAddress.Loopback, Port));
            Loop(AcceptTcp);
            Loop(ReceiveUdp);
            Loop(SendHeartbeats);
        }

        public void Stop()
        {
            running = false;
            tcp.Stop();
            udp.Close();
            lock (tcpPeers) foreach (Socket s in tcpPeers) s.Close();
        }

        void Loop(Action step)
        {
            new Thread(() => { try { while (running) step(); } catch (Exception) { } }) { IsBackground = true }.Start();
        }

        void AcceptTcp()
        {
            Socket s = tcp.AcceptSocket();
            s.NoDelay = true;
            lock (tcpPeers) tcpPeers.Add(s);
            byte[] buf = new byte[1024];
            Loop(() =>
            {
                int len = s.Receive(buf);
                if (len == 0) throw new SocketException();
                Handle(buf.Take(len).ToArray(), b => s.Send(b));
            });
        }

        void ReceiveUdp()
        {
            byte[] buf = new byte[1024];
            EndPoint from = new IPEndPoint(IPAddress.Any, 0);
            int len = udp.ReceiveFrom(buf, ref from);
            lock (udpPeers) if (!udpPeers.Contains(from)) udpPeers.Add(from);
            Handle(buf.Take(len).ToArray(), b => udp.SendTo(b, from));
        }

        void SendHeartbeats()
        {
            Thread.Sleep(HeartbeatMs);
            if (!Heartbeat) return;
            MessageData beat = new MessageData();
            beat.SetOperationCode(0);
            lock (udpPeers) foreach (EndPoint p in udpPeers) udp.SendTo(beat.ToDataBytes(), p);
        }

        void Handle(byte[] msg, Action<byte[]> send)
        {
            if (msg.Length == 2 && msg[0] == 0 && msg[1] == BerryOperation.None)
            {
                Interlocked.Increment(ref HeartbeatAnswers);
                return;
            }
            lock (Received) Received.Add(msg);
            MessageData data = new MessageData(msg);
            if (data.IsCheckMessage())
            {
                lock (Acks) Acks.Add(data.GetInt());
                return;
            }
            if (data.IsEnsureMessage())
            {
                int id = data.GetInt();
                if (Acknowledge) Send(send, new CheckMessage(id).ToDataBytes());
            }
            // 客户端每次 Receive 只读一条消息（没有包长），所以逐条发送并稍作间隔
            byte[] payload = msg.Skip(data.IsEnsureMessage() ? 6 : 2).ToArray();
            Send(send, new byte[] { msg[0], BerryOperation.None }.Concat(payload).ToArray());
            SecureMessage ensured = new SecureMessage();
            ensured.SetOperationCode(msg[0]);
            byte[] bytes = ensured.ToDataBytes().Concat(payload).ToArray();
            Send(send, bytes);
            if (SendEnsuredTwice) Send(send, bytes);
        }

        static void Send(Action<byte[]> send, byte[] bytes)
        {
            send(bytes);
            Thread.Sleep(30);
        }
    }
}
