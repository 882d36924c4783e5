using System;
using System.Collections;
using System.Globalization;

namespace ECoSObj
{
	/// <summary>
	/// One S88 feedback module on the command station, identified by its station id. Ports and
	/// state fill in from replies and events; the state is a bit mask of the ports (bit 0 is port
	/// 1) and comes from the station as hex, e.g. state[0x0005].
	/// </summary>
	public class ECoSS88 : IDisposable
	{
		private Ralranor.Log.ILogger m_Logger;
		private int m_ID;
		private int m_State;
		private int m_Ports;

		private ECoSCom.CGCom m_ECoSCom = null;
		private bool m_HasControl = false;
		private int m_BlinkDauer;
		private int m_BlinkFrequenz;
		private DateTime m_StateChangedTime;
		private DateTime m_StateSwitchedTime;
		/// <summary>
		/// Ports whose bit changed with the last state report; the worker blinks only these.
		/// </summary>
		private int m_StateChangedPorts;
		private bool m_StateExOn;

		public override string ToString()
		{
			return String.Format("{0} {1}", Description, ID - 99);
		}

		public delegate void OnStateChangedEvent(int id, int stateOld, int stateNew);
		public event OnStateChangedEvent OnStateChanged;
		public delegate void OnStateChangedExEvent(int id, int port, bool state);
		public event OnStateChangedExEvent OnStateChangedEx;
		public delegate void OnPortsChangedEvent();
		public event OnPortsChangedEvent OnPortsChanged;

		private void ECoSS88_OnObjectInfo(object obj)
		{
			ArrayList Responses;
			string data;
			int id;
			bool isReplyMSG = false;
			if(obj.GetType() == typeof(ECoSCom.TCP.TcpMessageReply))
			{
				ECoSCom.TCP.TcpMessageReply Reply = (ECoSCom.TCP.TcpMessageReply)obj;
				Responses = Reply.Responses;
				if(Reply.Command == "queryObjects")
					isReplyMSG = true;
				id = Reply.ID;
			}
			else if(obj.GetType() == typeof(ECoSCom.TCP.TcpMessageEvent))
			{
				ECoSCom.TCP.TcpMessageEvent Event = (ECoSCom.TCP.TcpMessageEvent)obj;
				Responses = Event.Responses;
				id = Event.ID;
			}
			else
				return;

			// Every instance is subscribed to the shared CGCom and drops the messages of other ids.
			if(id != ID)
				return;

			if(isReplyMSG)
				return;

			foreach(ECoSCom.TCP.TcpMessageResponse resp in Responses)
			{
				try
				{
					if(resp.Command.IndexOf("state") > -1)
					{
						data = resp.Data;
						if(data != null)
						{
							// Hex with or without the 0x prefix.
							if(data.StartsWith("0x") || data.StartsWith("0X"))
								data = data.Substring(2);
							int value = Int32.Parse(data, NumberStyles.HexNumber);
							int tmp = m_State;
							m_State = value;

							if(tmp != m_State)
							{
								// The worker blinks the changed ports for m_BlinkDauer seconds and
								// then reports their real state.
								m_StateChangedPorts = m_StateChangedPorts | (tmp ^ m_State);
								m_StateSwitchedTime = DateTime.MinValue;
								m_StateChangedTime = DateTime.Now;
								ResumeWorkerThread();

								if(OnStateChanged != null)
									OnStateChanged(id, tmp, m_State);
							}
						}
					}
					if(resp.Command.IndexOf("ports") > -1)
					{
						data = resp.Data;
						if(data != null)
						{
							int value = Int32.Parse(data);
							if(value != m_Ports)
							{
								m_Ports = value;
								if(OnPortsChanged != null)
									OnPortsChanged();
							}
						}
					}
					if(resp.Command.IndexOf("msg") > -1)
					{
						data = resp.Data;
						if(data != null)
						{
							if(data == "CONTROL_LOST")
								m_HasControl = false;
							if(data == "CONTROL")
								m_HasControl = true;
						}
					}
				}
				catch(Exception exc)
				{
					m_Logger.AddException(Ralranor.Log.LogLevel.Error, exc);
				}
			}
		}

		public int ID
		{
			get { return m_ID; }
		}

		public string Description
		{
			get { return ECosMisc.Localization.GetString("Modul"); }
		}

		public int Ports
		{
			get { return m_Ports; }
		}

		/// <summary>
		/// Bit mask of the ports. Setting it sends the mask to the station as hex; the stored
		/// value changes only when the station reports it back.
		/// </summary>
		public int State
		{
			get
			{
				return m_State;
			}
			set
			{
				if(m_State != value)
				{
					m_ECoSCom.AddRequest(ID, "request", "control", "force");
					m_ECoSCom.AddRequest(ID, "set", String.Format("state[0x{0:x4}]", value));
					m_ECoSCom.AddRequest(ID, "release", "control");
				}
			}
		}

