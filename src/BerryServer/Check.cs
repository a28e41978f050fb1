/*
 * Implements acknowledged delivery on top of MessageData. An outgoing ensure message is stored in
 * CheckServer's checkMap under its int id, and a resend thread is started for it. An incoming
 * ensure message is answered with a CheckMessage carrying the same id, and is passed on only the
 * first time that id is seen, as tracked by a bounded MessageCache. An incoming CheckMessage marks
 * and removes the matching checkMap entry and is never passed on. MessageBundle pairs a message
 * with its client and delivery status.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BerryServer
{
    public class CheckMessage:MessageData
    {
        /// <summary>
        /// Builds the acknowledgement for a received id, marking byte 1 as CheckMessage.
        /// </summary>
        public CheckMessage(int id)
        {
            data[1] = BerryOperation.CheckMessage;
            AddInt(id);
        }

        public CheckMessage()
        {
            Init();
        }

        public CheckMessage(byte[] data):base(data)
        {
        }

        /// <summary>
        /// Gives a new message a fresh id from BUID.
        /// </summary>
        public void Init()
        {
            this.data[1] = BerryOperation.CheckMessage;
            this.AddInt(BUID.createBUID());
        }
    }

    public class CheckServer
    {
        static CheckServer instance = null;
        public static CheckServer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CheckServer();
                }
                return instance; 
            }
        }
        /// <summary>
        /// Outgoing ensure messages still awaiting acknowledgement, keyed by their id.
        /// </summary>
        Dictionary<int, MessageBundle> checkMap = new Dictionary<int, MessageBundle>();
        /// <summary>
        /// 收到消息后检查完整性
        /// </summary>
        /// <param name="bundle"></param>
        /// <returns></returns>
        public MessageData ReceiveCheck(MessageBundle bundle)
        {
            MessageData data= bundle.msgdata;
            //收到确认消息
            if (bundle.msgdata.IsCheckMessage())
            {
                int checkmsg = bundle.msgdata.GetInt();
                Debug.Log("收到确认消息" + checkmsg);
                if (checkMap.ContainsKey(checkmsg))
                {
                    // The bundle object is the one handed to its MessageResendThread, so that
                    // thread sees the Reached status.
                    checkMap[checkmsg].checkStatus = CheckStatus.Reached;
                    checkMap.Remove(checkmsg);
                    Debug.Log("消息" + checkmsg + "已确认送达！");
                }
                return null;
            }
            else if(bundle.msgdata.IsEnsureMessage())//收到需要确认的消息
            {
                data = handleEnsureMsg(bundle);
            }
            // Messages that are neither acknowledgements nor ensure messages come back unchanged.
            return data;
        }

        /// <summary>
        /// 在发送消息之前处理需要确认的消息
        /// </summary>
        /// <param name="bundle"></param>
        public void PrepareEnsureMessage(MessageBundle bundle)
        {
            if (bundle.msgdata.IsEnsureMessage())//发送消息需要确认的消息
            {
                int id = bundle.msgdata.GetInt();
                bundle.msgdata.InitCursor();
                // Dictionary.Add throws when the same id is already pending.
                checkMap.Add(id, bundle);
                new MessageResendThread(bundle).Start();
            }
        }

        MessageCache msgCache = new MessageCache();

        /// <summary>
        /// 处理需要确认的消息，如发给客户端的消息需要确认是否收到消息，接收到后再处理，客户端连接服务器时，也需要发送需要确认的消息给服务器，服务器收到后确认服务器是否收到
        /// </summary>
        /// <param name="bundle"></param>
        private MessageData handleEnsureMsg(MessageBundle bundle)
        {
            int id = bundle.msgdata.GetInt();
            CheckMessage chkMsg = new CheckMessage(id);
            // The acknowledgement is sent even for a repeated id, so the sender gets a reply when
            // an earlier acknowledgement was lost.
            bundle.client.SendMessage(chkMsg.ToDataBytes());
            Debug.Log("回复确认消息" + id + "-" + bundle.client.clientID);
            if (msgCache.hasID(id))
            {
                Debug.Log(id + "消息已处理，丢弃此数据包");
                return null;
            }
            else
            {
                Debug.Log("缓存" + id);
                msgCache.cacheMessageID(id);
            }
            return bundle.msgdata;
        }

    }

    class MessageCache
    {
        int maxCacheNum = 1000;
        public Queue<int> cache = new Queue<int>();

        /// <summary>
        /// FIFO of the last 1000 ids. When the 1001st id is cached, the oldest is dropped, so a
        /// later repeat of that id is treated as new.
        /// </summary>
        public void cacheMessageID(int id)
        {
            if (cache.Count >= maxCacheNum)
            {
                cache.Dequeue();
            }
            cache.Enqueue(id);
        }

        public bool hasID(int id)
        {
            return cache.Contains(id);
        }
    }

    public class ResponseMessage
    {
    }

    /// <summary>
    /// Passed to CheckServer in both directions.
    /// </summary>
    public class MessageBundle
    {
        public AClient client;
        public MessageData msgdata;
        public CheckStatus checkStatus;
        public MessageBundle(AClient client,MessageData msgdata)
        {
            this.client = client;
            this.msgdata = msgdata;
        }

        public static MessageBundle CreateBundle(AClient client,MessageData data)
        {
            return new MessageBundle(client, data);
        }
    }
}
