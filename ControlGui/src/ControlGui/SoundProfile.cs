/*
 * Plays the sound profile of an ECoSLok or of a list of ECoSSchalter objects through DirectSound,
 * using entries read from an INI file. A constructor loads the profile in Init, routes the
 * source's change events through private events to internal handlers, and starts two worker
 * threads. Speed changes pick sample, volume and frequency entries for the motor streams and queue
 * samples per stream under a shared lock, while function and switch triggers play at once. The
 * speed thread starts queued samples and retires finished ones. The volume thread copies target
 * volumes and frequencies into the live buffers, and the handlers resume both threads after each
 * change.
 */
using System;
using System.Collections;
using System.Threading;
using Microsoft.DirectX.DirectSound;
using Ralranor.Log;
using Ralranor.Io;
using System.IO;
using ECoSObj;
using ECoSCom;

////////////////////////////////////////////////////////////////
namespace ControlGui
{
	/// <summary>
	/// One instance serves either an ECoSLok or an ECoSSchalter list, chosen by constructor;
	/// Dispose stops both worker threads and detaches the handlers from the source objects.
	/// </summary>
	public class SoundProfile : IDisposable
	{
		/// <summary>
		/// Sets the size of the buffer, volume and queue arrays; stream numbers read from the
		/// profile index these directly, so they must lie in 0 to 7.
		/// </summary>
		private const int MAX_STREAMS = 8;

		/// <summary>
		/// Streams 0 and 1 are also the only indices below the length of m_Frequency, so only the
		/// motor streams get buffers with frequency control and frequency updates.
		/// </summary>
		private const int STREAM_MOTOR1 = 0;
		private const int STREAM_MOTOR2 = 1;

		//######################################

		private Ralranor.Log.ILogger			m_Logger;

		/// <summary>
		/// Holds one DirectSound buffer per stream; PlayInStream disposes and replaces the slot, so
		/// a new sample on a stream cuts off the one playing there.
		/// </summary>
		private SecondaryBuffer[]		m_SecondaryBuffer	= null;

		/// <summary>
		/// Entries parsed from each motor and direction section; the speed handler scans them from
		/// the end, so they act as thresholds in ascending Value order. They stay null when the
		/// profile file is missing.
		/// </summary>
		private Sample_Entry[]			m_Motor1_Vorwaerts_Sample = null;
		private Volume_Entry[]			m_Motor1_Vorwaerts_Volume = null;
		private Frequency_Entry[]		m_Motor1_Vorwaerts_Frequency = null;

		private Sample_Entry[]			m_Motor2_Vorwaerts_Sample = null;
		private Volume_Entry[]			m_Motor2_Vorwaerts_Volume = null;
		private Frequency_Entry[]		m_Motor2_Vorwaerts_Frequency = null;

		private Sample_Entry[]			m_Motor1_Rueckwaerts_Sample = null;
		private Volume_Entry[]			m_Motor1_Rueckwaerts_Volume = null;
		private Sample_Entry[]			m_Motor2_Rueckwaerts_Sample = null;
		private Volume_Entry[]			m_Motor2_Rueckwaerts_Volume = null;
		private Frequency_Entry[]		m_Motor1_Rueckwaerts_Frequency = null;

		/// <summary>
		/// Function and switch entries are played directly by TriggerFunction and TriggerSchalter,
		/// bypassing the stream queues.
		/// </summary>
		private Sample_Entry[]			m_Function_Sample = null;

		private Sample_Entry[]			m_Schalter_Sample = null;
		private Frequency_Entry[]		m_Motor2_Rueckwaerts_Frequency = null;

		/// <summary>
		/// File names from the Allgemein section, relative to the sample directory; an empty value
		/// means no sample.
		/// </summary>
		private string					m_Einschalten_Sample;
		private string					m_Ausschalten_Sample;

		/// <summary>
		/// Per-stream queues of ThreadSample objects, filled by AddSample and consumed by the speed
		/// thread; every access takes the lock on this array's SyncRoot.
		/// </summary>
		private ArrayList[]				m_AudioStream_Samples = null;
		private ArrayList[]				m_AudioStream_Volumes = null;

		private ECoSSchalter[]			m_SchalterList = null;

		private ECoSLok					m_Lok = null;

		private string					m_ProfileFilename = "";
		private IniReader				m_IniFile = null;
		private Device					m_SoundDevice = null;
		private string					m_Allgemein_Sample_Directory = "";

		/// <summary>
		/// Latest speed and its difference from the previous one, stored by the speed handler.
		/// </summary>
		private double					m_SpeedValue = 0.0;
		private double					m_SpeedChange = 0.0;

		/// <summary>
		/// Gates all playback: while it is false, PlayInStream refuses to start buffers and the
		/// volume thread leaves buffers alone. It starts true only for a switch list; for an
		/// ECoSLok it follows the sound-enabled event.
		/// </summary>
		private bool					m_SoundsEnabled = false;

		/// <summary>
		/// Index of the sample entry last chosen per stream, so the same entry is not queued twice.
		/// SpeedThreadMethod allocates it, so the speed handler depends on that thread having
		/// started.
		/// </summary>
		private int[]					m_SpeedIndexLast;
		/// <summary>
		/// Target volume per stream in DirectSound units (hundredths of a decibel, 0 is full
		/// level); handlers write it and the volume thread applies it.
		/// </summary>
		private int[]					m_Volumes;
		/// <summary>
		/// Target playback frequency in hertz, kept only for streams 0 and 1 and starting at 11000.
		/// </summary>
		private int[]					m_Frequency;

		/// <summary>
		/// These private events form a second dispatch stage: the source handlers raise them, and
		/// the constructors attach the internal handlers that do the work.
		/// </summary>
		private delegate void OnSchalterStateChanged(int id, int stateOld, int stateNew);
		private delegate void OnLokSpeedRealChanged(int id, double speedOld, double speedNew);
		private delegate void OnLokSoundEnabledChanged();
		private delegate void OnLokFunctionSettingEnabledChanged(int id, bool setting);

		private event OnSchalterStateChanged OnSchalterStateChangedEvent = null;
		private event OnLokSpeedRealChanged OnLokSpeedRealChangedEvent = null;
		private event OnLokSoundEnabledChanged OnLokSoundEnabledChangedEvent = null;
		private event OnLokFunctionSettingEnabledChanged OnLokFunctionSettingEnabledChangedEvent = null;

		//#####################################################################

		public ECoSLok Lok
		{
			get 
			{
				return m_Lok;
			}
		}

		//#####################################################################

		private bool PlayInStream(int streamID, string filename, bool loop)
		{
			// Returns true only when a buffer was created and started. With no device, no file
			// name or sounds disabled it returns false without touching the stream.
			bool returnValue = false;

			if(m_SoundDevice!=null && filename!=null && filename!="" && m_SoundsEnabled)
			{
				returnValue = true;

				try
				{
					if(m_SecondaryBuffer[streamID]!=null)
						m_SecondaryBuffer[streamID].Dispose();

					// The buffer gets frequency control only for streams 0 and 1, since streamID
					// is compared with the two-element m_Frequency.
					m_SecondaryBuffer[streamID] = new SecondaryBuffer(Path.Combine(m_Allgemein_Sample_Directory,filename), InitBufferDescription(streamID<m_Frequency.Length), m_SoundDevice);
					// Starting at -5000, which is 50 dB below full level, keeps the sample near
					// silent until the volume thread, once resumed, raises it to m_Volumes.
					m_SecondaryBuffer[streamID].Volume = -5000;

					BufferPlayFlags playFlags = (loop)?BufferPlayFlags.Looping:BufferPlayFlags.Default;
					// Playback starts at offset 0; a looping buffer keeps playing until it is
					// stopped or replaced by the next PlayInStream on this stream.
					m_SecondaryBuffer[streamID].Play(0,playFlags);
				}
				catch(Exception)
				{
					// Any failure, such as a missing file, makes the method report false; the slot
					// may then still hold the disposed buffer, which the other code checks through
					// Disposed.
					returnValue = false;
				}
			}

			return returnValue;
		}

		//#####################################################################

		private BufferDescription InitBufferDescription(bool frequencyControl)
		{
			BufferDescription bufferDescription = new BufferDescription();

			// Frequency control is requested only when asked for; volume control is always on
			// because the volume thread sets Volume on every buffer.
			bufferDescription.ControlFrequency = frequencyControl;
			bufferDescription.ControlPan = true;
			bufferDescription.ControlVolume = true;

			// Both focus flags false leaves DirectSound's default focus behaviour, and both
			// location flags false lets DirectSound choose hardware or software mixing.
			bufferDescription.GlobalFocus = false;
			bufferDescription.StickyFocus = false;
			bufferDescription.LocateInHardware = false;
			bufferDescription.LocateInSoftware = false;

			return bufferDescription;
		}

		
		//#####################################################################

