/*
 * Hands out int ids: recycled ones first, in the order they came back, otherwise fresh ones
 * counting up from ID8Index through a single static BUIDPool.
 */
using System.Collections.Generic;
namespace BerryServer
{
    public class BUID
    {
        private static BUIDPool idPool = new BUIDPool();
        public static int createBUID()
        {
            return idPool.create();
        }

        public static void recycleID(int id)
        {
            idPool.recycle(id);
        }
    }

    class BUIDPool
    {
        private int ID8Index = 10000000;
        Queue<int> IDPool = new Queue<int>();

        public int create()
        {
            if (IDPool.Count > 0)
            {
                return IDPool.Dequeue();
            }
            else
            {
                // The counter is pre-incremented, so the first fresh id is 10000001.
                return ++ID8Index;
            }
        }

        public void recycle(int id)
        {
            IDPool.Enqueue(id);
        }
    }
}
