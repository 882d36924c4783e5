/*
 * Mirrors one switchable object on an ECoS central and keeps a shared static catalog of GPObject
 * types. The constructor subscribes to the shared CGCom's OnObjectInfo, starts a low-priority
 * worker thread and queues a view request plus one get per attribute.
 * ECoSSchaltartikel_OnObjectInfo copies incoming replies and events into the fields and raises the
 * change events. Setting State takes control, sends the new state and releases control. The
 * central's answer then starts a blink window on the worker thread, which reports alternating
 * values through OnStateChangedEx and suspends itself when the window ends. The static catalog
 * holds built-in types 0 to 43 and INI-defined types numbered from 10000, each group replaced
 * separately by its own initializer.
 */
using System;
using System.IO;
using System.Collections;

namespace ECoSObj
{
	public class ECoSSchaltartikel : IDisposable
	{
		/// <summary>
		/// Stored by the constructor; nothing in this class writes to it.
		/// </summary>
		private Ralranor.Log.ILogger m_Logger;
		private int m_ID;
		/// <summary>
		/// Last state reported by the central; the State setter never writes it, only incoming
		/// replies and events do.
		/// </summary>
		private int m_State;
		private int m_Address;
		/// <summary>
		/// Extended address text, filled only when a response line contains "addrext"; ToString
		/// shows it in place of the numeric address when m_Address is 0.
		/// </summary>
		private string m_AddressExt;
		private string m_Protocol;
		private string m_Name1;
		private string m_Name2;
		private string m_Name3;
		/// <summary>
		/// Compared against "PULSE" to choose how state changes and control release are sent.
		/// </summary>
		private string m_Mode;
		private string m_Type;
		private int m_Duration;
		/// <summary>
		/// Raw symbol number as received; the Symbol property shifts values above 31 by one.
		/// </summary>
		private int m_Symbol;
		/// <summary>
		/// Set to true only after a run of InitializeExternalObjects ends without failure.
		/// </summary>
		private static bool m_ExternalInitialized;
		/// <summary>
		/// Set to true only after a run of InitializeInternalObjects ends without failure.
		/// </summary>
		private static bool m_InternalInitialized;

		private ECoSCom.CGCom m_ECoSCom = null;
		/// <summary>
		/// Updated only from incoming "control" and "msg" responses, plus directly by the PULSE
		/// branch of the State setter.
		/// </summary>
		private bool m_HasControl = false;
		/// <summary>
		/// Length of the blink window in seconds, compared with TimeSpan.FromSeconds in the worker
		/// loop.
		/// </summary>
		private int m_BlinkDauer;
		/// <summary>
		/// Milliseconds between two blink toggles.
		/// </summary>
		private int m_BlinkFrequenz;
		/// <summary>
		/// Start of the current blink window; DateTime.MinValue means no blink is running.
		/// </summary>
		private DateTime m_StateChangedTime;
		/// <summary>
		/// Time of the last toggle; reset to MinValue on each state change so the first toggle of a
		/// window happens on the next worker pass.
		/// </summary>
		private DateTime m_StateSwitchedTime;
		/// <summary>
		/// Last value sent as a toggle through OnStateChangedEx: -1 for the off phase, otherwise
		/// the current State.
		/// </summary>
		private int m_StateEx;

		/// <summary>
		/// Equals the type number of the GP_text entry in the internal catalog; Symbol never
		/// returns 32.
		/// </summary>
		public static int TypeText = 32;

		public override string ToString()
		{
			if(Description != null)
			{
				// Example: Address 0 with AddressExt "A5" gives "Weiche (A5-DCC)"; otherwise the
				// numeric address is shown, as in "Weiche (12-DCC)".
				if(m_Address == 0 && m_AddressExt != "0")
					return String.Format("{0} ({1}-{2})", Description, m_AddressExt, m_Protocol);
				else
					return String.Format("{0} ({1}-{2})", Description, m_Address, m_Protocol);
			}
			else
				return "";
		}
		
		/// <summary>
		/// One list shared by every instance, created on first access through GPObjects.
		/// </summary>
		private static ArrayList m_GPObjects = null;
		
		/// <summary>
		/// Counts internal and external entries together.
		/// </summary>
		public static int MaxItems
		{
			get	{ return GPObjects.Count; }
		}

		public static int MaxItemsIntern
		{
			get
			{
				int ret = 0;
				foreach(GPObject o in GPObjects)
				{
					if(!o.External)
						ret++;
				}
				return ret;
			}
		}
		