		private Sample_Entry ParseSampleEntry(string text, Trigger trigger)
		{
			// Fields are Stream;second;Value followed by sample/option pairs, e.g.
			// 0;SpeedUp;20;a.wav;Loop;b.wav;Once gives two pairs. Text with fewer than five fields
			// yields the unfilled entry; int.Parse throws on a non-number, which makes Init fail.
			Sample_Entry returnValue = new Sample_Entry();

			if(text!=null && text!="")
			{
				string[] texts = text.Split(';');
				if(texts.Length>=5)
				{
					returnValue.Stream = int.Parse(texts[0]);

					// For speed sections the second field names the trigger and InitialVolume is
					// 0; for function and switch sections the caller's trigger is used and the
					// second field is the initial volume.
					if(trigger==Trigger.Speed)
					{
						if(texts[1]=="Speed")
							returnValue.Trigger = Trigger.Speed;
						else if(texts[1]=="SpeedUp")
							returnValue.Trigger = Trigger.SpeedUp;
						else if (texts[1]=="SpeedDown")
							returnValue.Trigger = Trigger.SpeedDown;
						else
							returnValue.Trigger = Trigger.None;

						returnValue.InitialVolume = 0;
					}
					else
					{
						returnValue.Trigger = trigger;
						returnValue.InitialVolume = int.Parse(texts[1]);
					}
					returnValue.Value = int.Parse(texts[2]);
						
					// An odd trailing field is dropped: six fields give (6-3)/2 = 1 pair.
					returnValue.Sample = new string[(texts.Length-3)/2];
					returnValue.Options = new Options[(texts.Length-3)/2];
					for(int i=0; i<(texts.Length-3)/2; i++)
					{
						returnValue.Sample[i] = texts[3+(i*2)];
						// Only the exact text Once plays a single time; any other option text
						// means Loop.
						if(texts[3+(i*2)+1]=="Once")
							returnValue.Options[i] = Options.Once;
						else
							returnValue.Options[i] = Options.Loop;
					}
				}
			}

			return returnValue;
		}

		//#####################################################################

		private Volume_Entry ParseVolumeEntry(string text)
		{
			// Takes exactly four fields, Stream;Trigger;Value;Volume, e.g. 0;Speed;40;80; other
			// counts return the unfilled entry. An unknown trigger name gives Trigger.None, which
			// the speed handler never matches.
			Volume_Entry returnValue = new Volume_Entry();

			if(text!=null&&text!="")
			{
				string[] texts = text.Split(';');
				if(texts.Length==4)
				{

					returnValue.Stream = int.Parse(texts[0]);

					if(texts[1]=="Function")
						returnValue.Trigger = Trigger.Function;
					else if(texts[1]=="Speed")
						returnValue.Trigger = Trigger.Speed;
					else if(texts[1]=="SpeedUp")
						returnValue.Trigger = Trigger.SpeedUp;
					else if (texts[1]=="SpeedDown")
						returnValue.Trigger = Trigger.SpeedDown;
					else
						returnValue.Trigger = Trigger.None;

					returnValue.Value = int.Parse(texts[2]);
					// The volume is a percentage, later turned into DirectSound units as (100 -
					// Volume) * -50, so 80 becomes -1000.
					returnValue.Volume = int.Parse(texts[3]);
				}
			}


			return returnValue;
		}

		//#####################################################################

		private Frequency_Entry ParseFrequencyEntry(string text)
		{
			// Uses the same four-field layout as volume entries, ending in a frequency in hertz
			// that the volume thread writes to the buffers of streams 0 and 1.
			Frequency_Entry returnValue = new Frequency_Entry();

			if(text!=null&&text!="")
			{
				string[] texts = text.Split(';');
				if(texts.Length==4)
				{

					returnValue.Stream = int.Parse(texts[0]);

					if(texts[1]=="Function")
						returnValue.Trigger = Trigger.Function;
					else if(texts[1]=="Speed")
						returnValue.Trigger = Trigger.Speed;
					else if(texts[1]=="SpeedUp")
						returnValue.Trigger = Trigger.SpeedUp;
					else if (texts[1]=="SpeedDown")
						returnValue.Trigger = Trigger.SpeedDown;
					else
						returnValue.Trigger = Trigger.None;

					returnValue.Value = int.Parse(texts[2]);
					returnValue.Frequency = int.Parse(texts[3]);
				}
			}


			return returnValue;
		}

		//#####################################################################

