/*
 * Builds countdown timers on System.Timers.Timer, whose Elapsed handlers run on thread-pool
 * threads rather than Unity's main thread. HTimerTask is a lazily created singleton whose InTiming
 * methods only construct a TaskTimer, so the caller must still call Start. A TaskTimer either runs
 * one task when its interval first elapses, or ticks every tickSecond seconds until its total is
 * used up. In the ticking form it then runs the optional end task and disposes itself.
 */
using System;
using System.Timers;
using UnityEngine;

public class HTimerTask 
{
    private static HTimerTask instance;
    public static HTimerTask Instance
    {
        get
        {
            if(instance==null)
            {
                instance = new HTimerTask();
            }
            return instance;
        }
    }

    public TaskTimer InTiming(float milliscond,float tickSecond,Action<float> timerTick)
    {

        TaskTimer timer = new TaskTimer(milliscond, tickSecond,null,timerTick);
        return timer;

    }
    public TaskTimer InTiming(float milliscond, float tickSecond, Action<float> timerTick, Action onEnd)
    {

        TaskTimer timer = new TaskTimer(milliscond, tickSecond, onEnd, timerTick);
        return timer;

    }

}
public class TaskTimer : System.IDisposable
{
    System.Timers.Timer timer;
    System.Action timerTask;
    System.Action<float> timerTick;
    bool isLoop;
    public bool IsLoop {
        get
        {
            return isLoop;
        }
        set
        {
            // Uses timer, so both constructors set IsLoop only after creating it.
            timer.AutoReset = value;
            isLoop = value;
        }
    }
    float totalMillliscond;
    float currentTotalMilliscond;
    float tickSecond;
    public TaskTimer(float milliscond, System.Action timerTask)
    {
        // The argument is multiplied by 1000 into milliseconds, so this constructor treats it as
        // seconds.
        timer = new System.Timers.Timer(milliscond*1000);
        timer.Elapsed += new System.Timers.ElapsedEventHandler(TimeOutEvent);
        this.timerTask = timerTask;
        IsLoop = true;
    }
    public TaskTimer(float milliscond,float tickSecond,System.Action timerTask, System.Action<float> timerTick)
    {
        // The tick interval is tickSecond converted to milliseconds, while the total stays in the
        // units given, which are compared as milliseconds below.
        timer = new System.Timers.Timer(tickSecond * 1000);
        timer.Elapsed += new System.Timers.ElapsedEventHandler(TimeTickEvent);
        this.timerTask = timerTask;
        this.timerTick = timerTick;
        totalMillliscond = milliscond;
        currentTotalMilliscond = totalMillliscond;
        this.tickSecond = tickSecond;
        IsLoop = true;
    }
    public void Dispose()
    {
        timer.Stop();
        timer.Dispose();
    }
    public void TimeOutEvent(object obj, System.Timers.ElapsedEventArgs eventArgs)
    {
        timerTask();
        this.Dispose();
    }
    public void TimeTickEvent(object obj, System.Timers.ElapsedEventArgs eventArgs)
    {
        // For example, a total of 3000 with 1 s ticks reports 1, 2 and 3 elapsed seconds. The
        // third tick brings the remainder to 0 and finishes.
        currentTotalMilliscond -= tickSecond * 1000;
        timerTick((totalMillliscond - currentTotalMilliscond) / 1000);
        if (currentTotalMilliscond <= 0f)
        {
            if (timerTask != null)
                timerTask ();
            this.Dispose();
        }

    }
    public void Start()
    {
        timer.Start();  
    }

}