		private static ArrayList GPObjects
		{
			get
			{
				if(m_GPObjects == null) 
					m_GPObjects = new ArrayList();
				
				return m_GPObjects;
			}
		}
		
		/// <summary>
		/// Linear search returning the first entry with the given type, or null when none matches.
		/// </summary>
		public static GPObject GetObject(int type)
		{
			foreach(GPObject o in GPObjects)
			{
				if(o.Type == type)
					return o;
			}
			return null;
		}
		
		/// <summary>
		/// Replaces all external entries with those described in the INI file; internal entries are
		/// kept. Returns false if the file is missing or any parse step throws.
		/// </summary>
		public static bool InitializeExternalObjects(string dataDirectoryGleisobjekteBilder, string filename)
		{
			bool ret = true;

			Ralranor.Io.IniReader iniReader = null;

			try
			{
				for(int i = 0; i < GPObjects.Count; i++)
				{
					if(((GPObject)GPObjects[i]).External)
					{
						GPObjects.RemoveAt(i);
						// Steps back because RemoveAt shifts the next entry into index i.
						i--;
					}
				}
			
				// Once ret is false every later step is skipped.
				ret = ret && File.Exists(filename);
			
				if(ret)
					iniReader = new Ralranor.Io.IniReader(filename, true);
			
				ret = ret && iniReader != null;
			
				if(ret)
				{
					// A non-numeric count throws and ends the load with false; entries added
					// before a later exception stay in the list.
					int objCnt = Int32.Parse(iniReader.GetKey("allgemein", "anzahl", "0"));
					for(int i = 0; i < objCnt; i++)
					{
						// Section names are 1-based: Objekt_1 through Objekt_N.
						string name = iniReader.GetKey(String.Format("Objekt_{0}", i + 1), "Name", "GP_leer");
						int statesCnt = Int32.Parse(iniReader.GetKey(String.Format("Objekt_{0}", i + 1), "States", "0"));
						// States are numbered from 1, for example States=3 gives {1, 2, 3}; a
						// missing key gives an empty array.
						byte[] states = new byte[statesCnt];
						for(int j = 0; j < states.Length; j++)
							states[j] = (byte)(j + 1);
						bool okGP = true;
						// An entry is added only if name_0_0.png or name_0_0.bmp exists in the
						// image directory; otherwise it is skipped without error.
						okGP = okGP && (File.Exists(Path.Combine(dataDirectoryGleisobjekteBilder, String.Format("{0}_{1}_{2}.png", name, 0, 0))) || File.Exists(Path.Combine(dataDirectoryGleisobjekteBilder, String.Format("{0}_{1}_{2}.bmp", name, 0, 0))));
						if(okGP)
						{
							// The type comes from the zero-based section index, so Objekt_1
							// becomes 10000; skipped sections leave gaps in the numbering.
							GPObject o = new GPObject(true, 10000 + i, states, name, null);
							GPObjects.Add(o);
						}
					}
				}
			}
			catch(Exception)
			{
				ret = false;
			}

			if(ret)
				m_ExternalInitialized = true;

			return ret;
		}

