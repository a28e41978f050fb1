/*
 * Level goal: each Player-tagged character entering its trigger is hidden and a pickup effect is
 * shown from a pool, or as a fresh instance when the pool is empty. After 0.8 s the effect is
 * recycled, the character gets OnPlayerWin and is reported dead to CharacterManager. Each distinct
 * character UID is counted once per run through Check, which applies the rule chosen by condition1
 * and calls Finish to show the level-finish window after another 0.8 s. The count and seen IDs
 * reset on both HoldOn and HoldOff.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndPointItem : SceneItemBase
{
    /// <summary>
    /// Win rule: 0 needs every player, 1 finishes on any arrival, 2 needs exactly two arrivals;
    /// other values never finish.
    /// </summary>
    private int condition1;
    private int count = 0;
    private AudioClip audioClip;
    public SceneItemCollider itemCollider;
    private HObjectPool<GameObject> effectPool;
    GameObject effect;
    private List<string> checkCharacterIDs = new List<string>();
    // Use this for initialization
    void Start()
    {
        itemCollider.SetTriggerEnterEvent(OnTriggerPlayer);
        audioClip = AssetManager.Instance.LoadAudioClip(SceneItemInfo.audioPath);
        effectPool= BerryObjectPool.CreateObjectPool<GameObject>("endpointeffect");
        effectPool.SetOnGetEvent(OnGetEffect);
        effectPool.SetOnRecycleEvent(OnRecyleEffect);
    }

    void OnGetEffect(GameObject obj)
    {
        obj.SetActive(true);
    }

    void OnRecyleEffect(GameObject obj)
    {
        obj.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {

    }

    public override void HoldOff()
    {
        base.HoldOff();
        count = 0;
        checkCharacterIDs.Clear();
    }

    public override void HoldOn()
    {
        base.HoldOn();
        count = 0;
        checkCharacterIDs.Clear();
    }

    private void OnTriggerPlayer(GameObject player)
    {
        if (player.CompareTag("Player"))
        {

            CharacterBase role = player.GetComponent<CharacterBase>();
            if (effectPool.HasNext())
            {
              effect= effectPool.GetObject();
               
            }
            else
            {
                effect = Instantiate(Resources.Load<GameObject>("Effect/CFXM2_PickupStar"));
            }
            effect.transform.position = transform.position + Vector3.up * 0.3f+Vector3.left*0.5f;
            role.gameObject.SetActive(false);
            // Local copy so each delayed callback recycles its own effect even if a later arrival
            // reassigns the effect field.
            GameObject played = effect;
            StartCoroutine(HTimer.Timing(0.8f, () => {
                effectPool.RecycleObject(played);
                role.OnPlayerWin(this);
                CharacterManager.Instance.PlayerDead(role, false);
            }));
            // A character that re-enters is not counted twice.
            if (!checkCharacterIDs.Contains(role.UID))
            {
                checkCharacterIDs.Add(role.UID);
                Check();
            }

            AudioManager.Instance.PlayAudioClip(audioClip);
        }
    }

    public void Check()
    {
        count++;
        Debug.Log(CharacterManager.Instance.GetDeadPlayerCount()+ "--------------" + count);
        if (condition1 == 0)
        {
            // With 3 players, a third arrival finishes as success; with 2 arrivals and a dead
            // count of 1, 2 + 1 >= 3 finishes with false.
            if (count >= CharacterManager.Instance.GetPlayerCount())
            {
                Finish();
            }
            else if (CharacterManager.Instance.GetDeadPlayerCount() > 0 && count + CharacterManager.Instance.GetDeadPlayerCount() >= CharacterManager.Instance.GetPlayerCount())
            {
                Finish(false);
            }

        }
        else if (condition1 == 1)
        {
            Finish();
        }else if (condition1==2)
        {
            // Rule 2 succeeds at exactly two arrivals, or fails early once arrivals plus dead
            // players reach two.
            if (count == 2)
            {
                Finish();
            }
            else if (CharacterManager.Instance.GetDeadPlayerCount() > 0 && count + CharacterManager.Instance.GetDeadPlayerCount() >= 2)
            {
                Finish(false);
            }
        }

       
    }
    void Finish(bool isfinish = true)
    {
        Debug.Log("完成！！condition1:" + condition1 +"--count:"+count);
        // isfinish is passed to the finish window, and the audio entry with ID 28 is played
        // alongside it.
        StartCoroutine(HTimer.Timing(0.8f, ()=> {
            HWindowManager.Instance.GetWindow("Canvas_LevelFinish").Display(isfinish);
            AudioManager.Instance.PlayAudioClip(AssetManager.Instance.LoadAudioClip(ChartManager.Instance.FindAudioInfoByID(28).Audiopath));
        }));
       
    }
}
