// Stand-in for the DragonBones skeletal animation library for Unity: only the types the characters name.
// The armature component keeps the last animation played; nothing is drawn.
using UnityEngine;

namespace DragonBones
{
    public class UnityDragonBonesData : Object { }

    public class UnityArmatureComponent : MonoBehaviour
    {
        public Animation animation { get; } = new Animation();
    }

    public class Animation
    {
        public string lastAnimationName { get; private set; }

        public void Play(string animationName, int playTimes)
        {
            lastAnimationName = animationName;
            Debug.Log("DragonBones play " + animationName + " x" + playTimes);
        }
    }
}
