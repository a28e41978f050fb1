/*
 * Drives its HRotateItem children: HoldOff lets them turn and HoldOn stops them through IsTrun,
 * and parameter updates set their direction and speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class WhellItem : SceneItemBase
{
    public HRotateItem[] rotateItems;

	void Start () 
    {
	
	}
	
	
	void Update () 
    {
		
	}

    public override void HoldOff()
    {
        base.HoldOff();
        for (int i = 0; i < rotateItems.Length; i++)
        {
            rotateItems[i].IsTrun = true;
        }
    }

    public override void HoldOn()
    {
        base.HoldOn();
        for (int i = 0; i < rotateItems.Length; i++)
        {
            rotateItems[i].IsTrun = false;
        }
    }

    protected override void UpdateParameter(List<MetaValue> values)
    {
        Debug.Log("你好");
        base.UpdateParameter(values);
        MetaValue directionValue = values.Find((meta) => { return meta.tag == "toggle_direction"; });
        if (directionValue != null)
        {
            // The two wheels spin opposite ways, so a value of "1" gives z values of -1 and 1;
            // this needs at least two rotateItems, and float.Parse throws on non-numeric text.
            rotateItems[0].axis.z = -float.Parse(directionValue.value);
            rotateItems[1].axis.z = -rotateItems[0].axis.z;
        }

        MetaValue speedValue = values.Find((meta) => { return meta.tag == "toggle_speed"; });

        if (speedValue != null)
        {
            // The first wheel runs at half speed, so "4" gives speeds 4 and 2.
            rotateItems[1].speed = float.Parse(speedValue.value);

            rotateItems[0].speed = rotateItems[1].speed/2;
        }
    }
}
