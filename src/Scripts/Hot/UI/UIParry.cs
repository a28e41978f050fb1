/*
 * Counts UI hits under the mouse for InputController. Each instance registers itself in Start when
 * InputController.Instance exists. CheckGuiRaycastObjects adds the number of graphics hit at the
 * mouse position to clickCount. The pointer handlers have no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class UIParry : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler
{
    public void CheckGuiRaycastObjects()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.pressPosition = Input.mousePosition;
        eventData.position = Input.mousePosition;
        List<RaycastResult> raycastResults = new List<RaycastResult>();
        // Needs a GraphicRaycaster on this same object. Every graphic hit counts, so overlapping
        // graphics add more than one.
        GetComponent<GraphicRaycaster>().Raycast(eventData, raycastResults);
        InputController.Instance.clickCount += raycastResults.Count;
    }

    private void Awake()
    {

    }

    public void OnPointerDown(PointerEventData eventData)
    {

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }

    void Start()
    {
        if(InputController.Instance != null)
        {
            InputController.Instance.parrys.Add(this);
        }
    }

    void Update()
    {

    }
}
