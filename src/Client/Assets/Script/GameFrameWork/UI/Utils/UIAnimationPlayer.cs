/*
 * Plays a list of UIAnimation components together and passes the completion callback only to the
 * one with the longest total duration, computed as time, doubled for PingPong, plus delayTime. The
 * list must not be empty, because index 0 is used unconditionally.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UIAnimationPlayer
{
    private List<UIAnimation> animations = new List<UIAnimation>();

    public UIAnimationPlayer() { }

    public void InitAnimations(List<UIAnimation> anims)
    {
       // The given list is adopted, not copied.
       animations = anims;
    }

    public void PlayUIAnimation(Action action, int mode)
    {
        int maxIndex = GetMaxTimeAnimationIndex();
        for (int i = 0; i < animations.Count; i++)
        {
            if (i != maxIndex)
            {
                animations[i].Play(null, mode);
            }
        }
        animations[maxIndex].Play(action, mode);
    }

    public int GetCount()
    {
        return animations.Count;
    }

    /// <summary>
    /// With A at time 1 and delay 0.5, its total is 1.5; B as PingPong with time 1 gives 2, so B is
    /// chosen. Ties keep the earlier index because the comparison is strict.
    /// </summary>
    private int GetMaxTimeAnimationIndex()
    {
        int index = 0;
        for (int i = 1; i < animations.Count; i++)
        {
            if (GetFullTimeLength(i) > GetFullTimeLength(index))
            {
                index = i;
                continue;
            }
        }
        return index;
    }

    private float GetFullTimeLength(int index)
    {
        float result = 0;
        if (animations[index].playMode == UIAnimation.PlayMode.PingPong)
        {
            result = animations[index].time * 2;
        }
        else
        {
            result = animations[index].time;
        }

        return result + animations[index].delayTime;
    }
}
