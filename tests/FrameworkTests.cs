/*
 * Tests framework pieces outside the editor. They cover MessageData packing and unpacking, decimal
 * reading under a comma culture, coroutine timers on the simulated clock and a threaded timer
 * task. They also cover the object pool's events and reuse, and the framework config values.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    /// <summary>
    /// Has one field of each kind the packer handles, so a single round trip covers int, string,
    /// float, bool and byte.
    /// </summary>
    public class Bean { public int id; public string name; public float speed; public bool on; public byte kind; }

    [Fact]
    public void MessageDataRoundTripsValuesBeansAndLists()
    {
        var m = new MessageData();
        // The reader consumes values in sequence, so they must be read back in the order they were
        // added.
        m.AddInt(-70000); m.AddShort(-3); m.AddString("关卡 one"); m.AddFloat(2.5f); m.addBoolean(true);
        m.AddObject(new Bean { id = 7, name = "ball", speed = 1.25f, on = true, kind = 3 });
        m.AddObject(new List<int> { 1, 2, 3 });
        m.AddObject(new List<Bean> { new Bean { id = 1, name = "a" }, new Bean { id = 2, name = "b" } });

        var r = MessageData.CreateMessage(m.ToDataBytes());
        Assert.Equal(-70000, r.GetInt());
        Assert.Equal(-3, r.GetShort());
        Assert.Equal("关卡 one", r.GetString());
        Assert.Equal(2.5f, r.GetFloat());
        Assert.True(r.getBoolean());
        var bean = new Bean();
        // Pakcet2Object fills an existing instance rather than returning a new one, and the lists
        // are filled the same way.
        r.Pakcet2Object(bean);
        Assert.Equal((7, "ball", 1.25f, true, (byte)3), (bean.id, bean.name, bean.speed, bean.on, bean.kind));
        var ints = new List<int>();
        r.Pakcet2Object(ints);
        Assert.Equal(new[] { 1, 2, 3 }, ints);
        var beans = new List<Bean>();
        r.Pakcet2Object(beans);
        Assert.Equal(new[] { "a", "b" }, beans.ConvertAll(b => b.name));
        // Reading past the last value throws IndexOutOfRangeException.
        Assert.Throws<System.IndexOutOfRangeException>(() => r.GetInt());
    }

    public class Grid { public string name; public List<List<int>> rows = new List<List<int>>(); public int id; }

    [Fact]
    public void MessageDataCarriesUnsetStringsAndListsOfLists()
    {
        var m = new MessageData();
        // name is left null here and comes back as "", while the nested lists keep their shape.
        m.AddObject(new Grid { rows = { new List<int> { 1, 2 }, new List<int> { 3 } }, id = 9 });

        var grid = new Grid();
        MessageData.CreateMessage(m.ToDataBytes()).Pakcet2Object(grid);
        Assert.Equal(("", "1,2;3", 9), (grid.name, string.Join(";", grid.rows.ConvertAll(r => string.Join(",", r))), grid.id));
    }

    [Fact]
    public void TableDecimalsReadTheSameUnderACommaLocale()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // de-DE uses a comma decimal, so the test checks that "1.5" still reads as 1.5. The
        // culture is restored in finally so it does not leak into other tests.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            Assert.Equal(1.5f, TableFileReader.Instance.GetCurrentAnalystd().Convert2Object(typeof(float), "1.5"));
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    class Runner : MonoBehaviour { }

    static Runner NewRunner()
    {
        // With no scene builder the "Test" scene starts empty, and a bare MonoBehaviour hosts the
        // coroutines.
        PlayerLoop.SceneBuilder = null;
        PlayerLoop.Start("Test");
        PlayerLoop.Step();
        return new GameObject("runner").AddComponent<Runner>();
    }

    [Fact]
    public void HTimerCoroutinesFollowTheSimulatedClock()
    {
        Runner runner = NewRunner();
        float firedAt = -1;
        int ticks = 0, intervals = 0;
        bool ended = false;
        runner.StartCoroutine(HTimer.Timing(1f, () => firedAt = Time.time));
        runner.StartCoroutine(HTimer.InTiming(0.11f, () => ticks++, () => ended = true));
        runner.StartCoroutine(HTimer.IntervalTiming(1f, 0.25f, () => intervals++));

        // After 0.6 simulated seconds the one-second Timing has not fired yet, while the other two
        // have run. After 1.2 seconds it has fired, at most 0.03 past the one-second mark.
        PlayerLoop.RunFor(0.6f);
        Assert.Equal(-1, firedAt);
        Assert.Equal(6, ticks);
        Assert.True(ended);
        Assert.Equal(2, intervals);
        PlayerLoop.RunFor(0.6f);
        Assert.InRange(firedAt, 1.0f, 1.03f);
        Assert.Equal(4, intervals);
    }

    [Fact]
    public void TaskTimerEndsAfterItsMillisecondsAndTicksTheSecondsPassed()
    {
        var ticks = new List<float>();
        var ended = new System.Threading.ManualResetEventSlim();
        // The task runs on another thread, so the list is locked and the wait is capped at 5000
        // ms. The first tick passes the seconds elapsed, 0.05.
        HTimerTask.Instance.InTiming(200, 0.05f, t => { lock (ticks) ticks.Add(t); }, ended.Set).Start();
        Assert.True(ended.Wait(5000));
        lock (ticks) Assert.Equal(0.05f, ticks[0], 3);
    }

    public class Pooled : IObjectOperateListener
    {
        public int gets, recycles;
        public void OnObjectGet() { gets++; }
        public void OnObjectRecycle() { recycles++; }
    }

    [Fact]
    public void HObjectPoolKeepsItsMinimumAndRaisesEvents()
    {
        HObjectPool<Pooled> pool = BerryObjectPool.CreateObjectPool<Pooled>("test");
        Assert.Same(pool, BerryObjectPool.GetObjectPool<Pooled>("test"));
        var recycled = new List<Pooled>();
        // The recycle event fires on every RecycleObject call, which gives 3 by the end, including
        // objects the pool never handed out.
        pool.SetOnRecycleEvent(p => recycled.Add(p));
        var first = pool.GetObject();
        Assert.Equal(1, first.gets);
        pool.RecycleObject(first);
        pool.RecycleObject(new Pooled());
        Assert.False(pool.HasNext());
        Assert.NotSame(first, pool.GetObject());
        pool.RecycleObject(new Pooled());
        Assert.Same(first, pool.GetObject());
        Assert.Equal((2, 1), (first.gets, first.recycles));
        Assert.Equal(3, recycled.Count);
        // Destroying the pool removes it from the registry by name.
        BerryObjectPool.DestroyObjectPool("test");
        Assert.False(BerryObjectPool.HasObjectPool("test"));
    }

    [Fact]
    public void BerryFrameWorkConfigReadsItsText()
    {
        Assert.Equal("UI/Prefabs/", BerryFrameWorkConfig.PrefabsPath);
        Assert.Equal(0, BerryFrameWorkConfig.UiDisplayMode);
    }
}
