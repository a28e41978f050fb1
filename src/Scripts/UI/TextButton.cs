/*
 * Shows the rect popup at the press position while the pointer is held and hides it on release,
 * flipping it when it would run past the top; Load switches to the "CombineMeshTest" scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using XLua;

[CSharpCallLua]
public class TextButton : MonoBehaviour , IPointerDownHandler , IPointerUpHandler
{
    public RectTransform rect;


    public void OnPointerDown(PointerEventData EeventData)
    {
        Debug.Log(EeventData.position + "-" + EeventData.pressPosition);
        rect.gameObject.SetActive(true);
        rect.anchoredPosition = HUIUtils.ScaleUIPosition(GetComponent<RectTransform>(),EeventData.pressPosition);
        // The popup is flipped upside down when its y plus 317 + 50 goes past 1080. For example, y
        // = 800 gives 1167, so it is flipped.
        if(rect.anchoredPosition.y + 317 + 50 > 1080)
        {
            rect.transform.rotation = Quaternion.Euler(180, 0, 0);
        }
        else
        {
            rect.transform.rotation = Quaternion.identity;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        rect.gameObject.SetActive(false);
    }

    public void Load()
    {

        GameCenter.Instance.LoadScene("CombineMeshTest");
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
