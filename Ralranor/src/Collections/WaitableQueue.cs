using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Ralranor.Infrastructure;
using Ralranor.Threading;

namespace Ralranor.Collections
{
    /// <summary>
    /// Queue whose public members lock SyncRoot. Its event is set on every enqueue and reset
    /// whenever the queue becomes empty, so consumers can wait on EnqueuedEvent instead of polling.
    /// The event holds a native handle, so dispose the queue when done.
    /// </summary>
    public class WaitableQueue : Queue, IDisposable
    {
        #region Construction and Destruction

        public WaitableQueue()
        {
            // Create the NativeEvent objects.
            m_EnqueuedEvent = new NativeEvent(false, false, null);
        }

        /// <summary>
        /// Runs only when Dispose was not called, and closes the event handle as well.
        /// </summary>
        ~WaitableQueue()
        {
            Dispose(false);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            // Repeated calls do nothing. Both the finalizer and Dispose close the event; the
            // disposing flag makes no difference here.
            if (!m_Disposed)
            {
                // Dispose of events.
                if (m_EnqueuedEvent != null)
                {
                    m_EnqueuedEvent.Close();
                    // After disposal every member checks m_Disposed first and throws
                    // ObjectDisposedException, so the null event is never reached.
                    m_EnqueuedEvent = null;
                }

                m_Disposed = true;
            }
        }