		private bool Init ()
		{
			// Returns false when any parse throws; arrays built before the failure stay as they
			// are, and the constructor then starts no threads.
			bool returnValue = true;

			try
			{
				m_SecondaryBuffer = new SecondaryBuffer[MAX_STREAMS];

				m_Volumes = new int[MAX_STREAMS];
				for(int i=0; i<m_Volumes.Length; i++)
					m_Volumes[i] = 0;

				m_Frequency = new int[2]; // only motor1 and motor2 may have frequency control
				for(int i=0; i<m_Frequency.Length; i++)
					m_Frequency[i] = 11000;

				// Without the profile file the entry arrays and stream queues stay null, and the
				// method still returns true.
				if(File.Exists(m_ProfileFilename))
				{
					m_IniFile = new IniReader(m_ProfileFilename);

					m_Allgemein_Sample_Directory = m_IniFile.GetKey("Allgemein","Verzeichnis","");

					m_Einschalten_Sample = m_IniFile.GetKey("Allgemein","Einschalten","");
					m_Ausschalten_Sample = m_IniFile.GetKey("Allgemein","Ausschalten","");


					int sampleCount = 0;

					// Each section gives counts in its *_Anzahl keys and numbers its entries from
					// 1, e.g. Sample_Anzahl=3 reads Sample_1 to Sample_3. A missing count defaults
					// to 0, and a missing entry parses to an unfilled one.
					sampleCount = int.Parse(m_IniFile.GetKey("MOTOR1_VORWAERTS","Sample_Anzahl","0"));
					m_Motor1_Vorwaerts_Sample = new Sample_Entry[sampleCount];
					sampleCount = int.Parse(m_IniFile.GetKey("MOTOR1_VORWAERTS","Volume_Anzahl","0"));
					m_Motor1_Vorwaerts_Volume = new Volume_Entry[sampleCount];
					sampleCount = int.Parse(m_IniFile.GetKey("MOTOR1_VORWAERTS","Frequency_Anzahl","0"));
					m_Motor1_Vorwaerts_Frequency = new Frequency_Entry[sampleCount];

					for(int i=0; i<m_Motor1_Vorwaerts_Sample.Length; i++)
					{
						m_Motor1_Vorwaerts_Sample[i] = ParseSampleEntry(m_IniFile.GetKey("MOTOR1_VORWAERTS",string.Format("Sample_{0}",i+1),""),Trigger.Speed);
					}
					for(int i=0; i<m_Motor1_Vorwaerts_Volume.Length; i++)
					{
						m_Motor1_Vorwaerts_Volume[i] = ParseVolumeEntry(m_IniFile.GetKey("MOTOR1_VORWAERTS",string.Format("Volume_{0}",i+1),""));
					}
					for(int i=0; i<m_Motor1_Vorwaerts_Frequency.Length; i++)
					{
						m_Motor1_Vorwaerts_Frequency[i] = ParseFrequencyEntry(m_IniFile.GetKey("MOTOR1_VORWAERTS",string.Format("Frequency_{0}",i+1),""));
					}



					sampleCount = int.Parse(m_IniFile.GetKey("MOTOR2_VORWAERTS","Sample_Anzahl","0"));
					m_Motor2_Vorwaerts_Sample = new Sample_Entry[sampleCount];
					sampleCount = int.Parse(m_IniFile.GetKey("MOTOR2_VORWAERTS","Volume_Anzahl","0"));
					m_Motor2_Vorwaerts_Volume = new Volume_Entry[sampleCount];
					sampleCount = int.Parse(m_IniFile.GetKey("MOTOR2_VORWAERTS","Frequency_Anzahl","0"));
					m_Motor2_Vorwaerts_Frequency = new Frequency_Entry[sampleCount];

					for(int i=0; i<m_Motor2_Vorwaerts_Sample.Length; i++)
					{
						m_Motor2_Vorwaerts_Sample[i] = ParseSampleEntry(m_IniFile.GetKey("MOTOR2_VORWAERTS",string.Format("Sample_{0}",i+1),""),Trigger.Speed);
					}
					for(int i=0; i<m_Motor2_Vorwaerts_Volume.Length; i++)
					{
						m_Motor2_Vorwaerts_Volume[i] = ParseVolumeEntry(m_IniFile.GetKey("MOTOR2_VORWAERTS",string.Format("Volume_{0}",i+1),""));
					}
					for(int i=0; i<m_Motor2_Vorwaerts_Frequency.Length; i++)
					{
						m_Motor2_Vorwaerts_Frequency[i] = ParseFrequencyEntry(m_IniFile.GetKey("MOTOR2_VORWAERTS",string.Format("Frequency_{0}",i+1),""));
					}

					


					sampleCount = int.Parse(m_IniFile.GetKey("MOTOR1_RUECKWAERTS","Sample_Anzahl","0"));
					m_Motor1_Rueckwaerts_Sample = new Sample_Entry[sampleCount];
					sampleCount = int.Parse(m_IniFile.GetKey("MOTOR1_RUECKWAERTS","Volume_Anzahl","0"));
					m_Motor1_Rueckwaerts_Volume = new Volume_Entry[sampleCount];
					sampleCount = int.Parse(m_IniFile.GetKey("MOTOR1_RUECKWAERTS","Frequency_Anzahl","0"));
					m_Motor1_Rueckwaerts_Frequency = new Frequency_Entry[sampleCount];

					for(int i=0; i<m_Motor1_Rueckwaerts_Sample.Length; i++)
					{
						m_Motor1_Rueckwaerts_Sample[i] = ParseSampleEntry(m_IniFile.GetKey("MOTOR1_RUECKWAERTS",string.Format("Sample_{0}",i+1),""),Trigger.Speed);
					}
					for(int i=0; i<m_Motor1_Rueckwaerts_Volume.Length; i++)
					{
						m_Motor1_Rueckwaerts_Volume[i] = ParseVolumeEntry(m_IniFile.GetKey("MOTOR1_RUECKWAERTS",string.Format("Volume_{0}",i+1),""));
					}
					for(int i=0; i<m_Motor1_Rueckwaerts_Frequency.Length; i++)
					{
						m_Motor1_Rueckwaerts_Frequency[i] = ParseFrequencyEntry(m_IniFile.GetKey("MOTOR1_RUECKWAERTS",string.Format("Frequency_{0}",i+1),""));
					}



					sampleCount = int.Parse(m_IniFile.GetKey("MOTOR2_RUECKWAERTS","Sample_Anzahl","0"));
					m_Motor2_Rueckwaerts_Sample = new Sample_Entry[sampleCount];
					sampleCount = int.Parse(m_IniFile.GetKey("MOTOR2_RUECKWAERTS","Volume_Anzahl","0"));
					m_Motor2_Rueckwaerts_Volume = new Volume_Entry[sampleCount];
					sampleCount = int.Parse(m_IniFile.GetKey("MOTOR2_RUECKWAERTS","Frequency_Anzahl","0"));
					m_Motor2_Rueckwaerts_Frequency = new Frequency_Entry[sampleCount];

					for(int i=0; i<m_Motor2_Rueckwaerts_Sample.Length; i++)
					{
						m_Motor2_Rueckwaerts_Sample[i] = ParseSampleEntry(m_IniFile.GetKey("MOTOR2_RUECKWAERTS",string.Format("Sample_{0}",i+1),""),Trigger.Speed);
					}
					for(int i=0; i<m_Motor2_Rueckwaerts_Volume.Length; i++)
					{
						m_Motor2_Rueckwaerts_Volume[i] = ParseVolumeEntry(m_IniFile.GetKey("MOTOR2_RUECKWAERTS",string.Format("Volume_{0}",i+1),""));
					}
					for(int i=0; i<m_Motor2_Rueckwaerts_Frequency.Length; i++)
					{
						m_Motor2_Rueckwaerts_Frequency[i] = ParseFrequencyEntry(m_IniFile.GetKey("MOTOR2_RUECKWAERTS",string.Format("Frequency_{0}",i+1),""));
					}



					// Function entries keep Trigger.Function; TriggerFunction matches their Value
					// against a signed function number.
					sampleCount = int.Parse(m_IniFile.GetKey("FUNKTIONEN","Sample_Anzahl","0"));
					m_Function_Sample = new Sample_Entry[sampleCount];

					for(int i=0; i<m_Function_Sample.Length; i++)
					{
						m_Function_Sample[i] = ParseSampleEntry(m_IniFile.GetKey("FUNKTIONEN",string.Format("Sample_{0}",i+1),""),Trigger.Function);
					}



					// Switch entries keep Trigger.Schalter and are matched by TriggerSchalter.
					sampleCount = int.Parse(m_IniFile.GetKey("SCHALTER","Sample_Anzahl","0"));
					m_Schalter_Sample = new Sample_Entry[sampleCount];

					for(int i=0; i<m_Schalter_Sample.Length; i++)
					{
						m_Schalter_Sample[i] = ParseSampleEntry(m_IniFile.GetKey("SCHALTER",string.Format("Sample_{0}",i+1),""),Trigger.Schalter);
					}




					// The queues are created last, so a parse failure above leaves them null.
					m_AudioStream_Samples = new ArrayList[MAX_STREAMS];
					for(int i=0; i<m_AudioStream_Samples.Length; i++)
						m_AudioStream_Samples[i] = new ArrayList();

					m_AudioStream_Volumes = new ArrayList[MAX_STREAMS];
					for(int i=0; i<m_AudioStream_Volumes.Length; i++)
						m_AudioStream_Volumes[i] = new ArrayList();
				}
			}
			catch(Exception)
			{
				returnValue = false;
			}

			return returnValue;
		}

		//#####################################################################

