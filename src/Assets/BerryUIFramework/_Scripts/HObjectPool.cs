/*
 * Queue-based pool that hands out recycled instances, or new ones made through Activator with the
 * parameterless constructor. HasNext keeps a reserve of min objects (default 2), so GetObject
 * dequeues only when the queue holds more than min. Optional get and recycle callbacks let callers
 * react as objects move in and out. GetObject and RecycleObject also call the
 * IObjectOperateListener hooks so objects can reset themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class HObjectPool<T>  
{
    Queue<T> pool = new Queue<T>();
    int min = 2;
  
    public void SetMaxObjectNum(int max)
    {
       
    }
    public void SetMinObejctNum(int min)
    {
        this.min = min;
    }
    public void PutObject(T obj)
    {
        pool.Enqueue(obj);
    }

    private Action<T> onRecyleEvent;
    private Action<T> onGetEvent;
    /// <summary>
    /// 回收
    /// </summary>
    /// <param name="obj"></param>
    public void RecycleObject(T obj)
    {
        // A null object is not queued, yet the recycle callback below still receives it.
        if(obj!=null)
        pool.Enqueue(obj);
        if(onRecyleEvent!=null)
        onRecyleEvent(obj);
        if ((obj) is IObjectOperateListener)
        {
            (obj as IObjectOperateListener).OnObjectRecycle();
        }
    }
    /// <summary>
    /// 获取
    /// </summary>
    /// <returns></returns>
    public T GetObject()
    {
        T ret=default(T);
        if (HasNext())
        {
            ret= pool.Dequeue();
         
        }
        else
        {
            // T needs a public parameterless constructor; otherwise Activator throws.
            ret = (T)Activator.CreateInstance(typeof(T));
          
        }
        if (onGetEvent != null)
            onGetEvent(ret);
        if (ret is IObjectOperateListener)
        {
            (ret as IObjectOperateListener).OnObjectGet();
        }
       
        return ret;
       
    }

    /// <summary>
    /// Works like GetObject but skips the IObjectOperateListener hook.
    /// </summary>
    public T GetGameObject()
    {
        T ret = default(T);
        if (HasNext())
        {
            ret = pool.Dequeue();

        }
        else
        {
            ret = (T)Activator.CreateInstance(typeof(T));

        }
        if (onGetEvent != null)
            onGetEvent(ret);
      
        return ret;

    }

    public bool HasNext()
    {
        bool ret = true;
        // With min 2, a queue of 2 reports false and a queue of 3 reports true, so the last min
        // objects stay queued.
        if (pool.Count <= min)
        {
            ret = false;
        }
        return ret;
    }
    public T[] GetAllUnuseObjects()
    {
      return  pool.ToArray();
    }

    public void SetOnRecycleEvent(Action<T> onRecyle)
    {
        this.onRecyleEvent = onRecyle;
    }
    public void SetOnGetEvent(Action<T> onGet)
    {
        this.onGetEvent = onGet;
    }
    public void ClearPool()
    {
        pool.Clear();
    }
   
}