        private void VerifyNotDisposed()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException("WaitableQueue");
            }
        }

        #endregion

        #region Public Properties

        public NativeEvent EnqueuedEvent
        {
            get
            {
                VerifyNotDisposed();

                // Waiting on this event does not take the lock. After a wake-up another consumer
                // may already have emptied the queue, so Dequeue can still return null.
                return m_EnqueuedEvent;
            }
        }

        /// <summary>
        /// Overridden so that it locks. Dequeue calls it while already holding SyncRoot, which
        /// works because Monitor is reentrant.
        /// </summary>
        public override Int32 Count
        {
            get
            {
                VerifyNotDisposed();

                Boolean lockTaken = false;
                Int32 iResult;
                try
                {
                    // Lock ourselves so that we access only one member at a
                    // time because our member functions are accessed on
                    // multiple threads and this could cause race conditions.
                    Monitor.Enter(SyncRoot, ref lockTaken);

                    // Get the base class' member count of the queue.
                    iResult = base.Count;
                }
                finally
                {
                    // Always check to see if the lock was taken before
                    // releasing it to avoid a deadlock.
                    if (lockTaken)
                    {
                        Monitor.Exit(SyncRoot);
                    }
                }

                return iResult;
            }
        }

        public override void Clear()
        {
            VerifyNotDisposed();

            Boolean lockTaken = false;
            try
            {
                // Lock ourselves so that we access only one member at a
                // time because our member functions are accessed on
                // multiple threads and this could cause race conditions.
                Monitor.Enter(SyncRoot, ref lockTaken);

                // Clear the queue.
                base.Clear();

                // Since there are zero elements left in the queue, we
                // need to reset all of the wait handles to notify the
                // waiting threads that they should continue to wait.
                m_EnqueuedEvent.Reset();
            }
            finally
            {
                // Always check to see if the lock was taken before
                // releasing it to avoid a deadlock.
                if (lockTaken)
                {
                    Monitor.Exit(SyncRoot);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Null elements are rejected, so a null result from Dequeue or Peek always means the queue
        /// was empty.
        /// </summary>
        public override void Enqueue(object element)
        {
            VerifyNotDisposed();
            Ensure.ArgumentNotNull(element, "element");

            Boolean lockTaken = false;
            try
            {
                 // Lock ourselves so that we access only one member at a
                 // time because our member functions are accessed on
                 // multiple threads and this could cause race conditions.
                 Monitor.Enter(SyncRoot, ref lockTaken);
 
                 // Add the item to the base class' queue.
                 base.Enqueue(element);
 
                 // Set the wait handle to notify the waiting thread that
                 // there are more items in the queue.
                 m_EnqueuedEvent.Set();
            }
            finally
            {
                 // Always check to see if the lock was taken before
                 // releasing it to avoid a deadlock.
                 if (lockTaken)
                 {
                     Monitor.Exit(SyncRoot);
                 }
             }
         }

        public void EnqueueRange(ICollection elements)
        {
            VerifyNotDisposed();
            Ensure.ArgumentNotNull(elements, "elements");
            // Every element is checked before the lock is taken, so a rejected collection leaves
            // the queue untouched.
            Ensure.ListContainsNotNull(elements, "elements");

            // All elements are added under one lock, so consumers never see a partial range. The
            // event is set once at the end.
            Boolean lockTaken = false;
            try
            {
                // Lock ourselves so that we access only one member at a
                // time because our member functions are accessed on
                // multiple threads and this could cause race conditions.
                Monitor.Enter(SyncRoot, ref lockTaken);

                // Add the items to the base class' queue.
                foreach (var element in elements)
                    base.Enqueue(element);

                // Set the wait handle to notify the waiting thread that
                // there are more items in the queue.
                m_EnqueuedEvent.Set();
            }
            finally
            {
                // Always check to see if the lock was taken before
                // releasing it to avoid a deadlock.
                if (lockTaken)
                {
                    Monitor.Exit(SyncRoot);
                }
            }
        }

        /// <summary>
        /// Unlike Queue.Dequeue, returns null on an empty queue instead of throwing.
        /// </summary>
        public override object Dequeue()
        {
            VerifyNotDisposed();

            Object oResult = null;

            Boolean lockTaken = false;
            try
            {
                // Lock ourselves so that we access only one member at a
                // time because our member functions are accessed on
                // multiple threads and this could cause race conditions.
                Monitor.Enter(SyncRoot, ref lockTaken);

                // Count re-enters the lock this thread already holds.
                if (Count > 0)
                {
                    // Remove the first item from the queue.
                    oResult = base.Dequeue();

                    // Reset only when this call took the last element, so the event stays set
                    // while anything is left.
                    if (Count == 0)
                    {
                        // Reset the enqueued event to notify the waiting
                        // threads to wait until there are more elements.
                        m_EnqueuedEvent.Reset();
                    }
                }
            }
            finally
            {
                // Always check to see if the lock was taken before
                // releasing it to avoid a deadlock.
                if (lockTaken)
                {
                    Monitor.Exit(SyncRoot);
                }
            }

            return oResult;
        }

        /// <summary>
        /// Like Dequeue, returns null on an empty queue instead of throwing.
        /// </summary>
        public override object Peek()
        {
            VerifyNotDisposed();

            Object oResult = null;

            Boolean lockTaken = false;
            try
            {
                // Lock ourselves so that we access only one member at a
                // time because our member functions are accessed on
                // multiple threads and this could cause race conditions.
                Monitor.Enter(SyncRoot, ref lockTaken);

                // Try to peek the first element if there are any elements.
                if (Count > 0)
                {
                    oResult = base.Peek();
                }
            }
            finally
            {
                // Always check to see if the lock was taken before
                // releasing it to avoid a deadlock.
                if (lockTaken)
                {
                    Monitor.Exit(SyncRoot);
                }
            }

            return oResult;
        }

        public override Boolean Contains(Object obj)
        {
            VerifyNotDisposed();

            Boolean lockTaken = false;
            Boolean isContained;

            try
            {
                // Lock ourselves so that we access only one member at a
                // time because our member functions are accessed on
                // multiple threads and this could cause race conditions.
                Monitor.Enter(SyncRoot, ref lockTaken);

                isContained = base.Contains(obj);
            }
            finally
            {
                // Always check to see if the lock was taken before
                // releasing it to avoid a deadlock.
                if (lockTaken)
                {
                    Monitor.Exit(SyncRoot);
                }
            }

            return isContained;
        }

        /// <summary>
        /// Returns a snapshot copied under the lock. Use it in place of enumeration.
        /// </summary>
        public override Object[] ToArray()
        {
            VerifyNotDisposed();

            Boolean lockTaken = false;
            Object[] aresult;
            try
            {
                // Lock ourselves so that we access only one member at a
                // time because our member functions are accessed on
                // multiple threads and this could cause race conditions.
                Monitor.Enter(SyncRoot, ref lockTaken);

                // Make our base class do the work.
                aresult = base.ToArray();
            }
            finally
            {
                // Always check to see if the lock was taken before
                // releasing it to avoid a deadlock.
                if (lockTaken)
                {
                    Monitor.Exit(SyncRoot);
                }
            }

            return aresult;
        }

        public override void CopyTo(Array array, Int32 index)
        {
            VerifyNotDisposed();

            Boolean lockTaken = false;
            try
            {
                // Lock ourselves so that we access only one member at a
                // time because our member functions are accessed on
                // multiple threads and this could cause race conditions.
                Monitor.Enter(SyncRoot, ref lockTaken);

                // Make our base class do the work.
                base.CopyTo(array, index);
            }
            finally
            {
                // Always check to see if the lock was taken before
                // releasing it to avoid a deadlock.
                if (lockTaken)
                {
                    Monitor.Exit(SyncRoot);
                }
            }
        }

        public override IEnumerator GetEnumerator()
        {
            // foreach over the queue throws here. Take a snapshot with ToArray instead.
            throw new NotSupportedException("Enumeration wird nicht unterstützt");
        }

        public void Dispose()
        {
            Dispose(true);

            // The event is already closed, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private Variables

        private Boolean m_Disposed;
        private NativeEvent m_EnqueuedEvent;

        #endregion
    }

    /// <summary>
    /// Typed variant built on the non-generic Queue. Type checks come from Enqueue(object) casting
    /// to T. Dequeue, Peek and ToArray are declared new, so when called through a Queue reference
    /// the base versions run without this lock and without resetting the event.
    /// </summary>
    public class WaitableQueue<T> : Queue, IDisposable
    {
        #region Construction and Destruction

        public WaitableQueue()
        {
            // Create the NativeEvent objects.
            m_EnqueuedEvent = new NativeEvent(false, false, null);
        }

        ~WaitableQueue()
        {
            Dispose(false);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            if (!m_Disposed)
            {
                // Dispose of events.
                if (m_EnqueuedEvent != null)
                {
                    m_EnqueuedEvent.Close();
                    m_EnqueuedEvent = null;
                }

                m_Disposed = true;
            }
        }

        private void VerifyNotDisposed()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException("WaitableQueue");
            }
        }

        #endregion

        #region Public Properties

        public NativeEvent EnqueuedEvent
        {
            get
            {
                VerifyNotDisposed();

                return m_EnqueuedEvent;
            }
        }

        public override Int32 Count
        {
            get
            {
                VerifyNotDisposed();

                Boolean lockTaken = false;
                Int32 iResult;
                try
                {
                    // Lock ourselves so that we access only one member at a
                    // time because our member functions are accessed on
                    // multiple threads and this could cause race conditions.
                    Monitor.Enter(SyncRoot, ref lockTaken);

                    // Get the base class' member count of the queue.
                    iResult = base.Count;
                }
                finally
                {
                    // Always check to see if the lock was taken before
                    // releasing it to avoid a deadlock.
                    if (lockTaken)
                    {
                        Monitor.Exit(SyncRoot);
                    }
                }

                return iResult;
            }
        }

        public override void Clear()
        {
            VerifyNotDisposed();

            Boolean lockTaken = false;
            try
            {
                // Lock ourselves so that we access only one member at a
                // time because our member functions are accessed on
                // multiple threads and this could cause race conditions.
                Monitor.Enter(SyncRoot, ref lockTaken);

                // Clear the queue.
                base.Clear();

                // Since there are zero elements left in the queue, we
                // need to reset all of the wait handles to notify the
                // waiting threads that they should continue to wait.
                m_EnqueuedEvent.Reset();
            }
            finally
            {
                // Always check to see if the lock was taken before
                // releasing it to avoid a deadlock.
                if (lockTaken)
                {
                    Monitor.Exit(SyncRoot);
                }
            }
        }

        #endregion

        #region Public Methods

        public void Enqueue(T element)
        {
            VerifyNotDisposed();
            // For a value type T the element is boxed and never null, so this only rejects null
            // references.
            Ensure.ArgumentNotNull(element, "element");

            Boolean lockTaken = false;
            try
            {
                // Lock ourselves so that we access only one member at a
                // time because our member functions are accessed on
                // multiple threads and this could cause race conditions.
                Monitor.Enter(SyncRoot, ref lockTaken);

                // Add the item to the base class' queue.
                base.Enqueue(element);

                // Set the wait handle to notify the waiting thread that
                // there are more items in the queue.
                m_EnqueuedEvent.Set();
            }
            finally
            {
                // Always check to see if the lock was taken before
                // releasing it to avoid a deadlock.
                if (lockTaken)
                {
                    Monitor.Exit(SyncRoot);
                }
            }
        }

        public override void Enqueue(Object element)
        {
            // A value of another type throws InvalidCastException here, before anything is
            // enqueued.
            Enqueue((T) element);
        }

        public void EnqueueRange(IList<T> elements)
        {
            VerifyNotDisposed();
            Ensure.ArgumentNotNull(elements, "elements");
            Ensure.ArgumentNotNullOrEmptyList(elements, "elements");

            // All elements are added under one lock, and the event is set once at the end.
            Boolean lockTaken = false;
            try
            {
                // Lock ourselves so that we access only one member at a
                // time because our member functions are accessed on
                // multiple threads and this could cause race conditions.
                Monitor.Enter(SyncRoot, ref lockTaken);

                // Add the items to the base class' queue.
                foreach (T element in elements)
                    base.Enqueue(element);

                // Set the wait handle to notify the waiting thread that
                // there are more items in the queue.
                m_EnqueuedEvent.Set();
            }
            finally
            {
                // Always check to see if the lock was taken before
                // releasing it to avoid a deadlock.
                if (lockTaken)
                {
                    Monitor.Exit(SyncRoot);
                }
            }
        }

        public new T Dequeue()
        {
            VerifyNotDisposed();

            // Returns default(T) on an empty queue. For value types this cannot be told apart from
            // a stored default value.
            T oResult = default(T);

            Boolean lockTaken = false;
            try
            {
                // Lock ourselves so that we access only one member at a
                // time because our member functions are accessed on
                // multiple threads and this could cause race conditions.
                Monitor.Enter(SyncRoot, ref lockTaken);

                if (Count > 0)
                {
                    // Remove the first item from the queue.
                    oResult = (T) base.Dequeue();

                    // Reset only when this call took the last element.
                    if (Count == 0)
                    {
                        // Reset the enqueued event to notify the waiting
                        // threads to wait until there are more elements.
                        m_EnqueuedEvent.Reset();
                    }
                }
            }
            finally
            {
                // Always check to see if the lock was taken before
                // releasing it to avoid a deadlock.
                if (lockTaken)
                {
                    Monitor.Exit(SyncRoot);
                }
            }

            return oResult;
        }

        public new T Peek()
        {
            VerifyNotDisposed();

            T oResult = default(T);

            Boolean lockTaken = false;
            try
            {
                // Lock ourselves so that we access only one member at a
                // time because our member functions are accessed on
                // multiple threads and this could cause race conditions.
                Monitor.Enter(SyncRoot, ref lockTaken);

                // Try to peek the first element if there are any elements.
                if (Count > 0)
                {
                    // Returns default(T) when empty instead of throwing.
                    oResult = (T) base.Peek();
                }
            }
            finally
            {
                // Always check to see if the lock was taken before
                // releasing it to avoid a deadlock.
                if (lockTaken)
                {
                    Monitor.Exit(SyncRoot);
                }
            }

            return oResult;
        }

        /// <summary>
        /// Overload for T only. Queue's Contains(object) is not overridden here and runs without
        /// the lock.
        /// </summary>
        public Boolean Contains(T obj)
        {
            VerifyNotDisposed();

            Boolean lockTaken = false;
            Boolean isContained;

            try
            {
                // Lock ourselves so that we access only one member at a
                // time because our member functions are accessed on
                // multiple threads and this could cause race conditions.
                Monitor.Enter(SyncRoot, ref lockTaken);

                isContained = base.Contains(obj);
            }
            finally
            {
                // Always check to see if the lock was taken before
                // releasing it to avoid a deadlock.
                if (lockTaken)
                {
                    Monitor.Exit(SyncRoot);
                }
            }

            return isContained;
        }

        public new T[] ToArray()
        {
            VerifyNotDisposed();

            Boolean lockTaken = false;
            T[] aresult;
            try
            {
                // Lock ourselves so that we access only one member at a
                // time because our member functions are accessed on
                // multiple threads and this could cause race conditions.
                Monitor.Enter(SyncRoot, ref lockTaken);

                // Make our base class do the work.
                List<T> genList = new List<T>();

                // Elements are cast one by one into a typed array. This happens under the lock, so
                // the copy reflects a single moment.
                var elements = base.ToArray();
                foreach (T t in elements)
                    genList.Add(t);

                aresult = genList.ToArray();
            }
            finally
            {
                // Always check to see if the lock was taken before
                // releasing it to avoid a deadlock.
                if (lockTaken)
                {
                    Monitor.Exit(SyncRoot);
                }
            }

            return aresult;
        }

        public override void CopyTo(Array array, Int32 index)
        {
            VerifyNotDisposed();

            Boolean lockTaken = false;
            try
            {
                // Lock ourselves so that we access only one member at a
                // time because our member functions are accessed on
                // multiple threads and this could cause race conditions.
                Monitor.Enter(SyncRoot, ref lockTaken);

                // Make our base class do the work.
                base.CopyTo(array, index);
            }
            finally
            {
                // Always check to see if the lock was taken before
                // releasing it to avoid a deadlock.
                if (lockTaken)
                {
                    Monitor.Exit(SyncRoot);
                }
            }
        }

        public override IEnumerator GetEnumerator()
        {
            // Enumeration is refused here too; use ToArray.
            throw new NotSupportedException("Enumeration wird nicht unterstützt");
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private Variables

        private Boolean m_Disposed;
        private NativeEvent m_EnqueuedEvent;

        #endregion
    }
}
