/*
 * Keeps the camera following a character each frame and scales a background sprite with the camera
 * zoom. Awake publishes the instance through the static Instacne field, Start lets an assigned
 * target replace character, and Update runs moveback before resizing the background. Outside debug
 * mode the camera is clamped inside the EditMesh borders; in debug mode it trails the character
 * with a vertical lerp and a minimum gap.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public GameObject background;
    public GameObject character;
    public GameObject target;
    public float backgroundScale = 1;
    public float height = 3; //角色旋转时的来回颠簸幅度
    public float minFlow = 1; //颠簸的最小值
    public bool isDebug;    //是否处于编辑模式
    public float clamp = 3;   //颠簸速度

    public float offsetUp = 2.5f;  //安全碰撞距离下面
    public float offsetDown = 4.5f; //安全碰撞距离上面
    //获取摄像机的默认大小
    private float defaultSize = 5.4f;

    private float fixation;

    public static CameraController Instacne;
    private void Awake()
    {
        CameraController.Instacne = this;
    }
    void Start()
    {
        //记录z值，因为摄像机是非运动的，一直保持不变即可
        fixation = transform.position.z;
        if (target != null)
        {
            character = target;
        }
    }

    // Update is called once per frame
    void Update()
    {
        moveback();
        if (!isDebug)  //只有在非编辑状态下处理
        {
            // Scale is the zoom ratio times backgroundScale: at orthographicSize 6.8 with the 5.4
            // default and backgroundScale 1, the background is drawn at about 1.26.
            background.transform.localScale = Vector2.one * ((Camera.main.orthographicSize / defaultSize) * backgroundScale);
        }
    }

    public void moveback()
    {
        if (character != null)
        {
            if (!isDebug)
            {
                // Each axis is clamped to the EditMesh border minus an inset: EditMesh.Instance.x
                // / 3 on both sides horizontally, EditMesh.Instance.y / offsetDown at the bottom
                // and EditMesh.Instance.y / offsetUp at the top; z is kept.
                transform.position = new Vector3(Mathf.Clamp(character.transform.position.x, EditMesh.Instance.borederMin.x + EditMesh.Instance.x / 3, EditMesh.Instance.borderMax.x - EditMesh.Instance.x / 3), Mathf.Clamp(character.transform.position.y,EditMesh.Instance.borederMin.y+ EditMesh.Instance.y /offsetDown , EditMesh.Instance.borderMax.y - EditMesh.Instance.y /offsetUp), transform.position.z);
            }
            else
            {
                //角色上下颠簸起伏
                transform.position = new Vector3(character.transform.position.x, character.transform.position.y - transform.position.y < minFlow ? (character.transform.position.y - minFlow) : Mathf.Lerp(transform.position.y, character.transform.position.y + height, Time.deltaTime * clamp), transform.position.z);
            }
        }
    }
}
