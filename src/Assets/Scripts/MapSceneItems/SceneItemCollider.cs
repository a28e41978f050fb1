/*
 * Relays Unity 2D trigger and collision messages to one callback per kind of event, passing along
 * the other GameObject. Enter, exit and trigger-stay relays run only while isCast is on and the
 * other object is not tagged Base.
 */
using System;
using UnityEngine;

public class SceneItemCollider : MonoBehaviour {
	private Action<GameObject> OnItemTriggerEnter;
	private Action<GameObject> OnItemTriggerExit;
	private Action<GameObject> OnItemTriggerStay;
	private Action<GameObject> OnItemCollisonEnter;
	private Action<GameObject> OnItemCollisonExit;
	private Action<GameObject> OnItemCollisonStay;
	/// <summary>
	/// When false, every relay except collision stay is muted.
	/// </summary>
	public bool isCast = true;
	// Use this for initialization
	private void Start () {

	}

	// Update is called once per frame
	private void Update () {
	}

	/// <summary>
	/// Stores the callback, replacing any earlier one; passing null stops this relay.
	/// </summary>
	public void SetTriggerEnterEvent (Action<GameObject> action) {
		OnItemTriggerEnter = action;
	}

	public void SetTriggerExitEvent (Action<GameObject> action) {
		OnItemTriggerExit = action;
	}

	public void SetTriggerStayEvent (Action<GameObject> action) {
		OnItemTriggerStay = action;
	}

	public void SetCollisonEnterEvent (Action<GameObject> action) {
		OnItemCollisonEnter = action;
	}

	public void SetCollisonExitEvent (Action<GameObject> action) {
		OnItemCollisonExit = action;
	}

	public void SetCollisonStayEvent (Action<GameObject> action) {
		OnItemCollisonStay = action;
	}

	private void OnCollisionEnter2D (Collision2D col) {
		// Does nothing when no callback is set.
		if (isCast && OnItemCollisonEnter != null && !col.gameObject.CompareTag("Base")) {
			OnItemCollisonEnter(col.gameObject);
		}
	}

	private void OnCollisionExit2D (Collision2D col) {
		if (isCast && OnItemCollisonExit != null && !col.gameObject.CompareTag("Base")) {
			OnItemCollisonExit(col.gameObject);
		}
	}

	private void OnCollisionStay2D (Collision2D col) {
		// Unlike the other relays, collision stay ignores isCast and the Base tag.
		if (OnItemCollisonStay != null) {
			OnItemCollisonStay(col.gameObject);
		}
	}

	private void OnTriggerEnter2D (Collider2D col) {
		// Triggers use the same filters as collisions: isCast on, a callback set, and no Base tag.
		if (isCast && OnItemTriggerEnter != null && !col.gameObject.CompareTag("Base")) {
			OnItemTriggerEnter(col.gameObject);
		}
	}

	private void OnTriggerExit2D (Collider2D col) {
		if (isCast && OnItemTriggerExit != null && !col.gameObject.CompareTag("Base")) {
			OnItemTriggerExit(col.gameObject);
		}
	}

    private void OnTriggerStay2D(Collider2D col)
    {
        if (isCast && OnItemTriggerStay != null && !col.gameObject.CompareTag("Base"))
        {
            OnItemTriggerStay(col.gameObject);
        }
    }
}
