/*
 * Base for a request whose work, supplied by DoAsyncRequest in a subclass, runs once on a new
 * thread or on the caller's thread; the outcome is exposed through IAsyncResult. Begin stores the
 * callback and state, lets Init create the state and events, signals the begin event and starts
 * ThreadMethod. ThreadMethod runs the work, records any exception, marks the request Completed,
 * signals the completed event and then calls the callback. EndInternal waits for that completion,
 * closes the events, marks the request Closed and rethrows a recorded exception. Abort only sets a
 * flag that subclasses read through Aborted.
 */
using System;
using System.Threading;
using Ralranor.Log;

namespace Ralranor.Threading
{
	public abstract class AsyncRequest : IAsyncResult
	{
		#region public Methoden/Properties

		public abstract void DoAsyncRequest();

		/// <summary>
		/// Liefert die zugänglichen Request-Informationen
		/// </summary>
		public object AsyncState
		{
			get{ return m_AsyncState;}
		}

		/// <summary>
		/// Liefert immer <c>false</c>.
		/// </summary>
		public bool CompletedSynchronously
		{
			get{ return false;}
		}

		/// <summary>
		/// Liefert das CompleteEvent.
		/// </summary>
		public WaitHandle AsyncWaitHandle
		{
			get{ return m_CompletedEvent;}
		}

		/// <summary>
		/// Gibt <c>true</c> zurück, wenn der Request abgeschlossen wurde.
		/// </summary>
		public bool IsCompleted
		{
			// False while Pending; true once ThreadMethod has finished and after EndInternal has
			// closed the request.
			get{ return State == AsyncRequestState.Completed || State == AsyncRequestState.Closed;}
		}

		#endregion

		#region public Konstruktoren

		public AsyncRequest( ILogger logger )
		{
			m_Logger = logger;
		}
		#endregion

		#region public Methoden


		/// <summary>
		/// Beginnt den asynchronen Request
		/// </summary>
		/// <param name="callback"></param>
		/// <param name="state"></param>
		public void Begin( AsyncCallback callback , object state)
		{
			// Passes this request as the IAsyncResult that the callback receives.
			this.Begin(callback,state,true,this);
		}

		public void Begin( AsyncCallback callback , object state, ThreadPriority priority)
		{
			this.Begin(callback, state, true, this, priority);
		}


		/// <summary>
		/// Abbruch des asynchronen Request
		/// </summary>
		/// <returns></returns>
		public bool Abort()
		{
			bool result = true;

			// Calling Init here lets Abort run before Begin: the state is then already Pending, so
			// the abort succeeds.
			this.Init();
			lock(m_AbortSync)
			{			
				// A repeated Abort returns true without logging, while Abort after completion
				// returns false.
				if(!m_Aborted)
				{
					result = result && m_State == AsyncRequestState.Pending;
					if(result)
					{
						// Es existiert ein aktiver Vorgang, der nun abgebrochen werden kann
						m_Aborted = true;
						Logger.AddFormat(LogLevel.Debug, "Abbruch des Vorganges <{0}>", "AsyncRequest.Abort", this.GetType().ToString());
					}
					else
					{
						Logger.AddFormat( LogLevel.Warning, "Vorgang <{0}> wurde bereits beendet", "AsyncRequest.Abort", GetType().ToString());
					}
				}
			}
			return result;
		}
		#endregion

		#region internal Methoden

		internal void Begin(AsyncCallback callback, object state, bool async, IAsyncResult result)
		{
			Begin(callback, state, async, result, ThreadPriority.Normal);
		}

		/// <summary>
		/// m_Sync is held for the whole setup, so ThreadMethod cannot enter its callback section
		/// until setup is done. In the synchronous case ThreadMethod runs inside this lock, which
		/// the same thread can enter again, so its own lock on m_Sync does not block.
		/// </summary>
		internal void Begin(AsyncCallback callback, object state, bool async, IAsyncResult result, ThreadPriority priority)
		{
			lock(m_Sync)
			{		
				Logger.AddFormat(LogLevel.Debug, "Beginne Vorgang <{0}>", "AsyncRequest.Begin", GetType());		
				m_AsyncCallback = callback;
				m_AsyncState = state;
				m_Result = result;
				Init();
				m_BeginEvent.Set();
				if(async)
				{
					Thread thread = new Thread(new ThreadStart(ThreadMethod));
					thread.Name = this.GetType().Name + "-Worker";
					thread.Priority = priority;
					thread.Start();
				}
				else
				{
					this.ThreadMethod();
				}
			}
		}

		#endregion

		#region protected Methoden/Properties

		/// <summary>
		/// Liefert den zuständigen Logger
		/// </summary>
		protected ILogger Logger
		{
			get{ return m_Logger;}
		}

