/*
 * Keeps window registrations and show order separately for each scene, keyed by the active scene's
 * name, through one lazily created shared instance. RegistWindow is the only method that creates a
 * scene's HWindowData, and most other methods index DataMap directly, so a window must be
 * registered in the current scene before PushWindow, PopWindow, CloneData or the count methods
 * run. PushWindow and PopWindow reorder the active stack according to each window's displayType,
 * finishing or saving the windows they displace. They then reassign mouse depth from stack
 * position. CloneData and InitWindowData snapshot the active scene's collections and later install
 * a snapshot back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HWindowManager
{
    /// <summary>
    /// Created on first read of Instance, with no locking. The constructor is public, so any other
    /// instance would hold its own separate DataMap.
    /// </summary>
    private static HWindowManager instance = null;
    public static HWindowManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new HWindowManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Scene name to that scene's windows. Entries are added only by RegistWindow and are never
    /// removed, only emptied.
    /// </summary>
    private Dictionary<string, HWindowData> DataMap = new Dictionary<string,HWindowData>();



    public HWindowManager()
    {

    }
    
    /// <summary>
    /// Works on the active scene; the overload below does the same for a named scene. A scene that
    /// never registered a window is left alone.
    /// </summary>
    public void ClearAllWindow()
    {
        if (!DataMap.ContainsKey(SceneManager.GetActiveScene().name))
            return;
        // The map is only read inside the loop and is cleared afterwards, because changing a
        // Dictionary while enumerating its keys throws.
        foreach (string key in DataMap[SceneManager.GetActiveScene().name].windowMap.Keys)
        {
            if (DataMap[SceneManager.GetActiveScene().name].windowMap[key] != null)
            {
                GameObject.Destroy(DataMap[SceneManager.GetActiveScene().name].windowMap[key].gameObject);
            }
        }
        // The scene entry itself stays in DataMap, so later registrations in this scene reuse the
        // same HWindowData.
        DataMap[SceneManager.GetActiveScene().name].windowMap.Clear();
        DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Clear();
        DataMap[SceneManager.GetActiveScene().name].windowDisStack.Clear();
    }
    /// <summary>
    /// Calls DoRefresh on every registered window whose windowStatus is Active, whether or not it
    /// sits in the active stack. Both the scene entry and each mapped window are dereferenced
    /// directly, so the scene must have an entry and the map must hold no nulls.
    /// </summary>
    public void RefirshActiveWindow()
    {
        foreach (string key in DataMap[SceneManager.GetActiveScene().name].windowMap.Keys)
        {
            if (DataMap[SceneManager.GetActiveScene().name].windowMap[key].windowStatus == WindowState.Active)
            {
                DataMap[SceneManager.GetActiveScene().name].windowMap[key].DoRefresh();
            }
        }
    }

    public void ClearAllWindow(string scene)
    {
        if (!DataMap.ContainsKey(scene))
            return;
        foreach (string key in DataMap[scene].windowMap.Keys)
        {
            if (DataMap[scene].windowMap[key] != null)
            {
                GameObject.Destroy(DataMap[scene].windowMap[key].gameObject);
            }
        }
        DataMap[scene].windowMap.Clear();
        DataMap[scene].windowActiveStack.Clear();
        DataMap[scene].windowDisStack.Clear();
    }
    public void ClearNullData()
    {

    }

    /// <summary>
    /// Copies the active scene's map and both stacks into new collections that hold the same window
    /// references. Later pushes and pops on the live stacks leave the snapshot's order untouched,
    /// but the window objects themselves are shared.
    /// </summary>
    public HWindowData CloneData()
    {
        Dictionary<string, HWindowBase> map = new Dictionary<string, HWindowBase>();

        foreach (string key in DataMap[SceneManager.GetActiveScene().name].windowMap.Keys)
        {
            map.Add(key, DataMap[SceneManager.GetActiveScene().name].windowMap[key]);
        }

        Stack<HWindowBase> activeStack = new Stack<HWindowBase>();
        // Stack.ToArray lists top first, so pushing from the last index back to index 0 rebuilds
        // the same order. For example, bottom A, then B, with C on top gives [C, B, A]; pushing A,
        // B, C puts C on top again.
        HWindowBase [] hs = DataMap[SceneManager.GetActiveScene().name].windowActiveStack.ToArray();
        for (int i = hs.Length - 1; i >= 0; i--)
        {
            activeStack.Push(hs[i]);
        }

        Stack<HWindowBase> disStack = new Stack<HWindowBase>();
        HWindowBase [] hd = DataMap[SceneManager.GetActiveScene().name].windowDisStack.ToArray();
        for (int i = hd.Length - 1; i >= 0; i--)
        {
            disStack.Push(hd[i]);
        }
        HWindowData data = new HWindowData(activeStack, disStack, map);

        return data;
    }

    /// <summary>
    /// The scene's current collections are emptied, and then data's own collection objects become
    /// the live ones, without copying. Pass a snapshot from CloneData rather than the live data: if
    /// data holds the same objects, the Clear calls empty them first. Installing one snapshot twice
    /// makes both installs share and change the same collections.
    /// </summary>
    public void InitWindowData(HWindowData data)
    {
        DataMap[SceneManager.GetActiveScene().name].windowMap.Clear();
        DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Clear();
        DataMap[SceneManager.GetActiveScene().name].windowDisStack.Clear();

        DataMap[SceneManager.GetActiveScene().name].windowMap = data.windowMap;
        DataMap[SceneManager.GetActiveScene().name].windowDisStack = data.windowDisStack;
        DataMap[SceneManager.GetActiveScene().name].windowActiveStack = data.windowActiveStack;
    }

    ///<summary>
    ///注册界面，保存此界面为本类实例的一个引用
    ///<summary>
    public bool RegistWindow(string name, HWindowBase window)
    {
        // A scene's first registration creates its HWindowData; no other method adds to DataMap.
        if (!DataMap.ContainsKey(SceneManager.GetActiveScene().name))
        {
            DataMap.Add(SceneManager.GetActiveScene().name, new HWindowData());
        }
        bool success = false;
        if (!DataMap[SceneManager.GetActiveScene().name].windowMap.ContainsKey(name))
        {
            DataMap[SceneManager.GetActiveScene().name].windowMap.Add(name, window);
            success = true;
        }
        else
        {
            // Registering an existing name replaces the stored window. Both branches set success,
            // so the method returns true in every case.
            DataMap[SceneManager.GetActiveScene().name].windowMap.Remove(name);
            DataMap[SceneManager.GetActiveScene().name].windowMap.Add(name, window);
            success = true;
        }
        return success;
    }

    ///<summary>
    ///移除界面，清楚本类实例保存的引用
    ///<summary>
    public bool RemoveWindow(string name)
    {
        bool success = false;

        // Only the name-to-window entry is dropped. A removed window can still sit in the active
        // or hidden stack until PopWindow or ClearAllWindow handles it.
        if (DataMap.ContainsKey(SceneManager.GetActiveScene().name) && DataMap[SceneManager.GetActiveScene().name].windowMap.ContainsKey(name))
        {
            DataMap[SceneManager.GetActiveScene().name].windowMap.Remove(name);
            success = true;
        }

        return success;
    }

    ///<summary>
    ///获取相应的界面，如果没有则返回NULL
    ///<summary>
    public HWindowBase GetWindow(string name)
    {
        HWindowBase window = null;

        if (DataMap.ContainsKey(SceneManager.GetActiveScene().name) && DataMap[SceneManager.GetActiveScene().name].windowMap.ContainsKey(name))
        {
            window = DataMap[SceneManager.GetActiveScene().name].windowMap[name];
        }
        else
        {
            // Missing scene entry and missing name both log this error and return null.
            Debug.LogError("don't contain the window " + name);
        }
        return window;
    }

    public T GetWindow<T>()
    {
        // The lookup uses the type's short Name without its namespace, so a window of a type named
        // ShopWindow must have been registered as "ShopWindow". A null result casts to null for a
        // reference-type T.
        System.Type type = typeof(T);
        HWindowBase window = GetWindow(type.Name);
        return (T)(object)window;
    }

    /// <summary>
    /// 是否注册了某个界面
    /// </summary>
    public bool HasWindow(string name)
    {
        return DataMap.ContainsKey(SceneManager.GetActiveScene().name) && DataMap[SceneManager.GetActiveScene().name].windowMap.ContainsKey(name);
    }

    public void PushWindow(HWindowBase window)
    {
        // A window already in the active stack returns here, so its depth is not reassigned
        // either.
        if (DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Contains(window))
        {
            return;
        }

        // The inner Contains checks for Default and DefaultTop repeat the early return, so those
        // modes just push on top. A displayType with no case, such as Base, adds nothing to the
        // stack but still receives SetDepth below.
        switch (window.displayType)
        {
            case DisplayMode.Default:

                if (!DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Contains(window))
                    DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Push(window);
                break;
            case DisplayMode.DefaultTop:
                if (!DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Contains(window))
                    DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Push(window);
                break;
            case DisplayMode.Single:
                SinglePushMode(window);
                break;
            case DisplayMode.SingleTop:
                SinglePushMode(window);
                break;
            case DisplayMode.SingleBack:
                // Every window is popped. Active non-Base windows are finished and saved in
                // windowDisStack so that PopWindow on a SingleBack window can redisplay them. Base
                // windows and inactive ones leave the stack without being saved. With bottom Base,
                // then A, with B on top, B is saved first and A last, so A ends on top of
                // windowDisStack.
                while (DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Count > 0)
                {
                    HWindowBase w = DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Pop();
                    if (w.displayType != DisplayMode.Base && w.windowStatus == WindowState.Active)
                    {
                        Debug.Log("huishou" + w.name);
                        w.Finish();
                        DataMap[SceneManager.GetActiveScene().name].windowDisStack.Push(w);
                    }
                }
                DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Push(window);
                break;
        }
        // 鼠标事件的深度，用层级来表示，随着层级的变化，动态改变深度
        window.SetDepth(DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Count);
    }

    /// <summary>
    /// Empties the whole active stack and finishes each non-Base window. Base windows are removed
    /// from the stack without Finish, and unlike SingleBack nothing is saved for redisplay.
    /// </summary>
    private void SinglePushMode(HWindowBase window)
    {
        while (DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Count > 0)
        {
            HWindowBase w = DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Pop();
            if (w.displayType != DisplayMode.Base)
            {
                w.Finish();
            }
        }

        DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Push(window);
    }

    public HWindowBase GetActiveSingleWindow()
    {
        // Peek throws InvalidOperationException on an empty stack; PeekWindow returns null in that
        // case instead.
        return DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Peek();
    }

    /// <summary>
    /// 获取显示中的界面数量
    /// </summary>
    public int GetActiveWindowCount()
    {
        return DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Count;
    }

    /// <summary>
    /// 获取所有存在的界面的数量
    /// </summary>
    public int GetExistWindowCount()
    {
        // Counts windows in the two stacks only, so registered windows that were never pushed are
        // not included.
        return DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Count + DataMap[SceneManager.GetActiveScene().name].windowDisStack.Count;
    }

    public HWindowBase PeekWindow()
    {
        HWindowBase result = null;

        if (!DataMap.ContainsKey(SceneManager.GetActiveScene().name))
            return result;
        Debug.Log(DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Count);
        if (DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Count > 0)
        {
            result = DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Peek();
        }
        return result;
    }

    /// <summary>
    /// Does nothing unless the window is in the active scene's active stack; that check also lets
    /// the Peek loops below reach the window before the stack empties.
    /// </summary>
    public void PopWindow(HWindowBase window)
    {
        Stack<HWindowBase> stack = new Stack<HWindowBase>();
        Queue<HWindowBase> queue = new Queue<HWindowBase>();

        if (!DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Contains(window))
        {
            return;
        }

        switch (window.displayType)
        {
            // Windows above the target are lifted into a temporary stack, the target is removed,
            // and the lifted ones are pushed back in their old order with depths recomputed. With
            // A, B (the target), C and D on top, C returns with depth 2 and D with depth 3.
            case DisplayMode.Default:

                while (DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Peek() != window)
                {
                    stack.Push(DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Pop());
                }
                DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Pop();

                while (stack.Count > 0)
                {
                    DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Push(stack.Pop());
                    DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Peek().SetDepth(DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Count);
                }

                stack.Clear();

                break;
            // Same removal as Default, but the windows pushed back keep their old depth values.
            case DisplayMode.Single:
                while (DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Peek() != window)
                {
                    stack.Push(DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Pop());
                }
                DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Pop();

                while (stack.Count > 0)
                {
                    DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Push(stack.Pop());
                }

                stack.Clear();
                break;
            // Every window above the target is popped and finished. The target is then removed
            // without Finish being called on it here.
            case DisplayMode.SingleTop:
                while (DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Peek() != window)
                {
                    HWindowBase w = DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Pop();
                    w.Finish();
                }

                DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Pop();

                break;
            case DisplayMode.DefaultTop:
                // The queue finishes the windows above in the order they were popped, top one
                // first.
                while (DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Count > 0 && DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Peek() != window)
                {
                    queue.Enqueue(DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Pop());
                }

                while (queue.Count > 0)
                {
                    HWindowBase w = queue.Dequeue();
                    w.Finish();
                }

                if (DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Contains(window))
                    DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Pop();
                break;
            // The target is removed and the windows above it are restored. Saved windows are then
            // redisplayed from windowDisStack until the first SingleBack one, which is shown, and
            // the method returns, leaving older saved windows for a later pop. Redisplayed windows
            // are not pushed onto the active stack here.
            case DisplayMode.SingleBack:
                while (DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Count > 0 && DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Peek() != window)
                {
                    stack.Push(DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Pop());
                }
                if (DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Count > 0)
                    DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Pop();
                while (stack.Count > 0)
                {
                    DataMap[SceneManager.GetActiveScene().name].windowActiveStack.Push(stack.Pop());
                }

                stack.Clear();
                while (DataMap[SceneManager.GetActiveScene().name].windowDisStack.Count > 0)
                {
                    HWindowBase w = DataMap[SceneManager.GetActiveScene().name].windowDisStack.Pop();
                    if (w.displayType == DisplayMode.SingleBack)
                    {
                        w.Display();
                        return;
                    }
                    else
                    {
                        w.Display();
                    }
                }
                // Reached only when no SingleBack window was saved, after the loop has already
                // emptied the stack.
                DataMap[SceneManager.GetActiveScene().name].windowDisStack.Clear();
                break;
        }
    }
}