		private void OnLokSpeedRealChangedInternalVoid(int id, double speedOld, double speedNew, bool mustSet)
		{
			// Turns a speed change into queue, volume and frequency updates for the motor streams;
			// mustSet forces a fresh choice even when the speed did not change, as when sounds are
			// switched on.
			m_SpeedValue  = speedNew;
			m_SpeedChange = speedNew - speedOld;

			// The ECoSLok's direction matters only when the speed is exactly 0; a signed speed
			// overrides it below.
			bool direction = this.Lok.DirectionBackwards;

			double SpeedReal_Display_Value = m_SpeedValue;
			double SpeedReal_Display_Change = m_SpeedChange;
			m_SpeedChange = 0.0; // only once per change

			// Vorwaerts, Rueckwaerts

			Trigger speedType;
			// The speed is split into a non-negative magnitude for one direction, and speedType
			// tells whether that magnitude rose, fell or stayed. Backward speeds are negative, so
			// a positive change there means slowing: -30 to -20 gives magnitude 20 and SpeedDown.
			double speedValueVorwaerts = 0.0;
			double speedValueRueckwaerts = 0.0;

			if(SpeedReal_Display_Value>0.0)
			{
				speedValueVorwaerts = SpeedReal_Display_Value;
				if(SpeedReal_Display_Change>0.0)
					speedType = Trigger.SpeedUp;
				else if(SpeedReal_Display_Change<0.0)
					speedType = Trigger.SpeedDown;
				else
					speedType = Trigger.Speed;
				direction = false;
			}
			else if(SpeedReal_Display_Value==0.0)
			{
				// At standstill the reported direction picks the reverse or forward tables, and
				// the sign of the change is read as for that direction.
				if(direction)
				{
					speedValueRueckwaerts = 0.0;
					if(SpeedReal_Display_Change>0.0)
						speedType = Trigger.SpeedDown;
					else if(SpeedReal_Display_Change<0.0)
						speedType = Trigger.SpeedUp;
					else
						speedType = Trigger.Speed;
					direction = true;
				}
				else
				{
					speedValueVorwaerts = 0.0;
					if(SpeedReal_Display_Change>0.0)
						speedType = Trigger.SpeedUp;
					else if(SpeedReal_Display_Change<0.0)
						speedType = Trigger.SpeedDown;
					else
						speedType = Trigger.Speed;
					direction = false;
				}
			}
			else
			{
				speedValueRueckwaerts = SpeedReal_Display_Value * -1.0;
				if(SpeedReal_Display_Change>0.0)
					speedType = Trigger.SpeedDown;
				else if(SpeedReal_Display_Change<0.0)
					speedType = Trigger.SpeedUp;
				else
					speedType = Trigger.Speed;
				direction = true;
			}

			// Without a change and without mustSet nothing is reselected, but both threads are
			// still resumed at the end.
			if(SpeedReal_Display_Change!=0.0 || mustSet)
			{
				int stream;
				int speed_int;

				// Both motor blocks for a direction run, each on its own stream, so motor1 and
				// motor2 sounds are chosen independently from the same speed.
				if(m_Motor1_Vorwaerts_Sample!=null && !direction)
				{
					// sample
					stream = STREAM_MOTOR1;
					// The speed is truncated toward zero: 35.7 becomes 35.
					speed_int = (int)speedValueVorwaerts;
					int sampleIndex = -1;
					// Scanning from the end finds the last entry whose Value is at or below the
					// speed and whose trigger is Speed or the current speedType. With Values 0,
					// 20, 50 and speed 35 it picks index 1; below every Value no entry is chosen.
					for(int i=m_Motor1_Vorwaerts_Sample.Length-1; i>=0; i--)
					{
						if(m_Motor1_Vorwaerts_Sample[i].Trigger==Trigger.Speed || m_Motor1_Vorwaerts_Sample[i].Trigger==speedType)
						{
							if(m_Motor1_Vorwaerts_Sample[i].Value<=speed_int)
							{
								sampleIndex = i;
								break;
							}
						}
					}
					if(sampleIndex!=-1)
					{
						// An entry is queued only when it differs from the last one chosen for
						// this stream, unless mustSet.
						if(sampleIndex!=m_SpeedIndexLast[stream] || mustSet)
						{
							m_SpeedIndexLast[stream] = sampleIndex;
							for(int i=0; i<m_Motor1_Vorwaerts_Sample[sampleIndex].Sample.Length; i++)
							{
								// A looping sample is skipped when it is already the newest item
								// in the stream queue, so repeated speed changes do not stack the
								// same loop; Once samples are always added.
								if(m_Motor1_Vorwaerts_Sample[sampleIndex].Options[i]!=Options.Loop || m_AudioStream_Samples[stream].Count<=0 || ((ThreadSample)m_AudioStream_Samples[stream][m_AudioStream_Samples[stream].Count - 1]).Sample != m_Motor1_Vorwaerts_Sample[sampleIndex].Sample[i])
									AddSample(stream, m_Motor1_Vorwaerts_Sample[sampleIndex].Sample[i], m_Motor1_Vorwaerts_Sample[sampleIndex].Options[i]);
							}

						}
					}

					// Volume
					for(int i=m_Motor1_Vorwaerts_Volume.Length-1; i>=0; i--)
					{
						// Volume and frequency look only at Speed-triggered entries, not SpeedUp
						// or SpeedDown. Normally the last entry at or below the speed wins; with
						// mustSet the threshold is ignored and the last Speed entry is taken.
						if(m_Motor1_Vorwaerts_Volume[i].Trigger==Trigger.Speed)
						{
							if(m_Motor1_Vorwaerts_Volume[i].Value<=speed_int || mustSet)
							{
								// Converts the percentage to DirectSound units: 100 gives 0, 60
								// gives -2000 and 0 gives -5000.
								m_Volumes[stream] = (100-m_Motor1_Vorwaerts_Volume[i].Volume) * -50;
								break;
							}
						}
					}
					//Frequency
					for(int i=m_Motor1_Vorwaerts_Frequency.Length-1; i>=0; i--)
					{
						if(m_Motor1_Vorwaerts_Frequency[i].Trigger==Trigger.Speed)
						{
							if(m_Motor1_Vorwaerts_Frequency[i].Value<=speed_int || mustSet)
							{
								// Only the target is set here; the volume thread applies it once
								// resumed.
								m_Frequency[stream] = m_Motor1_Vorwaerts_Frequency[i].Frequency;
								break;
							}
						}
					}
				}
				// Uses the same selection as above, for motor2 on stream 1 with the motor2 forward
				// tables.
				if(m_Motor2_Vorwaerts_Sample!=null && !direction)
				{
					// sample
					stream = STREAM_MOTOR2;
					speed_int = (int)speedValueVorwaerts;
					int sampleIndex = -1;
					for(int i=m_Motor2_Vorwaerts_Sample.Length-1; i>=0; i--)
					{
						if(m_Motor2_Vorwaerts_Sample[i].Trigger==Trigger.Speed || m_Motor2_Vorwaerts_Sample[i].Trigger==speedType)
						{
							if(m_Motor2_Vorwaerts_Sample[i].Value<=speed_int)
							{
								sampleIndex = i;
								break;
							}
						}
					}
					if(sampleIndex!=-1)
					{
						if(sampleIndex!=m_SpeedIndexLast[stream] || mustSet)
						{
							m_SpeedIndexLast[stream] = sampleIndex;

							for(int i=0; i<m_Motor2_Vorwaerts_Sample[sampleIndex].Sample.Length; i++)
							{
								if(m_Motor2_Vorwaerts_Sample[sampleIndex].Options[i]!=Options.Loop || m_AudioStream_Samples[stream].Count<=0 || ((ThreadSample)m_AudioStream_Samples[stream][m_AudioStream_Samples[stream].Count - 1]).Sample != m_Motor2_Vorwaerts_Sample[sampleIndex].Sample[i])
									AddSample(stream, m_Motor2_Vorwaerts_Sample[sampleIndex].Sample[i], m_Motor2_Vorwaerts_Sample[sampleIndex].Options[i]);
							}
						}
					}

					// Volume
					for(int i=m_Motor2_Vorwaerts_Volume.Length-1; i>=0; i--)
					{
						if(m_Motor2_Vorwaerts_Volume[i].Trigger==Trigger.Speed)
						{
							if(m_Motor2_Vorwaerts_Volume[i].Value<=speed_int || mustSet)
							{
								m_Volumes[stream] = (100-m_Motor2_Vorwaerts_Volume[i].Volume) * -50;
								break;
							}
						}
					}
					//Frequency
					for(int i=m_Motor2_Vorwaerts_Frequency.Length-1; i>=0; i--)
					{
						if(m_Motor2_Vorwaerts_Frequency[i].Trigger==Trigger.Speed)
						{
							if(m_Motor2_Vorwaerts_Frequency[i].Value<=speed_int || mustSet)
							{
								m_Frequency[stream] = m_Motor2_Vorwaerts_Frequency[i].Frequency;
								break;
							}
						}
					}
				}

				// The reverse tables are used only when direction is true, with the magnitude of
				// the negative speed.
				if(m_Motor1_Rueckwaerts_Sample!=null)
				{
					if(direction)
					{
						// sample
						stream = STREAM_MOTOR1;
						speed_int = (int)speedValueRueckwaerts;
						int sampleIndex = -1;
						for(int i=m_Motor1_Rueckwaerts_Sample.Length-1; i>=0; i--)
						{
							if(m_Motor1_Rueckwaerts_Sample[i].Trigger==Trigger.Speed || m_Motor1_Rueckwaerts_Sample[i].Trigger==speedType)
							{
								if(m_Motor1_Rueckwaerts_Sample[i].Value<=speed_int)
								{
									sampleIndex = i;
									break;
								}
							}
						}
						if(sampleIndex!=-1)
						{
							if(sampleIndex!=m_SpeedIndexLast[stream] || mustSet)
							{
								m_SpeedIndexLast[stream] = sampleIndex;
								for(int i=0; i<m_Motor1_Rueckwaerts_Sample[sampleIndex].Sample.Length; i++)
								{
									if(m_Motor1_Rueckwaerts_Sample[sampleIndex].Options[i]!=Options.Loop || m_AudioStream_Samples[stream].Count<=0 || ((ThreadSample)m_AudioStream_Samples[stream][m_AudioStream_Samples[stream].Count - 1]).Sample != m_Motor1_Rueckwaerts_Sample[sampleIndex].Sample[i])
										AddSample(stream, m_Motor1_Rueckwaerts_Sample[sampleIndex].Sample[i], m_Motor1_Rueckwaerts_Sample[sampleIndex].Options[i]);
								}
							}
						}

						// Volume
						for(int i=m_Motor1_Rueckwaerts_Volume.Length-1; i>=0; i--)
						{
							if(m_Motor1_Rueckwaerts_Volume[i].Trigger==Trigger.Speed)
							{
								if(m_Motor1_Rueckwaerts_Volume[i].Value<=speed_int || mustSet)
								{
									m_Volumes[stream] = (100-m_Motor1_Rueckwaerts_Volume[i].Volume) * -50;
									break;
								}
							}
						}
						//Frequency
						for(int i=m_Motor1_Rueckwaerts_Frequency.Length-1; i>=0; i--)
						{
							if(m_Motor1_Rueckwaerts_Frequency[i].Trigger==Trigger.Speed)
							{
								if(m_Motor1_Rueckwaerts_Frequency[i].Value<=speed_int || mustSet)
								{
									m_Frequency[stream] = m_Motor1_Rueckwaerts_Frequency[i].Frequency;
									break;
								}
							}
						}
					}
				}
				if(m_Motor2_Rueckwaerts_Sample!=null)
				{
					if(direction)
					{
						// sample
						stream = STREAM_MOTOR2;
						speed_int = (int)speedValueRueckwaerts;
						int sampleIndex = -1;
						for(int i=m_Motor2_Rueckwaerts_Sample.Length-1; i>=0; i--)
						{
							if(m_Motor2_Rueckwaerts_Sample[i].Trigger==Trigger.Speed || m_Motor2_Rueckwaerts_Sample[i].Trigger==speedType)
							{
								if(m_Motor2_Rueckwaerts_Sample[i].Value<=speed_int)
								{
									sampleIndex = i;
									break;
								}
							}
						}
						if(sampleIndex!=-1)
						{
							if(sampleIndex!=m_SpeedIndexLast[stream] || mustSet)
							{
								m_SpeedIndexLast[stream] = sampleIndex;
								for(int i=0; i<m_Motor2_Rueckwaerts_Sample[sampleIndex].Sample.Length; i++)
								{
									if(m_Motor2_Rueckwaerts_Sample[sampleIndex].Options[i]!=Options.Loop || m_AudioStream_Samples[stream].Count<=0 || ((ThreadSample)m_AudioStream_Samples[stream][m_AudioStream_Samples[stream].Count - 1]).Sample != m_Motor2_Rueckwaerts_Sample[sampleIndex].Sample[i])
										AddSample(stream, m_Motor2_Rueckwaerts_Sample[sampleIndex].Sample[i], m_Motor2_Rueckwaerts_Sample[sampleIndex].Options[i]);
								}
							}
						}

						// Volume
						for(int i=m_Motor2_Rueckwaerts_Volume.Length-1; i>=0; i--)
						{
							if(m_Motor2_Rueckwaerts_Volume[i].Trigger==Trigger.Speed)
							{
								if(m_Motor2_Rueckwaerts_Volume[i].Value<=speed_int || mustSet)
								{
									m_Volumes[stream] = (100-m_Motor2_Rueckwaerts_Volume[i].Volume) * -50;
									break;
								}
							}
						}
						//Frequency
						for(int i=m_Motor2_Rueckwaerts_Frequency.Length-1; i>=0; i--)
						{
							if(m_Motor2_Rueckwaerts_Frequency[i].Trigger==Trigger.Speed)
							{
								if(m_Motor2_Rueckwaerts_Frequency[i].Value<=speed_int || mustSet)
								{
									m_Frequency[stream] = m_Motor2_Rueckwaerts_Frequency[i].Frequency;
									break;
								}
							}
						}
					}
				}
			}

			// Always RESTART in both cases, because of the speed and sample selection process!!!
			ResumeVolumeThread();
			// The speed thread starts any newly queued sample, and the resumed volume thread
			// applies the new targets to the buffers.
			ResumeSpeedThread();
		}

