/*
 * Paired door (a TwinItem) whose Animator shows it closed in edit mode and is opened or closed by
 * SwitchON and SwitchOFF, playing its sound on each switch. When dragged into the editor it spawns
 * its partner from the asset "1002" in the cell to its left, links the two both ways, copies
 * number and tipColor and registers the partner in the edit mesh. It stores the partner's cell as
 * "x-y" under metaKey. If that cell is missing or not free, this door removes itself instead.
 */
using UnityEngine;

//传送门
public class DodgeGate : TwinItem
{
    public SpriteRenderer doorTop;
    public Transform mdoorBody;
    public Animator anim_Door;
    public GameObject idleEffect;
    public Transform startpos;
    private AudioClip audioClip;
    Vector3 defaultScale;
    Vector3 defaultPos;
    private Vector3 endPos;
    private bool isEffect = false;
    private bool isCastOpen = true;



    protected override void Init()
    {
        base.Init();
        audioClip = AssetManager.Instance.LoadAudioClip(SceneItemInfo.audioPath);
    }
    public override void OnCreate()
    {
        base.OnCreate();
    }

    public override void SetPos(Vector2 pos)
    {
        base.SetPos(pos);
        ResetScale();
    }
    public override void HoldOff()
    {
        base.HoldOff();
        ResetScale();
    }

    void ResetScale()
    {
        // Only clears the inherited isTrigger flag, on every move and on entering play mode.
        isTrigger = false;
    }

    public override void HoldOn()
    {
        base.HoldOn();
        anim_Door.Play("shimenClose");
        // Update(0) evaluates the Animator at once so the chosen door state shows immediately
        // rather than on the next frame.
        anim_Door.Update(0);
    }

    // Update is called once per frame
    void Update()
    {

    }
 

    protected override void SwitchON()
    {
        base.SwitchON();

        PlayAudio();
        anim_Door.Play("shimenOpen");
        anim_Door.Update(0);
    }
    public void PlayAudio()
    {
        AudioManager.Instance.PlayAudioClip(audioClip,mScenePos);
    }
    protected override void SwitchOFF()
    {
        base.SwitchOFF();
        anim_Door.Play("shimenClose");
        anim_Door.Update(0);
        Debug.Log("关门");
        PlayAudio();
    }



    public override void OnDragCreate()
    {
        base.OnDragCreate();

        Vector2 offsetPos = mScenePos + Vector2.left;

        MeshItem meshItem = UIEditController.Instance.editMesh.FindMeshItem(offsetPos);
        if (meshItem!=null&&meshItem.status==MeshItemStatus.Free)
        {
            TwinItem twinItem1002 = Instantiate(AssetManager.Instance.LoadGameObject("1002")).GetComponent<TwinItem>();
            twinItem1002.number = number;
            otherTwinItem = twinItem1002;

            twinItem1002.otherTwinItem = this;

            twinItem1002.SetPos(offsetPos);
            twinItem1002.tipColor = tipColor;

            twinItem1002.SceneItemInfo = ChartManager.Instance.FindSceneItemChart(twinItem1002.ID);
            UIEditController.Instance.editMesh.PutSceneItem(twinItem1002);
      
            // A partner at cell (3, 5) is stored as "3-5".
            PutItemMeta(metaKey, string.Empty + offsetPos.x + "-" + offsetPos.y);
 

        }
        else
        {
            UIEditController.Instance.editMesh.RemoveSceneItem(this);
        }    
    }
}
