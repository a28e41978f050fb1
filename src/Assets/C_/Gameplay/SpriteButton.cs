/*
 * Defines DirectionType and SpriteButton, a clickable sprite on the edit mesh. SpriteButton
 * registers itself in allSpriteButtons under its next start position. When clicked with no pending
 * click, it raises onSpriteButtonDown, and if buttonType is CanBuild it shows a confirm dialog
 * whose OK button enlarges the mesh from nextStartPos.
 */
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

public enum DirectionType
{
    Up,
    Down,
    Left,
    Right,
}

public class SpriteButton : MonoBehaviour
{
    public delegate void OnSpriteButtonDown(SpriteButton btn);

    public event OnSpriteButtonDown onSpriteButtonDown;

    private Position2 nextStartPos;

    private SButtonType buttonType;
    public DirectionType direction;
    // Use this for initialization
    void Start () {
		
	}

    // Update is called once per frame
    void Update () {
		
	}

    public void SetNextPos(Position2 pos)
    {
        nextStartPos = pos;
        // The key joins x and y with no separator, so (3,4) becomes "34". Only the first button
        // stored under a key is kept.
        if (!UIEditController.Instance.editMesh.allSpriteButtons.ContainsKey(string.Empty + pos.x + pos.y))
        {
            UIEditController.Instance.editMesh.allSpriteButtons.Add(string.Empty + pos.x + pos.y, this);
        }
    }

    private void OnMouseDown()
    {
        // CheckParry runs first, and any nonzero clickCount it leaves stops the click here.
        InputController.Instance.CheckParry();
        if (InputController.Instance.clickCount != 0)
        {
            return;
        }
        if (onSpriteButtonDown!=null)
        {
            onSpriteButtonDown(this);
        }
        if (buttonType == SButtonType.CanBuild)
        {
            UITipsWindow.Instance.ShowDialog( ChartManager.Instance.GetTextInfoByID("300116").content, delegate {
                UITipsWindow.Instance.Shut();
                // The dialog is closed before EnlargeMesh is called with this button and its
                // stored position.
                UIEditController.Instance.editMesh.EnlargeMesh(nextStartPos, this);
            }, delegate {
                UITipsWindow.Instance.Shut();
            }, TipWindowType.Dialog);
           
           
        }

    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
    public void Show()
    {
        gameObject.SetActive(true);
    }

}