		//#####################################################################

		private void AddSample(int stream, string sample, Options option)
		{
			// Queues a sample for the speed thread to start. The lock is the same SyncRoot the
			// speed thread holds while scanning, so an append never overlaps a scan or removal;
			// lockTaken makes sure Exit runs only if Enter succeeded.
			bool lockTaken=false;
			try
			{
 
				Monitor.Enter(m_AudioStream_Samples.SyncRoot, ref lockTaken);
				m_AudioStream_Samples[stream].Add(new ThreadSample(sample, option));
			}
			finally
			{
				if(lockTaken)
					Monitor.Exit(m_AudioStream_Samples.SyncRoot);
			}
			
		}
		
		//#####################################################################

		private void TriggerFunction(int id, bool setting)
		{
			// Switching a function on passes its positive number and switching it off the negative
			// one, so function 3 switched off matches entries with Value -3.
			int signedId = id;
			if(!setting)
				signedId *= -1;

			if(m_Function_Sample!=null)
			{
				for(int i=0; i<m_Function_Sample.Length; i++)
				{
					// Every matching entry fires, so one function may start sounds on several
					// streams; only the first sample and its option are used.
					if(m_Function_Sample[i]!=null && m_Function_Sample[i].Trigger==Trigger.Function && m_Function_Sample[i].Value==signedId && m_Function_Sample[i].Sample.Length>0)
					{
						// Playing directly replaces whatever buffer the stream holds, without
						// going through its queue.
						PlayInStream(m_Function_Sample[i].Stream, m_Function_Sample[i].Sample[0], ((m_Function_Sample[i].Options[0]==Options.Loop)?true:false));
						// The initial volume becomes the stream's target; the caller resumes the
						// volume thread to apply it, since PlayInStream starts the buffer at
						// -5000.
						m_Volumes[m_Function_Sample[i].Stream] = (100-m_Function_Sample[i].InitialVolume) * -50;
					}
				}
			}
		}
		
		//#####################################################################

		private void TriggerSchalter(int id, bool setting)
		{
			// The switch id has 100000 subtracted and 1 added, e.g. id 100004 becomes 5, and is
			// negated when the new state is off, so it matches a signed Value from the SCHALTER
			// section.
			int signedId = id - 100000 + 1;
			if(!setting)
				signedId *= -1;

			if(m_Schalter_Sample!=null)
			{
				for(int i=0; i<m_Schalter_Sample.Length; i++)
				{
					if(m_Schalter_Sample[i]!=null && m_Schalter_Sample[i].Trigger==Trigger.Schalter && m_Schalter_Sample[i].Value==signedId && m_Schalter_Sample[i].Sample.Length>0)
					{
						PlayInStream(m_Schalter_Sample[i].Stream, m_Schalter_Sample[i].Sample[0], ((m_Schalter_Sample[i].Options[0]==Options.Loop)?true:false));
						// Sets the target volume from the entry; the volume thread applies it when
						// the caller resumes it.
						m_Volumes[m_Schalter_Sample[i].Stream] = (100-m_Schalter_Sample[i].InitialVolume) * -50;
					}
				}
			}
		}

		//#####################################################################
		// ---------------------------------------------------------------
		// CONSTRUCTOR
		// ---------------------------------------------------------------
		//#####################################################################

		public SoundProfile(Ralranor.Log.ILogger logger, Device soundDevice, ECoSLok lok, string profileFilename)
		{
			// Subscribes to the ECoSLok before Init runs; sounds stay disabled until the
			// sound-enabled event reports them on.
			m_Logger = logger;

			// Parameter merken:
			m_SoundDevice	= soundDevice;
			m_Lok			= lok;
			m_ProfileFilename = profileFilename;

			m_Lok.OnLokSpeedRealChanged += new ECoSLok.OnLokSpeedRealChangedEvent(m_Lok_OnLokSpeedRealChanged);
			m_Lok.OnLokSoundEnabledChanged += new ECoSLok.OnLokSoundEnabledChangedEvent(m_Lok_OnLokSoundEnabledChanged);
			m_Lok.OnLokFunctionSettingChanged += new ECoSLok.OnLokFunctionSettingChangedEvent(m_Lok_OnLokFunctionSettingEnabledChanged);

			OnSchalterStateChangedEvent += new OnSchalterStateChanged(OnSchalterStateChangedInternal);
			OnLokSpeedRealChangedEvent += new OnLokSpeedRealChanged(OnLokSpeedRealChangedInternal);
			OnLokSoundEnabledChangedEvent += new OnLokSoundEnabledChanged(OnLokSoundEnabledChangedInternal);
			OnLokFunctionSettingEnabledChangedEvent += new OnLokFunctionSettingEnabledChanged(OnLokFunctionSettingEnabledChangedInternal);

			// Threads start only when Init succeeds; otherwise the handlers stay attached, but
			// Resume calls do nothing because the started flags stay false.
			if(Init())
			{
				// Tread vorbereiten deaktiviert; hört nur noch auf WinApi.SetEvent
				StartVolumeThread();

				// Tread vorbereiten deaktiviert; hört nur noch auf WinApi.SetEvent
				StartSpeedThread();
			}
		}

		//#####################################################################
		// ---------------------------------------------------------------
		// CONSTRUCTOR
		// ---------------------------------------------------------------
		//#####################################################################

