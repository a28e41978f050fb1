/*
 * A scene item with a set of 2D rigidbodies. HoldOff makes them static and HoldOn makes them
 * dynamic, so they stay frozen until HoldOn. Its UpdateParameter adds nothing to the base version.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

public class SwingItem : SceneItemBase
{
    public Rigidbody2D[] physicss;

	void Start () {
		
	}
	
	void Update () {
		
	}

    public override void HoldOff()
    {
        base.HoldOff();
        for (int i = 0; i < physicss.Length; i++)
        {
            physicss[i].bodyType = RigidbodyType2D.Static;
        }
    }
    public override void HoldOn()
    {
        base.HoldOn();
        for (int i = 0; i < physicss.Length; i++)
        {
            physicss[i].bodyType = RigidbodyType2D.Dynamic;
        }
    }

    protected override void UpdateParameter(List<MetaValue> values)
    {
        base.UpdateParameter(values);
    }

}
