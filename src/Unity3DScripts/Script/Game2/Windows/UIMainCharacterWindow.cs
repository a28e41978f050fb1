/*
 * Character showcase window: each toggle index picks an entry of infos, shows it as one list item
 * and fills the description panel. OnCreate binds the toggle callback and initializes the list,
 * and every enable reselects toggle 0, so infos needs an entry for index 0 and for every toggle
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game2
{    
    public class UIMainCharacterWindow : HWindowBase
    {
        public UIToggleRoot toggleRoot;
        public UIListView listView;
        public Transform description;

        [SerializeField]
        public CharacterInfo[] infos;

        protected override void OnCreate()
        {
            base.OnCreate();
            toggleRoot.SetToggleSelect(OnToggleSelectEvent);
            listView.Init();
        }

        protected override void OnWindowEnable()
        {
            base.OnWindowEnable();
            toggleRoot.SelectToggle(0);
        }

        void OnToggleSelectEvent(int index)
        {
            // The list is cleared so that only the selected character's item remains.
            listView.ClearItems();

            UIMainCollectItem item = listView.AddItem(-1, false).GetComponent<UIMainCollectItem>();
            item.itemimg.sprite = infos[index].sprite;
            item.SetEnable();

            UpdateInfo(infos[index]);

            ButtonEvent(item.GetComponent<Button>() , infos[index]);
        }


        public void ButtonEvent(Button btn , CharacterInfo info)
        {
            // Old listeners are removed so the button shows only the latest info.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(delegate () {
                UpdateInfo(info);
            });
        }


        void UpdateInfo(CharacterInfo info)
        {
            // Children are found by name under description, so renaming them in the prefab makes
            // Find return null; the name is shown with a "Mr." prefix.
            description.Find("Text_Name").GetComponent<Text>().text = "Mr." + info.name;
            description.Find("Text_Discrib").GetComponent<Text>().text = info.desc;
            description.Find("Image_preview").GetComponent<Image>().sprite = info.sprite;          
        }
    }
}