		public bool HasControl
		{
			get { return m_HasControl; }
		}

		/// <summary>
		/// Subscribes and starts the worker before queuing the requests, so no reply to them can
		/// arrive unhandled.
		/// </summary>
		public ECoSS88(Ralranor.Log.ILogger logger, int id, ECoSCom.CGCom ecosCom, int blinkDauer, int blinkFrequenz)
		{
			m_Logger = logger;
			m_ID = id;
			m_ECoSCom = ecosCom;
			m_BlinkDauer = blinkDauer;
			m_BlinkFrequenz = blinkFrequenz;
			m_HasControl = false;
			m_ECoSCom.OnObjectInfo += new ECoSCom.CGCom.OnObjectInfoEvent(ECoSS88_OnObjectInfo);
			m_StateChangedPorts = 0;
			m_StateExOn = false;
			m_StateChangedTime = DateTime.MinValue;
			m_StateSwitchedTime = DateTime.MinValue;
			StartWorkerThread();

			m_ECoSCom.AddRequest(ID, "request", "view");
			m_ECoSCom.AddRequest(ID, "get", "ports");
			m_ECoSCom.AddRequest(ID, "get", "state");
		}

		/// <summary>
		/// Control is released first, while the subscription still exists. Then the worker is
		/// stopped, and only after that is the handler removed.
		/// </summary>
		public void Dispose()
		{
			if(HasControl)
				m_ECoSCom.AddRequest(ID, "release", "control");
			StopWorkerThread();
			if(m_ECoSCom != null)
			{
				m_ECoSCom.OnObjectInfo -= new ECoSCom.CGCom.OnObjectInfoEvent(ECoSS88_OnObjectInfo);
			}
		}

		private System.Threading.Thread WorkerThread
		{
			get { return m_WorkerThread; }
			set	{ m_WorkerThread = value; }
		}

		private IntPtr WorkerThreadStartedEvent
		{
			get { return m_WorkerThreadStartedEvent; }
			set	{ m_WorkerThreadStartedEvent = value; }
		}

		private IntPtr WorkerThreadAbortedEvent
		{
			get { return m_WorkerThreadAbortedEvent; }
			set	{ m_WorkerThreadAbortedEvent = value; }
		}

		private IntPtr WorkerThreadSuspendedEvent
		{
			get { return m_WorkerThreadSuspendedEvent; }
			set	{ m_WorkerThreadSuspendedEvent = value; }
		}

		private IntPtr WorkerThreadShutdownEvent
		{
			get { return m_WorkerThreadShutdownEvent; }
			set	{ m_WorkerThreadShutdownEvent = value; }
		}

		private IntPtr WorkerThreadResumeEvent
		{
			get { return m_WorkerThreadResumeEvent; }
			set	{ m_WorkerThreadResumeEvent = value; }
		}

		private bool WorkerThreadSuspended
		{
			get { return m_WorkerThreadSuspended; }
			set	{ m_WorkerThreadSuspended = value; }
		}

		private bool WorkerThreadStarted
		{
			get { return m_WorkerThreadStarted; }
			set	{ m_WorkerThreadStarted = value; }
		}
#region Worker Thread

		private void StartWorkerThread()
		{
			if(!WorkerThreadStarted)
			{
				//Create the event(s)
				WorkerThreadStartedEvent = ECoSCom.WinApi.CreateEvent(true, false, null);
				WorkerThreadAbortedEvent = ECoSCom.WinApi.CreateEvent(true, false, null);
				WorkerThreadShutdownEvent = ECoSCom.WinApi.CreateEvent(false, false, null);
				WorkerThreadResumeEvent = ECoSCom.WinApi.CreateEvent(false, false, null);
				WorkerThreadSuspendedEvent = ECoSCom.WinApi.CreateEvent(false, false, null);
				//Create and start worker thread
				WorkerThread = new System.Threading.Thread(new System.Threading.ThreadStart(WorkerThreadMethod));
				WorkerThread.Priority = System.Threading.ThreadPriority.Lowest;
				WorkerThread.Start();
				WorkerThreadStarted = (ECoSCom.WinApi.WaitForSingleObject(WorkerThreadStartedEvent, ECoSCom.WinApi.INFINITE) == ECoSCom.WinApi.WAIT_OBJECT_0);
				//We dont need this anymore
				ECoSCom.WinApi.CloseHandle(WorkerThreadStartedEvent);
			}
			else
				ResumeWorkerThread();
		}

