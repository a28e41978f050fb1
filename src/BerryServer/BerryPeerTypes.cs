/*
 * Declares the set of callbacks that a BerryPeer user implements, and three two-state enums for
 * transport kind, connection state and check state.
 */
namespace BerryServer
{
    /// <summary>
    /// 对等件监听器：由调用方实现并交给 BerryPeer
    /// </summary>
    public interface IBerryPeerListener
    {
        void OnFristConnect(AClient client);
        void OnReceiveHandler(MessageData data);
        void OnConnectStatusChange(ConnectStatus status);
        void OnSyncResponse(AClient client);
    }

    public enum ConnectType
    {
        TCP,
        UDP
    }

    public enum ConnectStatus
    {
        OffLine,
        OnLine
    }

    public enum CheckStatus
    {
        UnReached,
        Reached
    }
}
