/*
 * Mirrors one locomotive on the command station and lets callers steer it: name, address,
 * protocol, direction, speed and function states are filled in from replies and events on the
 * shared connection, and each change is passed on through the events declared here. The
 * constructor subscribes to the connection's object-info event, starts the worker thread and
 * queues get requests. ECoSLok_OnObjectInfo parses every response and reloads the per-locomotive
 * ini settings once the name arrives. Speed setters either queue a set command between a control
 * request and a release, or, when the ini file enables speed calculation, store a target that the
 * worker thread ramps toward. Dispose stops the worker before sending any final stop and
 * unsubscribes last.
 */
using System;
using System.IO;

using ECoSCom;
using ECoSCom.TCP;
using Ralranor.Io;
using Ralranor.Log;

namespace ECoSObj
{
	/// <summary>
	/// Locomotive
	/// </summary>
	public partial class ECoSLok : IDisposable
	{
		#region Onchanged-Event

		/// <summary>
		/// Value-Changed-Event-Arguments
		/// </summary>
		public delegate void OnValueChangedEvent();

		/// <summary>
		/// Value-Changed-Event
		/// </summary>
		public event OnValueChangedEvent OnValueChanged;

		/// <summary>
		/// EventFunctionAdd
		/// </summary>
		public delegate void OnFunctionAddEvent();

		/// <summary>
		/// EventFunctionAdd
		/// </summary>
		public event OnFunctionAddEvent OnFunctionAdd;

		/// <summary>
		/// EventLokStartStop
		/// </summary>
		public delegate void OnLokStartStopEvent(int id, bool started);

		/// <summary>
		/// EventLokStartStop
		/// </summary>
		public event OnLokStartStopEvent OnLokStartStop;

		/// <summary>
		/// EventLokSpeedChanged
		/// </summary>
		public delegate void OnLokSpeedChangedEvent(int id, int speedOld, int speedNew);

		/// <summary>
		/// EventLokSpeedChanged
		/// </summary>
		public event OnLokSpeedChangedEvent OnLokSpeedChanged;

		/// <summary>
		/// EventLokSpeedRealChanged
		/// </summary>
		public delegate void OnLokSpeedRealChangedEvent(int id, double speedOld, double speedNew);

		/// <summary>
		/// EventLokSpeedRealChanged
		/// </summary>
		public event OnLokSpeedRealChangedEvent OnLokSpeedRealChanged;

		/// <summary>
		/// EventLokSoundEnabledChanged
		/// </summary>
		public delegate void OnLokSoundEnabledChangedEvent();

		/// <summary>
		/// EventLokSoundEnabledChanged
		/// </summary>
		public event OnLokSoundEnabledChangedEvent OnLokSoundEnabledChanged;

		/// <summary>
		/// EventFunctionSettingChanged
		/// </summary>
		public delegate void OnLokFunctionSettingChangedEvent(int id, bool setting);

		/// <summary>
		/// EventFunctionSettingChanged
		/// </summary>
		public event OnLokFunctionSettingChangedEvent OnLokFunctionSettingChanged;

		#endregion

		#region Member

		/// <summary>
		/// Directory searched for the ini file named after the filtered description.
		/// </summary>
		private string m_DataDirectoryLok;
		/// <summary>
		/// Time of the last speed update. The worker measures elapsed ramp time from it and does
		/// nothing while it is still MinValue, that is, before any speed has been received.
		/// </summary>
		private DateTime m_SpeedLastSet = DateTime.MinValue;
		/// <summary>
		/// Acceleration times from the ini file, index 0 forward and 1 backward; 0 means no ramp,
		/// and the worker jumps straight to the target.
		/// </summary>
		private int[] m_Acceleration = new int[2];
		/// <summary>
		/// Maximum speed percentages from the ini file, index 0 forward and 1 backward, 100 by
		/// default.
		/// </summary>
		private int[] m_SpeedPercent = new int[2] { 100, 100 };
		/// <summary>
		/// Limit the Speed and SpeedStep setters clamp to; replaced by the ini key
		/// MaximalGeschwindigkeit.
		/// </summary>
		private int m_SpeedMax = 126;

