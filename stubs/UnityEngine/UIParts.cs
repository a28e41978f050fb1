// Stand-in for the UI parts of Unity's core module: RectTransform's anchoredPosition3D and CanvasGroup; state only.
namespace UnityEngine
{
    public partial class RectTransform
    {
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
