/*
 * Holds one panel status, exposed both as a public field and as the MPanelStatus property.
 * defaultUIPlaneData builds a new instance set to Show on each access.
 */
using UnityEngine;

/// <summary>
/// 类用途：     页面管理数据类
/// </summary>
public class UIPanelData : ISerializationCallbackReceiver
{
    public PanelStatus mPanelStatus;

    public static UIPanelData defaultUIPlaneData
    {
        get
        {
            return new UIPanelData()
            {
                mPanelStatus = PanelStatus.Show,
               
            };
        }
    }
    public PanelStatus MPanelStatus
    {
        get { return mPanelStatus; }
        set { mPanelStatus = value; }
    }


    public void OnAfterDeserialize()
    {
    }

    public void OnBeforeSerialize()
    {
    }
}
