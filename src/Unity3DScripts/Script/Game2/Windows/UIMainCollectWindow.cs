/*
 * Collection window that holds references to a toggle root and a list view and adds no behavior to
 * HWindowBase.
 */
using UnityEngine;

namespace Game2
{
    public class UIMainCollectWindow : HWindowBase
    {
        public UIToggleRoot mToggleRoot;
        public UIListView listView;
    }
}
