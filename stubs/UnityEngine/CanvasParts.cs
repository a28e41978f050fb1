// Stand-in for Unity's Canvas.sortingOrder (the order windows are drawn and hit in, which HWindowBase.SetDepth sets)
// and for ISerializationCallbackReceiver (the serializer's before/after callbacks that UIPanelData declares).
namespace UnityEngine
{
    public partial class Canvas
    {
        public int sortingOrder;
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
