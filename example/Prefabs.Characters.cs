/*
 * Builds the character prefabs in code. Character<T> makes the shared base: a sprite, tag Player,
 * the laser layer, a circle collider for both ball types and a box for the others, an emptied
 * PlayerHaveItem, speed 3 and the role UID. Each per-type builder then wires the extra parts that
 * type's script uses.
 */
using UnityEngine;

/// <summary>The characters (CharacterManager.palyerPres in EditScene), by their roles' UIDs: each on the "laser" layer, tagged
/// Player, with its body, collider, the key it carries (PlayerHaveItem) and the parts its script reaches.</summary>
public static partial class Prefabs
{
    /// <summary>
    /// EditScene loads these in this order as "Character/" + name, so each needs a matching entry
    /// in the Prefabs table.
    /// </summary>
    public static readonly string[] CharacterNames = { "CharacterBall", "CharacterBall2", "CharacterBox", "CharacterGirl", "CharacterTriangle", "CharacterStick" };

    static T Character<T>(string uid) where T : CharacterBase
    {
        var go = new GameObject(typeof(T).Name, typeof(SpriteRenderer)) { tag = "Player", layer = LayerMask.NameToLayer("laser") };
        go.AddComponent(typeof(T) == typeof(CharacterBall) || typeof(T) == typeof(CharacterBall2) ? typeof(CircleCollider2D) : typeof(BoxCollider2D));
        go.AddComponent<PlayerHaveItem>().SetNone("haveItem");
        T character = go.AddComponent<T>();
        character.UID = uid;
        // GetComponent gives null unless something added above brought an HCharacterController.
        character.mHContoller = go.GetComponent<HCharacterController>();
        character.moveSpeed = 3;
        return character;
    }

    static GameObject CharacterBall()
    {
        var ball = Character<CharacterBall>("10001");
        ball.bodyCollider = ball.GetComponent<Collider2D>();
        ball.footCollider = Part<BoxCollider2D>(ball, "footCollider");
        // Two material slots, left empty.
        ball.ballmater = new PhysicsMaterial2D[2];
        ball.child = Part<SpriteRenderer>(ball, "child").gameObject;
        return ball.gameObject;
    }

    static GameObject CharacterBall2()
    {
        var ball = Character<CharacterBall2>("10002");
        ball.gameObject.AddComponent<BallSize>();
        ball.sicollider = Relay<SceneItemCollider>(ball, "sicollider", false);
        return ball.gameObject;
    }

    static GameObject CharacterBox()
    {
        var box = Character<CharacterBox>("10003");
        box.m_ArrawOffset = 1;
        return box.gameObject;
    }

    static GameObject CharacterTriangle()
    {
        var triangle = Character<CharacterTriangle>("10005");
        triangle.board = Part<SpriteRenderer>(triangle, "board").gameObject;
        // The board is created and then hidden.
        triangle.board.SetActive(false);
        triangle.boardCollider = Relay<SceneItemCollider>(triangle, "boardCollider");
        triangle.elastic = 8;
        return triangle.gameObject;
    }
}
