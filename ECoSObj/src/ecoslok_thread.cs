/*
 * Runs a background worker that simulates the locomotive's speed ramp: it moves SpeedReal toward
 * the target at a rate derived from the acceleration time and, when speed calculation is on, sends
 * each new whole speed through SpeedDirect. Coordination uses event handles made through
 * ECoSCom.WinApi: a started event for the start handshake, a shutdown event polled every loop, a
 * resume event the worker blocks on while suspended, and an aborted event signalled when it exits.
 * StartWorkerThread is called from the constructor, ResumeWorkerThread when speeds change, and
 * StopWorkerThread from Dispose.
 */
using System;
using ECoSCom;
using System.Threading;
using Ralranor.Log;

namespace ECoSObj
{
	public partial class ECoSLok : IDisposable
	{
		#region Variables

		private Thread m_WorkerThread;
		private System.IntPtr m_WorkerThreadStartedEvent;
		private System.IntPtr m_WorkerThreadAbortedEvent;
		private System.IntPtr m_WorkerThreadShutdownEvent;
		private System.IntPtr m_WorkerThreadResumeEvent;
		private System.IntPtr m_WorkerThreadSuspendedEvent;
		/// <summary>
		/// Cleared by StopWorkerThread and by the worker's finally block.
		/// </summary>
		private bool m_WorkerThreadStarted;
		/// <summary>
		/// Set by SuspendWorkerThread when nothing is left to ramp; cleared by ResumeWorkerThread
		/// and after the worker wakes.
		/// </summary>
		private bool m_WorkerThreadSuspended;

		#endregion

		#region Properties

		private Thread WorkerThread
		{
			get
			{
				return m_WorkerThread;
			}

			set
			{
				m_WorkerThread = value;
			}
		}

		private IntPtr WorkerThreadStartedEvent
		{
			get
			{
				return m_WorkerThreadStartedEvent;
			}

			set
			{
				m_WorkerThreadStartedEvent = value;
			}
		}

		private IntPtr WorkerThreadAbortedEvent
		{
			get
			{
				return m_WorkerThreadAbortedEvent;
			}

			set
			{
				m_WorkerThreadAbortedEvent = value;
			}
		}

		private IntPtr WorkerThreadSuspendedEvent
		{
			get
			{
				return m_WorkerThreadSuspendedEvent;
			}

			set
			{
				m_WorkerThreadSuspendedEvent = value;
			}
		}

		private IntPtr WorkerThreadShutdownEvent
		{
			get
			{
				return m_WorkerThreadShutdownEvent;
			}

			set
			{
				m_WorkerThreadShutdownEvent = value;
			}
		}

		private IntPtr WorkerThreadResumeEvent
		{
			get
			{
				return m_WorkerThreadResumeEvent;
			}

			set
			{
				m_WorkerThreadResumeEvent = value;
			}
		}

		private bool WorkerThreadSuspended
		{
			get
			{
				return m_WorkerThreadSuspended;
			}

			set
			{
				m_WorkerThreadSuspended = value;
			}
		}

		private bool WorkerThreadStarted
		{
			get
			{
				return m_WorkerThreadStarted;
			}

			set
			{
				m_WorkerThreadStarted = value;
			}
		}

		#endregion

		#region PrivateMethods

		private void StartWorkerThread()
		{
			if (!WorkerThreadStarted)
			{
				WorkerThreadStartedEvent = ECoSCom.WinApi.CreateEvent(true, false, null);
				WorkerThreadAbortedEvent = ECoSCom.WinApi.CreateEvent(true, false, null);
				WorkerThreadShutdownEvent = ECoSCom.WinApi.CreateEvent(false, false, null);
				WorkerThreadResumeEvent = ECoSCom.WinApi.CreateEvent(false, false, null);
				WorkerThreadSuspendedEvent = ECoSCom.WinApi.CreateEvent(false, false, null);

				WorkerThread = new Thread(WorkerThreadMethod);
				WorkerThread.Priority = ThreadPriority.Lowest;
				WorkerThread.Start();

				// Blocks until the worker signals that it has started; the flag is true only if
				// the wait returned WAIT_OBJECT_0.
				WorkerThreadStarted = ECoSCom.WinApi.WaitForSingleObject(WorkerThreadStartedEvent, ECoSCom.WinApi.INFINITE) == ECoSCom.WinApi.WAIT_OBJECT_0;
				ECoSCom.WinApi.CloseHandle(WorkerThreadStartedEvent);
			}
			else
			{
				// A repeated start only wakes the existing worker.
				ResumeWorkerThread();
			}
		}

		private void StopWorkerThread()
		{
			if (WorkerThreadStarted)
			{
				// Resume is signalled after shutdown so that a suspended worker wakes, sees the
				// shutdown on its next loop and exits.
				ECoSCom.WinApi.SetEvent(WorkerThreadShutdownEvent);
				ECoSCom.WinApi.SetEvent(WorkerThreadResumeEvent);

				// Waits for the aborted event set in the worker's finally block before the
				// remaining handles are closed.
				while ((ECoSCom.WinApi.WaitForMultipleObjects(new System.IntPtr[] { WorkerThreadAbortedEvent }, false, ECoSCom.WinApi.INFINITE)) == 1)
				{
					Thread.Sleep(0);
				}

				ECoSCom.WinApi.CloseHandle(WorkerThreadAbortedEvent);
				ECoSCom.WinApi.CloseHandle(WorkerThreadShutdownEvent);
				ECoSCom.WinApi.CloseHandle(WorkerThreadResumeEvent);
				ECoSCom.WinApi.CloseHandle(WorkerThreadSuspendedEvent);
				WorkerThreadStarted = false;
			}
		}