		public SoundProfile(Ralranor.Log.ILogger logger, Device soundDevice, ECoSSchalter[] schalterList, string profileFilename)
		{
			// Serves an ECoSSchalter list: each switch reports its state changes, m_Lok stays
			// null, and sounds are enabled at once because no sound-enabled event is wired here.
			m_Logger = logger;

			// Parameter merken:
			m_SoundDevice	= soundDevice;
			m_SchalterList	= schalterList;
			m_ProfileFilename = profileFilename;

			foreach(ECoSSchalter schalter in m_SchalterList)
			{
				schalter.OnStateChanged += new ECoSSchalter.OnStateChangedEvent(m_Schalter_OnStateChanged);
			}

			OnSchalterStateChangedEvent += new OnSchalterStateChanged(OnSchalterStateChangedInternal);
			OnLokSpeedRealChangedEvent += new OnLokSpeedRealChanged(OnLokSpeedRealChangedInternal);
			OnLokSoundEnabledChangedEvent += new OnLokSoundEnabledChanged(OnLokSoundEnabledChangedInternal);
			OnLokFunctionSettingEnabledChangedEvent += new OnLokFunctionSettingEnabledChanged(OnLokFunctionSettingEnabledChangedInternal);

			m_SoundsEnabled = true;

			if(Init())
			{
				// Tread vorbereiten deaktiviert; hört nur noch auf WinApi.SetEvent
				StartVolumeThread();

				// Tread vorbereiten deaktiviert; hört nur noch auf WinApi.SetEvent
				StartSpeedThread();
			}
		}

		//#####################################################################

		private void m_Schalter_OnStateChanged(int id, int stateOld, int stateNew)
		{
			// Forwards into the private event; the null check keeps a raise from failing when no
			// handler is attached, as after Dispose.
			if(OnSchalterStateChangedEvent!=null)
				OnSchalterStateChangedEvent(id, stateOld, stateNew);
		}

		//#####################################################################

		private void m_Lok_OnLokSpeedRealChanged(int id, double speedOld, double speedNew)
		{
			if(OnLokSpeedRealChangedEvent!=null)
				OnLokSpeedRealChangedEvent(id, speedOld, speedNew);
		}
		
		//#####################################################################

		private void m_Lok_OnLokSoundEnabledChanged()
		{
			if(OnLokSoundEnabledChangedEvent!=null)
				OnLokSoundEnabledChangedEvent();
		}
		//#####################################################################

		private void m_Lok_OnLokFunctionSettingEnabledChanged(int id, bool setting)
		{
			if(OnLokFunctionSettingEnabledChangedEvent!=null)
				OnLokFunctionSettingEnabledChangedEvent(id, setting);
		}

		//#####################################################################

		private void OnSchalterStateChangedInternal(int id, int stateOld, int stateNew)
		{
			// Only state 1 counts as on; any other new state sends the negative id.
			TriggerSchalter(id, (stateNew==1)?true:false);
			ResumeVolumeThread();
			ResumeSpeedThread();
		}
		
		//#####################################################################

		private void OnLokSpeedRealChangedInternal(int id, double speedOld, double speedNew)
		{
			// While sounds are off nothing is queued: switching them on selects the samples for the
			// present speed.
			if(m_SoundsEnabled)
				OnLokSpeedRealChangedInternalVoid(id, speedOld, speedNew, false);
		}
		
		//#####################################################################

		private void OnLokSoundEnabledChangedInternal()
		{
			if(m_SoundsEnabled)
			{
				// When sounds go from on to off, every playing buffer is stopped before the
				// switch-off sample starts.
				if(!Lok.SoundEnabled)
				{
					// alle Samples abschalten!
					for(int i=0; i<m_SecondaryBuffer.Length; i++)
					{
						if(m_SecondaryBuffer[i]!=null && !m_SecondaryBuffer[i].Disposed)
						{
							if(m_SecondaryBuffer[i].Status.Playing)
								m_SecondaryBuffer[i].Stop();
						}
					}

					// Ausschalt-Sample auf Stream 0 nur spielen lassen!
					if(m_Ausschalten_Sample != "")
					{
						// This runs before m_SoundsEnabled is cleared, because PlayInStream
						// refuses to play once it is false. The volume is set to 0 (full level)
						// right here because the volume thread skips buffers while sounds are off.
						PlayInStream(0, m_Ausschalten_Sample, false);
						if(m_SecondaryBuffer!=null && m_SecondaryBuffer.Length>=1 && m_SecondaryBuffer[0]!=null && !m_SecondaryBuffer[0].Disposed)
							m_SecondaryBuffer[0].Volume = 0;
					}
				}
			}
			// The flag copies the ECoSLok setting, so an event that leaves it on still re-runs the
			// enabling branch below.
			m_SoundsEnabled = Lok.SoundEnabled;

			if(m_SoundsEnabled)
			{
				// hier: Einschalten-Sample addieren für Stream 0 (am besten solo)
				AddSample(0, m_Einschalten_Sample, Options.Once);

				// Passing the current speed as both old and new gives no change, so speedType is
				// Speed, and mustSet forces sample, volume and frequency choices for the present
				// speed. The switch-on sample is queued first, so it plays before the motor sound
				// on stream 0.
				OnLokSpeedRealChangedInternalVoid(m_Lok.ID, m_Lok.SpeedReal, m_Lok.SpeedReal, true);
			}

			ResumeVolumeThread();
			ResumeSpeedThread();
		}
		
		//#####################################################################

		private void OnLokFunctionSettingEnabledChangedInternal(int id, bool setting)
		{
			// TriggerFunction only sets target volumes, so the volume thread is resumed afterwards
			// to apply them.
			TriggerFunction(id, setting);
			ResumeVolumeThread();
			ResumeSpeedThread();
		}


		//#####################################################################

		public void Dispose()
		{
			// The threads are stopped first so no pass touches buffers or queues after the
			// handlers are removed. Removing new delegate instances works because delegates
			// compare equal by target and method.
			StopVolumeThread();
			StopSpeedThread();

			OnSchalterStateChangedEvent -= new OnSchalterStateChanged(OnSchalterStateChangedInternal);
			OnLokSpeedRealChangedEvent -= new OnLokSpeedRealChanged(OnLokSpeedRealChangedInternal);
			OnLokSoundEnabledChangedEvent -= new OnLokSoundEnabledChanged(OnLokSoundEnabledChangedInternal);
			OnLokFunctionSettingEnabledChangedEvent -= new OnLokFunctionSettingEnabledChanged(OnLokFunctionSettingEnabledChangedInternal);

			// m_Lok is null for an instance built from a switch list, and m_SchalterList is null
			// for one built from an ECoSLok.
			if(m_Lok!=null)
			{
				m_Lok.OnLokSpeedRealChanged -= new ECoSLok.OnLokSpeedRealChangedEvent(m_Lok_OnLokSpeedRealChanged);
				m_Lok.OnLokSoundEnabledChanged -= new ECoSLok.OnLokSoundEnabledChangedEvent(m_Lok_OnLokSoundEnabledChanged);
				m_Lok.OnLokFunctionSettingChanged -= new ECoSLok.OnLokFunctionSettingChangedEvent(m_Lok_OnLokFunctionSettingEnabledChanged);
			}

			if(m_SchalterList!=null)
			{
				foreach(ECoSSchalter schalter in m_SchalterList)
				{
					schalter.OnStateChanged -= new ECoSSchalter.OnStateChangedEvent(m_Schalter_OnStateChanged);
				}
			}
		}

		//####################################################################################################
		// VolumeThread
		//####################################################################################################

		#region VolumeThread

		// Thread:
		private System.Threading.Thread m_VolumeThread = null;
		private System.Threading.Thread VolumeThread
		{
			get{return m_VolumeThread;}
			set{m_VolumeThread = value;}
		}

		// Thread Events:
		private IntPtr m_VolumeThreadStartedEvent = IntPtr.Zero;
		private IntPtr VolumeThreadStartedEvent
		{
			get{return m_VolumeThreadStartedEvent;}
			set{m_VolumeThreadStartedEvent = value;}
		}


		private IntPtr m_VolumeThreadAbortedEvent = IntPtr.Zero;
		private IntPtr VolumeThreadAbortedEvent
		{
			get{return m_VolumeThreadAbortedEvent;}
			set{m_VolumeThreadAbortedEvent = value;}
		}

		private IntPtr m_VolumeThreadSuspendedEvent = IntPtr.Zero;
		private IntPtr VolumeThreadSuspendedEvent
		{
			get{return m_VolumeThreadSuspendedEvent;}
			set{m_VolumeThreadSuspendedEvent = value;}
		}


		private IntPtr m_VolumeThreadShutdownEvent = IntPtr.Zero;
		private IntPtr VolumeThreadShutdownEvent
		{
			get{return m_VolumeThreadShutdownEvent;}
			set{m_VolumeThreadShutdownEvent = value;}
		}

		private IntPtr m_VolumeThreadResumeEvent = IntPtr.Zero;
		private IntPtr VolumeThreadResumeEvent
		{
			get{return m_VolumeThreadResumeEvent;}
			set{m_VolumeThreadResumeEvent = value;}
		}

