using System;
using System.Collections;
using System.Threading;

using Ralranor.Log;

namespace Ralranor.Threading
{
    /// <summary>
    /// Runs queued requests one after another on a single worker thread that exists only while the
    /// queue is non-empty.
    /// </summary>
    public class SerializeableRequests
    {
        private ILogger m_Logger;

        /// <summary>
        /// The queue of incoming requests.
        /// </summary>
        private Queue m_RequestQueue;

        /// <summary>
        /// The thread to handle the requests
        /// </summary>
        private Thread m_RequestThread;

        /// <summary>
        /// A new thread is needed to process the next request?
        /// </summary>
        private bool m_NewThreadNeeded = true;

        /// <summary>
        /// Mutex for locking access
        /// </summary>
        private Object m_Sync = new Object();

        /// <summary>
        /// SerializeableRequests constructor. There should be a new SerializeableRequests
        /// instance for each RequestManager. Of course, multiple threads may access the shared
        /// instance.
        /// </summary>
        /// <param name="logger"></param>
        public SerializeableRequests(ILogger logger)
        {
            // Must not be null: it is used on rejected requests and for every dequeued request.
            m_Logger = logger;
            m_RequestQueue = new Queue();
        }

        /// <summary>
        /// Starts to serialize the given request.
        /// </summary>
        /// <param name="request"></param>
        public IAsyncResult Begin(SerializeableRequest request)
        {
            lock (m_Sync)
            {
                // Null, already completed or already queued requests are rejected, logged and
                // answered with null.
                if (request != null && !request.IsCompleted && !m_RequestQueue.Contains(request))
                {
                    // add to queue
                    m_RequestQueue.Enqueue(request);
                    // operations pending?
                    if (m_RequestQueue.Count == 1 && m_NewThreadNeeded)
                    {
                        // need for new thread to process the request
                        m_NewThreadNeeded = false;
                        // Each burst of requests gets a new thread; the old one has exited after
                        // draining the queue.
                        m_RequestThread = new Thread(new ThreadStart(RequestThreadMethod));
                        m_RequestThread.Start();
                    }

                    return request;
                }
                else
                {
                    m_Logger.AddFormat(LogLevel.Error,
                        "Die Anfrage kann nicht verarbeitet werden.",
                        "SerializeableRequests.BeginRequest");
                }

                return null;
            }
        }

        /// <summary>
        /// Checks that the given result belongs to a serializeable request.
        /// </summary>
        /// <param name="asyncResult"></param>
        public void ValidateRequest(IAsyncResult asyncResult)
        {
            // Only checks the type; it does not check that the request came from this queue.
            if (asyncResult == null)
            {
                throw new ArgumentNullException("asyncResult", "Ungültige asynchrone Operation");
            }
            if (!(asyncResult is SerializeableRequest))
            {
                throw new InvalidOperationException("Unbekannter asynchroner Vorgang");
            }
        }

        /// <summary>
        /// Request thread processing main loop. In this thread the requests will be processed.
        /// One at a time, no one has to wait for processing.
        /// </summary>
        private void RequestThreadMethod()
        {
            SerializeableRequest request = null;

            while (true)
            {
                // The empty check and setting m_NewThreadNeeded share the lock with Begin, so no
                // enqueued request is left without a worker.
                lock (m_Sync)
                {
                    // check for next element to process
                    if (m_RequestQueue.Count > 0)
                    {
                        request = (SerializeableRequest)m_RequestQueue.Dequeue();
                    }
                    else
                    {
                        m_NewThreadNeeded = true;
                        break;
                    }

                    m_Logger.AddFormat(LogLevel.Debug,
                        "Beginn mit der Abarbeitung einer neuen Anfrage.",
                        "SerializeableRequests.RequestThreadMethod");
                }

                // process the request
                request.BeginRequest();
            }
        }
    }
}