		private void StopWorkerThread()
		{
			if(WorkerThreadStarted)
			{
				//Signal the thread to shutdown
				ECoSCom.WinApi.SetEvent(WorkerThreadShutdownEvent);
				ECoSCom.WinApi.SetEvent(WorkerThreadResumeEvent);
				//wait for the thread to end
				ECoSCom.WinApi.WaitForSingleObject(WorkerThreadAbortedEvent, ECoSCom.WinApi.INFINITE);
				//Cleanup
				ECoSCom.WinApi.CloseHandle(WorkerThreadAbortedEvent);
				ECoSCom.WinApi.CloseHandle(WorkerThreadShutdownEvent);
				ECoSCom.WinApi.CloseHandle(WorkerThreadResumeEvent);
				ECoSCom.WinApi.CloseHandle(WorkerThreadSuspendedEvent);
				//
				WorkerThreadStarted = false;
			}
		}

		private void SuspendWorkerThread()
		{
			if(WorkerThreadStarted)
			{
				if(!WorkerThreadSuspended)
				{
					ECoSCom.WinApi.ResetEvent(WorkerThreadResumeEvent);
					WorkerThreadSuspended = true;
				}
			}
		}

		private void ResumeWorkerThread()
		{
			if(WorkerThreadStarted)
			{
				if(WorkerThreadSuspended)
				{
					WorkerThreadSuspended = false;
					ECoSCom.WinApi.SetEvent(WorkerThreadResumeEvent);
				}
			}
		}

		/// <summary>
		/// Raises OnStateChangedEx for every port whose bit is set in ports.
		/// </summary>
		private void RaiseStateChangedEx(int ports, int state)
		{
			for(int port = 0; port < 32; port++)
			{
				if((ports & (1 << port)) != 0 && OnStateChangedEx != null)
					OnStateChangedEx(ID, port, (state & (1 << port)) != 0);
			}
		}

		private void WorkerThreadMethod()
		{
			int TO = 0;
			try
			{
				try
				{
					//Signal the start of the thread
					ECoSCom.WinApi.SetEvent(WorkerThreadStartedEvent);
					bool ExitOK = false;
					while(!ExitOK)
					{
						try
						{
							//Let other threads run... this is important
							System.Threading.Thread.Sleep(1);
							//wait for ShutdownEvent; anything but a timeout ends the thread
							if(ECoSCom.WinApi.WaitForSingleObject(WorkerThreadShutdownEvent, TO) != ECoSCom.WinApi.WAIT_TIMEOUT || ExitOK)
								break;

							if(!m_WorkerThreadSuspended)
							{
								bool bReset = false;
								// While a blink is pending, the changed ports flip between on and
								// off every m_BlinkFrequenz ms. After m_BlinkDauer seconds they are
								// reported once with their real state and the blink ends.
								if(m_StateChangedTime != DateTime.MinValue)
								{
									bReset = true;
									DateTime now = DateTime.Now;
									if(now.Subtract(m_StateChangedTime) > TimeSpan.FromSeconds(m_BlinkDauer))
									{
										int ports = m_StateChangedPorts;
										m_StateChangedPorts = 0;
										m_StateChangedTime = DateTime.MinValue;
										RaiseStateChangedEx(ports, State);
									}
									else if(now.Subtract(m_StateSwitchedTime) > TimeSpan.FromMilliseconds(m_BlinkFrequenz))
									{
										m_StateSwitchedTime = now;
										m_StateExOn = !m_StateExOn;
										RaiseStateChangedEx(m_StateChangedPorts, m_StateExOn ? -1 : 0);
									}
								}

								// With no blink pending the thread suspends itself until a state
								// change resumes it.
								if(!bReset)
									SuspendWorkerThread();
							}
							else
							{
								//signal that the thread is suspended
								ECoSCom.WinApi.SetEvent(WorkerThreadSuspendedEvent);
								//wait for the event to be set before starting over
								ECoSCom.WinApi.WaitForSingleObject(WorkerThreadResumeEvent, ECoSCom.WinApi.INFINITE);
								m_WorkerThreadSuspended = false;
							}
						}
						catch(Exception exc)
						{
							m_Logger.AddException(Ralranor.Log.LogLevel.Error, exc);
							ExitOK = true;
						}
					}
				}
				catch(Exception)
				{
				}
			}
			finally
			{
				//Signal that the thread has aborted
				ECoSCom.WinApi.SetEvent(WorkerThreadAbortedEvent);
				m_WorkerThreadStarted = false;
			}
		}
#endregion
		private System.Threading.Thread m_WorkerThread;
		private IntPtr m_WorkerThreadStartedEvent;
		private IntPtr m_WorkerThreadAbortedEvent;
		private IntPtr m_WorkerThreadShutdownEvent;
		private IntPtr m_WorkerThreadResumeEvent;
		private IntPtr m_WorkerThreadSuspendedEvent;
		private bool m_WorkerThreadStarted;
		private bool m_WorkerThreadSuspended;
	}
}