		/// <summary>
		/// The volume thread reads and writes the field directly, while other threads go through
		/// the property, with no lock.
		/// </summary>
		private bool m_VolumeThreadSuspended = false;
		private bool VolumeThreadSuspended
		{
			get{return m_VolumeThreadSuspended;}
			set{m_VolumeThreadSuspended = value;}
		}

		/// <summary>
		/// Cleared both by StopVolumeThread and by the thread's own finally block.
		/// </summary>
		private bool m_VolumeThreadStarted = false;
		private bool VolumeThreadStarted
		{
			get{return m_VolumeThreadStarted;}
			set{m_VolumeThreadStarted = value;}
		}

		//#####################################################################

		private void StartVolumeThread()
		{
			// Starts the thread only once; a second call just resumes it.
			if(!VolumeThreadStarted)
			{
				VolumeThreadStartedEvent	= WinApi.CreateEvent(true, false, null);
				VolumeThreadAbortedEvent	= WinApi.CreateEvent(true, false, null);
				VolumeThreadShutdownEvent	= WinApi.CreateEvent(false, false, null);
				VolumeThreadResumeEvent		= WinApi.CreateEvent(false, false, null);
				VolumeThreadSuspendedEvent	= WinApi.CreateEvent(false, false, null);

				VolumeThread = new Thread(new ThreadStart(VolumeThreadMethod));
				VolumeThread.Priority = ThreadPriority.Lowest;
				VolumeThread.Start();

				// Blocks until the thread signals that it is running, then marks it started; the
				// started handle is closed because nothing uses it again.
				VolumeThreadStarted = (WinApi.WaitForSingleObject(VolumeThreadStartedEvent, WinApi.INFINITE) == WinApi.WAIT_OBJECT_0);
				WinApi.CloseHandle(VolumeThreadStartedEvent);
			}
			else
			{
				ResumeVolumeThread();
			}
		}

		//#####################################################################

		private void StopVolumeThread()
		{
			if(VolumeThreadStarted)
			{
				// The resume event is set too, so a thread blocked waiting for a resume wakes,
				// sees the shutdown event on its next pass and leaves the loop.
				WinApi.SetEvent(VolumeThreadShutdownEvent);
				WinApi.SetEvent(VolumeThreadResumeEvent);

				while(WinApi.WaitForMultipleObjects(new IntPtr[] {VolumeThreadAbortedEvent}, false, WinApi.INFINITE) == (WinApi.WAIT_OBJECT_0 + 1)) 
				{
					Thread.Sleep(0);
				} 

				// The handles are closed only after the thread has signalled that it finished.
				WinApi.CloseHandle(VolumeThreadAbortedEvent);
				WinApi.CloseHandle(VolumeThreadShutdownEvent);
				WinApi.CloseHandle(VolumeThreadResumeEvent);
				WinApi.CloseHandle(VolumeThreadSuspendedEvent);

				VolumeThreadStarted = false;
			}
		}

		//#####################################################################

		private void SuspendVolumeThread()
		{
			if(VolumeThreadStarted && !VolumeThreadSuspended)
			{
				// The shared flag alone makes the thread wait at its next pass; the resume event
				// is left as it is, so a resume that arrived meanwhile is kept.
				VolumeThreadSuspended = true;
			}
		}
		
		//#####################################################################

		private void ResumeVolumeThread()
		{
			if(VolumeThreadStarted)
			{
				// The event is set even while the thread is working, so the request is kept and
				// its next wait for a resume returns at once.
				VolumeThreadSuspended = false;

				WinApi.SetEvent(VolumeThreadResumeEvent);
			}
		}

		//#####################################################################

		private void VolumeThreadMethod()
		{
			// A zero timeout makes the shutdown check a poll that never blocks.
			int timeOut = 0;

			try
			{
				WinApi.SetEvent(VolumeThreadStartedEvent);

				bool stopThread = false;

				while(!stopThread)
				{
					try
					{
						// The 1 ms sleep keeps the loop from spinning between passes.
						Thread.Sleep(1);

						// Anything but WAIT_TIMEOUT means shutdown
						if(WinApi.WaitForSingleObject(VolumeThreadShutdownEvent, timeOut) != WinApi.WAIT_TIMEOUT || stopThread)
							break;

							// A pass copies the targets into the buffers and then suspends the
							// thread, so one pass runs per resume, plus one more at once if a
							// resume arrived during the pass.
							if(!m_VolumeThreadSuspended)
							{
								// ------------------------------------------
								// Tread arbeiten

								bool doSuspend = false;
								try
								{
									for(int i=0; i<MAX_STREAMS; i++)
									{
										// Buffers are skipped while sounds are off, which is why
										// the sound-enabled handler sets the switch-off sample's
										// volume itself.
										if( m_SecondaryBuffer[i]!=null && !m_SecondaryBuffer[i].Disposed && m_SoundsEnabled)
										{
											// Properties are written only when they differ; a
											// stream started at -5000 with target -2000 is raised
											// once and then left alone.
											if(m_SecondaryBuffer[i].Volume != m_Volumes[i])
												m_SecondaryBuffer[i].Volume = m_Volumes[i];

											// The frequency is set only for streams 0 and 1, whose
											// buffers were created with frequency control.
											if(i <m_Frequency.Length && m_SecondaryBuffer[i].Frequency!=m_Frequency[i])
												m_SecondaryBuffer[i].Frequency = m_Frequency[i];											
										}
									}
								}
								catch(Exception ex)
								{
									// A failing buffer is logged, the remaining streams of that
									// pass are skipped, and the thread keeps running.
									m_Logger.AddException(LogLevel.Error,ex);
								}
  
								// ------------------------------------------
								// Tread suspenden
								
								if(!doSuspend)
									SuspendVolumeThread();
							}
							else
							{
								// Signals that the thread is idle and blocks until
								// ResumeVolumeThread or StopVolumeThread sets the resume event.
								WinApi.SetEvent(VolumeThreadSuspendedEvent);

								WinApi.WaitForSingleObject(VolumeThreadResumeEvent, WinApi.INFINITE);

								m_VolumeThreadSuspended = false;
							}
					}
					catch(Exception ex)
					{
						m_Logger.AddException(LogLevel.Error,ex);
					}
				}
			}
			catch(Exception ex)
			{
				m_Logger.AddException(LogLevel.Error,ex);
			}
			finally
			{
				// Set on every exit path so StopVolumeThread can return and close the handles.
				WinApi.SetEvent(VolumeThreadAbortedEvent);
				m_VolumeThreadStarted = false;
			} 
		}

		#endregion

		//####################################################################################################
		// SpeedThread
		//####################################################################################################

		#region SpeedThread

		// Thread:
		private System.Threading.Thread m_SpeedThread = null;
		private System.Threading.Thread SpeedThread
		{
			get{return m_SpeedThread;}
			set{m_SpeedThread = value;}
		}

		// Thread Events:
		private IntPtr m_SpeedThreadStartedEvent = IntPtr.Zero;
		private IntPtr SpeedThreadStartedEvent
		{
			get{return m_SpeedThreadStartedEvent;}
			set{m_SpeedThreadStartedEvent = value;}
		}
		

		private IntPtr m_SpeedThreadAbortedEvent = IntPtr.Zero;
		private IntPtr SpeedThreadAbortedEvent
		{
			get{return m_SpeedThreadAbortedEvent;}
			set{m_SpeedThreadAbortedEvent = value;}
		}

		private IntPtr m_SpeedThreadSuspendedEvent = IntPtr.Zero;
		private IntPtr SpeedThreadSuspendedEvent
		{
			get{return m_SpeedThreadSuspendedEvent;}
			set{m_SpeedThreadSuspendedEvent = value;}
		}


		private IntPtr m_SpeedThreadShutdownEvent = IntPtr.Zero;
		private IntPtr SpeedThreadShutdownEvent
		{
			get{return m_SpeedThreadShutdownEvent;}
			set{m_SpeedThreadShutdownEvent = value;}
		}

		private IntPtr m_SpeedThreadResumeEvent = IntPtr.Zero;
		private IntPtr SpeedThreadResumeEvent
		{
			get{return m_SpeedThreadResumeEvent;}
			set{m_SpeedThreadResumeEvent = value;}
		}

		private bool m_SpeedThreadSuspended = false;
		private bool SpeedThreadSuspended
		{
			get{return m_SpeedThreadSuspended;}
			set{m_SpeedThreadSuspended = value;}
		}

		private bool m_SpeedThreadStarted = false;
		private bool SpeedThreadStarted
		{
			get{return m_SpeedThreadStarted;}
			set{m_SpeedThreadStarted = value;}
		}

