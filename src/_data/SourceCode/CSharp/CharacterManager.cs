/*
 * Keeps the roster of spawned player characters as a singleton, decides which one the player
 * controls and the camera follows, and handles deaths. Control is switched through each
 * character's mHContoller.isHold: the current character is released and the rest are held.
 * Spawning goes CreatePlayer, then AddPlayer, which makes the newest character current; the E key
 * or ChangePlayer(index) moves control later. A character's position in the roster is also used as
 * the index of its toggle in the Canvas_GameController window, so the two lists must keep the same
 * order for PlayerDead and the toggle code to reach the right entries.
 */
using HeavenLibrary.Audio;
using HeavenLibrary.EventSystems;
using System.Collections.Generic;
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so callers reach whichever manager awoke most recently.
    /// </summary>
    public static CharacterManager Instance = null;

    public CharacterBase currentPlayer;

    /// <summary>
    /// Prefabs that CreatePlayer searches by UID.
    /// </summary>
    public List<CharacterBase> palyerPres;

    /// <summary>
    /// Scratch counter for ChangePlayer's wrap-around search; nothing else reads it.
    /// </summary>
    private int count;

    private List<CharacterBase> characters = new List<CharacterBase>();

    /// <summary>
    /// UIDs of characters that died for real (isGray true); ClearPlayer and InitPlayer empty it.
    /// </summary>
    private List<string> deadPlayers = new List<string>();

    private IPlayerLifeCycleListener playerLifeCycleListner;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            ChangePlayer();
        }
    }

    public void SetPlayerLifeCycleListner(IPlayerLifeCycleListener listener)
    {
        playerLifeCycleListner = listener;
    }

    public int GetPlayerCount()
    {
        return characters.Count;
    }

    public int GetDeadPlayerCount()
    {
        return deadPlayers.Count;
    }

    public void ChangePlayer()
    {
        // With fewer than two characters there is nothing to switch to. The search starts just
        // after the current character and skips inactive ones for at most Count-1 steps, so if
        // every other character is inactive it wraps back onto the current one. Example: with
        // three characters and current at 2, count is 3 and 3 % 3 picks 0; if 0 is inactive, count
        // 4 picks 1.
        if (characters.Count >= 2)
        {
            // The outgoing character is held before the new one is released, so only one of them
            // responds to input.
            currentPlayer.mHContoller.isHold = true;
            count = characters.IndexOf(currentPlayer) + 1;
            for (int i = 1; i < characters.Count && !characters[count % characters.Count].gameObject.activeSelf; i++)
            {
                count++;
            }
            CharacterBase characterBase = characters[count % characters.Count];
            characterBase.mHContoller.isHold = false;
            CameraController.Instacne.character = characterBase.gameObject;
            currentPlayer = characterBase;
        }
    }

    public void ChangePlayer(int index)
    {
        // Releases only the character at index and holds every other; an index outside the list
        // holds all of them and leaves currentPlayer and the camera unchanged.
        for (int i = 0; i < characters.Count; i++)
        {
            if (i == index)
            {
                characters[i].mHContoller.isHold = false;
                CameraController.Instacne.character = characters[i].gameObject;
                currentPlayer = characters[i];
            }
            else
            {
                characters[i].mHContoller.isHold = true;
            }
        }
    }

    public CharacterBase CreatePlayer(string id)
    {
        // The id must match a prefab's UID, because Find yields null when none does.
        CharacterBase characterBase = palyerPres.Find((CharacterBase character) => character.UID == id);
        return Object.Instantiate(characterBase.gameObject).GetComponent<CharacterBase>();
    }

    public void AddPlayer(CharacterBase character)
    {
        // Holds the last-added character, which is the current one after a chain of AddPlayer
        // calls; the new character then becomes current and is followed by the camera.
        if (characters.Count > 0)
        {
            characters[characters.Count - 1].mHContoller.isHold = true;
        }
        characters.Add(character);
        currentPlayer = character;
        CameraController.Instacne.character = currentPlayer.gameObject;
        character.mSkillUseCount = 999;
    }

    public int GetPlayerIndex(CharacterBase character)
    {
        return characters.IndexOf(character);
    }

    public void ClearPlayer()
    {
        // Empties both lists without destroying the objects; DestroyPlayers destroys them first.
        characters.Clear();
        deadPlayers.Clear();
    }

    public void DestroyPlayers()
    {
        for (int i = 0; i < characters.Count; i++)
        {
            Object.Destroy(characters[i].gameObject);
        }
        (HWindowManager.Instance.GetWindow("Canvas_GameController") as UIControlWindow).ClearToggleItems();
        ClearPlayer();
    }

    public bool CheckPlayerRebrith(CharacterBase role)
    {
        // True only when a listener exists and OnCheckPlayerRebirth accepts the role; with no
        // listener the death always stands.
        bool isDead = true;
        if (playerLifeCycleListner != null)
        {
            isDead = !playerLifeCycleListner.OnCheckPlayerRebirth(role);
        }
        return !isDead;
    }

    /// <summary>
    /// isGray true is a real death: rebirth can cancel it, it is recorded and it can end the level.
    /// isGray false only takes the role out of play, as when CharacterBox.OnPlayerWin hands over a
    /// carried character.
    /// </summary>
    public void PlayerDead(CharacterBase role, bool isGray = true)
    {
        int playerIndex = Instance.GetPlayerIndex(role);
        // An accepted rebirth returns before any toggle or activity change, so the role stays
        // active.
        if (isGray && CheckPlayerRebrith(role))
        {
            return;
        }
        if (isGray)
        {
            AudioManager.Instance.PlayAudioClip(AssetManager.Instance.LoadAudioClip(ChartManager.Instance.FindAudioInfoByID(23).Audiopath, string.Empty));
            deadPlayers.Add(role.UID);
        }
        (HWindowManager.Instance.GetWindow("Canvas_GameController") as UIControlWindow).toggles_Content.m_Toggles[playerIndex].interactable = false;
        // GetFreeToggleIndex yields -1 when no toggle is free; otherwise the index is passed to
        // ChangePlayer as a roster index, which relies on the two lists sharing order.
        int freeToggleIndex = (HWindowManager.Instance.GetWindow("Canvas_GameController") as UIControlWindow).toggles_Content.GetFreeToggleIndex();
        if (freeToggleIndex != -1)
        {
            (HWindowManager.Instance.GetWindow("Canvas_GameController") as UIControlWindow).toggles_Content.SelectToggle(freeToggleIndex);
            Instance.ChangePlayer(freeToggleIndex);
        }
        else if (isGray)
        {
            // After a real death with no one left to switch to, the level finish window is shown
            // and chart audio 29 plays.
            HWindowManager.Instance.GetWindow("Canvas_LevelFinish").Display(false);
            AudioManager.Instance.PlayAudioClip(AssetManager.Instance.LoadAudioClip(ChartManager.Instance.FindAudioInfoByID(29).Audiopath, string.Empty));
        }
        // The role is deactivated last, so ChangePlayer's skip of inactive characters treats it as
        // gone.
        role.gameObject.SetActive(value: false);
    }

    public void InitPlayer()
    {
        // Resets every character and forgets the dead, but keeps the roster.
        for (int i = 0; i < characters.Count; i++)
        {
            characters[i].PlayerReset();
        }
        deadPlayers.Clear();
    }

    public void SetPlayerPos(Vector2 center)
    {
        // A single character goes to center; more are spaced one unit apart starting one left of
        // center. For example, center (5,2) with three characters gives x 4, 5 and 6.
        if (characters.Count == 1)
        {
            characters[0].transform.position = center;
        }
        else
        {
            for (int i = 0; i < characters.Count; i++)
            {
                characters[i].transform.position = new Vector2(center.x - 1f + i, center.y);
            }
        }
    }
}