		/// <summary>
		/// Replaces the built-in entries while keeping any external ones, so the two initializers
		/// can run in either order.
		/// </summary>
		public static bool InitializeInternalObjects()
		{
			bool ret = true;
			
			try
			{
				for(int i = 0; i < GPObjects.Count; i++)
				{
					if(!((GPObject)GPObjects[i]).External)
					{
						GPObjects.RemoveAt(i);
						i--;
					}
				}
				
				// Most way lists are symmetric: an entry from 1 to 3 is paired with one from 3 to
				// 1.
				GPObjects.Add(new GPObject(false, 0, null, "GP_gerade",
					new GPWay[] {
						new GPWay(1, new int[]{ 3 }),
						new GPWay(3, new int[]{ 1 })}));
				GPObjects.Add(new GPObject(false, 1, null, "GP_gerade_kurz",
					new GPWay[] {
						new GPWay(1, new int[]{ 3 }),
						new GPWay(3, new int[]{ 1 })}));
				GPObjects.Add(new GPObject(false, 2, null, "GP_kurve",
					new GPWay[] {
						new GPWay(2, new int[]{ 3 }),
						new GPWay(3, new int[]{ 2 })}));
				// Where a third array is given, it has one value per target, such as targets {1,
				// 4} with {0, 1} from connector 3.
				GPObjects.Add(new GPObject(false, 3, new byte[]{ 1, 2 }, "GP_weiche_2",
					new GPWay[] {
						new GPWay(1, new int[]{ 3 }, new int[]{ 0 }),
						new GPWay(3, new int[]{ 1, 4 }, new int[]{ 0, 1 }),
						new GPWay(4, new int[]{ 3 }, new int[]{ 1 })}));
				GPObjects.Add(new GPObject(false, 4, new byte[]{ 1, 2, 3 }, "GP_weiche_3",
					new GPWay[] {
						new GPWay(1, new int[]{ 3 }, new int[]{ 0 }),
						new GPWay(3, new int[]{ 1, 4, 2 }, new int[]{ 0, 1, 2 }),
						new GPWay(4, new int[]{ 3 }, new int[]{ 1 }),
						new GPWay(2, new int[]{ 3 }, new int[]{ 2 })}));
				GPObjects.Add(new GPObject(false, 5, null, "GP_kreuzung",
					new GPWay[] {
						new GPWay(1, new int[]{ 3 }),
						new GPWay(3, new int[]{ 1 }),
						new GPWay(2, new int[]{ 4 }),
						new GPWay(4, new int[]{ 2 })}));
				GPObjects.Add(new GPObject(false, 6, null, "GP_schraege",
					new GPWay[] {
						new GPWay(2, new int[]{ 3 }),
						new GPWay(3, new int[]{ 2 })}));
				GPObjects.Add(new GPObject(false, 7, new byte[] {1, 2}, "GP_light", null));
				GPObjects.Add(new GPObject(false, 8, null,"GP_prellbock", null));
				GPObjects.Add(new GPObject(false, 9, new byte[] {1, 2}, "GP_zweibegriff", null));
				GPObjects.Add(new GPObject(false, 10, new byte[] {1, 2, 3}, "GP_dreibegriff", null));
				GPObjects.Add(new GPObject(false, 11, new byte[] {1, 2, 3, 4}, "GP_vierbegriff", null));
				GPObjects.Add(new GPObject(false, 12, new byte[] {1, 2}, "GP_kupplung", null));
				GPObjects.Add(new GPObject(false, 13, new byte[] {1, 2, 3, 4}, "GP_dkw",
					new GPWay[] {
						new GPWay(1, new int[]{ 3, 2 }, new int[]{ 0, 2 }),
						new GPWay(3, new int[]{ 1, 4 }, new int[]{ 0, 3 }),
						new GPWay(2, new int[]{ 4, 1 }, new int[]{ 1, 2 }),
						new GPWay(4, new int[]{ 2, 3 }, new int[]{ 1, 3 })}));
				GPObjects.Add(new GPObject(false, 14, new byte[] {1}, "GP_pin_blue", null));
				GPObjects.Add(new GPObject(false, 15, new byte[] {1}, "GP_pin_red", null));
				GPObjects.Add(new GPObject(false, 16, new byte[] {1}, "GP_pin_green", null));
				GPObjects.Add(new GPObject(false, 17, new byte[] {1}, "GP_pin_yellow", null));
				GPObjects.Add(new GPObject(false, 18, new byte[] {1, 2}, "GP_pfeil_blue", null));
				GPObjects.Add(new GPObject(false, 19, new byte[] {1, 2}, "GP_pfeil_red", null));
				GPObjects.Add(new GPObject(false, 20, new byte[] {1, 2}, "GP_pfeil_yellow", null));
				GPObjects.Add(new GPObject(false, 21, new byte[] {1, 2}, "GP_pfeil_green", null));
				GPObjects.Add(new GPObject(false, 22, new byte[] {1, 2}, "GP_pfeil_klein_blue", null));
				GPObjects.Add(new GPObject(false, 23, new byte[] {1, 2}, "GP_pfeil_klein_red", null));
				GPObjects.Add(new GPObject(false, 24, new byte[] {1, 2}, "GP_pfeil_klein_yellow", null));
				GPObjects.Add(new GPObject(false, 25, new byte[] {1, 2}, "GP_pfeil_klein_green", null));
				GPObjects.Add(new GPObject(false, 26, new byte[] {1, 2}, "GP_dkw_2",
					new GPWay[] {
						new GPWay(1, new int[]{ 3, 2 }, new int[]{ 0, 1 }),
						new GPWay(2, new int[]{ 4, 1 }, new int[]{ 0, 1 }),
						new GPWay(3, new int[]{ 1, 4 }, new int[]{ 0, 1 }),
						new GPWay(4, new int[]{ 2, 3 }, new int[]{ 0, 1 })}));
				GPObjects.Add(new GPObject(false, 27, null, "GP_kreuzung_schraeg", null));
				GPObjects.Add(new GPObject(false, 28, null, "GP_bruecke",
					new GPWay[] {
						new GPWay(1, new int[]{ 3 }),
						new GPWay(3, new int[]{ 1 })}));
				GPObjects.Add(new GPObject(false, 29, null, "GP_bruecke_uebergang",
					new GPWay[] {
						new GPWay(1, new int[]{ 3 }),
						new GPWay(3, new int[]{ 1 }),
						new GPWay(2, new int[]{ 4 }),
						new GPWay(4, new int[]{ 2 })}));
				GPObjects.Add(new GPObject(false, 30, new byte[] {1, 2}, "GP_gleissperre", null));
				GPObjects.Add(new GPObject(false, 31, null, "GP_zahnrad", null));
				GPObjects.Add(new GPObject(false, 32, null, "GP_text", null));
				// Has a single way entry, from 1 to 3, with no reverse entry.
				GPObjects.Add(new GPObject(false, 33, null, "GP_gerade_kurz_pfeil",
					new GPWay[] {
						new GPWay(1, new int[]{ 3 })}));
				GPObjects.Add(new GPObject(false, 34, new byte[] {1, 2}, "GP_dummy_2", null));
				GPObjects.Add(new GPObject(false, 35, new byte[] {1, 2, 3}, "GP_dummy_3", null));
				GPObjects.Add(new GPObject(false, 36, new byte[] {1, 2, 3, 4}, "GP_dummy_4", null));
				GPObjects.Add(new GPObject(false, 37, new byte[] {1, 2}, "GP_lokschuppen", null));
				GPObjects.Add(new GPObject(false, 38, new byte[] {1, 2}, "GP_gerade_funktion",
					new GPWay[] {
						new GPWay(1, new int[]{ 3 }),
						new GPWay(3, new int[]{ 1 })}));
				GPObjects.Add(new GPObject(false, 39, new byte[] {1, 2}, "GP_gerade_startziel",
					new GPWay[] {
						new GPWay(1, new int[]{ 3 }),
						new GPWay(3, new int[]{ 1 })}));
				GPObjects.Add(new GPObject(false, 40, new byte[] {1, 2}, "GP_gerade_startziel_uni",
					new GPWay[] {
						new GPWay(1, new int[]{ 3 }),
						new GPWay(3, new int[]{ 1 })}));
				GPObjects.Add(new GPObject(false, 41, new byte[] {1, 2}, "GP_allgemeine_funktion", null));
				GPObjects.Add(new GPObject(false, 42, null, "GP_gerade_mittel",
					new GPWay[] {
						new GPWay(1, new int[]{ 3 }),
						new GPWay(3, new int[]{ 1 })}));
				GPObjects.Add(new GPObject(false, 43, null, "GP_schraege_ecke",
					new GPWay[] {
						new GPWay(1, new int[]{ 2 }),
						new GPWay(2, new int[]{ 1 })}));
			}
			catch
			{
				// Any exception leaves the entries added so far in the list and returns false.
				ret = false;
			}

			if(ret)
				m_InternalInitialized = true;
			
			return ret;
		}

