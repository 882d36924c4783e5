using System;
using System.Threading;

using Ralranor.Log;

namespace Ralranor.Threading
{
    /// <summary>
    /// A request for a RequestManager. This request is responsible for
    /// an IAsyncResult and holding and providing access to the callback
    /// function.
    /// 
    /// The Begin method gets called from the queue which serializes all
    /// underlying IAsyncOperations.
    /// </summary>
    public class SerializeableRequest : IAsyncResult
    {
        /// <summary>
        /// Callback function to get called back when the underlying request
        /// finishes.
        /// </summary>
        private System.AsyncCallback m_callback;

        /// <summary>
        /// Saved extra information for any use within the caller of this RequestManager.
        /// Maybe used to identify the request.
        /// </summary>
        private object m_state;

        /// <summary>
        /// The request to deliver completion state and method calls via IAsyncResult
        /// </summary>
        private AsyncRequest m_Request;


        /// <summary>
        /// A serializeable request.
        /// </summary>
        /// <param name="callback">
        /// Callback function to get called back when the underlying request
        /// finishes.
        /// </param>
        /// <param name="state">
        /// User defined state to store. May be used to identify the request later.
        /// </param>
        public SerializeableRequest(AsyncRequest request, AsyncCallback callback, object state)
        {
            // The message string is passed as the parameter name of the exception.
            if (request == null)
            {
                throw new ArgumentNullException("Ungültige Anfrage.");
            }

            m_Request = request;
            m_callback = callback;
            m_state = state;
        }

        /// <summary>
        /// Begin the request operation. This operation is waiting for the
        /// wait handle to become signaled.
        /// </summary>
        internal void BeginRequest()
        {
            // Called on the queue thread; passing this lets the wrapped request report completion
            // against this wrapper.
            m_Request.Begin(m_callback, m_state, false, this);
        }

        /// <summary>Get the requested item.</summary>
        public AsyncRequest Request
        {
            get
            {
                return m_Request;
            }
        }

        /// <summary>Get state of the request.</summary>
        public object AsyncState
        {
            // All IAsyncResult members forward to the wrapped request, so m_state is used only
            // when beginning it.
            get
            {
                return Request.AsyncState;
            }
        }

        /// <summary>Was the request handled synchronously?</summary>
        public bool CompletedSynchronously
        {
            get
            {
                return Request.CompletedSynchronously;
            }
        }

        /// <summary>Get the waithandle of the request.</summary>
        public WaitHandle AsyncWaitHandle
        {
            get
            {
                return Request.AsyncWaitHandle;
            }
        }

        /// <summary>Is the requested item handled completely?</summary>
        public bool IsCompleted
        {
            get
            {
                return Request.IsCompleted;
            }
        }
    }
}
