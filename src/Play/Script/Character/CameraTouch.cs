/*
 * Pans and pinch-zooms the orthographic main camera from touch input. While the game status is
 * Gaming the size is forced to min every frame, before touches are read. Touches count only when
 * InputController reports no click. One finger in the default edit status drags the cameraWatch
 * transform and moves this object after it within the EditMesh borders. Two or more fingers scale
 * the size relative to the size and finger spread captured when the pinch began.
 */
using UnityEngine;

public class CameraTouch : MonoBehaviour
{

    public Transform cameraWatch; //camera 的镜头焦点
    public float max =6.8f;
    public float min = 4.6f;
    private int isforward;
    public Transform meshroot;
    private float defaultSize;
    private float osize;

    private Vector2 screenSize;
    private Vector3 startPos;  //点击开始时points[0]的位置
    private Vector3 targetPos; //移动的距离
    private Vector2 oposition1 = new Vector2(); //初始第一根手指的位置
    private Vector2 oposition2 = new Vector2(); //初始化第二根手指的位置
    private bool isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2) //两种状态,传入原始坐标，变化后坐标
    {
        float leng1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));  //两指的原始距离
        float leng2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));  //两指的变化后距离
        if (leng1 < leng2) //放大状态
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// True until a pinch has recorded its start; one-finger frames and touch-free frames set it
    /// back, so the next pinch captures fresh start positions and size.
    /// </summary>
    bool isDouble = true;
    private Vector2 m_screenPos = new Vector2();
    // Start is called before the first frame update
    void Start()
    {
        Input.multiTouchEnabled = true;
        defaultSize = Camera.main.orthographicSize;
        screenSize = new Vector2(Screen.width, Screen.height);
    }

    // Update is called once per frame
    void Update()
    {
        if (InitGame.status == GameStatus.Gaming)
        {
            Camera.main.orthographicSize = min;
        }


        if (Input.touchCount > 0&& InputController.Instance.clickCount==0 )
        {
            if (Input.touchCount == 1 && SceneEditController.status == EditStatus.Default)
            {

                isDouble = true;
                if (Input.touches[0].phase==TouchPhase.Began)
                {
                    m_screenPos = Input.touches[0].position;
                }

                if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    
                    // The focus moves opposite the finger so the scene follows the drag, with the
                    // delta scaled by deltaTime.
                    cameraWatch.Translate(-new Vector3(Input.touches[0].deltaPosition.x*Time.deltaTime, Input.touches[0].deltaPosition.y * Time.deltaTime, 0));
                    
                    // Insets are EditMesh.Instance.x / 3.1 on each side horizontally and
                    // EditMesh.Instance.y / 4.2 at top and bottom.
                    transform.position = new Vector3(Mathf.Clamp(cameraWatch.position.x, EditMesh.Instance.borederMin.x + EditMesh.Instance.x / 3.1f, EditMesh.Instance.borderMax.x - EditMesh.Instance.x / 3.1f), Mathf.Clamp(cameraWatch.position.y, EditMesh.Instance.borederMin.y + EditMesh.Instance.y / 4.2f, EditMesh.Instance.borderMax.y - EditMesh.Instance.y / 4.2f), transform.position.z);


                    
                }
                else//角色相机实时显示
                {
                    // Outside a move phase the focus snaps back to this object, so a drag that hit
                    // the clamp does not leave the focus beyond the border.
                    cameraWatch.transform.position = transform.position;
                }
            }
            else if (Input.touchCount > 1)//多个手指放大或者相反（相机缩放）
            {
                Vector2 position1 = new Vector2();
                Vector2 position2 = new Vector2();
                Vector2 nposition1 = new Vector2();
                Vector2 nposition2 = new Vector2();
                for (int i = 0; i < 2; i++)
                {

                    Touch touch = Input.touches[i];
                    if (touch.phase == TouchPhase.Ended)
                    {
                        break;
                    }
                    if (touch.phase == TouchPhase.Moved)
                    {
                        if (i > 0)
                        {

                            if (isDouble)
                            {
                                // Start positions and size are recorded once, on the first frame
                                // the second touch moves.
                                oposition1 = Input.touches[0].position;
                                oposition2 = Input.touches[1].position;
                                osize = Camera.main.orthographicSize;
                                isDouble = false;
                            }

                            nposition1 = Input.touches[0].position;
                            nposition2 = Input.touches[1].position;


                        }
                    }


                }

                float lengt1 = Vector2.Distance(nposition1, nposition2);
                float lengt2 = Vector2.Distance(oposition1, oposition2);

                // If the second touch did not move this frame, both new positions stay zero, so
                // both spans are zero and neither branch below runs; equal spans also skip.
                Vector2 length = new Vector2(Mathf.Abs(nposition1.x - nposition2.x), Mathf.Abs(nposition1.y - nposition2.y));

                if (length.x > length.y)
                {
                    // The spread change is measured against the screen size along the dominant
                    // axis. On a 1080-wide screen, going from 300 to 408 pixels apart gives h =
                    // 0.9, so an osize of 6 becomes 5.4; spreading the fingers shrinks the size
                    // and zooms in.
                    float h = 1 - (lengt1 / screenSize.x - lengt2 / screenSize.x);

                    float Camsize = h * osize;

                    // Sizes at or beyond min and max are ignored rather than clamped, so the size
                    // stays at its last accepted value.
                    if (Camsize > min && Camsize < max)
                    {
                        Camera.main.orthographicSize = Camsize;
                    }
                    var editUIWindow = HWindowManager.Instance.GetWindow("Canvas_EditMain") as UIEditMainWindow;
                    // Shows the default, starting and current sizes in the edit window's text.
                    editUIWindow.SetText("default:" + defaultSize + "old:" + osize + "new:" + Camera.main.orthographicSize);

                }

                if (length.y > length.x)
                {
                    float h = 1 - (lengt1 / screenSize.y - lengt2 / screenSize.y);

                    float Camsize = h * osize;

                    if (Camsize > min && Camsize < max)
                    {
                        Camera.main.orthographicSize = Camsize;
                    }
                }

               

            }


        }
        else
        {
            isDouble = true;
        }


        


    }

}