		/// <summary>
		/// SuspendWorkerThread
		/// </summary>
		private void SuspendWorkerThread()
		{
			// The resume event is left as it is, so a resume that arrived meanwhile is kept; the
			// worker sees the flag on its next loop and blocks.
			if (WorkerThreadStarted && !WorkerThreadSuspended)
			{
				WorkerThreadSuspended = true;
			}
		}

		/// <summary>
		/// ResumeWorkerThread
		/// </summary>
		private void ResumeWorkerThread()
		{
			if (WorkerThreadStarted)
			{
				WorkerThreadSuspended = false;
				ECoSCom.WinApi.SetEvent(WorkerThreadResumeEvent);
			}
		}

		private void WorkerThreadMethod()
		{
			int nTimeout = 0; // time out in milliseconds
			try
			{
				ECoSCom.WinApi.SetEvent(WorkerThreadStartedEvent); // signal that the thread was started !
				bool shutdown = false;
				while (!shutdown)
				{
					try
					{
						// The 1 ms sleep limits the loop rate; a zero timeout turns the shutdown
						// check into a poll.
						System.Threading.Thread.Sleep(1);

						// Any result but WAIT_TIMEOUT, such as a signalled shutdown or a
						// failed wait on a closed handle, ends the loop.
						if (ECoSCom.WinApi.WaitForSingleObject(WorkerThreadShutdownEvent, nTimeout) != ECoSCom.WinApi.WAIT_TIMEOUT || shutdown)
							break;

						//Auf Sigal-Reset warten

						if (!m_WorkerThreadSuspended)
						{
							//Sollgeschwindigkeit
							int speedDest = Speed;
							// The target is Speed, or SpeedSet when calculating, and is negated
							// when backwards to match the signed SpeedReal.
							if (m_SpeedCalculation)
							{
								speedDest = SpeedSet;
							}

							if (DirectionBackwards)
							{
								speedDest *= -1;
							}

							// Ramps only when the target differs and a speed has been received.
							if (speedDest != SpeedReal && m_SpeedLastSet != DateTime.MinValue)
							{

								DateTime time = DateTime.Now;

								//Acceleration ...
								//Eingabe in die Beschleunigungszeit 0, dann Lok-Beschleunigung ignorieren
								int nAccDowntime = m_Acceleration[SpeedReal < 0 ? 1 : 0];
								if (nAccDowntime == 0)
								{
									SpeedReal = speedDest;
								}
								else
								{
									//Drehzahl pro Sekunde = max Drehzahl / Beschleunigung
									//Vorwärts-Rückwärts unterscheiden

									int ExpVorR = SpeedReal < 0 ? 1 : 0;

									// Units per second at full acceleration: an acceleration time
									// of 6 gives 21, negated when slowing down.
									double n = 126.0 / m_Acceleration[ExpVorR];


									//Bei Nachziehen negiert man das ganze
									if (speedDest < SpeedReal)
									{
										n *= -1;
									}

									// Elapsed seconds since the last change: 50 ms at 21 per
									// second adds 1.05.
									double s = time.Subtract(m_SpeedLastSet).TotalMilliseconds / 1000;
									double ns = s * n;

									if (ns != 0)
									{
										double speedReal = SpeedReal + ns;

										// Clamped so that the step never overshoots the target in
										// either direction.
										if (n < 0)
										{
											if (speedReal < speedDest)
											{
												speedReal = speedDest;
											}
										}
										else
										{
											if (speedReal > speedDest)
											{
												speedReal = speedDest;
											}
										}

										if ((int)SpeedReal != (int)speedReal)
										{
											if (m_SpeedCalculation)
											{
												// A command is sent only when the whole speed
												// changes, and only when it differs from the
												// device's last reported speed.
												if (SpeedDirect != (int)speedReal)
												{
													//Set Direct
													SpeedDirect = (int)speedReal;
												}
											}
										}


										//Set Real
										SpeedReal = speedReal;
									}
								}
							}
							else
							{
								//Nothing to do, suspend
								SuspendWorkerThread();
							}
						}
						else
						{
							// Signals that the worker is suspended and blocks until a resume
							// arrives.
							ECoSCom.WinApi.SetEvent(WorkerThreadSuspendedEvent);
							ECoSCom.WinApi.WaitForSingleObject(WorkerThreadResumeEvent, ECoSCom.WinApi.INFINITE);
							m_WorkerThreadSuspended = false;
						}
					}
					catch (Exception)
					{
						// Any exception inside the loop ends the worker.
						shutdown = true;
					}
				}
			}

			catch (Exception exc)
			{
				m_Logger.AddException(LogLevel.Error, exc);
			}
			finally
			{
				// Always signalled, so StopWorkerThread can stop waiting.
				ECoSCom.WinApi.SetEvent(WorkerThreadAbortedEvent);
				m_WorkerThreadStarted = false;
			}
		}

		#endregion

	}
}
