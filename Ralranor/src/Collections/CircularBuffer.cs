/*
 * Keeps a fixed-size ring of bytes: writers add at the tail, readers take from the head, and both
 * indices wrap at the end of the array. Every public member except Capacity takes a private spin
 * lock and releases it in a finally block. While the lock is held, the work is done by the helpers
 * GetFreeCapacity, GetInternal and PutInternal. The lock is not reentrant, so a locked member that
 * read the public Count or FreeCapacity would spin forever. Get and Peek share GetInternal and
 * differ only in whether the head and count move on.
 */
using Ralranor.Infrastructure;
using System;
using System.Threading;

namespace Ralranor.Collections
{
    public class CircularBuffer
    {
        /// <summary>
        /// 0 when free and 1 while a thread holds the buffer; it is changed only through
        /// Interlocked in Lock and Unlock.
        /// </summary>
        private int m_Lock;
        private readonly byte[]  m_Buffer;
        private readonly int     m_Capacity;
        /// <summary>
        /// Number of bytes stored. The head equals the tail both when the buffer is empty and when
        /// it is full, and this count tells the two apart.
        /// </summary>
        private          int     m_Count;
        private          int     m_Tail;
        /// <summary>
        /// Index of the oldest stored byte, where Get, Peek and Remove start.
        /// </summary>
        private          int     m_Head;

        public CircularBuffer(int capacity)
        {
            // The capacity must be at least 1; the array is allocated once and never grows.
            Ensure.ArgumentWithinRange(capacity, 1, Int32.MaxValue, "capacity");

            m_Capacity = capacity;
            m_Count    = 0;
            m_Buffer   = new byte[capacity];
        }

        public int Count
        {
            get
            {
                Lock();
                try
                {
                    return m_Count;
                }
                finally
                {
                    Unlock();
                }
            }
        }

        public int Capacity
        {
            get { return m_Capacity; }
        }

        public int FreeCapacity
        {
            get
            {
                Lock();
                try
                {
                    return GetFreeCapacity();
                }
                finally
                {
                    Unlock();
                }
            }
        }

        public void Clear()
        {
            Lock();
            try
            {
                m_Tail = m_Head = 0;
                m_Count = 0;
            }
            finally
            {
                Unlock();
            }
        }

        public int Get(byte[] buffer)
        {
            Ensure.ArgumentNotNull(buffer, "buffer");

            return Get(buffer, 0, buffer.Length);
        }

        public int Get(byte[] buffer, int offset, int count)
        {
            Ensure.ArgumentNotNull(buffer, "buffer");
            Ensure.ArgumentWithinRange(offset, 0, buffer.Length, "offset");
            Ensure.ArgumentWithinRange(offset + count, 0, buffer.Length, "count");

            Lock();
            try
            {
                // Returns the number of bytes actually copied and removed, which is at most the
                // stored count.
                return GetInternal(buffer, offset, count, true);
            }
            finally
            {
                Unlock();
            }
        }

        public int Peek(byte[] buffer)
        {
            Ensure.ArgumentNotNull(buffer, "buffer");

            return Peek(buffer, 0, buffer.Length);
        }

        public int Peek(byte[] buffer, int offset, int count)
        {
            Ensure.ArgumentNotNull(buffer, "buffer");
            Ensure.ArgumentWithinRange(offset, 0, buffer.Length, "offset");
            Ensure.ArgumentWithinRange(offset + count, 0, buffer.Length, "count");

            Lock();
            try
            {
                // Same copy as Get, but the head and count stay unchanged, so the same bytes can
                // be read again.
                return GetInternal(buffer, offset, count, false);
            }
            finally
            {
                Unlock();
            }
        }

        public void Put(byte[] buffer)
        {
            Ensure.ArgumentNotNull(buffer, "buffer");
            Put(buffer, 0, buffer.Length);
        }

        public void Put(byte[] buffer, int offset, int count)
        {
            Ensure.ArgumentNotNull(buffer, "buffer");
            Ensure.ArgumentWithinRange(offset, 0, buffer.Length, "offset");
            Ensure.ArgumentWithinRange(offset + count, 0, buffer.Length, "count");

            Lock();
            try
            {
                // All or nothing: when the data does not fit, nothing is written.
                if (count > GetFreeCapacity())
                {
                    throw new ArgumentException("Der Ringpuffer enthält nicht genug Platz!");
                }

                PutInternal(buffer, offset, count);
            }
            finally
            {
                Unlock();
            }
        }

