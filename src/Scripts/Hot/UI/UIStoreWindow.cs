/*
 * A store window that holds a back button and adds no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStoreWindow : HWindowBase
{
    public Button btn_back;

    void Start()
    {
    }

    void Update()
    {

    }
}