		public delegate void OnValueChangedEvent();
		public event OnValueChangedEvent OnValueChanged;
		public delegate void OnDefinitionChangedEvent();
		public event OnDefinitionChangedEvent OnDefinitionChanged;
		/// <summary>
		/// Carries the state before and after the change.
		/// </summary>
		public delegate void OnStateChangedEvent(int id, int stateOld, int stateNew);
		public event OnStateChangedEvent OnStateChanged;
		/// <summary>
		/// Carries either -1 or the current state during blinking, and the steady state when the
		/// blink window ends.
		/// </summary>
		public delegate void OnStateChangedExEvent(int id, int state);
		public event OnStateChangedExEvent OnStateChangedEx;

		/// <summary>
		/// Every instance sees every message from the shared CGCom, so messages for other IDs and
		/// replies to "queryObjects" are dropped first. Each response line is then matched against
		/// attribute names by substring.
		/// </summary>
		private void ECoSSchaltartikel_OnObjectInfo(object obj)
		{
			ArrayList Responses;
			string data;
			int id;
			bool isReplyMSG = false;
			bool replyCausedValueChanged = false;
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
			
			if(id != ID)
				return;

			if(isReplyMSG)
				return;
			
			bool defChange = false;

			foreach(ECoSCom.TCP.TcpMessageResponse resp in Responses)
			{
				// In PULSE mode a reply also sets replyCausedValueChanged; in other modes only
				// events lead to OnValueChanged.
				if(resp.Command.IndexOf("state") > -1)
				{
					if(m_Mode == "PULSE")
					{
						if(obj.GetType() == typeof(ECoSCom.TCP.TcpMessageReply))
						{
							data = resp.Data;
							if(data != null)
							{
								int tmp = m_State;
								m_State = Int32.Parse(data);
								replyCausedValueChanged = true;
								
								// MinValue makes the worker toggle at once, setting
								// m_StateChangedTime opens the blink window and ResumeWorkerThread
								// wakes a suspended worker.
								m_StateSwitchedTime = DateTime.MinValue;
								m_StateChangedTime = DateTime.Now;
								ResumeWorkerThread();

								if(OnStateChanged != null)
									OnStateChanged(id, tmp, m_State);
							}
						}
						else if(obj.GetType() == typeof(ECoSCom.TCP.TcpMessageEvent))
						{
							data = resp.Data;
							if(data != null)
							{
								int tmp = m_State;
								m_State = Int32.Parse(data);

								m_StateSwitchedTime = DateTime.MinValue;
								m_StateChangedTime = DateTime.Now;
								ResumeWorkerThread();

								if(OnStateChanged != null)
									OnStateChanged(id, tmp, m_State);
							}
						}
					}
					else
					{
						data = resp.Data;
						if(data != null)
						{
							int tmp = m_State;
							m_State = Int32.Parse(data);

							m_StateSwitchedTime = DateTime.MinValue;
							m_StateChangedTime = DateTime.Now;
							ResumeWorkerThread();

							if(OnStateChanged != null)
								OnStateChanged(id, tmp, m_State);
						}
					}
				}
				// "addrext" is tested before "addr" because "addr" is a substring of it; the
				// else-if keeps the text from also being parsed as an integer.
				if(resp.Command.IndexOf("addrext") > -1)
				{
					data = resp.Data;
					if(data != null)
						m_AddressExt = data;
				}
				else if(resp.Command.IndexOf("addr") > -1)
				{
					data = resp.Data;
					if(data != null)
						m_Address = Int32.Parse(data);
				}
				if(resp.Command.IndexOf("protocol") > -1)
				{
					data = resp.Data;
					if(data != null)
						m_Protocol = data;
				}
				if(resp.Command.IndexOf("name1") > -1)
				{
					data = resp.Data;
					// Surrounding quotes are stripped, for example "\"Signal 3\"" becomes Signal
					// 3.
					if(data.StartsWith("\"") && data.EndsWith("\""))
						data = data.Substring(1, data.Length-2);
					if(data != null)
						m_Name1 = data;
				}
				if(resp.Command.IndexOf("name2") > -1)
				{
					data = resp.Data;
					if(data.StartsWith("\"") && data.EndsWith("\""))
						data = data.Substring(1, data.Length-2);
					if(data != null)
						m_Name2 = data;
				}
				if(resp.Command.IndexOf("name3") > -1)
				{
					data = resp.Data;
					if(data.StartsWith("\"") && data.EndsWith("\""))
						data = data.Substring(1, data.Length-2);
					if(data != null)
						m_Name3 = data;
				}
				// Changes to mode, type or symbol count as definition changes.
				if(resp.Command.IndexOf("mode") > -1)
				{
					defChange = true;
					data = resp.Data;
					if(data != null)
					{
						m_Mode = data;
					}
				}
				if(resp.Command.IndexOf("type") > -1)
				{
					defChange = true;
					data = resp.Data;
					if(data != null)
					{
						m_Type = data;
					}
				}
				if(resp.Command.IndexOf("duration") > -1)
				{
					data = resp.Data;
					if(data != null)
						m_Duration = Int32.Parse(data);
				}
				if(resp.Command.IndexOf("symbol") > -1)
				{
					defChange = true;
					data = resp.Data;
					if(data != null)
						m_Symbol = Int32.Parse(data);
				}
				// "control,force" must be tested first because "control" matches it too.
				if(resp.Command.IndexOf("control,force") > -1)
				{
					m_HasControl = true;
				}
				else if(resp.Command.IndexOf("control") > -1)
				{
					m_HasControl = false;
				}
				if(resp.Command.IndexOf("msg") > -1)
				{
					data = resp.Data;
					if(data != null)
					{
						// Unsolicited messages from the central also move the control flag.
						if(data == "CONTROL_LOST")
						{
							m_HasControl = false;
						}
						if(data == "CONTROL")
						{
							m_HasControl = true;
						}
					}
				}
				// Raised once per response line, so a message with several lines fires it several
				// times; OnDefinitionChanged also fires for every line after the first definition
				// change.
				if(obj.GetType() == typeof(ECoSCom.TCP.TcpMessageEvent) ||
					replyCausedValueChanged)
				{
					if(OnValueChanged != null)
						OnValueChanged();
				}
				if(defChange && OnDefinitionChanged != null)
					OnDefinitionChanged();
			}
		}

