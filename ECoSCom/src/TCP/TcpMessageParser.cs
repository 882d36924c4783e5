/*
 * Turns the raw receive stream into message objects in two stages. ExtractCompleteMessages runs on
 * the caller's read thread, cuts everything up to the last complete end line off the front of the
 * receive buffer, and queues it as one byte block. The nested worker thread dequeues these blocks,
 * decodes them as UTF-8, and splits them at REPLY and EVENT start stamps and end lines. It then
 * puts each TcpMessageReply or TcpMessageEvent into the shared response queue. Start must run
 * before ExtractCompleteMessages, since Start creates the incoming queue, and Stop disposes that
 * queue again.
 */
using System;
using System.Threading;
using System.Text;
using System.Collections;

using Ralranor.Collections;
using Ralranor.Log;

namespace ECoSCom.TCP
{
	public class TcpMessageParser
	{
		private ILogger m_Logger = null;
		/// <summary>
		/// Created by Start and disposed by Stop. It carries byte blocks from
		/// ExtractCompleteMessages to the worker.
		/// </summary>
		private WaitableQueue m_IncomingQueue = null;
		private WorkerThread Worker = null;
		private bool m_Started = false;
		private WaitableQueue m_ResponseQueue = null;
		
		private const string MessageStampEnd = "<END"; //+ Errorcode > + ErrorMessage
		private const string MessageStampStartReply = "<REPLY"; //+ ID <
		private const string MessageStampStartEvent = "<EVENT";

		private WaitableQueue IncomingQueue
		{
			get
			{
				return this.m_IncomingQueue;
			}
			set
			{
				this.m_IncomingQueue = value;
			}
		}

		/// <summary>
		/// Warteschlange, in die die fertigen TcpMessages (egal ob REPLY oder EVENT) abgelegt werden
		/// </summary>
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

		/// <summary>
		/// Start
		/// </summary>
		public void Start()
		{
			if (this.m_Started)
				return;
			
			//IncomingQueue
			this.IncomingQueue = new WaitableQueue();
			
			//Worker initialisieren
			Worker = new WorkerThread(this.m_Logger, this.IncomingQueue, this.ResponseQueue);
			Worker.Start(ThreadPriority.AboveNormal);			

			this.m_Started = true;
		}

		/// <summary>
		/// Stop
		/// </summary>
		public void Stop()
		{
			if (this.m_Started)
			{
				// The worker is stopped before the queue it waits on is disposed.
				this.Worker.Stop();

				//Queues frei geben
				this.IncomingQueue.Dispose();

				this.m_Started = false;
			}
		}

		/// <summary>
		/// Ausfiltern der vollständigen Nachrichten, die sich im Eingangspuffer befinden. 
		/// Diese werden anschließend zur weiteren Verarbeitung weiter gegeben. 
		/// Die restlichen Bytes werden an den Anfang geschoben und die Länge entsprechend zurückgegeben.
		/// </summary>
		/// <param name="inBuffer">Zeiger auf den Empfangsdatenpuffer</param>
		/// <param name="usedLength">gesamte Länge der sich im Puffer befindenden Daten</param>
		/// <returns>neue Länge der nicht verarbeiteten Daten, die sich noch im Puffer befinden</returns>
		public int ExtractCompleteMessages(ref byte[] inBuffer, int usedLength)
		{
			// Arguments are checked outside the try block, so these exceptions reach the caller
			// instead of being logged.
			if (inBuffer == null)
			{
				throw new ArgumentNullException("inbuffer", "Die Eingangsdaten sind nicht gesetzt.");
			}
			
			if (usedLength > inBuffer.Length)
			{
				throw new ArgumentException("Die angegebene Länge ist fehlerhaft", "usedLength");
			}

			try
			{
				//Ende der Nachricht finden
				byte[] MessageStampEndBytes = System.Text.Encoding.Default.GetBytes(MessageStampEnd);
				
				// Scans backwards from the last position where the end stamp fits, so the latest
				// <END is tried first. If its end line has not fully arrived, the scan continues
				// to earlier stamps, so messages completed before it are still extracted. With
				// fewer than 4 used bytes the scan doesn't run.
				for (int readPos = usedLength - MessageStampEndBytes.Length; readPos >= 0; readPos--)
				{
					bool match = true;
					for (int matchPos = 0; matchPos < MessageStampEndBytes.Length; matchPos++)
					{
						if (inBuffer[readPos + matchPos] != MessageStampEndBytes[matchPos])
						{
							//Passt nicht
							match = false;
							break;
						}
					}

					if (match)
					{
						//Ende der Nachricht erreicht, Ende suchen
						bool messageComplete = false;
						for (int endPos = readPos; endPos < usedLength; endPos++)
						{
							// The first >\r\n after the stamp closes the end line, and readPos is
							// set to its \n.
							if (inBuffer[endPos] == '>' && inBuffer[endPos + 1] == '\r' && inBuffer[endPos + 2] == '\n')
							{
								messageComplete = true;
								readPos = endPos + 2; //eigentlich ab endPos +3 relevant, aber +2 wird danach nochmal hochgezählt
								break;
							}
						}
						
						if (messageComplete)
						{
							//bis zum aktuellen Ende der Nachricht entnehmen
							byte[] message = new byte[readPos + 1];
							Array.Copy(inBuffer, 0, message, 0, message.Length);

							//Rest ermitteln
							byte[] rest = new byte[usedLength - readPos - 1];
							Array.Copy(inBuffer, readPos + 1, rest, 0, rest.Length);

							//an den Anfang des Puffers stellen
							Array.Copy(rest, 0, inBuffer, 0, rest.Length);

							//Nachricht übergeben
							this.IncomingQueue.Enqueue(message);

							//neue Länge ermitteln und zurückgeben
							return rest.Length;
						}
					}
				}
			}
			catch (Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
			}

			// If no message is complete, or an exception was logged, the length comes back
			// unchanged.
			return usedLength;
		}
				
