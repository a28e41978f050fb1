/*
 * Wraps a thread that runs the given delegate once start is called.
 */
using System.Threading;

namespace BerryServer
{
    public class ReceiveThread
    {
        private Thread m_thread;

        public ReceiveThread(ThreadStart run)
        {
            m_thread = new Thread(run);
        }

        public void start()
        {
            m_thread.Start();
        }


    }
}
