/*
 * Gathers timing helpers of three kinds. The first is an instance timer, advanced by the caller's
 * Update(deltaTime), that raises tick once after triggerTime; it moves only while isTricking is
 * set. The second is a set of thread-based countdowns that sleep one second per step. The third is
 * a set of static coroutine builders for StartCoroutine that wait a fixed span, run a callback
 * every frame, or run it every interval, with optional end callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;


public class HTimer
{
    public delegate void EventHandler();
    /// <summary>
    /// Raised without a null check in Update and Timing, so a handler must be attached before the
    /// timer fires.
    /// </summary>
    public event EventHandler tick;

    bool isTricking;
    float currentTime;
    float intervalTime;
    float triggerTime;
    
    public HTimer(float second)
    {
        currentTime = 0;
        triggerTime = second;
    }
    public HTimer()
    {
        isEnd = false;
    }
    public void Start()
    {
        
        isTricking = true;
    }
    public void Update(float deltaTime)
    {
        if(isTricking)
        {
            currentTime += deltaTime;
            // The test is strictly greater. With triggerTime 1 and 0.5 s steps, tick fires on the
            // third update (1.5 s), not the second (1.0 s).
            if (currentTime > triggerTime)
            {
                // Cleared before tick, so the timer fires only once. Continue alone fires again on
                // the next update, because currentTime is still past the threshold; Restart also
                // zeroes it.
                isTricking = false;
                tick();
            }
        }
    }
    public void Stop()
    {
        isTricking = false;
    }
    public void Continue()
    {
        isTricking = true;
    }
    public void Restart()
    {
        isTricking = true;
        currentTime = 0;
    
    }
 

    public void ResetTriggerTime(float second)
    {
        triggerTime = second;
    }
    public bool isEnd;
    bool isRestart;
    public void Timing(int time)
    {
        currentTime =time;
        // Counts currentTime down by one per second on a new thread, then raises tick on that
        // thread, not Unity's main thread. RestartTiming writes the same field and so extends this
        // countdown.
        Thread thread = new Thread(() => {
            while (currentTime > 0)
            {
                 // Leaves early without setting isEnd or raising tick.
                 if(isRestart)
                    {
                        return;
                    }
                currentTime--;
                Thread.Sleep(1000);
            }
             isEnd = true;
            tick();
        });
       thread.Start();
    }
    public void Timing_t(int time,Action _end)
    {
      
        // Counts down the captured parameter, so RestartTiming has no effect here; _end runs on
        // the worker thread.
        Thread thread = new Thread(() => {
            while (time > 0)
            {
                if (isRestart)
                {
                    return;
                }
                time--;
                Thread.Sleep(1000);
            }
            isEnd = true;
            
            _end();
        });
        thread.Start();
    }
    public void RestartTiming(int time)
    {
        // Resets the seconds left in a running Timing countdown, for example from 2 back to 10.
        currentTime = time;
    }
    //下一帧执行
    public static IEnumerator FrameNext(Action tick)
    {
        // WaitForSeconds(0) still suspends, so tick runs on a later frame rather than at once.
        yield return new WaitForSeconds(0);
        tick();

    }
    public static IEnumerator Timing(float time, Action _tick)
    {
        yield return new WaitForSeconds(time);
        _tick();
    }
    //定时执行 可结束
    public static IEnumerator Timing(float _time, Action _tick, Func<bool> _endCondition)
    {
        float n_time = 0;
        // Stops at whichever comes first, the time limit or _endCondition returning true; _tick
        // then runs once in both cases.
        while (n_time < _time && !_endCondition())
        {
            n_time += Time.deltaTime;
            yield return new WaitForSeconds(0);
        }
        _tick();
    }

    //每帧执行
    public static IEnumerator InTiming(float _time, Action _tick)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            // Time is added before _tick, so the first call already counts one frame. For example,
            // 1 s with 0.25 s frames gives four calls.
            n_time += Time.deltaTime;
            _tick();
            yield return new WaitForSeconds(0);
        }
    }
    public static IEnumerator InTimingPa(float _time, Action<float> _tick)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            n_time += Time.deltaTime;
            // Receives elapsed seconds including this frame, so the last value can pass _time by
            // part of a frame.
            _tick(n_time);
            yield return new WaitForSeconds(0);
        }
    }
    public static IEnumerator InTimingPa(float _time, Action<float> _tick, Action _end)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            n_time += Time.deltaTime;
            _tick(n_time);
            yield return new WaitForSeconds(0);
        }
        _end();
    }
    public static IEnumerator InTiming(float _time, Action _tick, Action _end)
    {
        float n_time = 0;

        while (n_time < _time)
        {
            n_time += Time.deltaTime;
            _tick();
            yield return new WaitForSeconds(0);
        }
        _end();
    }
    public static IEnumerator InTiming(Action _tick, Func<bool> _endCondition)
    {
        // Loops while the condition returns true and stops as soon as it returns false.
        while (_endCondition())
        {
            _tick();
            yield return new WaitForSeconds(0);
        }
    }
    public static IEnumerator InTiming(Action _tick, Func<bool> _endCondition,Action _end)
    {
        while (_endCondition())
        {
            _tick();
            yield return new WaitForSeconds(0);
        }
        _end();
    }
    public static IEnumerator InTiming(float _time, Action _tick, Func<bool> _endCondition, Action _end)
    {
        float n_time = 0;
        // Continues while either the time is not up or the condition still holds, so both must be
        // done before _end runs.
        while (n_time < _time || _endCondition())
        {
            n_time += Time.deltaTime;
            _tick();
            yield return new WaitForSeconds(0);
        }
        _end();
    }
    // 定时执行
    public static IEnumerator IntervalTiming(float _time, float _intervalTime, Action _tick)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            // Waits first, then calls. For example, 1 s total with a 0.3 s interval calls at 0.3,
            // 0.6, 0.9 and 1.2 s, since only the summed intervals are checked.
            yield return new WaitForSeconds(_intervalTime);
            n_time = n_time + _intervalTime;
            _tick();
        }
    }
    public static IEnumerator IntervalTiming(float _intervalTime, Action _tick, Func<bool> _end)
    {
        float n_time = 0;
        while (_end())
        {
            yield return new WaitForSeconds(_intervalTime);
            n_time = n_time + _intervalTime;
            _tick();
        }
    }
    public static IEnumerator IntervalTiming( float _intervalTime, Action _tick, Func<bool> _end,Action end)
    {
        float n_time = 0;
        while (_end())
        {
            yield return new WaitForSeconds(_intervalTime);
            n_time = n_time + _intervalTime;
            _tick();
        }
        end();
    }
    //每帧执行每帧返回事件入参
    public static IEnumerator FrameTiming(Action<float> _tick, Func<bool> _end)
    {
        float n_time = 0;
        while (_end())
        {
            n_time =n_time+Time.deltaTime;
            
            _tick(n_time);
            yield return new WaitForSeconds(0);
        }
    }
    // 定时执行
    public static IEnumerator IntervalTiming(float _time, float _intervalTime, Action _tick, Action _end)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            yield return new WaitForSeconds(_intervalTime);
            _tick();
            n_time = n_time + _intervalTime;
        }
        _end();
    }
    public static IEnumerator IntervalTiming(float _time, float _intervalTime, Action<float> _tick, Action _end)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            yield return new WaitForSeconds(_intervalTime);
            n_time = n_time + _intervalTime;
            // Passes the time remaining; for example, 3 s at 1 s intervals gives 2, 1 and 0.
            _tick(_time- n_time);
        }
        _end();
    }
    //定时执行
    public static IEnumerator IntervalTiming(float _intervalTime, Action _tick)
    {

        // Never ends on its own; the owner has to stop it, for example with StopCoroutine.
        while (true)
        {
            yield return new WaitForSeconds(_intervalTime);
            _tick();
        }
    }
}