		public int ID
		{
			get { return m_ID; }
		}

		/// <summary>
		/// The getter shows the last reported state; a set only queues a request, and the value
		/// changes once the central answers.
		/// </summary>
		public int State
		{
			get
			{
				return m_State;
			}
			set
			{
				// In PULSE mode the set is always sent, even if the value equals the current
				// state. The local flag is cleared so that control is requested again before the
				// set.
				if(Mode == "PULSE")
				{
					m_HasControl = false;
					HasControl = true;
					if(value == 0)
					{
						m_ECoSCom.AddRequest(ID, "set", String.Format("state[{0}]", value));
					}
					else
					{
						m_ECoSCom.AddRequest(ID, "set", String.Format("state[{0}]", value));
					}
					m_HasControl = true;
				}
				else
				{
					// In other modes nothing is sent when the value already matches the last
					// reported state.
					if(m_State != value)
					{
						if(!HasControl)
							HasControl = true;
						m_ECoSCom.AddRequest(ID, "set", String.Format("state[{0}]", value.ToString()));
					}
				}
				// Control is always released after a set, even when no request was sent.
				HasControl = false;
			}
		}
		public int Address
		{
			get	{ return m_Address;	}
		}
		public string AddressExt
		{
			get { return m_AddressExt; }
		}
		public string Protocol
		{
			get	{ return m_Protocol; }
		}
		public string Description
		{
			// Null names concatenate as empty text, so "Signal", null, null gives "Signal".
			get	{ return (Name1 + " " + Name2 + " " + Name3).Trim(); }
		}
		public string Name1
		{
			get	{ return m_Name1; }
		}
		public string Name2
		{
			get	{ return m_Name2; }
		}
		public string Name3
		{
			get	{ return m_Name3; }
		}
		public string Mode
		{
			get	{ return m_Mode; }
		}
		public string Type
		{
			get	{ return m_Type; }
		}
		public int Duration
		{
			get	{ return m_Duration; }
		}
		public int Symbol
		{
			get
			{
				// Example: a raw 32 becomes 33 and 40 becomes 41, so 32 is never returned.
				if(m_Symbol > 31)
					return m_Symbol + 1;
				else
					return m_Symbol;
			}
		}
		public int States
		{
			get
			{
				// Routes always report 2 states; any other symbol without a case, including 32 and
				// values above 43, gives 0.
				if(Type == "ROUTE")
					return 2;
				int ret = 0;
				switch(Symbol)
				{
					case 0: // Gerade <-->
						ret = 2;
						break;
					case 1: // Gerade (kurz) <-->
						ret = 2;
						break;
					case 2: // Kurve <>
						ret = 3;
						break;
					case 3: // Weiche einfach links <^>
						ret = 2;
						break;
					case 4:
						ret = 4;
						break;
					case 5: // Kreuzung X
						ret = 2;
						break;
					case 6: // Schraege /
						ret = 2;
						break;
					case 7: // Lichtsignal(verschiedene Varianten zweibegrifflig)
						ret = 3;
						break;
					case 8: // Prellbock
						ret = 2;
						break;
					case 9: // Lichtsignal(verschiedene Varianten zweibegrifflig)
						ret = 2;
						break;
					case 10: // Lichtsignal(verschiedene Varianten dreibegrifflig)
						ret = 2;
						break;
					case 11:
						ret = 3;
						break;
					case 12:
						ret = 4;
						break;
					case 13: // doppelte Kreuzungsweiche links <^^>
						ret = 2;
						break;
					case 14: // Rangierpin +
						ret = 2;
						break;
					case 15: // Rangierpin X
						ret = 2;
						break;
					case 16: // Rangierpin ||
						ret = 2;
						break;
					case 17: // Rangierpin O
						ret = 2;
						break;
					case 18: // Rangierpfeil
						ret = 2;
						break;
					case 19: // Rangierpfeil
						ret = 2;
						break;
					case 20: // Rangierpfeil
						ret = 2;
						break;
					case 21: // Rangierpfeil
						ret = 2;
						break;
					case 22:
						ret = 4;
						break;
					case 23: // Rangierpfeil
						ret = 2;
						break;
					case 24:
						ret = 3;
						break;
					case 25:
						ret = 3;
						break;
					case 26:
						ret = 3;
						break;
					case 27: // Diagonale X /
						ret = 2;
						break;
					case 28: // Brücke
						ret = 2;
						break;
					case 29: // Brückenübergang
						ret = 2;
						break;
					case 30: // Gleissperre
						ret = 3;
						break;
					case 31: // Zahnrad
						ret = 2;
						break;
					case 33:
						ret = 3;
						break;
					case 34: // *Dummy*
						ret = 2;
						break;
					case 35: // *Dummy*
						ret = 4;
						break;
					case 36: // *Dummy*
						ret = 4;
						break;
					case 37: // Lokshuppen
						ret = 2;
						break;
					case 38: // Gerade funktion 
						ret = 2;
						break;
					case 39:
						ret = 2;
						break;
					case 40:
						ret = 3;
						break;
					case 41:
						ret = 4;
						break;
					case 42: // Gerade mitte
						ret = 2;
						break;
					case 43: // Diagonale Ecke
						ret = 2;
						break;
				}
				return ret;
			}
		}

