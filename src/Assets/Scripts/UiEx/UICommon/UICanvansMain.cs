using UnityEngine;
using UnityEngine.UI;

public class UICanvansMain : MonoBehaviour
{
    public static UICanvansMain Instance;
    public GraphicRaycaster graphicRaycaster;
    void Awake()
    {
        // Whichever instance runs Awake last becomes the static Instance.
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