		/// <summary>
		/// The response queue is shared with the owner, and Start must run before any extraction.
		/// </summary>
		public TcpMessageParser(ILogger logger, WaitableQueue responseQueue)
		{
			this.m_Logger = logger;
			this.m_ResponseQueue = responseQueue;	
		}
		
		/// <summary>
		/// Thread, um den Parser asynchron auszuführen
		/// </summary>
		private class WorkerThread : Ralranor.Threading.ThreadBase
		{
			private ILogger m_Logger = null;
			private WaitableQueue m_IncomingQueue = null;
			private WaitableQueue m_ResponseQueue = null;

			public WorkerThread(ILogger logger, WaitableQueue incomingQueue, WaitableQueue responseQueue)
			{
				this.m_Logger = logger;

				this.IncomingQueue = incomingQueue;
				this.ResponseQueue = responseQueue;
			}
			
			private WaitableQueue IncomingQueue
			{
				get
				{
					return this.m_IncomingQueue;
				}
				set
				{
					this.m_IncomingQueue = value;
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

			/// <summary>
			/// Parses one REPLY block into command, ID, parameter, response lines and error number.
			/// Any parse exception is logged, and the reply is still built from what was parsed so
			/// far, so fields may keep their defaults (ID 0, error 0, null command).
			/// </summary>
			private TcpMessageReply ParseTcpMessageReply(string message)
			{
				int messageID = 0;
				string command = null;
				string parameter = null;
				ArrayList responses = new ArrayList();
				string[] respString;
				string temp;
				int errorNr = 0;

				int pos;
				int spacePos;

				try
				{
					//error ermitteln
					message = message.Substring(7);
					
					// The 7 skipped characters are <REPLY and the space after it. Text from <END
					// onward is the end line.
					if ((pos = message.IndexOf(MessageStampEnd)) > -1)
					{
						temp = message.Substring(pos);
						
						// Only the exact text <END 0 (OK)>\r\n counts as success. Otherwise the
						// number between <END and the next space is read: <END 25 (xyz)>\r\n gives
						// error 25. Without such a space the error stays 0.
						if (temp != "<END 0 (OK)>\r\n")
						{
							temp = temp.Substring(5);
							if ((spacePos = temp.IndexOf(" ")) > -1)
							{
								errorNr = int.Parse(temp.Substring(0, spacePos));
							}
						}

						message = message.Substring(0, pos);
						
						// For a header get(12, status)>\r\n followed by 12 state[1]\r\n, this
						// yields command "get", ID 12, parameter " status" with its leading space,
						// and one response line.
						if ((pos = message.IndexOf("(")) > -1)
						{
							command = message.Substring(0, pos);
							message = message.Substring(pos + 1);
							
							if ((pos = message.IndexOf(",")) > -1)
							{
								messageID = int.Parse(message.Substring(0, pos));

								message = message.Substring(pos + 1);
								if ((pos = message.IndexOf(")>\r\n")) > -1)
								{
									parameter = message.Substring(0, pos);
									message = message.Substring(pos + ")>\r\n".Length);

									//Antworten
									while ((pos = message.IndexOf("\r\n")) > -1)
									{
										responses.Add(message.Substring(0, pos));
										// When the last line ends exactly at the end of the text,
										// the text becomes empty and the loop stops. Text after
										// the final \r\n is not added.
										if (message.Length > (pos + 2))
										{
											message = message.Substring(pos + 2);
										}
										else
										{
											message = "";
										}
									}
								}
							}
							else
							{
								//keine ID --> Bug bei fehlerhafter Anfrage
								if ((pos = message.IndexOf(")>\r\n")) > -1)
								{
									// Here the number inside the parentheses is taken as the ID,
									// and the parameter is set to an empty string: cmd(10)>\r\n
									// gives ID 10.
									messageID = int.Parse(message.Substring(0, pos));
									message = message.Substring(pos + ")>\r\n".Length);
									parameter = "";
																		
									//Antworten
									while ((pos = message.IndexOf("\r\n")) > -1)
									{
										responses.Add(message.Substring(0, pos));
										if (message.Length > (pos + 2))
										{
											message = message.Substring(pos + 2);
										}
										else
										{
											message = "";
										}
									}
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					m_Logger.AddException(LogLevel.Error, ex);
				}

				//fertige Nachricht erzeugen
				TcpMessageReply reply = null;
				try
				{
					respString = new string[responses.Count];
					for (int i = 0; i < responses.Count; i++)
					{
						respString[i] = (string)responses[i];
					}
					
					// A reply is returned even when parsing failed. The result is null only if the
					// constructor throws.
					reply = new TcpMessageReply(messageID, command, parameter, respString, errorNr);					
				}
				catch (Exception ex)
				{
					m_Logger.AddException(LogLevel.Error, ex);
				}

				return reply;
			}

			/// <summary>
			/// Parses one EVENT block. The trimmed text between the first 7 characters and the
			/// first &gt;\r\n is the ID, and each \r\n-terminated line before &lt;END is a
			/// response; the end line's error number is not read. &lt;EVENT 1000&gt;\r\n1000
			/// speed[5]\r\n&lt;END 0 (OK)&gt;\r\n gives ID 1000 and one response line.
			/// </summary>
			private TcpMessageEvent ParseTcpMessageEvent(string message)
			{
				int messageID = 0;
				ArrayList responses = new ArrayList();
				string[] respString;
				int pos;

				try
				{
					//error ermitteln
					message = message.Substring(7);
					if ((pos = message.IndexOf(MessageStampEnd)) > -1)
					{
						message = message.Substring(0, pos);

						if ((pos = message.IndexOf(">\r\n")) > -1)
						{
							messageID = int.Parse(message.Substring(0, pos).Trim());
							message = message.Substring(pos + ">\r\n".Length);

							//Antworten
							while ((pos = message.IndexOf("\r\n")) > -1)
							{
								responses.Add(message.Substring(0, pos));
								if (message.Length > (pos + 2))
								{
									message = message.Substring(pos + 2);
								}
								else
								{
									message = "";
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					m_Logger.AddException(LogLevel.Error, ex);
				}
				
				//fertige Nachricht erzeugen
				TcpMessageEvent ev = null;
				try
				{
					respString = new string[responses.Count];
					for (int i = 0; i < responses.Count; i++)
					{
						respString[i] = (string)responses[i];
					}
					
					ev = new TcpMessageEvent(messageID, respString);					
				}
				catch (Exception ex)
				{
					m_Logger.AddException(LogLevel.Error, ex);
				}

				return ev;				
			}
			/// <summary>
			/// Splits one decoded block into messages. Text before the next REPLY or EVENT stamp is
			/// dropped. Each message runs from its stamp to the first &gt;\r\n after its first
			/// &lt;END, is parsed by type, and is added to the response queue when the result is
			/// not null. Failures are logged per message, so one bad message doesn't stop the rest.
			/// </summary>
			private void ParseMessages(byte[] buffer)
			{
				int pos;
				int posEnd;
				string temp;
				int messageType;
				int len;	
				bool ready = false; //muss wohl oder übel da sein

				TcpMessageReply reply;
				TcpMessageEvent ev;

				int bufLen = buffer.Length;
				try
				{
                    if (buffer != null)
                    {
                        string str = System.Text.Encoding.UTF8.GetString(buffer, 0, bufLen);

                        while (!ready && str.Length > 0)
                        {
                            if (str.StartsWith(TcpMessageParser.MessageStampStartReply))
                            {
                                messageType = 1;
                            }
                            else if (str.StartsWith(TcpMessageParser.MessageStampStartEvent))
                            {
                                messageType = 2;
                            }
                            else
                            {
                                // Neither stamp is at the start, so both are looked up. A missing
                                // one is replaced by the large sentinel so Math.Min picks the one
                                // present, and the text before it is removed; with no stamp at
                                // all, parsing of this block ends.
                                pos = str.IndexOf(TcpMessageParser.MessageStampStartReply);
                                posEnd = str.IndexOf(TcpMessageParser.MessageStampStartEvent);

                                if (pos == -1)
                                    pos = 0x1870f;

                                if (posEnd == -1)
                                    posEnd = 0x1870f;

                                pos = Math.Min(pos, posEnd);
                                if (pos != 0x1870f)
                                {
                                    str = str.Remove(0, pos);
                                    bufLen -= pos;
                                }
                                else
                                {
                                    ready = true;
                                }
                                continue;
                            }

                            if ((pos = str.IndexOf(TcpMessageParser.MessageStampEnd)) > -1)
                            {
                                if ((posEnd = str.Substring(pos).IndexOf(">\r\n")) > -1)
                                {
                                    // Length runs through the end line. For <EVENT 5>\r\nx\r\n<END
                                    // 0 (OK)>\r\n, <END is at 14 and its >\r\n is 11 further on,
                                    // so len = 14 + 11 + 3 = 28, the whole message.
                                    len = pos + posEnd + ">\r\n".Length;
                                    temp = str.Substring(0, len);
                                    byte[] b = UTF8Encoding.UTF8.GetBytes(temp);

                                    str = str.Remove(0, len);
                                    bufLen -= b.Length;
                                    if (bufLen < 0)
                                        bufLen = 0;

                                    try
                                    {

                                        if (messageType == 1)
                                        {
                                            reply = this.ParseTcpMessageReply(temp);
                                            if (reply != null)
                                            {
                                                this.ResponseQueue.Enqueue(reply);
                                            }
                                        }
                                        else if (messageType == 2)
                                        {

                                            try
                                            {
                                                //Event
                                                ev = this.ParseTcpMessageEvent(temp);
                                                if (ev != null)
                                                {
                                                    this.ResponseQueue.Enqueue(ev);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                m_Logger.AddException(LogLevel.Error, ex);
                                            }

                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        m_Logger.AddException(LogLevel.Error, ex);
                                    }
                                }
                            }
                            else
                            {
                                // Without an end stamp, the remaining text is not parsed and the
                                // loop ends.
                                byte[] bytes1 = Encoding.UTF8.GetBytes(str);
                                bytes1.CopyTo(buffer, 0);
                                bufLen = bytes1.Length;
                                ready = true;
                                continue;
                            }
                        }

                    }
				}
				catch (Exception ex)
				{
					m_Logger.AddException(LogLevel.Error, ex);
				}
			}

			protected override string ThreadName
			{
				get { return "TcpMessageParser-Worker"; }
			}

			/// <summary>
			/// Each signal drains the whole incoming queue in arrival order, so blocks are parsed
			/// in the order they were received.
			/// </summary>
			protected override void ThreadMethod()
			{
				int waitResult;
				byte[] buffer;
				
				// waitResult 0 is the incoming queue's event; other results are skipped.
				while (this.CheckState(TimeSpan.MaxValue, new Ralranor.Threading.NativeEvent[] { this.IncomingQueue.EnqueuedEvent }, out waitResult))
				{
					if (waitResult != 0)
						continue;

					//Daten verarbeiten
					while (this.IncomingQueue.Count > 0)
					{
						buffer = (byte[])this.IncomingQueue.Dequeue();

						this.ParseMessages(buffer);
					}
				}
			}
		}
	}  
}
