/*
 * Instacne creates a manager object on first use. MoveEffect creates an empty marker under the
 * target's root object. On each timer step it lerps the marker from its start toward the target's
 * current position by t / moveTime, so t 0.25 of 0.5 puts it halfway. The end callback destroys
 * the marker.
 */
using UnityEngine;

/// <summary>
/// UI特效：获得道具时，特效从画布中心飞向目标按钮
/// </summary>
public class UIEffectManager : MonoBehaviour
{
    static UIEffectManager instacne;
    public static UIEffectManager Instacne
    {
        get
        {
            if (instacne == null)
            {
                instacne = new GameObject("UIEffectManager").AddComponent<UIEffectManager>();
            }
            return instacne;
        }
    }

    public float moveTime = 0.5f;

    public void MoveEffect(RectTransform target)
    {
        RectTransform effect = new GameObject("MoveEffect").AddComponent<RectTransform>();
        effect.SetParent(target.root, false);
        Vector3 origin = effect.position;
        StartCoroutine(HTimer.InTimingPa(moveTime, (t) =>
        {
            effect.position = Vector3.Lerp(origin, target.position, t / moveTime);
        }, () =>
        {
            Destroy(effect.gameObject);
        }));
    }
}
