/*
 * A timed laser: after a start delay the beam turns on and is cast each frame so its particles fit
 * what it hits, and it kills a player it touches. When an interval is set it switches off and back
 * on in a loop. HoldOff starts a run and HoldOn stops it, while UpdateParameter reads the delay,
 * interval, distance and trigger sliders.
 */
using System.Collections.Generic;
using UnityEngine;

public class LaserItem : SceneItemBase {
	public GameObject lineCollier;
	public Transform linePos;
	public ParticleSystem[] partucles;
	private float rayLenght = 2f;
	private float startTime;
	private float intervalTime;
	private float currentIntervalTime;
	private float currentTriggerTime;
	private float triggerTime;
	private bool isTrun = true;
	private bool isCast;
	private bool delayed;
	// Use this for initialization
	private void Start () {
	}

	// Update is called once per frame
	private void Update () {
		if (isCast && delayed) {
			// Casts along the item's local -up, against layer 8 only, out to rayLenght.
			RaycastHit2D rch2 = Physics2D.Raycast(linePos.position, -transform.up,
				rayLenght, 1 << 8);
			// A zero hit point is taken as no hit, so the beam is drawn at full range plus 0.16.
			if (rch2.point == Vector2.zero) {
				Vector3 vec3_end = -transform.up.normalized * (rayLenght + 0.16f) + linePos.position;
				partucles[0].transform.localScale = new Vector3((0.43f) * Vector3.Distance(linePos.position,
					vec3_end), 1f, 1f);
				partucles[1].transform.localScale = new Vector3((0.43f) * Vector3.Distance(linePos.position,
					vec3_end), 1f, 1f);
				partucles[2].transform.position = vec3_end;
			}
			else {
				// Kills only while the collider object is active, so the off phase of a cycle is
				// harmless.
				if (lineCollier.gameObject.activeSelf) {
					if (rch2.collider.gameObject.CompareTag("Player")) {
						OnTriggerPlayer(rch2.collider.gameObject);
					}
				}
				partucles[0].transform.localScale = new Vector3((0.43f) * Vector3.Distance(linePos.position,
					rch2.point), 1f, 1f);
				partucles[1].transform.localScale = new Vector3((0.43f) * Vector3.Distance(linePos.position,
					rch2.point), 1f, 1f);
				partucles[2].transform.position = rch2.point;
			}
			// With no interval the beam simply stays on.
			if (intervalTime == 0) {
				return;
			}
			Cycle(!isTrun);
		}
	}

	private void Cycle (bool status) {
        // Passes only while isTrun is true, then clears it so Update starts no new timers until
        // the interval timer sets it back; the beam stays on for triggerTime, then off for
        // intervalTime.
        if (isTrun = !status)
        {
            isTrun = status;
            StartCoroutine(HTimer.Timing(triggerTime, () =>
  {
      lineCollier.gameObject.SetActive(false);
      StartCoroutine(HTimer.Timing(intervalTime, () =>
 {
     lineCollier.gameObject.SetActive(isCast);
     isTrun = !status;
 }, () => !isCast));
  }, () => !isCast));
        }
	}

	public override void HoldOff () {
		base.HoldOff();
		delayed = false;
		isCast = true;
        // The beam turns on after startTime only if HoldOn has not cleared isCast in the meantime.
        StartCoroutine(HTimer.Timing(startTime, () =>
        {
            if (isCast)
            {
                delayed = true;
                lineCollier.SetActive(true);
            }
        }, () => !isCast));
    }

	public override void HoldOn () {
		base.HoldOn();
		lineCollier.gameObject.SetActive(false);
		isCast = false;
		delayed = false;
	}

	protected override void UpdateParameter (List<MetaValue> values) {
		base.UpdateParameter(values);
		MetaValue delayedValue = values.Find(meta => meta.tag == ("slider_delayed"));
		if (delayedValue != null) {
			startTime = float.Parse(delayedValue.value);
		}
		MetaValue intervalValue = values.Find(meta => meta.tag == ("slider_interval"));
		if (intervalValue != null) {
			intervalTime = float.Parse(intervalValue.value);
		}

		MetaValue dv = values.Find(meta => meta.tag == ("slider_distance"));
		if (dv != null) {
			rayLenght = float.Parse(dv.value);
		}

		MetaValue trigger = values.Find(meta => meta.tag == ("slider_trigger"));
		if (trigger != null) {
			triggerTime = float.Parse(trigger.value);
		}
	}

	public void OnTriggerPlayer (GameObject player) {
		player.GetComponent<CharacterBase>().PlayerDead();
	}
}
