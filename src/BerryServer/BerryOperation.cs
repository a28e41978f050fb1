namespace BerryServer
{
    /// <summary>
    /// Values of the operation byte in a message. The receive loop treats None with operation code
    /// 0 as a UDP heartbeat.
    /// </summary>
    public class BerryOperation
    {
        /// <summary>
        /// 没有动作
        /// </summary>
        public const byte None = 0x00;
        /// <summary>
        /// 心跳包
        /// </summary>
        public const byte HeartPacket = 0x01;
        /// <summary>
        /// 确认消息收到
        /// </summary>
        public const byte CheckMessage = 0x02;
        /// <summary>
        /// 确保消息
        /// </summary>
        public const byte SecureMessage = 0x03;
    }
}