        public bool TryPut(byte[] buffer)
        {
            Ensure.ArgumentNotNull(buffer, "buffer");

            return TryPut(buffer, 0, buffer.Length);
        }

        public bool TryPut(byte[] buffer, int offset, int count)
        {
            Ensure.ArgumentNotNull(buffer, "buffer");
            Ensure.ArgumentWithinRange(offset, 0, buffer.Length, "offset");
            Ensure.ArgumentWithinRange(offset + count, 0, buffer.Length, "count");

            Lock();
            try
            {
                // Same check as Put, but reported as false instead of an exception, and the buffer
                // is left untouched.
                if (count > GetFreeCapacity())
                {
                    return false;
                }
                else
                {
                    PutInternal(buffer, offset, count);
                    return true;
                }
            }
            finally
            {
                Unlock();
            }
        }

        public int Remove(int count)
        {
            Ensure.ArgumentWithinRange(count, 0, Int32.MaxValue, "count");

            Lock();
            try
            {
                // Asking for more than is stored empties the buffer and returns only the stored
                // count; for example, asking for 10 with 4 stored returns 4.
                if (count > m_Count)
                {
                    count = m_Count;
                    m_Tail = m_Head = m_Count = 0;
                    return count;
                }

                // When the head is before the tail the stored bytes do not wrap, so the head moves
                // without a modulo. Otherwise it wraps: with capacity 8, head 6 and a removal of
                // 3, the head becomes (6 + 3) % 8 = 1.
                if (m_Head < m_Tail)
                {
                    m_Head += count;
                }
                else
                {
                    m_Head = (m_Head + count) % m_Capacity;
                }

                m_Count -= count;
                return count;
            }
            finally
            {
                Unlock();
            }
        }

        private int GetFreeCapacity()
        {
            return m_Capacity - m_Count;
        }

        private int GetInternal(byte[] data, int offset, int count, bool remove)
        {
            // Never copies more than is stored, so an empty buffer yields 0.
            count = Math.Min(count, m_Count);

            // can not cross the buffer edge
            if ((m_Head + count) <= m_Capacity)
            {
                Buffer.BlockCopy(m_Buffer, m_Head, data, offset, count);

                if (remove)
                {
                    m_Head  += count;
                    m_Count -= count;
                }
            }
            else
            {
                // crossing the buffer edge
                int director = m_Capacity - m_Head;
                int second   = count - director;

                // The copy splits at the array end. With capacity 8, head 6 and count 5, director
                // is 2 (indices 6 and 7) and second is 3 (indices 0 to 2), so the head ends at 3.
                Buffer.BlockCopy(m_Buffer, m_Head, data, offset, director);
                Buffer.BlockCopy(m_Buffer, 0, data, offset + director, second);

                if (remove)
                {
                    m_Head = second;
                    m_Count -= count;
                }
            }

            return count;
        }

        private void PutInternal(byte[] data, int offset, int count)
        {
            // can not cross buffer edge
            if ((m_Tail + count) <= m_Capacity)
            {
                Buffer.BlockCopy(data, offset, m_Buffer, m_Tail, count);
                m_Tail += count;
            }
            else
            {
                // crossing the buffer edge
                int director = m_Capacity - m_Tail;
                int second   = count - director; 
                
                // With capacity 8, tail 6 and count 5, two bytes fill indices 6 and 7, three go to
                // indices 0 to 2, and the tail ends at 3. The callers have already checked that
                // count fits the free space, so the wrapped part cannot overwrite unread bytes.
                Buffer.BlockCopy(data, offset, m_Buffer, m_Tail, director);
                Buffer.BlockCopy(data, offset + director, m_Buffer, 0, second);

                m_Tail = second;
            }

            m_Count += count;
        }

        private void Lock()
        {
            // Spins until it swaps 0 for 1; between tries, Thread.Sleep(0) gives the rest of the
            // time slice to other ready threads.
            while (Interlocked.CompareExchange(ref m_Lock, 1, 0) != 0)
            {
                Thread.Sleep(0);
            }
        }

        private void Unlock()
        {
            // Interlocked.Exchange is a full fence, so writes made under the lock are visible to
            // the next holder.
            Interlocked.Exchange(ref m_Lock, 0);
        }
    }
}