		/// <summary>
		/// The getter reads the flag kept from central responses; the setter only queues requests
		/// and leaves the flag unchanged.
		/// </summary>
		public bool HasControl
		{
			get
			{
				return m_HasControl;
			}
			set
			{
				if(value)
				{
					m_ECoSCom.AddRequest(ID, "request", "control", "force");
				}
				else
				{
					if(Mode == "PULSE")
					{
						// In PULSE mode the release is queued with a 1000 ms TimeSpan passed to
						// AddRequest.
						m_ECoSCom.AddRequest(ID, "release", new string[]{"control"}, TimeSpan.FromMilliseconds(1000));
					}
					else
					{
						m_ECoSCom.AddRequest(ID, "release", "control");
					}
				}
			}
		}
		
		/// <summary>
		/// Both multi-traction queries are answered by the CGCom for this ID.
		/// </summary>
		public bool InMultiTraktion
		{
			get
			{
				return m_ECoSCom.IsSchaltartikelInMultiTraktion(ID);
			}
		}
		
		public bool IsMultiTraktion
		{
			get
			{
				return m_ECoSCom.IsSchaltartikelIsMultiTraktion(ID);
			}
		}
		
		
		/// <summary>
		/// The handler is attached before any request is queued, so no reply arrives before the
		/// object listens. StartWorkerThread blocks until the thread runs; then view and the
		/// attribute gets are queued.
		/// </summary>
		public ECoSSchaltartikel(Ralranor.Log.ILogger logger, int id, ECoSCom.CGCom ecosCom, int blinkDauer, int blinkFrequenz)
		{
			m_Logger = logger;
			m_ID = id;
			m_ECoSCom = ecosCom;
			m_BlinkDauer = blinkDauer;
			m_BlinkFrequenz = blinkFrequenz;
			m_HasControl = false;
			m_ECoSCom.OnObjectInfo += new ECoSCom.CGCom.OnObjectInfoEvent(ECoSSchaltartikel_OnObjectInfo);
			m_StateEx = 0;
			m_StateChangedTime = DateTime.MinValue;
			m_StateSwitchedTime = DateTime.MinValue;
			StartWorkerThread();
			
			m_ECoSCom.AddRequest(ID, "request", "view");
			m_ECoSCom.AddRequest(ID, "get", "state");
			m_ECoSCom.AddRequest(ID, "get", "addr");
			m_ECoSCom.AddRequest(ID, "get", "protocol");
			m_ECoSCom.AddRequest(ID, "get", "name1");
			m_ECoSCom.AddRequest(ID, "get", "name2");
			m_ECoSCom.AddRequest(ID, "get", "name3");
			m_ECoSCom.AddRequest(ID, "get", "mode");
			m_ECoSCom.AddRequest(ID, "get", "type");
			m_ECoSCom.AddRequest(ID, "get", "duration");
			m_ECoSCom.AddRequest(ID, "get", "symbol");
		}

