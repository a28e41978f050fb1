/*
 * Resends a message on a background thread until it is confirmed or has been resent five times.
 * SecureMessage is a message of the SecureMessage kind whose payload begins with an int id.
 */
using System.Threading;
namespace BerryServer
{
    public class MessageResendThread
    {
        MessageBundle bundle;

        private float outtime = 1500;
        private float currentt = 0;

        private int resendCount = 0;
        private int resendCountMax = 5;

        private float timeoutIncrement = 200;
        private Thread resendThread = null;

        public MessageResendThread(MessageBundle bundle)
        {
            this.bundle = bundle;
            resendThread = new Thread(Run);
        }

        public void Start()
        {
            if (resendThread != null)
            {
                resendThread.Start();
            }
        }

        public void Run()
        {
            while (true)
            {
                // Time is counted in 100 ms steps, and the stop check runs only between resends.
                // The first resend comes after 1500 ms, and each later wait is 200 ms longer:
                // 1700, 1900, 2100 and 2300.
                currentt += 100;
                Thread.Sleep(100);
                if (currentt < outtime)
                {
                    //更新状态检查
                    if (bundle.checkStatus == CheckStatus.Reached || resendCount >= resendCountMax)
                    {
                        // After the fifth resend the next step exits, so at most five resends go
                        // out.
                        return;
                    }
                }
                else
                {
                    currentt = 0;
                    resendCount++;
                    outtime += timeoutIncrement;
                    bundle.client.SendMessage(bundle.msgdata.ToDataBytes());
                }
            }
        }
    }


    public class SecureMessage : MessageData
    {
        public SecureMessage()
        {
            InitMsg();
        }
        public SecureMessage(int id)
        {
            // The base constructor has already set the kind to None; this overwrites it and puts
            // the id first in the payload.
            data[1] = BerryOperation.SecureMessage;
            AddInt(id);
        }
        public SecureMessage(byte[] data) : base(data)
        {
        }
        private void InitMsg()
        {
            data[1] = BerryOperation.SecureMessage;
            AddInt(BUID.createBUID());
        }
    }
}