		private ILogger m_Logger = null;
		/// <summary>
		/// Selects the funcdesc request branch in the constructor.
		/// </summary>
		private bool m_ECoS2 = false;
		private int m_ID = 0;
		private String m_Description = null;
		private int m_Address = 0;
		private string m_Protocol = null;
		private bool m_DirectionBackwards = false;
		/// <summary>
		/// Last speed reported by the device, in the range 0..126.
		/// </summary>
		private int m_Speed = 0;
		/// <summary>
		/// Target speed used when speed calculation is on; the worker ramps SpeedReal toward it.
		/// </summary>
		private int m_SpeedSet = 0;
		/// <summary>
		/// Last speed step reported by the device.
		/// </summary>
		private int m_SpeedStep = 0;
		/// <summary>
		/// Step count of the protocol, derived from the protocol name's suffix; SpeedStepSet scales
		/// by it.
		/// </summary>
		private int m_SpeedStepMax = 126;
		private int m_SpeedIndicator = 0;
		private ECoSLokFunction[] m_Function = null;
		private ECoSCom.CGCom m_ECoSCom = null;
		/// <summary>
		/// Changed only by device replies and messages and by ForceControl/ReleaseControl; the
		/// HasControl setter itself only queues requests.
		/// </summary>
		private bool m_HasControl = false;
		private bool m_StopOnExit = false;
		private bool m_DeactivateFunctionsOnExit;
		private bool m_SoundEnabled = false;
		private bool m_FunctionsLoaded = false;
		/// <summary>
		/// Simulated current speed, negative when driving backwards, moved gradually by the worker.
		/// </summary>
		private double m_SpeedReal = 0;
		/// <summary>
		/// True when the ini key Geschwindigkeitssteuerung is 1; Speed and SpeedStep then store a
		/// target instead of sending a command.
		/// </summary>
		private bool m_SpeedCalculation = false;

		#endregion

		#region Initialize

		/// <summary>
		/// Instantiate Object
		/// </summary>
		/// <param name="ecosCom"></param>
		public ECoSLok(string dataDirectoryLok, ILogger logger, bool ecos2, int id, ECoSCom.CGCom ecosCom, bool stopOnExit, bool deactivateFunctionsOnExit)
		{
			//Init
			m_DataDirectoryLok = dataDirectoryLok;
			m_Logger = logger;
			m_ECoS2 = ecos2;
			m_ID = id;
			m_ECoSCom = ecosCom;
			m_HasControl = false;
			m_StopOnExit = stopOnExit;
			m_DeactivateFunctionsOnExit = deactivateFunctionsOnExit;

			// Subscribing before queuing the requests below lets their replies reach
			// ECoSLok_OnObjectInfo.
			m_ECoSCom.OnObjectInfo += new ECoSCom.CGCom.OnObjectInfoEvent(ECoSLok_OnObjectInfo);
			// The worker starts idle; it has nothing to ramp until a speed reply sets
			// m_SpeedLastSet.
			StartWorkerThread();

			//View Details
			m_ECoSCom.AddRequest(ID, "request", "view");
			// The reply to the name request triggers loading of the ini settings.
			m_ECoSCom.AddRequest(ID, "get", "name");
			m_ECoSCom.AddRequest(ID, "get", "speedindicator");
			m_ECoSCom.AddRequest(ID, "get", "dir");
			m_ECoSCom.AddRequest(ID, "get", "addr");
			m_ECoSCom.AddRequest(ID, "get", "speed");

			//Load Function-Descriptions
			for (int i = 0; i < Const.ECoS_Max_Lok_Functions; i++)
			{
				// Indexes below 9 are always requested; higher ones only when the protocol is not
				// MM14, MM27 or MM28. While m_Protocol is still null, every index passes this
				// test.
				if (i < 9 || (Protocol != "MM14" && Protocol != "MM27" && Protocol != "MM28"))
				{
					if (m_ECoS2)
					{
						m_ECoSCom.AddRequest(ID, "get", string.Format("funcdesc[{0}]", i.ToString()));
					}
					else
					{
						m_ECoSCom.AddRequest(ID, "get", string.Format("funcdesc[{0}]", i.ToString()));
					}
				}
			}
			// The protocol is requested after the function descriptions.
			m_ECoSCom.AddRequest(ID, "get", "protocol");
		}

