using System.Collections.Generic;
using System.Threading;

namespace GalbeMex.Collections
{
    /// <summary>
    /// Thread-safe queue for one consumer: Wait blocks until an item is there, the consumer peeks
    /// the head and dequeues it once it has been handled.
    /// </summary>
    public class BlockingQueue<T>
    {
        private readonly Queue<T> queue = new Queue<T>();

        public void Enqueue(T argItem)
        {
            lock (queue)
            {
                queue.Enqueue(argItem);
                Monitor.PulseAll(queue);
            }
        }

        /// <summary>
        /// True when an item is queued, waiting at most argMilliseconds for one.
        /// </summary>
        public bool Wait(int argMilliseconds)
        {
            lock (queue)
            {
                if (queue.Count == 0)
                    Monitor.Wait(queue, argMilliseconds);
                return queue.Count > 0;
            }
        }

        public T PeekWithoutWait()
        {
            lock (queue)
                return queue.Peek();
        }

        public T Dequeue()
        {
            lock (queue)
                return queue.Dequeue();
        }
    }
}
