/*
 * Spins rotateObj while the level runs and resets it to no rotation on HoldOn; toggle_direction
 * and toggle_speed set the spin.
 */
using System.Collections.Generic;
using UnityEngine;

public class RotateWoodItem : SceneItemBase {
	public GameObject rotateObj;
	private bool isRotate = false;
	private int rotateDirection = 1;
	private int speed = 1;

	// Update is called once per frame
	private void Update () {
		if (isRotate) {
			// Turns about the negative z axis, reversed when rotateDirection is -1, at 30 degrees
			// per second per speed unit, so speed 2 gives 60.
			rotateObj.transform.Rotate(Vector3.back * rotateDirection, speed * 30 * Time.deltaTime);
		}
	}

	protected override void Init () {
		base.Init();
	}

	public override void HoldOff () {
		base.HoldOff();
		isRotate = true;
	}

	public override void HoldOn () {
		base.HoldOn();
		rotateObj.transform.rotation = Quaternion.identity;
		isRotate = false;
	}

	#region Edit

	public override void OnCreate () {
		base.OnCreate();
	}



	#endregion

	protected override void UpdateParameter (List<MetaValue> values) {
		base.UpdateParameter(values);
		MetaValue paramValueToggle = values.Find(meta => meta.tag == ("toggle_direction"));
		if (paramValueToggle != null) {
			// Parsed as an integer, so the value has to be a whole number.
			rotateDirection = int.Parse(paramValueToggle.value);
		}

		MetaValue paramValueNumber = values.Find(meta => meta.tag == ("toggle_speed"));
		if (paramValueNumber != null) {
			speed = int.Parse(paramValueNumber.value);
		}
	}
}