		/// <summary>
		/// Releases control if held, stops the worker and detaches the handler; a new delegate for
		/// the same method and target removes the earlier subscription.
		/// </summary>
		public void Dispose()
		{
			if(HasControl)
				HasControl = false;
			StopWorkerThread();
			if(m_ECoSCom != null)
			{
				m_ECoSCom.OnObjectInfo -= new ECoSCom.CGCom.OnObjectInfoEvent(ECoSSchaltartikel_OnObjectInfo);
			}
		}
		
		/// <summary>
		/// Plain accessors for the worker fields declared at the end of the class.
		/// </summary>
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

		/// <summary>
		/// On first call, creates the signalling events and starts the thread at lowest priority.
		/// Later calls only resume the thread.
		/// </summary>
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
				// Blocks until the thread signals its start; the start handle is then closed
				// because nothing else waits on it.
				WorkerThreadStarted = (ECoSCom.WinApi.WaitForSingleObject(WorkerThreadStartedEvent, ECoSCom.WinApi.INFINITE) == ECoSCom.WinApi.WAIT_OBJECT_0);
				//We dont need this anymore
				ECoSCom.WinApi.CloseHandle(WorkerThreadStartedEvent);
			}
			else
				ResumeWorkerThread();
		}

		/// <summary>
		/// Signals shutdown, waits for the thread to signal that it has ended, then closes the
		/// remaining handles.
		/// </summary>
		private void StopWorkerThread()
		{
			if(WorkerThreadStarted)
			{
				//Signal the thread to shutdown
				ECoSCom.WinApi.SetEvent(WorkerThreadShutdownEvent);
				// Also setting resume wakes a suspended thread, which is blocked on that event
				// with no timeout.
				ECoSCom.WinApi.SetEvent(WorkerThreadResumeEvent);
				//wait for the thread to end
				while(true)
				{
					int RESULT;
					RESULT = ECoSCom.WinApi.WaitForMultipleObjects( new IntPtr[]{WorkerThreadAbortedEvent}, false, ECoSCom.WinApi.INFINITE);
					if(RESULT == ECoSCom.WinApi.WAIT_OBJECT_0 + 1)
					{
						System.Threading.Thread.Sleep(0);
					}
					else
						break;
				}
				//Cleanup
				ECoSCom.WinApi.CloseHandle(WorkerThreadAbortedEvent);
				ECoSCom.WinApi.CloseHandle(WorkerThreadShutdownEvent);
				ECoSCom.WinApi.CloseHandle(WorkerThreadResumeEvent);
				ECoSCom.WinApi.CloseHandle(WorkerThreadSuspendedEvent);
				//
				WorkerThreadStarted = false;
			}
		}
		
		/// <summary>
		/// Only clears the resume event and sets the flag; the thread blocks on its next pass when
		/// it sees the flag.
		/// </summary>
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

		/// <summary>
		/// The event is set only when the flag says suspended, so repeated calls while the thread
		/// runs do nothing.
		/// </summary>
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
		/// Each pass sleeps 1 ms and polls the shutdown event with a zero timeout. While a blink
		/// window is open it toggles m_StateEx every m_BlinkFrequenz ms, sends State once
		/// m_BlinkDauer seconds have passed, then suspends. Example: with 3 s and 500 ms, a toggle
		/// is sent about every half second starting at once; starting from m_StateEx 0 the first
		/// toggle sends -1; after 3 s a final event sends State.
		/// </summary>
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
								if(m_StateChangedTime != DateTime.MinValue)
								{
									if(m_StateChangedTime != DateTime.MinValue)
										bReset = true;
									DateTime now = DateTime.Now;
									if(now.Subtract(m_StateChangedTime) > TimeSpan.FromSeconds(m_BlinkDauer))
									{
										if(OnStateChangedEx != null)
											OnStateChangedEx(ID, State);
										m_StateChangedTime = DateTime.MinValue;
									}
									else if(DateTime.Now.Subtract(m_StateSwitchedTime) > TimeSpan.FromMilliseconds(m_BlinkFrequenz))
									{
										m_StateSwitchedTime = DateTime.Now;
										// Alternates: if m_StateEx is -1 the next value is State,
										// otherwise -1.
										m_StateEx = m_StateEx == -1 ? State : -1;
										if(OnStateChangedEx != null)
											OnStateChangedEx(ID, m_StateEx);
									}
								}

								// Suspends only when no blink window was open at the start of this
								// pass, so the pass that closes a window runs once more before
								// suspending.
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
						catch(Exception)
						{
							// Any exception in a pass ends the loop and the thread.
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
		/// <summary>
		/// Backing fields for the worker properties; the thread method reads and writes the two
		/// flags directly.
		/// </summary>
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