		/// <summary>
		/// Liefert/Setzt den derzeitlichen Zustand des Requests
		/// </summary>
		protected AsyncRequestState State
		{
			get{ return m_State;}
			set{ m_State = value;}
		}

		protected NativeEvent EndEvent
		{
			get{ return m_EndEvent;}
		}

		/// <summary>
		/// Gibt <c>true</c> zurück, wenn der Vorgang abgebrochen wurde.
		/// </summary>
		protected bool Aborted
		{
			get { lock(m_AbortSync) {return m_Aborted;}}
		}

		#endregion

		#region private Properties

		private NativeEvent BeginEvent
		{
			get{ return m_BeginEvent;}
		}

		#endregion

		#region protected Methoden

		protected void EndInternal(bool force)
		{
			Logger.AddFormat(LogLevel.Debug, "Warte auf das Ende des Vorganges <{0}>", "AsyncRequest.EndInternal", GetType());
			this.Init();
			// Blocks until Begin has signalled, so EndInternal called first waits for Begin.
			m_BeginEvent.WaitOne();
			lock(m_Sync)
			{
				Logger.AddFormat(LogLevel.Debug, "Beende Vorgang{0}", "AsyncRequest.EndInternal", force ? " (forciert)" : "");
				// Clearing the callback under m_Sync keeps ThreadMethod from invoking it once
				// ending has started.
				m_AsyncCallback = null;

				if(State == AsyncRequestState.Closed)
				{
					throw new InvalidOperationException("Vorgang bereits beendet");
				}

				if(force)
				{
					// Signals the event that subclasses can read through the EndEvent property.
					m_EndEvent.Set();
				}

				// Waits for ThreadMethod to signal completion before the events are closed.
				m_CompletedEvent.WaitOne();

				m_BeginEvent.Close();
				m_EndEvent.Close();
				m_CompletedEvent.Close();

				State = AsyncRequestState.Closed;
				Logger.AddFormat(LogLevel.Debug, "Vorgang beendet", "AsyncRequest.EndInternal");

				if(m_AsyncException != null)
				{
					// The exception from DoAsyncRequest surfaces here, after the request is
					// already marked Closed.
					throw m_AsyncException;
				}
			}
		}
		#endregion

		#region private Methoden
		private void Init()
		{
			lock(m_InitSync)
			{
				// Runs once; later calls from Begin, Abort or EndInternal keep the existing events
				// and state.
				if(!m_Initialized)
				{
					m_State = AsyncRequestState.Pending;

					m_BeginEvent = new NativeEvent(true, false);
					m_CompletedEvent = new NativeEvent(true, false);
					m_EndEvent = new NativeEvent(true, false);

					m_Initialized = true;
				}
			}

		}

		private void ThreadMethod()
		{
			// Ausführung der Anwender-Methode
			try
			{
				DoAsyncRequest();
			}
			catch(Exception ex)
			{
				Logger.AddFormat(LogLevel.Warning, "Ausnahme bei Vorgang <{0}>: {1}", "AsyncRequest.ThreadMethod", GetType(), ex);
				m_AsyncException = ex;
			}
			finally
			{
				// The state changes under m_AbortSync, so Abort's check sees either Pending or
				// Completed.
				lock(m_AbortSync) {m_State = AsyncRequestState.Completed;}
				// Im anwenderseitigen Code vorhandene Event-Handles aktivieren
				m_CompletedEvent.Set();
			}

			// AsyncCallback-Aufruf
			lock(m_Sync)
			{
				if(m_AsyncCallback != null)
				{
					// An aborted request does not call the user callback; it ends itself with
					// force and ignores any exception, including a rethrown exception from the
					// work.
					if(Aborted)
					{
						try
						{
							EndInternal(true);
						}
						catch{}
					}
					else
					{
						// Begin sets m_Result, and the public overloads pass this, so the fallback
						// is used only when an internal caller passes null.
						if(m_Result != null)
						{
							m_AsyncCallback(m_Result);
						}
						else
						{
							m_AsyncCallback(this);
						}
					}
				}
			}	
		}
		#endregion

		#region private members

		private ILogger m_Logger;

		private AsyncCallback m_AsyncCallback;

		private IAsyncResult m_Result;

		private object m_AsyncState;
		private AsyncRequestState m_State;

		private NativeEvent m_BeginEvent;
		private NativeEvent m_CompletedEvent;
		private NativeEvent m_EndEvent;

		private Exception m_AsyncException;

		private bool m_Initialized;
		private bool m_Aborted;

		private object m_Sync = new object();
		private object m_InitSync = new object();
		private object m_AbortSync = new object();

		#endregion
	}
}