		#endregion

		#region Finalize

		/// <summary>
		/// Finalize of Object
		/// </summary>
		public void Dispose()
		{
			//only if isinitialized
			if (m_ECoSCom != null)
			{
				//Reset and shutdown all active functions
				if (m_DeactivateFunctionsOnExit)
				{
					// Every existing function is switched off before control is released.
					if (m_Function != null)
					{
						for (int i = 0; i < m_Function.Length; i++)
						{
							if (m_Function[i] != null)
							{
								m_Function[i].Setting = false;
							}
						}
					}
				}

				//Release Control
				if (HasControl)
				{
					// The setter queues a release request; m_HasControl is not changed here.
					HasControl = false;
				}

				//Stop Function Events
				if (m_Function != null)
				{
					for (int i = 0; i < m_Function.Length; i++)
					{
						if (m_Function[i] != null)
						{
							// Removing a new delegate instance works because delegate removal
							// matches by target and method.
							m_Function[i].OnChanged -= new ECoSLokFunction.OnChangedEvent(ECoSLok_OnChanged);
							m_Function[i] = null;
						}
					}
					m_Function = null;
				}

				// The worker is stopped before the final speed of 0 is sent, so a running ramp
				// cannot overwrite the stop.
				StopWorkerThread();

				if (m_StopOnExit)
				{
					// SpeedDirect sends the stop command even with speed calculation active,
					// since the worker has already been stopped.
					SpeedDirect = 0;
				}

				// The handler is removed last, after the stop command has been queued.
				m_ECoSCom.OnObjectInfo -= new ECoSCom.CGCom.OnObjectInfoEvent(ECoSLok_OnObjectInfo);
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Receive incoming info
		/// </summary>
		/// <param name="obj"></param>
		private void ECoSLok_OnObjectInfo(object obj)
		{
			string data;
			int id;
			System.Collections.ArrayList responses;
			bool functionLoaded = false;
			bool changed = false;
			// Exact type comparison, so subclasses of these message types are ignored.
			if (obj.GetType() == typeof(ECoSCom.TCP.TcpMessageReply))
			{
				ECoSCom.TCP.TcpMessageReply msg = (ECoSCom.TCP.TcpMessageReply)obj;
				responses = msg.Responses;
				if (msg.Command == "queryObjects")
				{
					// Replies to queryObjects are dropped after the id check below.
					functionLoaded = true;
				}

				id = msg.ID;
			}
			else if (obj.GetType() == typeof(ECoSCom.TCP.TcpMessageEvent))
			{
				ECoSCom.TCP.TcpMessageEvent msg = (TcpMessageEvent)obj;
				responses = msg.Responses;
				id = msg.ID;
			}
			else
			{
				// Any other kind of message is ignored.
				return;
			}

			//Check my id
			if (id != ID)
			{
				// The connection event is shared by all locomotives; each instance keeps only
				// messages carrying its own id.
				return;
			}

			//Check Functionloading interval
			if (functionLoaded)
			{
				return;
			}

			foreach (ECoSCom.TCP.TcpMessageResponse response in responses)
			{
				try
				{
					// Reset for each response, so after the loop changed reflects the last
					// response only.
					changed = false;

					//Control
					if (response.Command.IndexOf("control") > -1)
					{
						// Ownership follows the outer reply's command: a release reply clears it
						// and any other reply naming control sets it. Events naming control leave
						// it unchanged.
						if (obj is ECoSCom.TCP.TcpMessageReply)
						{
							if (((ECoSCom.TCP.TcpMessageReply)obj).Command == "release")
							{
								m_HasControl = false;
							}
							else
							{
								m_HasControl = true;
							}
						}
					}

					//Description
					if (response.Command.IndexOf("name") > -1)
					{
						data = response.Data;
						// Surrounding quotes are stripped, e.g. "V 100" with quotes becomes V 100.
						if (data.StartsWith("\"") && data.EndsWith("\""))
						{
							data = data.Substring(1, data.Length - 2);
						}
						if (data != null)
						{
							m_Description = data;
						}
						// Resetting the simulated speed and reloading the ini data ties
						// acceleration, maximum speed and speed calculation to this name.
						m_SpeedReal = 0;
						Reload_IniData();
					}

					//Protocol
					if (response.Command.IndexOf("protocol") > -1)
					{
						data = response.Data;
						if (data != null)
						{
							m_Protocol = data;
							// "128" is tested before "28" because "128" also ends in "28". For
							// example, DCC28 gives 28, and an unknown suffix gives 126.
							if (m_Protocol.EndsWith("128"))
							{
								m_SpeedStepMax = 126;
							}
							else if (m_Protocol.EndsWith("14"))
							{
								m_SpeedStepMax = 14;
							}
							else if (m_Protocol.EndsWith("27"))
							{
								m_SpeedStepMax = 27;
							}
							else if (m_Protocol.EndsWith("28"))
							{
								m_SpeedStepMax = 28;
							}
							else
							{
								m_SpeedStepMax = 126;
							}
						}
					}

					//Speed Steps
					if (response.Command.IndexOf("speedstep") > -1)
					{
						data = response.Data;
						if (data != null)
						{
							// A non-numeric value throws here; the catch below logs it and moves
							// on to the next response.
							int value = int.Parse(data);

							// Start/stop fires only on a transition between zero and non-zero.
							if (value == 0 && m_SpeedStep != 0)
							{
								if (OnLokStartStop != null)
								{
									OnLokStartStop(id, false);
								}
							}
							else if (value != 0 && m_SpeedStep == 0)
							{
								if (OnLokStartStop != null)
								{
									OnLokStartStop(id, true);
								}
							}

							if (value != m_SpeedStep)
							{
								if (OnLokSpeedChanged != null)
								{
									OnLokSpeedChanged(id, m_SpeedStep, value);
								}
							}

							// Stored after the events, which receive the old and new values as
							// arguments.
							m_SpeedStep = value;
						}
					}

					else if (response.Command.IndexOf("speedindicator") > -1)
					{
						data = response.Data;
						if (data != null)
						{
							try
							{
								// A bad indicator value falls back to 0 instead of reaching the
								// outer catch.
								m_SpeedIndicator = int.Parse(data);
							}
							catch
							{
								m_SpeedIndicator = 0;
							}
						}
					}

						//Speed
					else if (response.Command.IndexOf("speed") > -1)
					{
						// Reached only for commands containing speed but neither speedstep nor
						// speedindicator, because of the else-if chain.
						data = response.Data;
						if (data != null)
						{
							int value = int.Parse(data);

							if (value == 0 && m_Speed != 0)
							{
								if (OnLokStartStop != null)
								{
									OnLokStartStop(id, false);
								}
							}
							else if (value != 0 && m_Speed == 0)
							{
								if (OnLokStartStop != null)
								{
									OnLokStartStop(id, true);
								}
							}

							if (value != m_Speed)
							{
								if (OnLokSpeedChanged != null)
								{
									OnLokSpeedChanged(id, m_Speed, value);
								}
							}

							//Last Speed-Set
							m_SpeedLastSet = DateTime.Now;

							//Store Speed
							m_Speed = value;
							// Wakes the worker so that it ramps SpeedReal toward the new speed.
							ResumeWorkerThread();

							//Speed-Real
							if (m_SpeedReal == -999)
							{
								// Only when m_SpeedReal holds exactly -999 does the simulated
								// speed snap to the reported one, negated when backwards.
								SpeedReal = DirectionBackwards ? m_Speed * -1 : m_Speed;
							}
						}
					}

					//Adress
					if (response.Command.IndexOf("addr") > -1)
					{
						data = response.Data;
						if (data != null)
						{
							m_Address = int.Parse(data);
						}
					}

					//Direction
					if (response.Command.IndexOf("dir") > -1)
					{
						data = response.Data;
						if (data != null)
						{
							// "1" means backwards; any other value means forward.
							m_DirectionBackwards = data == "1";
						}
					}

					//Functions
					//Functiondescriptions
					if (response.Command.IndexOf("funcdesc") > -1)
					{
						// A command like funcdesc[3] gives no = 3. Data "5,pulse" gives symbol 5
						// and type pulse, and data "7" gives symbol 7 with type switch.
						if (response.Command.IndexOf("[") > 0)
						{
							string subcom = response.Command.Substring(response.Command.IndexOf("[") + 1);
							if (subcom.IndexOf("]") > -1)
							{
								int no = int.Parse(subcom.Substring(0, subcom.IndexOf("]")));
								string type;
								int symbol;
								if (response.Data.IndexOf(",") > 0)
								{
									symbol = int.Parse(response.Data.Substring(0, response.Data.IndexOf(",")));
									type = response.Data.Substring(response.Data.IndexOf(",") + 1).Trim();
								}
								else
								{
									type = "switch";
									symbol = int.Parse(response.Data);
								}
								if (symbol == 2)
								{
									symbol = 0;
								}
								//Save
								Functions[no].Symbol = symbol;
								Functions[no].Type = type;
								changed = true;
							}
						}
					}
						//the Functions
					else if (response.Command.IndexOf("func") > -1 && response.Command.IndexOf("[") > 0)
					{
						// Because of the else-if, this handles bracketed func commands that are
						// not funcdesc; for example, func[4] with data 1 reports function 4 as on.
						string subcom = response.Command.Substring(response.Command.IndexOf("[") + 1);
						if (subcom.IndexOf("]") > -1)
						{
							int no = int.Parse(subcom.Substring(0, subcom.IndexOf("]")));
							bool setting = response.Data == "1";
							Functions[no].SettingChanged(setting);
						}
					}

					//Message
					if (response.Command.IndexOf("msg") > -1)
					{
						data = response.Data;
						if (data != null)
						{
							// Control messages from the device update ownership directly.
							if (data == "CONTROL_LOST")
							{
								m_HasControl = false;
							}
							if (data == "CONTROL")
							{
								m_HasControl = true;
							}
						}
					}
				}
				catch (Exception exc)
				{
					// A failing response is logged and the loop continues with the next one.
					m_Logger.AddException(LogLevel.Error, exc);
				}
			}

			//Does it need to be refreshed
			if (changed)
			{
				// Listeners are told to rebuild the function list only when a description was
				// stored.
				if (OnFunctionAdd != null)
				{
					OnFunctionAdd();
				}
			}

			// Raised for every message that passes the id and queryObjects checks, even if no
			// value changed.
			if (OnValueChanged != null)
			{
				OnValueChanged();
			}
		}

		/// <summary>
		/// Function-Setting Changed
		/// </summary>
		/// <param name="no"></param>
		/// <param name="setting"></param>
		private void ECoSLok_OnChanged(int id, bool setting)
		{
			// Relays a function's change; the Functions getter subscribes this for every function
			// it creates.
			if (OnLokFunctionSettingChanged != null)
			{
				OnLokFunctionSettingChanged(id, setting);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Property ToStringName
		/// </summary>
		public string ToStringName
		{
			get
			{
				if (m_Description != null)
				{
					// For example "V 100 (42)"; empty until the name reply arrives.
					return string.Format("{0} ({1})", m_Description, m_Address);
				}
				return "";
			}
		}

		/// <summary>
		/// Property ID
		/// </summary>
		public int ID
		{
			get
			{
				return m_ID;
			}
		}

		/// <summary>
		/// Property SoundEnable
		/// </summary>
		public bool SoundEnabled
		{
			get
			{
				return m_SoundEnabled;
			}
			set
			{
				// Both events fire only on a real change.
				if (value != m_SoundEnabled)
				{
					m_SoundEnabled = value;
					if (OnLokSoundEnabledChanged != null)
					{
						OnLokSoundEnabledChanged();
					}
					if (OnValueChanged != null)
					{
						OnValueChanged();
					}
				}
			}
		}

		/// <summary>
		/// Property Description
		/// </summary>
		public string Description
		{
			get
			{
				return m_Description;
			}
		}

		/// <summary>
		/// Property Description
		/// </summary>
		public string DescriptionNative
		{
			get
			{
				// The filtered description, used as the ini file name.
				return BuildImageFileName();
			}
		}

		/// <summary>
		/// Property Adress
		/// </summary>
		public int Address
		{
			get
			{
				return m_Address;
			}
		}

		/// <summary>
		/// Property Protocol
		/// </summary>
		public string Protocol
		{
			get
			{
				return m_Protocol;
			}
		}

		/// <summary>
		/// Property DirectionBackwards
		/// </summary>
		public bool DirectionBackwards
		{
			get
			{
				return m_DirectionBackwards;
			}

			set
			{
				if (m_DirectionBackwards != value)
				{
					// Queues a control request, the new direction, a resend of the current speed
					// and a release, in that order.
					if (!HasControl)
					{
						HasControl = true;
					}

					//Set Direction
					m_ECoSCom.AddRequest(ID, "set", string.Format("dir[{0}]", value ? "1" : "0"));
					//Refresh Speed !!!
					m_ECoSCom.AddRequest(ID, "set", string.Format("speed[{0}]", Speed.ToString()));

					HasControl = false;
				}
			}
		}

		/// <summary>
		/// Property Speed
		/// </summary>
		public int Speed
		{
			get
			{
				return m_Speed;
			}

			set
			{
				//Speed hat einen unzulässigen wert --> Fehlerbehebung
				if (value > 126)
				{
					// Clamps to 0..126, then to SpeedMax; with SpeedMax 80, a value of 100 becomes
					// 80.
					value = 126;
				}
				else if (value < 0)
				{
					value = 0;
				}
				else if (value > SpeedMax)
				{
					value = SpeedMax;
				}

				//Make Change
				if (m_Speed != value)
				{
					// With speed calculation on, nothing is sent here; the target is stored and
					// the worker sends ramped values.
					if (m_SpeedCalculation)
					{
						SpeedSet = value;
					}
					else
					{
						if (!HasControl)
						{
							HasControl = true;
						}

						//Set Speed
						m_ECoSCom.AddRequest(ID, "set", new string[] { string.Format("speed[{0}]", value.ToString()) }, TimeSpan.FromMilliseconds(100));

						HasControl = false;
					}
				}
			}
		}

		/// <summary>
		/// Property SpeedSet
		/// </summary>
		public int SpeedSet
		{
			get
			{
				return m_SpeedSet;
			}
			set
			{
				if (m_SpeedSet != value)
				{
					// Wakes the worker so that it ramps toward the new target.
					m_SpeedSet = value;
					ResumeWorkerThread();
				}
			}
		}

		/// <summary>
		/// Property SpeedMax
		/// </summary>
		public int SpeedMax
		{
			get
			{
				return m_SpeedMax;
			}
			set
			{
				if (m_SpeedMax != value)
				{
					m_SpeedMax = value;
				}
			}
		}

		/// <summary>
		/// Property SpeedStepSet
		/// </summary>
		public int SpeedStepSet
		{
			get
			{
				return m_SpeedSet;
			}
			set
			{
				// Scales a step to the 0..126 range: with SpeedStepMax 28, step 14 gives 63 and
				// step 27 gives (int)121.5 = 121.
				int currSpeed = (int)((126.0) * ((double)value / (double)SpeedStepMax));
				if (m_SpeedSet != currSpeed)
				{
					//Set Speed
					SpeedSet = currSpeed;
				}

			}
		}

		/// <summary>
		/// Property SpeedDirect
		/// </summary>
		public int SpeedDirect
		{
			get
			{
				return m_Speed;
			}
			set
			{
				//Speed hat einen unzulässigen wert --> Fehlerbehebung
				if (value > 126)
				{
					// SpeedDirect ignores speed calculation and SpeedMax and clamps only to
					// 0..126; the worker uses it to send ramped speeds.
					value = 126;
				}
				else if (value < 0)
				{
					value = 0;
				}

				//Make Change
				if (m_Speed != value)
				{
					if (!HasControl)
					{
						HasControl = true;
					}

					//Set Speed
					m_ECoSCom.AddRequest(ID, "set", new string[] { string.Format("speed[{0}]", value.ToString()) }, TimeSpan.FromMilliseconds(100));

					HasControl = false;
				}
			}
		}

		/// <summary>
		/// Property SpeedReal
		/// </summary>
		public double SpeedReal
		{
			get
			{
				return m_SpeedReal;
			}
			set
			{
				if (value != m_SpeedReal)
				{
					// Every change moves the timestamp, so the worker's next step measures only
					// the time since this change.
					m_SpeedLastSet = DateTime.Now;
					double speedOld = m_SpeedReal;
					m_SpeedReal = value;
					// The event fires only when the whole part changes: 10.2 to 10.9 is silent,
					// and 10.9 to 11.1 raises it.
					if ((int)speedOld != (int)m_SpeedReal)
					{
						if (this.OnLokSpeedRealChanged != null)
						{
							this.OnLokSpeedRealChanged(ID, speedOld, m_SpeedReal);
						}
					}
				}
			}
		}

		/// <summary>
		/// Property SpeedStep
		/// </summary>
		public int SpeedStep
		{
			get
			{
				return m_SpeedStep;
			}

			set
			{
				//Speed hat einen unzulässigen wert --> Fehlerbehebung
				if (value > SpeedStepMax)
				{
					// Clamps to SpeedStepMax and 0, then to SpeedMax.
					value = SpeedStepMax;
				}
				else if (value < 0)
				{
					value = 0;
				}
				else if (value > SpeedMax)
				{
					value = SpeedMax;
				}

				//Take Change
				if (m_SpeedStep != value)
				{
					if (m_SpeedCalculation)
					{
						// With speed calculation on, the step is converted into a 0..126 target.
						SpeedStepSet = value;
					}
					else
					{
						if (!HasControl)
						{
							HasControl = true;
						}

						//Set Speed
						m_ECoSCom.AddRequest(ID, "set", new string[] { string.Format("speedstep[{0}]", value.ToString()) }, TimeSpan.FromMilliseconds(100));

						HasControl = false;
					}
				}
			}
		}

		/// <summary>
		/// Property Speed-Step-Max
		/// </summary>
		public int SpeedStepMax
		{
			get
			{
				return m_SpeedStepMax;
			}
		}

		/// <summary>
		/// Property Speed-Indicator
		/// </summary>
		public int SpeedIndicator
		{
			get
			{
				return m_SpeedIndicator;
			}
		}

		/// <summary>
		/// Property Functions
		/// </summary>
		public ECoSLokFunction[] Functions
		{
			get
			{
				if (m_Function == null)
				{
					// Created lazily, with one function object per index, each subscribed to
					// ECoSLok_OnChanged.
					m_Function = new ECoSLokFunction[Const.ECoS_Max_Lok_Functions];
					for (int i = 0; i < m_Function.Length; i++)
					{
						m_Function[i] = new ECoSLokFunction(m_Logger, m_ECoSCom, this, i);
						m_Function[i].OnChanged += new ECoSLokFunction.OnChangedEvent(this.ECoSLok_OnChanged);
					}
				}

				return m_Function;
			}
			set
			{
				m_Function = value;
			}
		}

		/// <summary>
		/// Property HasControl
		/// </summary>
		public bool HasControl
		{
			get
			{
				return m_HasControl;
			}
			set
			{
				// Only queues the request; m_HasControl follows when the device reply or message
				// arrives.
				if (value)
				{
					//Catch Control
					m_ECoSCom.AddRequest(ID, "request", "control", "force");

				}
				else
				{
					//Release Control
					m_ECoSCom.AddRequest(ID, "release", "control");
				}
			}
		}

		/// <summary>
		/// Property InMultiTraktion
		/// </summary>
		public bool InMultiTraktion
		{
			get
			{
				// Answered by the connection, which is looked up by this locomotive's id.
				return m_ECoSCom.IsLokInMultiTraktion(ID);
			}
		}

		/// <summary>
		/// Property IsMultiTraktion
		/// </summary>
		public bool IsMultiTraktion
		{
			get
			{
				return m_ECoSCom.IsLokIsMultiTraktion(ID);
			}
		}

		#endregion

		#region Public-Methodes

		/// <summary>
		/// Name, address and protocol
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			if (m_Description != null)
			{
				return string.Format("{0} ({1}-{2})", m_Description, m_Address, m_Protocol);
			}
			return "";
		}

		/// <summary>
		/// Force HasControl
		/// </summary>
		public void ForceControl()
		{
			// The local flag is cleared before the forced request is queued; it becomes true again
			// when a reply or a CONTROL message arrives.
			m_HasControl = false;
			HasControl = true;
		}

		/// <summary>
		/// ReleaseControl
		/// </summary>
		public void ReleaseControl()
		{
			// The local flag is set before the release request is queued; a release reply or
			// CONTROL_LOST clears it.
			m_HasControl = true;
			HasControl = false;
		}

		/// <summary>
		/// Stop-Methode
		/// </summary>
		public void Stop()
		{
			// Queues a control request, the stop command and a release, in that order.
			if (!HasControl)
			{
				HasControl = true;
			}

			//Set Speed
			m_ECoSCom.AddRequest(ID, "set", "stop");

			HasControl = false;
		}

		#endregion

		#region Private-Methodes

		/// <summary>
		/// Gibt den Dateinamen aus der Beschreibung zurück
		/// </summary>
		/// <returns></returns>
		private string BuildImageFileName()
		{
			string file = "";
			if (Description != null)
			{
				foreach (char chr in Description)
				{
					// Keeps digits, ASCII letters, '-', '_', German umlauts, spaces and '.', then
					// trims; for example, " V 100/2 " becomes "V 1002".
					if (!(chr >= '0' && chr <= '9')
						&& !(chr >= 'A' && chr <= 'Z')
						&& !(chr >= 'a' && chr <= 'z')
						&& chr != '-'
						&& chr != '_'
						&& chr != 'ä'
						&& chr != 'Ä'
						&& chr != 'ö'
						&& chr != 'Ö'
						&& chr != 'ü'
						&& chr != 'Ü'
						&& chr != ' '
						&& chr != '.')
					{
						continue;
					}
					file += chr;
				}
			}
			return file.Trim();
		}

		/// <summary>
		/// Load the IniData
		/// </summary>
		private void Reload_IniData()
		{
			try
			{
				// Path is the data directory plus the filtered name with .ini appended.
				string path = Path.Combine(m_DataDirectoryLok, string.Format("{0}.ini", DescriptionNative));
				// If the file is absent, the previous settings stay in force.
				if (File.Exists(path))
				{
					IniReader ini = new IniReader(path);
					if (ini != null)
					{
						// Missing keys in section Allgemein fall back to the given defaults. A
						// parse failure is swallowed by the empty catch, which keeps the values
						// already read.
						int value = int.Parse(ini.GetKey("Allgemein", "Beschleunigungszeit_Vorwaerts", "0"));
						m_Acceleration[0] = value;
						value = int.Parse(ini.GetKey("Allgemein", "Beschleunigungszeit_Rueckwaerts", "0"));
						m_Acceleration[1] = value;

						value = int.Parse(ini.GetKey("Allgemein", "Maximalgeschwindigkeit_Vorwaerts", "100"));
						m_SpeedPercent[0] = value;
						value = int.Parse(ini.GetKey("Allgemein", "Maximalgeschwindigkeit_Rueckwaerts", "100"));
						m_SpeedPercent[1] = value;

						value = int.Parse(ini.GetKey("Allgemein", "Geschwindigkeitssteuerung", "0"));
						// Only the value 1 enables speed calculation.
						m_SpeedCalculation = value == 1;
						m_SpeedMax = int.Parse(ini.GetKey("Allgemein", "MaximalGeschwindigkeit", "126"));
					}
				}
			}
			catch
			{
			}
		}

		#endregion
	}
}
