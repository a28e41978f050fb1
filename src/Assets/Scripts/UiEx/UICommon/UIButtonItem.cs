/*
 * Base for list rows that sit inside a ScrollRect. Each drag handler first passes the event on to
 * the parent ScrollRect, so the list still scrolls when the drag starts on a row. It then calls a
 * virtual hook that subclasses can override.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class UIButtonItem : MonoBehaviour
{
    ScrollRect scrollrect;


    void Start()
    {
        // Looked up once in Start. All three drag handlers use it, so it must be set before any of
        // them runs.
        scrollrect = GetComponentInParent<ScrollRect>();
    }
    protected virtual void PointerDown() { }


    protected virtual void PointerUp() { }
    protected virtual void PointerExit() { }
    protected virtual void PointerEnter() { }
    protected virtual void PointerDrag() { }
    protected virtual void PointerBeginDrag() { }
    protected virtual void PointerEndDrag() { }
    // Update is called once per frame
    void Update()
    {

    }
    public void OnDrag(PointerEventData eventData)
    {
        Debug.Log("---------------");
        scrollrect.OnDrag(eventData);
        PointerDrag();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        scrollrect.OnEndDrag(eventData);
        PointerEndDrag();

    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        scrollrect.OnBeginDrag(eventData);
        PointerBeginDrag();
    }
}
