/*
 * Manages one TCP connection to a host and port. Init connects and opens the stream, Start
 * launches a receive loop and a sender thread, Stop halts them, and Deinit closes the socket.
 * Received bytes collect in a 256 KiB buffer, and on each asynchronous read callback the
 * TcpMessageParser cuts complete messages off its front and parses them on its own thread into the
 * shared response queue. A worker thread takes outgoing TcpRequest objects from the shared send
 * queue and writes them asynchronously while the bytes counted in flight stay within 1024. Init
 * must run before Start, because Start returns without starting anything while no stream is open.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Diagnostics;
using System.Text;

using Ralranor.Collections;
using Ralranor.Threading;

using Ralranor.Log;


namespace ECoSCom.TCP
{
	public class TcpCommunication
	{
		private ILogger m_Logger = null;		
		private string m_TcpHostName = null;
		private int m_TcpPort = 0;
		/// <summary>
		/// Receive buffer. Bytes 0 to TcpReadBufferUsedLength-1 have been received but not yet
		/// taken by the parser, and each read appends right after them.
		/// </summary>
		private byte[] m_TcpReadBuffer = null;
		private int m_TcpReadBufferUsedLength = 0;
		/// <summary>
		/// Bytes handed to BeginWrite and counted against the sender's 1024-byte window. The worker
		/// adds each request's length, and Start sets it back to 0.
		/// </summary>
		private int m_TcpSendBufferUsedLength = 0;
		/// <summary>
		/// Count of writes started. The sender worker adds one per request, and Start sets it back
		/// to 0.
		/// </summary>
		private int m_TcpOpenRequests = 0;
		private NetworkStream m_TcpNetworkStream = null;
		private TcpClient m_TcpClient = null;
		private TcpMessageParser m_TcpMessageParser = null;

		private WorkerThread Worker = null;
		private bool m_Started = false;

		public bool Started
		{
			get
			{
				return this.m_Started;
			}
		}
		public NetworkStream TcpNetworkStream
		{
			get
			{
				return this.m_TcpNetworkStream;
			}
		}
		public int TcpReadBufferUsedLength
		{
			get
			{
				return m_TcpReadBufferUsedLength;
			}
			// Negative values are stored as 0, so the count can't go below an empty buffer.
			set
			{
				if (value < 0)
				{
					this.m_TcpReadBufferUsedLength = 0;
				}
				else
				{
					this.m_TcpReadBufferUsedLength = value;
				}
			}
		}
		public int TcpSendBufferUsedLength
		{
			get
			{
				return this.m_TcpSendBufferUsedLength;
			}
			// Negative values clamp to 0. OnIdleChanged fires on every assignment, even for an
			// unchanged value, and passes true whenever the assigned value is above 0.
			set
			{
				if (value < 0)
				{
					this.m_TcpSendBufferUsedLength = 0;
				}
				else
				{
					this.m_TcpSendBufferUsedLength = value;
				}
				if (this.OnIdleChanged != null)
				{
					this.OnIdleChanged(value > 0);
				}
			}
		}

		public int TcpOpenRequests
		{
			get
			{
				return this.m_TcpOpenRequests;
			}
			// Clamped at 0 like the other counters.
			set
			{
				if (value < 0)
				{
					this.m_TcpOpenRequests = 0;
				}
				else
				{
					this.m_TcpOpenRequests = value;
				}
			}
		}

        /// <summary>
        /// Initialisierung
        /// </summary>
        public bool Init()
        {
            // Init either throws or returns true. On any failure the half-open stream and client
            // are closed and nulled before the exception is rethrown, so a later call starts
            // fresh.
            try
            {
                this.m_Logger.AddFormat(LogLevel.Info, "Initialisierung wird gestartet", "Init", new object[0]);
                // An existing client is kept, and no new connection is made.
                if (m_TcpClient != null)
                {
                    return true;
                }
                this.TcpClient = new TcpClient();
                IPAddress address;
                // An IP literal connects directly. Any other host name makes Parse throw; that is
                // logged and leaves address null, so Connect resolves the name instead.
                try
                {
                    address = IPAddress.Parse(this.TcpHostName);
                }
                catch (Exception ex)
                {
                    this.m_Logger.AddException(LogLevel.Error, ex);
                    address = null;
                }
                if (address != null)
                {
                    this.TcpClient.Connect(address, this.TcpPort);
                }
                else
                {
                    this.TcpClient.Connect(this.TcpHostName, this.TcpPort);
                }
                this.m_TcpNetworkStream = this.TcpClient.GetStream();
            }
            catch (Exception ex2)
            {
                this.m_Logger.AddException(LogLevel.Error, ex2);
                if (this.TcpNetworkStream != null)
                {
                    this.TcpNetworkStream.Close();
                    this.m_TcpNetworkStream = null;
                }
                if (this.m_TcpClient != null)
                {
                    this.m_TcpClient.Close();
                    this.m_TcpClient = null;
                }
                throw;
            }
            this.m_Logger.AddFormat(LogLevel.Info, "Initialisierung erfolgreich", "Init", new object[0]);
            return true;
        }

        /// <summary>
        /// Freigabe der Ressourcen
        /// </summary>
        public bool Deinit(bool shutdown)
        {
            try
            {
                this.m_Logger.AddFormat(LogLevel.Info, "Deinitialisierung wird gestartet", "Deinit", new object[0]);
                // The stream is closed before the client that owns it, and each is nulled so a
                // later Init reconnects. An exception here is logged and reported as false.
                if (this.TcpNetworkStream != null)
                {
                    this.TcpNetworkStream.Close();
                    this.m_TcpNetworkStream = null;
                }
                if (this.m_TcpClient != null)
                {
                    this.m_TcpClient.Close();
                    this.m_TcpClient = null;
                }
            }
            catch (Exception ex)
            {
                this.m_Logger.AddException(LogLevel.Error, ex);
                return false;
            }
            this.m_Logger.AddFormat(LogLevel.Info, "Deinitialisierung erfolgreich", "Deinit", new object[0]);
            return true;
        }
		
		/// <summary>
		/// startet die Kommunikation
		/// </summary>
		public void Start()
		{
			// A second Start while running has no effect.
			if (Started)
				return;
			
			this.m_Logger.AddFormat(LogLevel.Info, "Nachrichtenverarbeitung wird gestartet", "Start", new object[0]);
            // Without a stream from Init nothing starts, and Started stays false.
            if (TcpNetworkStream == null)
                return;
				
			// Counters restart from zero so leftovers of an earlier session don't shrink the
			// receive space or block the send window.
			this.TcpReadBufferUsedLength = 0;
			this.TcpSendBufferUsedLength = 0;
			this.TcpOpenRequests = 0;

			//Parser starten			
			this.TcpMessageParser = new TcpMessageParser(this.m_Logger, this.ResponseQueue);
			// The parser must be running before the first read is armed. The read callback calls
			// ExtractCompleteMessages, which enqueues into the incoming queue that the parser's
			// Start creates.
			this.TcpMessageParser.Start();

            //Leser starten
			this.TcpNetworkStream.BeginRead(this.TcpReadBuffer, this.TcpReadBufferUsedLength, this.TcpReadBuffer.Length - this.TcpReadBufferUsedLength, new AsyncCallback(this.TcpReadInternal), this.TcpNetworkStream);

            //Sender starten
			this.Worker = new WorkerThread(this.m_Logger, this, this.SendQueue);
			// The sender runs at below-normal priority, and the parser thread at above-normal.
			this.Worker.Start(ThreadPriority.BelowNormal);
				
			this.m_Started = true;
			this.m_Logger.AddFormat(LogLevel.Info, "Nachrichtenverarbeitung erfolgreich gestartet", "Start", new object[0]);	
		}
		
		/// <summary>
		/// stoppt die Kommunikation
		/// </summary>
		public void Stop()
		{
			if (this.Started)
			{
				this.m_Logger.AddFormat(LogLevel.Info, "Nachrichtenverarbeitung wird gestoppt", "Stop", new object[0]);

				//Warte auf Abarbeitung der Queues, dafür kurz warten
				DateTime upto = DateTime.Now.AddSeconds(10);
				// Waits up to 10 seconds, polling every millisecond, for the sender to empty the
				// send queue. Whatever is still queued after that stays queued.
				while (this.SendQueue.Count > 0 && DateTime.Now<upto)
				{
					Thread.Sleep(1);
				}
				
				// Only the worker and parser threads stop here; the stream and client stay open
				// until Deinit.
				this.Worker.Stop();                
                this.TcpMessageParser.Stop();
				
				this.m_Started = false;
				this.m_Logger.AddFormat(LogLevel.Info, "Nachrichtenverarbeitung erfolgreich gestoppt", "Stop", new object[0]);			
			}
		}

		private string TcpHostName
		{
			get { return this.m_TcpHostName; }
		}
		private int TcpPort
		{
			get { return this.m_TcpPort; }
		}
		private TcpClient TcpClient
		{
			get
			{
				return m_TcpClient;
			}
			set
			{
				m_TcpClient = value;
			}
		}
		private byte[] TcpReadBuffer
		{
			get
			{
				if (this.m_TcpReadBuffer == null)
				{
					// Allocated once on first use at 256 KiB (262,144 bytes), which bounds how
					// much unparsed data can wait for a complete message.
					this.m_TcpReadBuffer = new byte[256 * 1024];
				}
				return this.m_TcpReadBuffer;
			}
		}
		private TcpMessageParser TcpMessageParser
		{
			get
			{
				return this.m_TcpMessageParser;
			}
			set
			{
                this.m_TcpMessageParser = value;
			}
		}

		private WaitableQueue SendQueue
		{
			get
			{
				return this.m_SendQueue;
			}
			set
			{
				this.m_SendQueue = value;
			}
		}

		private WaitableQueue ResponseQueue
		{
			get
			{
				return this.m_ResponseQueue;
			}
			set
			{
				this.m_ResponseQueue = value;
			}
		}

		private WaitableQueue m_SendQueue = null;
		private WaitableQueue m_ResponseQueue = null;
		internal List<TcpRequest> m_RequestsRunning = null;

		/// <summary>
		/// Only stores settings and the shared queues; no connection is made until Init.
		/// </summary>
		public TcpCommunication(ILogger logger, string hostName, int port, WaitableQueue sendQueue, WaitableQueue responseQueue, List<TcpRequest> requestsRunning)
		{
			this.m_Logger = logger;
			
			this.m_TcpHostName = hostName;
			this.m_TcpPort = port;

			this.m_SendQueue = sendQueue;
			this.m_ResponseQueue = responseQueue;
			this.m_RequestsRunning = requestsRunning;
		}

		/// <summary>
		/// interne Behandlung beim Empfang von Daten vom NetworkStream
		/// </summary>
		/// <param name="state"></param>
		public void TcpReadInternal(IAsyncResult state)
		{
			// Stays true unless the stream reports end of data or the read fails. The finally
			// block uses it to choose between arming the next read and calling Stop.
			bool reload = true;			
			NetworkStream stream = (NetworkStream)state.AsyncState;
			
			try
			{
				if (stream != null && stream.CanRead)
				{
					//Empfang beenden und Empfangenen Bereich zuweisen
                    int receivedBytes = stream.EndRead(state);
                    if (receivedBytes == 0)
                    {
                        //Verbindung geschlossen oder Puffer voll, nicht weiter lesen
                        reload = false;
                        // Returning here still runs the finally block, which sees reload false and
                        // calls Stop.
                        return;
                    }

                    this.m_Logger.AddFormat(LogLevel.Debug, String.Format("{0} Bytes empfangen", receivedBytes), "TcpReadInternal", new object[0]);
					// After the optional OnDataReceive text, the used length grows by
					// receivedBytes, and ExtractCompleteMessages moves the complete messages out
					// and returns the leftover length. With 10 old bytes and 40 new, where a
					// message ends at index 44, 5 bytes remain at the front.
					if (this.OnDataReceive != null)
					{
						// Decoded before the used length is advanced, so the offset still points
						// at the first new byte. This text only feeds the event and the log; the
						// buffer keeps the raw bytes.
						string data = Encoding.UTF8.GetString(this.m_TcpReadBuffer, this.TcpReadBufferUsedLength, receivedBytes);
						this.m_Logger.AddFormat(LogLevel.Debug, String.Format("Daten: {0}", data), "TcpReadInternal", new object[0]);
						this.OnDataReceive(data);
					}

                    //Empfangsbereich hochzählen
					this.m_TcpReadBufferUsedLength +=receivedBytes;

					//eingegangene Nachrichten ermitteln und weitersenden
					this.m_TcpReadBufferUsedLength = this.TcpMessageParser.ExtractCompleteMessages(ref this.m_TcpReadBuffer, this.TcpReadBufferUsedLength);
				}
			}
			catch (Exception ex)
			{
                //Die Routine wird gestartet, wenn Daten empfangen werden, sonst kommt ein Fehler. Bauernopfer im normalen Betrieb
				this.m_Logger.AddException(LogLevel.Error, ex);
				// Any failure stops reading for good, since the finally block then calls Stop
				// instead of re-arming.
				reload = false;
			}
			finally
			{
                if (!reload)
                {
                    //Nicht weiter lesen, TCP/IP beenden
                    this.Stop();
                }
                else
                {
                    //weiter lesen
                    if (stream != null && stream.CanRead)
                    {
                        try
                        {
                            // The next read appends after the leftover bytes and asks only for the
                            // space still free.
                            stream.BeginRead(this.TcpReadBuffer, this.TcpReadBufferUsedLength, this.TcpReadBuffer.Length - this.TcpReadBufferUsedLength, new AsyncCallback(this.TcpReadInternal), stream);
                        }
                        catch (Exception ex)
                        {
                            // A failure to re-arm is only logged. No further reads happen, and
                            // Stop is not called.
                            this.m_Logger.AddException(LogLevel.Error, ex);
                        }
                    }
                }
			}
		}

		/// <summary>
		/// Sender thread. It drains the shared send queue and writes each TcpRequest to the stream
		/// asynchronously, throttled by the owner's TcpSendBufferUsedLength.
		/// </summary>
		private class WorkerThread : ThreadBase
		{
			public WorkerThread(ILogger logger, TcpCommunication tcpCommunication, WaitableQueue messageQueue)
			{
				this.m_Logger = logger;
				this.TcpCommunication = tcpCommunication;
				this.SendQueue = messageQueue;
			}

			private TcpCommunication TcpCommunication
			{
				get
				{
					return m_TcpCommunication;
				}
				set
				{
					m_TcpCommunication = value;
				}
			}

			private WaitableQueue SendQueue
			{
				get
				{
					return this.m_SendQueue;
				}
				set
				{
					this.m_SendQueue = value;
				}
			}

			private ILogger m_Logger = null;
			private TcpCommunication m_TcpCommunication = null;
			private WaitableQueue m_SendQueue = null;

			protected override string ThreadName
			{
				get { return "TcpCommunication-Worker"; }
			}

			/// <summary>
			/// Completion callback for BeginWrite. It only ends the write and logs failures, and
			/// changes none of the owner's counters.
			/// </summary>
			public void TcpWriteInternal(IAsyncResult state)
			{
				NetworkStream stream = (NetworkStream)state.AsyncState;

				try
				{
					if (stream != null && stream.CanWrite)
						stream.EndWrite(state);
				}
				catch (Exception ex)
				{
					this.m_Logger.AddException(LogLevel.Error, ex);
				}
			}

			protected override void ThreadMethod()
			{
				int waitResult;
				TcpRequest request = null;

				// Blocks without timeout on the send queue's enqueued event. The loop runs while
				// CheckState returns true, and any waitResult other than 0, the index of that
				// single event, is skipped.
				while (CheckState(TimeSpan.MaxValue, new NativeEvent[] { this.SendQueue.EnqueuedEvent }, out waitResult))
				{
					if (waitResult != 0)
						continue;

					//Daten verarbeiten
					while (this.SendQueue.Count > 0)
					{
						request = (TcpRequest)this.SendQueue.Dequeue();

						// Null entries are skipped.
						if (request == null)
							continue;							

						// A request whose Send flag is already set is not written. Otherwise it
						// waits for room in a 1024-byte window: with 900 bytes counted, a 100-byte
						// request fits (124 free) and raises the count to 1000, while the next
						// 100-byte request must wait.
						while (!request.Send)
						{
							//solange versuchen, bis Nachricht verschickt ist
							if ((1024 - TcpCommunication.TcpSendBufferUsedLength) >= request.Length)
							{
                                //Daten senden
                                request.Send = true;
                                // Send, the open count and the window are all updated before
                                // BeginWrite, so the window is claimed before the bytes go out;
                                // the setter also raises OnIdleChanged here.
                                this.TcpCommunication.TcpOpenRequests++;
                                this.TcpCommunication.TcpSendBufferUsedLength += request.Length;								

								if (TcpCommunication.OnDataSend != null)
								{
									string data = Encoding.UTF8.GetString(request.RequestData, 0, request.RequestData.Length);

									this.m_Logger.AddFormat(LogLevel.Debug, String.Format("Daten: {0}", data), "ThreadMethod", new object[0]);
                            
									TcpCommunication.OnDataSend(data);
								}
								
								// The stream is passed as async state so TcpWriteInternal can call
								// EndWrite on it. The call returns at once, so the next request
								// may be written while this one is in flight.
								this.TcpCommunication.TcpNetworkStream.BeginWrite(request.RequestData, 0, request.Length, new AsyncCallback(TcpWriteInternal), TcpCommunication.TcpNetworkStream);

                                //mit dieser Nachricht fertig
							    break;
							}
							else
							{
								this.m_Logger.AddFormat(LogLevel.Debug, String.Format("Nachricht kann nicht gesendet werden, Nachrichtenkette voll (Länge={0})", TcpCommunication.TcpSendBufferUsedLength), "ThreadMethod", new object[0]);
								// Sleep(0) only yields the time slice, so this retry spins until
								// TcpSendBufferUsedLength drops far enough.
								Thread.Sleep(0);
							}
						}

						if (!request.Send)
						{
							//Nachricht konnte nicht gesendet werden
							this.m_Logger.AddFormat(LogLevel.Warning, "Nachricht konnte nicht innerhalb der Frist gesendet werden.", "ThreadMethod", new object[0]);
						}
					}
					
					//keine Nachrichten mehr
					m_Logger.AddFormat(LogLevel.Debug, "Keine weiteren Nachrichten", "ThreadMethod", new object[0]);

					// Raised once per drained queue, with true while any sent bytes are still
					// counted.
					if (this.TcpCommunication.OnIdleChanged != null)
					{
						this.TcpCommunication.OnIdleChanged(this.TcpCommunication.TcpSendBufferUsedLength > 0);
					}
				}
			}
		}

		public delegate void OnDataReceiveEvent(string data);
		public delegate void OnDataSendEvent(string data);
		public delegate void OnIdleChangedEvent(bool idle);

		/// <summary>
		/// OnDataSend is raised on the sender thread before each write, and OnDataReceive on the
		/// read-callback thread. OnIdleChanged is raised on whichever thread assigns
		/// TcpSendBufferUsedLength, or on the sender, so handlers must cope with being called from
		/// these threads.
		/// </summary>
		public event OnDataSendEvent OnDataSend;
		public event OnDataReceiveEvent OnDataReceive;
		public event OnIdleChangedEvent OnIdleChanged;		
	}
}
