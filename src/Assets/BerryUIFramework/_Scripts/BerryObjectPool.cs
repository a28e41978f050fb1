/*
 * Registry of named HObjectPool instances, shared through one static dictionary keyed by pool
 * name. Pools are stored as object, so the getters cast back with as. They return null when the
 * name is absent or was registered with a different element type. CreateObjectPool and
 * GetAndCreateObjectPool both return the existing pool for a known name rather than adding a
 * second.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;

public class BerryObjectPool
{
    static Dictionary<string, object> objectPoolMap = new Dictionary<string, object>();
    public static HObjectPool<T> CreateObjectPool<T>(string poolName)
    {
        HObjectPool<T> pool = null;
        if (!objectPoolMap.ContainsKey(poolName))
        {

         pool = new HObjectPool<T>();
         objectPoolMap.Add(poolName, pool);
        
        }
        else
        {
            pool=GetObjectPool<T>(poolName);
        }
        return pool;
    }
    
    public static HObjectPool<T> GetObjectPool<T>(string poolName)
    {
        HObjectPool<T> pool = null;
        if (objectPoolMap.ContainsKey(poolName))
        {
             pool = objectPoolMap[poolName]as HObjectPool<T>;
        }
        return pool;
    }
 
    public static HObjectPool<T> GetAndCreateObjectPool<T>(string poolName)
    {
        HObjectPool<T> pool = null;
        if (objectPoolMap.ContainsKey(poolName))
        {
            pool = objectPoolMap[poolName] as HObjectPool<T>;
        }
     else
        {
          pool= CreateObjectPool<T>(poolName);
        }

        return pool;
    }

    public static bool HasObjectPool(string poolName)
    {
        return objectPoolMap.ContainsKey(poolName);
    }

    public static void DestroyObjectPool(string poolName)
    {
        if (objectPoolMap.ContainsKey(poolName))
        {
            // Only drops the registry entry; objects already queued in that pool are left as they
            // are.
            objectPoolMap.Remove(poolName);
        }
    }

    public static void DestroyAllObjectPool()
    {
        objectPoolMap.Clear();
    }
}