		//#####################################################################

		private void StartSpeedThread()
		{
			// Uses the same start handshake as the volume thread.
			if(!SpeedThreadStarted)
			{
				SpeedThreadStartedEvent		= WinApi.CreateEvent(true, false, null);
				SpeedThreadAbortedEvent		= WinApi.CreateEvent(true, false, null);
				SpeedThreadShutdownEvent	= WinApi.CreateEvent(false, false, null);
				SpeedThreadResumeEvent		= WinApi.CreateEvent(false, false, null);
				SpeedThreadSuspendedEvent	= WinApi.CreateEvent(false, false, null);

				SpeedThread = new Thread(new ThreadStart(SpeedThreadMethod));
				SpeedThread.Priority = ThreadPriority.Lowest;
				SpeedThread.Start();

				SpeedThreadStarted = (WinApi.WaitForSingleObject(SpeedThreadStartedEvent, WinApi.INFINITE) == WinApi.WAIT_OBJECT_0);
				WinApi.CloseHandle(SpeedThreadStartedEvent);
			}
			else
			{
				ResumeSpeedThread();
			}
		}

		//#####################################################################

		private void StopSpeedThread()
		{
			if(SpeedThreadStarted)
			{
				WinApi.SetEvent(SpeedThreadShutdownEvent);
				WinApi.SetEvent(SpeedThreadResumeEvent);

				while(WinApi.WaitForMultipleObjects(new IntPtr[] {SpeedThreadAbortedEvent}, false, WinApi.INFINITE) == (WinApi.WAIT_OBJECT_0 + 1)) 
				{
					Thread.Sleep(0);
				} 

				WinApi.CloseHandle(SpeedThreadAbortedEvent);
				WinApi.CloseHandle(SpeedThreadShutdownEvent);
				WinApi.CloseHandle(SpeedThreadResumeEvent);
				WinApi.CloseHandle(SpeedThreadSuspendedEvent);

				SpeedThreadStarted = false;
			}
		}

		//#####################################################################

		private void SuspendSpeedThread()
		{
			if(SpeedThreadStarted && !SpeedThreadSuspended)
			{
				// Unlike the volume thread, suspending clears any pending resume, so only a later
				// ResumeSpeedThread wakes it.
				WinApi.ResetEvent(SpeedThreadResumeEvent);

				SpeedThreadSuspended = true;
			}
		}
		
		//#####################################################################

		private void ResumeSpeedThread()
		{
			// The event is set only when the flag was set, so a resume that arrives while the
			// thread is working is not remembered.
			if(SpeedThreadStarted && SpeedThreadSuspended)
			{
				SpeedThreadSuspended = false;

				WinApi.SetEvent(SpeedThreadResumeEvent);
			}
		}

		//#####################################################################

		private void SpeedThreadMethod()
		{
			int timeOut = 0;

			// The per-stream index array is built before the started event is set, so it exists
			// when StartSpeedThread returns. 9999 differs from any index in a profile with fewer
			// entries, so the first choice on each stream is always queued.
			m_SpeedIndexLast		= new int[MAX_STREAMS];

			for(int i=0; i<m_SpeedIndexLast.Length; i++)
			{
				m_SpeedIndexLast[i] = 9999;
			}

			try
			{
				WinApi.SetEvent(SpeedThreadStartedEvent);

				bool stopThread = false;

				while(!stopThread)
				{
					try
					{
						Thread.Sleep(1);

						// Anything but WAIT_TIMEOUT means shutdown
						if(WinApi.WaitForSingleObject(SpeedThreadShutdownEvent, timeOut) != WinApi.WAIT_TIMEOUT || stopThread)
							break;

						// While the suspended flag stays false, the pass repeats after each 1 ms
						// sleep, so queued samples are picked up without a resume.
						if(!m_SpeedThreadSuspended)
						{
							// ------------------------------------------
							// Tread arbeiten

							bool doSuspend = false;

							// Sound-Dateien starten:
							try
							{
								// stream counts along with the foreach, so queue k drives buffer
								// k.
								int stream = 0;
								bool lockTaken=false;
								try
								{
 
									// The lock covers the whole scan, so AddSample calls wait
									// until it ends.
									Monitor.Enter(m_AudioStream_Samples.SyncRoot, ref lockTaken);
//-----Monitor-----
									foreach(ArrayList periodSamples in m_AudioStream_Samples)
									{
										// mindestens ein Sound enthalten?
										if(periodSamples!=null && periodSamples.Count>0)
										{
											// einen oder mehrere Triggervorschriften:
											for(int j=0; j<periodSamples.Count; j++)
											{
												// A queue's items are handled in order. With [A Once
												// Playing, B Loop Waiting], the scan stops at A
												// while its buffer still plays; once A has ended it
												// becomes Stopped and B starts in the same pass.
												ThreadSample threadSample = (ThreadSample)periodSamples[j];

												if(threadSample.Status==ThreadSampleStatus.Playing)
												{
													if(threadSample.Option==Options.Once)
													{
														// nächstes Sample "einreihen":
														if(m_SecondaryBuffer!=null && m_SecondaryBuffer.Length>=stream && m_SecondaryBuffer[stream]!=null && !m_SecondaryBuffer[stream].Disposed )
														{
															BufferStatus status = m_SecondaryBuffer[stream].Status;
															// A Once sample that is still playing ends the scan
															// of this stream, so nothing after it starts early;
															// the next stream is then scanned.
															if(status.Playing)
																break;
															else
															{
																threadSample.Status = ThreadSampleStatus.Stopped;
																doSuspend = true;
															}
														}
													}
													else if(threadSample.Option==Options.Loop && j<periodSamples.Count-1)
													{
														// stop anderen loop, wenn anderer schon spielt:
														if(m_SecondaryBuffer[stream]!=null && !m_SecondaryBuffer[stream].Disposed)
															m_SecondaryBuffer[stream].Stop();
														// A loop that is not the newest item is stopped and
														// retired so the next item takes over; the newest
														// loop keeps playing until something is queued
														// behind it.
														threadSample.Status = ThreadSampleStatus.Stopped;
														doSuspend = true;
													}
												}
												else if(threadSample.Status==ThreadSampleStatus.Waiting)
												{
													// Only one waiting item per stream starts per pass;
													// the volume thread is woken because the new buffer
													// starts at -5000.
													PlayInStream(stream, threadSample.Sample, ((threadSample.Option==Options.Loop)?true:false));
													threadSample.Status = ThreadSampleStatus.Playing;

													ResumeVolumeThread();

													doSuspend = true;
													break;
												}
											}
										}

										stream++;
									}
//-----Monitor-----
								}
								finally
								{
									if(lockTaken)
										Monitor.Exit(m_AudioStream_Samples.SyncRoot);
								}
							}
							catch(Exception ex)
							{
								m_Logger.AddException(LogLevel.Error,ex);
							}
					
							// In the second phase, under a fresh lock, a Stopped item is removed
							// only when it heads its queue, and at most one per stream per pass,
							// so retired items leave in order over later passes.
							bool lockTaken2=false;
							try
							{
 
								Monitor.Enter(m_AudioStream_Samples.SyncRoot, ref lockTaken2);
//-----Monitor-----            
								foreach(ArrayList periodSamples in m_AudioStream_Samples)
								{
									if(periodSamples!=null && periodSamples.Count>0)
									{
										// einen oder mehrere Triggervorschriften:
										ThreadSample threadSample = (ThreadSample)periodSamples[0];
										if(threadSample.Status==ThreadSampleStatus.Stopped)
										{
											periodSamples.Remove(threadSample);
											doSuspend = true;
										}
									}
								}
//-----Monitor-----
							}
							finally
							{
								if(lockTaken2)
									Monitor.Exit(m_AudioStream_Samples.SyncRoot);
							}
						}
						else
						{
							// Reached only after SuspendSpeedThread has set the flag; it signals
							// idle and waits for the resume or shutdown event.
							WinApi.SetEvent(SpeedThreadSuspendedEvent);

							WinApi.WaitForSingleObject(SpeedThreadResumeEvent, WinApi.INFINITE);

							m_SpeedThreadSuspended = false;
						}
					}
					catch(Exception ex)
					{
						m_Logger.AddException(LogLevel.Error,ex);
					}
				}
			}
			catch(Exception ex)
			{
				m_Logger.AddException(LogLevel.Error,ex);
			}
			finally
			{
				// Set on every exit path so StopSpeedThread stops waiting and can close the
				// handles.
				WinApi.SetEvent(SpeedThreadAbortedEvent);
				m_SpeedThreadStarted = false;
			} 
		}

		#endregion
	}

}
