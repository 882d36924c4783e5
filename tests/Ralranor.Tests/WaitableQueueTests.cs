/*
 * Runs a Producer and a Consumer, both ThreadBase workers, on one WaitableQueue. The producer
 * enqueues the ints 0 to 19. The consumer wakes on the queue's EnqueuedEvent and drains it. The
 * test waits for the consumer's Done event before stopping either worker, then checks the count
 * and the order.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ralranor.Collections;
using Ralranor.Threading;
using Xunit;

namespace Ralranor.Tests
{
    public class WaitableQueueTests
    {
        private class Producer : ThreadBase
        {
            private readonly WaitableQueue m_Queue;
            private readonly int m_Count;

            public Producer(WaitableQueue queue, int count)
            {
                m_Queue = queue;
                m_Count = count;
            }

            protected override string ThreadName { get { return "Producer"; } }

            /// <summary>
            /// CheckState is called with 5 ms before each item. If it returns false, the loop ends
            /// early, so fewer than m_Count items may be enqueued.
            /// </summary>
            protected override void ThreadMethod()
            {
                for (int i = 0; i < m_Count && CheckState(TimeSpan.FromMilliseconds(5)); i++)
                {
                    m_Queue.Enqueue(i);
                }
            }
        }

        private class Consumer : ThreadBase
        {
            private readonly WaitableQueue m_Queue;
            public readonly List<int> Received = new List<int>();
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            private readonly int m_Expected;

            public Consumer(WaitableQueue queue, int expected)
            {
                m_Queue = queue;
                m_Expected = expected;
            }

            protected override string ThreadName { get { return "Consumer"; } }

            protected override void ThreadMethod()
            {
                int index;
                // Each pass starts when EnqueuedEvent fires or after 5 s. The loop goes on until
                // CheckState returns false.
                while (CheckState(TimeSpan.FromSeconds(5), new[] { m_Queue.EnqueuedEvent }, out index))
                {
                    object item;
                    // Dequeue returning null is treated as an empty queue. Items are boxed ints,
                    // so null is never a real item here.
                    while ((item = m_Queue.Dequeue()) != null)
                    {
                        Received.Add((int)item);
                    }
                    // Done is set only when exactly m_Expected items have arrived. Extra items
                    // would skip this count, and the test would time out.
                    if (Received.Count == m_Expected)
                    {
                        Done.Set();
                    }
                }
            }
        }

        [Fact]
        public void HandsItemsFromOneWorkerToAnother()
        {
            var queue = new WaitableQueue();
            var consumer = new Consumer(queue, 20);
            var producer = new Producer(queue, 20);

            consumer.Start();
            producer.Start();
            // Waiting for Done before calling Stop keeps the stop from cutting the transfer short.
            // If the 10 s limit passes, the test fails here.
            Assert.True(consumer.Done.WaitOne(TimeSpan.FromSeconds(10)));
            producer.Stop(TimeSpan.FromSeconds(5));
            consumer.Stop(TimeSpan.FromSeconds(5));

            Assert.Equal(20, consumer.Received.Count);
            for (int i = 0; i < 20; i++)
            {
                // Each item must come out in the same order it was enqueued (first in, first out),
                // with no item lost or repeated.
                Assert.Equal(i, consumer.Received[i]);
            }
            queue.Dispose();
        }
    }
}
