/*
 * Client-side connection that reads on a background thread and hands messages to a listener on the
 * caller's thread. ReceiveMsg runs on a ReceiveThread: it answers UDP heartbeats itself and queues
 * everything else in messageQueue under a lock. Run, called repeatedly by the owner, drains that
 * queue through CheckServer so acknowledgements and repeated ensure messages are filtered out,
 * then reports OffLine once receiving has stopped and calls OnSyncResponse. isRecive is the stop
 * flag shared by both threads; socket errors, a closed peer, the UDP heartbeat timer or
 * CloseServer clear it.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using BerryServer;
using UnityEngine;

namespace BerryServer
{
    /// <summary>
    /// 直接监听主程中的通信事务处理
    /// </summary>
    public class BerryPeer
    {
        /// <summary>
        /// 服务端套接字
        /// </summary>
        private BerryClient client;
        /// <summary>
        /// 对等件监听器
        /// </summary>
        private IBerryPeerListener berryPeerLstener;
        private ConnectType m_connectType;
        private string host;
        private int port;
        /// <summary>
        /// Written by the receive thread and read by Run, so both enqueue and dequeue take a lock
        /// on it.
        /// </summary>
        private Queue<MessageData> messageQueue = new Queue<MessageData>();
        private HTimer m_HTimer = new HTimer();
        private bool isRecive = true;
        /// <summary>
        /// Static, so it is shared by every BerryPeer; only Run sets it here.
        /// </summary>
        public static ConnectStatus connectStatus = ConnectStatus.OffLine;
        /// <summary>
        /// Passed to the heartbeat timer on connect and again after each heartbeat.
        /// </summary>
        private int timeout = 5;
        public BerryPeer(IBerryPeerListener berryPeer, string host, int port, ConnectType connectType)
        {
            client = new BerryClient();
            this.host = host;
            this.port = port;
            if (connectType == ConnectType.TCP)
            {
                client.clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            }
            else
            {
                client.clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // Only UDP peers subscribe to the timer, so only they can time out and stop
                // receiving.
                m_HTimer.tick += TimerEnd;
            }
            this.berryPeerLstener = berryPeer;
            this.m_connectType = connectType;
        }

        public void LoginServer()
        {
            // For a UDP socket, Connect sets the default remote endpoint, so the plain Send and
            // Receive calls below work.
            client.clientSocket.Connect(host, port);
            berryPeerLstener.OnFristConnect(client);
            // isRecive is set before the thread starts, so a flag cleared by an earlier
            // CloseServer does not end the new loop at once.
            isRecive = true;
            new ReceiveThread(ReceiveMsg).start();
            if (m_connectType == ConnectType.UDP)
            {
                m_HTimer.Timing(timeout);
            }
        }

        public void Run()
        {
            // Nothing is delivered until clientID has been given a value; messages keep queuing
            // meanwhile.
            if (!string.IsNullOrEmpty(client.clientID))
            {
                for (int i = 0; i <= messageQueue.Count; i++)
                {
                    if (messageQueue.Count != 0)
                    {
                        MessageData rsp;
                        lock (messageQueue) rsp = messageQueue.Dequeue();
                        try
                        {
                            // ReceiveCheck returns null for acknowledgements and for ensure
                            // messages whose id was already handled, so those never reach the
                            // listener.
                            MessageData data = CheckServer.Instance.ReceiveCheck(MessageBundle.CreateBundle(client, rsp));
                            if (data != null)
                            {
                                berryPeerLstener.OnReceiveHandler(data);
                            }
                        }
                        catch (LitJson.JsonException)
                        {
                            Debug.LogError("消息错误");
                        }
                    }
                }
                // This check runs on every Run call after receiving stops, so the listener is told
                // OffLine again on each call.
                if (!isRecive)
                {
                    berryPeerLstener.OnConnectStatusChange(ConnectStatus.OffLine);
                    BerryPeer.connectStatus = ConnectStatus.OffLine;
                }

                berryPeerLstener.OnSyncResponse(client);
            }
        }

        private void ReceiveMsg()
        {
            while (isRecive)
            {
                // Each Receive reads at most 1024 bytes into a fresh buffer.
                byte[] datas = new byte[1024];
                int len;
                try { len = client.clientSocket.Receive(datas); }
                catch (Exception) { isRecive = false; break; }//套接字已关闭
                if (len == 0) { isRecive = false; break; }//对方已关闭连接
                // Trims the buffer to the bytes actually read, e.g. 37 when Receive returned 37.
                byte[] data = BerryUtils.CopyBytes(datas, 0, len);
                MessageData rsp = new MessageData(data);
                //UDP心跳包 
                if (m_connectType == ConnectType.UDP && rsp.GetOperationCode() == 0 && rsp.GetBerryOpreation() == BerryOperation.None)
                {
                    //返回连接确认值
                    MessageData msg = new MessageData();
                    // The heartbeat is answered with an empty message whose operation code is 0,
                    // and the timeout is restarted.
                    msg.SetOperationCode(0);
                    client.SendMessage(msg.ToDataBytes());
                    m_HTimer.RestartTiming(timeout);
                }
                else
                {
                    // All other messages wait here for Run on the caller's thread.
                    lock (messageQueue) messageQueue.Enqueue(rsp);
                }
            }
            // This notification comes from the receive thread, unlike the one in Run.
            if (!isRecive)
            {
                berryPeerLstener.OnConnectStatusChange(ConnectStatus.OffLine);
            }
        }

        public void TimerEnd()
        {
            isRecive = false;
        }

        public void AsynRecive()
        {
        }

        public void AsyResult(IAsyncResult asyncResult)
        {
        }

        public void CloseServer()
        {
            // The flag is cleared first; closing the socket then makes a blocked Receive throw,
            // and the loop treats that as a closed connection.
            isRecive = false;
            if (client != null)
            {
                client.DisConnection();
            }
        }

        public AClient GetClient()
        {
            return client;
        }
    }

    public class BerryUtils
    {
        public static byte[] CopyBytes(byte[] source, int index, int len)
        {
            byte[] res = new byte[len];
            int i = index;
            int resi = 0;
            // With index 0, copies source[0..len) into a new array of length len.
            while (i < len)
            {
                res[resi] = source[i];
                i++;
                resi++;
            }
            return res;
        }
    }
}
