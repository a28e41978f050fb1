/*
 * Sends text, raw bytes or MessageData over the client's socket and closes it. Text is sent as
 * UTF-8. A MessageData send first passes data.ToInit() to CheckServer, which only tracks it when
 * it is an ensure message, and then sends data.ToDataBytes().
 */
using System.Net.Sockets;
using System.Text;
namespace BerryServer
{
    public abstract class AClient
    {
        public Socket clientSocket;
        public string clientID = string.Empty;
        public abstract void SendMessage(string msg);
        public abstract void SendMessage(byte[] msg);
        public abstract void SendMessage(MessageData data);
        public abstract void DisConnection();
    }
    public class BerryClient : AClient
    {
        public override void DisConnection()
        {
            clientSocket.Close();
        }

        public override void SendMessage(MessageData data)
        {
            // The message is registered with CheckServer before its bytes go out.
            CheckServer.Instance.PrepareEnsureMessage(MessageBundle.CreateBundle(this, data.ToInit()));
            SendMessage(data.ToDataBytes());
        }

        public override void SendMessage(byte[] msg)
        {
            clientSocket.Send(msg);
        }

        public override void SendMessage(string msg)
        {
            byte[] sendMsg = Encoding.UTF8.GetBytes(msg);
            clientSocket.Send(sendMsg);
        }
    }
}
