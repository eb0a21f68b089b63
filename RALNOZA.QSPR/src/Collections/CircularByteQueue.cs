using System;
using System.Collections.Generic;

namespace RALNOZA.QSPR.Collections
{
    /// <summary>
    /// Keeps at most queueSize bytes; when full, each new byte drops the oldest. All access is
    /// under a lock on the inner queue.
    /// </summary>
    public class CircularByteQueue
    {
        private Queue<byte> queue = new Queue<byte>();
        private int queueSize;

        public CircularByteQueue(int queueSize)
        {
            if (queueSize <= 0)
            {
                throw new Exception("CircularByteQueue(): Queue Size Is <= Zero");
            }
            this.queueSize = queueSize;
        }

        /// <summary>
        /// Returns false if it overwrites an existing entry in the circular queue
        /// because of overflow at the queue tail
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool EnqueueByte(byte data)
        {
            bool didNotOverwrite = true;
            lock (queue)
            {
                if (queue.Count == queueSize)
                {
                    queue.Dequeue();
                    didNotOverwrite = false;
                }
                queue.Enqueue(data);
            }
            return didNotOverwrite;
        }

        /// <summary>
        /// Returns false if it overwrites an existing entry in the circular queue
        /// because of overflow at the queue tail
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool EnqueueBytes(ref byte[] data, int count)
        {
            // With count up to queueSize, a batch never overwrites bytes from its own call. The
            // caller must ensure count <= data.Length.
            if (count > queueSize)
            {
                throw new Exception("EnqueueBytes(): Count > Queue Size");
            }

            bool didNotOverwrite = true;
            lock (queue)
            {
                // The whole batch is added under one lock, so other threads never see it
                // half-written.
                for (int i = 0; i < count; i++)
                {
                    if (queue.Count == queueSize)
                    {
                        queue.Dequeue();
                        didNotOverwrite = false;
                    }
                    queue.Enqueue(data[i]);
                }
            }
            return didNotOverwrite;
        }

        /// <summary>
        /// Returns false when the queue is empty, and true when a byte was dequeued
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool DequeueByte(ref byte data)
        {
            lock (queue)
            {
                if (queue.Count == 0)
                {
                    return false;
                }
                data = queue.Dequeue();
            }
            return true;
        }

        /// <summary>
        /// Returns the number of bytes dequeued, which is less than maxCount
        /// if the queue runs empty
        /// </summary>
        /// <param name="data"></param>
        /// <param name="maxCount"></param>
        /// <returns></returns>
        public int DequeueBytes(ref byte[] data, int maxCount)
        {
            lock(queue)
            {
                // data must hold at least maxCount bytes; a shorter array throws partway, after
                // some bytes have already been removed.
                for (int i = 0; i < maxCount; i++)
                {
                    if (queue.Count == 0)
                    {
                        return i;
                    }
                    data[i] = queue.Dequeue();
                }
            }
            return maxCount;
        }

        public int GetCount()
        {
            int size;
            lock (queue)
            {
                size = queue.Count;
            }
            return size;
        }
    }
}
