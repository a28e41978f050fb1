// Stand-in for Unity's animation: an Animator keeps (and logs) the last state played and the last trigger set,
// with no state machine behind it; StateMachineBehaviour is the base the game's state scripts override;
// AnimationCurve evaluates its keys (cubic Hermite through their tangents, clamped at both ends).
using System;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        string state = "", trigger = "";

        public void Play(string stateName)
        {
            state = stateName;
            Debug.Log("Animator " + name + ": play " + stateName);
        }

        /// <summary>Evaluates the animator now; with no clips behind the states there is nothing to evaluate.</summary>
        public void Update(float deltaTime) { }

        public void SetTrigger(string name)
        {
            trigger = name;
            Debug.Log("Animator " + this.name + ": trigger " + name);
        }
    }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value, float inTangent = 0f, float outTangent = 0f)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public AnimationCurve() : this(new Keyframe[0]) { }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (time > b.time) continue;
                float dt = b.time - a.time, s = dt <= 0 ? 1f : (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
                return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
                    + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }
}
