/*
 * A Windows Forms control that draws one track-plan element as a picture and keeps that picture
 * current as the state of its linked switching article, S88 feedback module or switch object
 * changes. The constructor stores every setting and builds the inner PictureBox. Init then sizes
 * the control from the first rendered image and subscribes to the state events of each linked
 * object that is not null; Dispose calls DeInit to unsubscribe. Every refresh path turns the live
 * states into a pair of state numbers and passes them to GetValues, which picks and decorates the
 * image that becomes the PictureBox background. Rendered images come from a static cache shared by
 * all instances and guarded by a lock, and each caller gets a clone.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Ralranor.Log;
using ECoSObj;
using ECoSCom;
using ECosMisc;
using ControlGui;

namespace ElbeVel
{	
	public class GleisplanControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;

		private ILogger m_Logger;

		/// <summary>
		/// Background colour used for rendering element images; it is separate from the control's
		/// own BackColor, which InitializeComponent sets to white.
		/// </summary>
		private Color m_BackColor;
		private string m_DataDirectoryGleisobjekteBilder;
		private int m_ID;
		private int m_Type;
		private RotateFlipType m_RotateFlip;
		private int m_X;
		private int m_Y;
		/// <summary>
		/// Filled by GetValues through the ref argument in RefreshImage with the States of the
		/// element's GPObject, so it is overwritten on each full refresh.
		/// </summary>
		private byte[] m_States;
		private ECoSSchaltartikel m_Schaltartikel;
		private bool m_SchaltartikelInvers_01;
		private bool m_SchaltartikelInvers_23;
		private string m_DirektAdresse;
		private ECoSS88 m_S88;
		private ECoSSchalter m_Schalter;
		private int m_S88Port;
		private string m_TextLine;
		private int m_TextSize;
		private Color m_TextBackColor, m_TextColor;
		/// <summary>
		/// Size in percent; 100 leaves images at their loaded size, and any other value rescales
		/// them in GetImage and GetText.
		/// </summary>
		private int m_Scale;
		/// <summary>
		/// When true, the control is 2 pixels wider and taller than its picture, leaving a 1-pixel
		/// frame around the PictureBox placed at (1,1).
		/// </summary>
		private bool m_Editor;

		private PictureBox m_PictureBox;
		/// <summary>
		/// 0 means unmarked; 1 to 4 pick a marking colour in GetValues, and any other non-zero
		/// value falls back to light green.
		/// </summary>
		private int m_Marked;

		#region Properties
		public int X
		{
			get { return m_X; }
			set { m_X = value; }
		}

		public int Y
		{
			get { return m_Y; }
			set { m_Y = value; }
		}

		public int ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}
   
		public int Type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}
   
		/// <summary>
		/// Setting a new rotation re-renders at once and resizes both the control and the
		/// PictureBox, using the same editor-frame layout as Init.
		/// </summary>
		public RotateFlipType RotateFlip
		{
			get { return m_RotateFlip; }
			set 
			{ 
				m_RotateFlip = value;
				if (m_Editor)
				{
					this.Size = this.RefreshImage();
					m_PictureBox.Size = new Size(this.Size.Width-2, this.Size.Height-2);
					m_PictureBox.Location = new Point(1,1);
				}
				else
				{
					this.Size = RefreshImage();	
					m_PictureBox.Size = this.Size;
				}
			}
		}

		public byte[] States
		{
			get { return m_States; }
			set { m_States = value; }
		}

		#region SchaltArtikel
		public ECoSSchaltartikel SchaltArtikel
		{
			get { return m_Schaltartikel; }
			set { m_Schaltartikel = value; }
		}

		public bool SchaltArtikelInvers_01
		{
			get { return m_SchaltartikelInvers_01; }
			set { m_SchaltartikelInvers_01 = value; }
		}

		public bool SchaltArtikelInvers_23
		{
			get { return m_SchaltartikelInvers_23; }
			set { m_SchaltartikelInvers_23 = value; }
		}
	
		public string DirektAdresse
		{
			get { return m_DirektAdresse; }
			set { m_DirektAdresse = value; }
		}
		#endregion

		#region S88
		public ECoSS88 S88
		{
			get { return m_S88; }
			set { m_S88 = value; }
		}

		public int S88Port
		{
			get { return m_S88Port; }
			set { m_S88Port = value; }
		}
		#endregion

		#region Schalter
		public ECoSSchalter Schalter
		{
			get { return m_Schalter; }
			set { m_Schalter = value; }
		}
		#endregion
   
		#region Text
		public string TextLine
		{
			get { return m_TextLine; }
			set { m_TextLine = value; }
		}

		public int TextSize
		{
			get { return m_TextSize; }
			set { m_TextSize = value; }
		}

		public Color TextBackColor
		{
			get { return m_TextBackColor; }
			set { m_TextBackColor = value; }
		}
    
		public Color TextColor
		{
			get { return m_TextColor; }
			set { m_TextColor = value; }
		}
		#endregion

		#region Picture
		public PictureBox Picture
		{
			get { return m_PictureBox; }
		}
		#endregion

		#region Marked
		/// <summary>
		/// Re-renders only when the value actually changes; the size returned by RefreshImage is
		/// discarded here, so the control keeps its current size.
		/// </summary>
		public int Marked
		{
			get { return m_Marked; }
			set
			{
				if (m_Marked != value)
				{
					m_Marked = value;
					RefreshImage();
				}
			}
		}
		#endregion




		/// <summary>
		/// Reads the bit for the one-based port from the S88 state, so port 3 tests bit 2: a state
		/// of 4 gives freeState 1 and returns false. Without a linked S88 the element always counts
		/// as free.
		/// </summary>
		public bool IsFree
		{
			get
			{
				int freeState = 0;
				// S88 Belegtmelder
				if (m_S88 != null)
				{
					int x = m_S88.State;
					freeState = ((x & (1<<(m_S88Port-1))) == 0 ? 0 : 1);
				}

				return (freeState != 1);	// frei
			}
		}

		#endregion

		#region Event StatusBarInfo
		public delegate void OnStatusBarInfoEvent(string infoText);
		public event OnStatusBarInfoEvent OnStatusBarInfo;
		#endregion

		/// <summary>
		/// Cache of rendered images shared by all instances, keyed by file mask, background RGB,
		/// both state values, rotate/flip value and scale.
		/// </summary>
		private static Hashtable m_ImagesHash = new Hashtable();

		/// <summary>
		/// Returns a clone of the cached image rather than the cached object, because GetValues may
		/// shrink or repaint pixels of the result and must not alter the cache. Returns null if
		/// cloning fails.
		/// </summary>
		private Image GetImage(Color backColor, GPObject gpObject, int state1, int state2, 
			RotateFlipType rotateFlip, int scale)
		{
			Image image = null;
			Image result = null;
			string hashKey = string.Format("{0}_{1}_{2}_{3}_{4}_{5}", gpObject.FilenameMask, 
								backColor.R, backColor.G, backColor.B, state1, state2);
			// For example, mask "W", white background, states 1 and 3, no rotation and scale 100
			// give the key "W_255_255_255_1_3 0 100".
			string hashKeyRotateFlipScale = string.Format("{0} {1} {2}", hashKey, (int)rotateFlip, scale);

			bool lockTaken = false;
			try
			{
				// The ref lockTaken overload lets the finally block release the monitor only if it
				// was really acquired.
				System.Threading.Monitor.Enter(m_ImagesHash, ref lockTaken);
 
				image = (Image)m_ImagesHash[hashKeyRotateFlipScale];
				if (image == null)
				{
					image = ControlGui.ImageHelper.GleisplanBild(m_DataDirectoryGleisobjekteBilder, gpObject.FilenameMask, state1, state2);
					if (image == null)
					{
						// A missing picture file still yields a 10x10 blank bitmap, so the element
						// keeps a size and the cache gets an entry.
						image = new Bitmap(10, 10);
					}

					// Fills the element's background colour first and then draws the loaded
					// picture over it, so transparent areas show the plan's background.
					Bitmap bmp = new Bitmap(image.Width, image.Height);
					using(Graphics g = Graphics.FromImage(bmp))
					{
						using(Brush brush = new SolidBrush(backColor))
						{
							g.FillRectangle(brush, 0, 0, image.Width, image.Height);
							g.DrawImageUnscaled(image, 0, 0);
							g.Flush();
						}
					}
					image = bmp;

					image.RotateFlip(rotateFlip);

					// Scales each side by the percentage in decimal arithmetic and rounds, e.g. a
					// 40x24 image at scale 50 becomes 20x12.
					if (scale != 100)
					{
						image = image.GetThumbnailImage((int)Math.Round(image.Width/100.0m*scale),
							(int)Math.Round(image.Height/100.0m*scale), GetThumbNailImageAbortEvent, (IntPtr)0);
					}

					// Add throws if the key already exists; that is logged, and the freshly built
					// image is still returned through the clone below.
					try
					{
						m_ImagesHash.Add(hashKeyRotateFlipScale, (Image)image);
					}
					catch (Exception ex)
					{
						m_Logger.AddException(LogLevel.Error, ex);
					}

				}

				try
				{
					result = (Image)image.Clone();
				}
				catch (Exception ex)
				{
					m_Logger.AddException(LogLevel.Error, ex);
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(m_ImagesHash);
				}
			}
			return result;
		}

		private static Font m_Font = null;
		/// <summary>
		/// Renders a text label in Courier New and is not cached. The shared static font is
		/// disposed and recreated on every call with the requested size.
		/// </summary>
		private Image GetText(string text, int textSize, Color textColor, Color textBackColor, RotateFlipType rotateFlip, int scale)
		{
			if (m_Font != null) m_Font.Dispose();
			m_Font = new Font("Courier New", textSize);

			// Image und Graphics holen
			Image imageTemp = new Bitmap(100, 100);
			Graphics graphicsTemp = Graphics.FromImage(imageTemp);
			// Text size is measured on a throwaway 100x100 bitmap, because a Graphics object is
			// needed before the real bitmap's size is known.
			SizeF sizeTextTemp = graphicsTemp.MeasureString(text, m_Font);
			graphicsTemp.Dispose();
			imageTemp.Dispose();

			// Neuer Bitmap und Graphics anlegen
			int sizeTextTempWidth = (int)Math.Round(sizeTextTemp.Width+1);
			int sizeTextTempHeight = (int)Math.Round(sizeTextTemp.Height+1);
			Image image = new Bitmap(sizeTextTempWidth, sizeTextTempHeight);
			Bitmap bmp = (Bitmap)image;
			Graphics graphics = Graphics.FromImage(image);

			using(Brush textBrush = new SolidBrush(textColor))
			{
				using(Brush textBackBrush = new SolidBrush(textBackColor))
				{
					// Background
					graphics.FillRectangle(textBackBrush, 0, 0, bmp.Width, bmp.Height);
					// Text
					graphics.DrawString(text, m_Font, textBrush, 0, 0);
				}
			}
			// Rotation and scaling follow the same order and arithmetic as in GetImage.
			image.RotateFlip(rotateFlip);

			if (scale != 100)
			{
				image = image.GetThumbnailImage((int)Math.Round(image.Width/100.0m*scale), 
					(int)Math.Round(image.Height/100.0m*scale), GetThumbNailImageAbortEvent, (IntPtr)0);
			}
			return image;
		}

		private event Image.GetThumbnailImageAbort GetThumbNailImageAbortEvent;

		/// <summary>
		/// Chooses which state pair selects the picture: the first index is the S88 state and the
		/// second the switching state. On any exception it logs and returns null, which
		/// RefreshImage turns into a 10x10 size.
		/// </summary>
		private Image GetValues(int scale, int type, RotateFlipType rotateFlip, 
			int schaltartikelState, int s88State,
			string text, int textSize, Color textColor, Color textBackColor, int marked, ref byte[] states)
		{
			Image image;
			try
			{
				GPObject gpObject = ECoSSchaltartikel.GetObject(type);

				states = gpObject.States;

				if (type == ECoSSchaltartikel.TypeText)
				{
					// A text element with empty text shows its object picture on the control's own
					// BackColor, with the S88 state as the second index.
					if (text == "")
					{
						image = GetImage(this.BackColor, gpObject, 0, s88State, rotateFlip, scale);
					}
					else
					{
						image = GetText(text, textSize, textColor, textBackColor, rotateFlip, scale);
					}
				}
				else if ((m_S88!=null) && ((m_Schaltartikel!=null) || (m_Schalter!=null)))
				{
					// -1 from a linked object is treated as state 0.
					if (schaltartikelState == -1)
					{
						schaltartikelState = 0;
					}
					image = GetImage(m_BackColor, gpObject, s88State, schaltartikelState, rotateFlip, scale);
				}
				else if (m_S88 != null)
				{
					// nur Besetztmelden
					if ((states == null) || (states.Length == 0))
					{
						image = GetImage(m_BackColor, gpObject, s88State, 0, rotateFlip, scale);
					}
					else
					{
						image = GetImage(m_BackColor, gpObject, s88State, 0, rotateFlip, scale);
					}
				}
				else if ((m_Schaltartikel != null) || (m_Schalter != null))
				{
					if (schaltartikelState == -1)
					{
						schaltartikelState = 0;
					}
					image = GetImage(m_BackColor, gpObject, 0, schaltartikelState, rotateFlip, scale);
				}
				else
				{
					image = GetImage(m_BackColor, gpObject, 0, 0, rotateFlip, scale);
				}

				if (image != null)
				{
					// The editor shrinks the image by 2 on each side; RefreshImage then adds 2
					// back. A 24x24 picture therefore gives a 22x22 background and a 24x24
					// control.
					if	(m_Editor)
					{
						image = image.GetThumbnailImage(image.Width-2, image.Height-2, GetThumbNailImageAbortEvent, (IntPtr)0);
					}

					// Marking recolours only dark pixels, those with all channels below 200, and
					// skips every pixel whose x or y is a multiple of 3. The result is a coloured
					// pattern with a grid of the original dark pixels left showing.
					if (marked != 0)
					{
						Color markColor = Color.LightGreen;

						switch(marked)
						{
							default:
							case 1:
								markColor = Color.LightGreen;break;
							case 2:
								markColor = Color.Blue;break;
							case 3:
								markColor = Color.Orange;break;
							case 4:
								markColor = Color.White;break;
						}

						int reject;
						Bitmap bmp = (Bitmap)image;
						for (int i = 0; i < bmp.Width; i++)
						{
							for (int j = 0; j < bmp.Height; j++)
							{
								Color pixelColor = bmp.GetPixel(i, j);
								if (pixelColor.R < 200 && pixelColor.G < 200 && pixelColor.B < 200)
								{
									Math.DivRem(i, 3, out reject);
									if (reject != 0)
									{
										Math.DivRem(j, 3, out reject);
										if (reject != 0)
										{
											bmp.SetPixel(i, j, markColor);
										}
									}
								}
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
				image = null;
			}
			return image;
		}
   
		/// <summary>
		/// Rebuilds the background from the live states and returns the size the control should
		/// take. A linked S88 gives 1 when its port bit is set, 2 when clear, and 0 when there is
		/// no S88.
		/// </summary>
		private Size RefreshImage()
		{
			int schaltartikelState = 0;
			int s88State = 0;

			//schaltartikelState
			if (m_Schaltartikel != null)
			{
				schaltartikelState = m_Schaltartikel.State;


				// The invert flags toggle bit 0 and bit 1 of the article state; the final +1 keeps
				// 0 free to mean no linked object. For example, state 2 with Invers_01 becomes 3,
				// then 4.
				if (m_SchaltartikelInvers_01)
				{
					if ((schaltartikelState & 1) != 0)
						schaltartikelState--;
					else
						schaltartikelState++;
				}

				if (m_SchaltartikelInvers_23)
				{
					if ((schaltartikelState & 2) != 0)
						schaltartikelState-=2;
					else
						schaltartikelState+=2;
				}

				schaltartikelState++;
			}
			else if (m_Schalter != null)
			{
				int state = m_Schalter.State;
				// A switch object skips inversion and only gets the +1 offset.
				schaltartikelState = state + 1;
			}
			//s88State
			if (m_S88 != null)
			{
				int state = m_S88.State;
				s88State = (((state & (1<<(m_S88Port-1))) != 0) ? 1 : 2);
			}

			m_PictureBox.BackgroundImage = GetValues(m_Scale, m_Type, m_RotateFlip, schaltartikelState, s88State, m_TextLine, 
				m_TextSize, m_TextColor, m_TextBackColor, this.Marked, ref m_States);
			if (m_PictureBox.BackgroundImage == null)
				return new Size(10,10);
			else
			{
				if (m_Editor)
					return new Size(m_PictureBox.BackgroundImage.Width+2, m_PictureBox.BackgroundImage.Height+2);
				else
					return m_PictureBox.BackgroundImage.Size;
			}
		}

		/// <summary>
		/// Must run after InitializeComponent, because it uses m_PictureBox and sizes it from the
		/// first rendered image.
		/// </summary>
		private void Init()
		{
			this.Location = new Point(X, Y);
			if (m_Editor)
			{
				this.Size = RefreshImage();
				m_PictureBox.Size = new Size(this.Size.Width-2, this.Size.Height-2);
				m_PictureBox.Location = new Point(1,1);
			}
			else
			{
				this.Size = RefreshImage();
				m_PictureBox.Size = this.Size;
			}
			// Hover and leave are wired on the PictureBox, not the control, because the picture
			// covers almost the whole control surface.
			m_PictureBox.MouseHover += new EventHandler(GleisplanControl_MouseHover);
			m_PictureBox.MouseLeave += new EventHandler(GleisplanControl_MouseLeave);

			if (m_Schaltartikel != null)
			{
				m_Schaltartikel.OnStateChangedEx += new ECoSSchaltartikel.OnStateChangedExEvent(m_Schaltartikel_OnStateChangedEx);
			}

			if (m_S88 != null)
			{
				m_S88.OnStateChangedEx += new ECoSS88.OnStateChangedExEvent(m_S88_OnStateChangedEx);
			}
			
			if (m_Schalter != null)
			{
				m_Schalter.OnStateChanged += new ECoSSchalter.OnStateChangedEvent(m_Schalter_OnStateChanged);
			}
		}

		/// <summary>
		/// Removing a newly created delegate works because delegate equality compares target and
		/// method, so it matches the instance Init added.
		/// </summary>
		private void DeInit()
		{
			if (m_Schaltartikel != null)
			{
				m_Schaltartikel.OnStateChangedEx -= new ECoSSchaltartikel.OnStateChangedExEvent(m_Schaltartikel_OnStateChangedEx);
			}

			if (m_S88 != null)
			{
				m_S88.OnStateChangedEx -= new ECoSS88.OnStateChangedExEvent(m_S88_OnStateChangedEx);
			}

			if (m_Schalter != null)
			{
				m_Schalter.OnStateChanged -= new ECoSSchalter.OnStateChangedEvent(m_Schalter_OnStateChanged);
			}
		}

		public GleisplanControl(ILogger logger, Color backColor, string dataDirectoryGleisobjekteBilder, int id, int type, RotateFlipType rotateFlip, int x, int y, 
			ECoSSchaltartikel schaltartikel, bool schaltartikelInvers_01, bool schaltartikelInvers_23, ECoSS88 s88, int s88Port, ECoSSchalter schalter, 
			string textLine, 
			int textSize, Color textColor, Color textBackColor, string direktAdresse, int scale, bool editor)
		{
			m_Logger = logger;

			m_BackColor = backColor;
			m_DataDirectoryGleisobjekteBilder = dataDirectoryGleisobjekteBilder;

			m_ID = id;
			m_Type = type;
			m_RotateFlip = rotateFlip;
			m_X = x;
			m_Y = y;

			m_Schaltartikel = schaltartikel;
			m_SchaltartikelInvers_01 = schaltartikelInvers_01;
			m_SchaltartikelInvers_23 = schaltartikelInvers_23;

			m_S88 = s88;
			m_S88Port = s88Port;

			m_Schalter = schalter;

			m_TextLine = textLine;
			m_TextSize = textSize;
			m_TextColor = textColor;
			m_TextBackColor = textBackColor;

			m_DirektAdresse = direktAdresse;

			m_Scale = scale;
			m_Editor = editor;
				
			InitializeComponent();

			Init();
		}  

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				DeInit();

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.m_PictureBox = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// m_PictureBox
			// 
			this.m_PictureBox.Location = new System.Drawing.Point(0, 0);
			this.m_PictureBox.Name = "m_PictureBox";
			this.m_PictureBox.Size = new System.Drawing.Size(25, 25);
			this.m_PictureBox.TabIndex = 0;
			this.m_PictureBox.TabStop = false;
			// 
			// GleisplanControl
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.m_PictureBox);
			this.ForeColor = System.Drawing.Color.White;
			this.Name = "GleisplanControl";
			this.Size = new System.Drawing.Size(25, 25);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Repeats the state mapping of RefreshImage, but it redraws only when a switching article
		/// is linked and neither resizes the control nor updates m_States.
		/// </summary>
		private void m_Schaltartikel_OnValueChanged()
		{
			int schaltartikelState = 0;

			//schaltartikelState
			if (m_Schaltartikel != null)
			{
				schaltartikelState = m_Schaltartikel.State;

				if (m_SchaltartikelInvers_01)
				{
					if ((schaltartikelState & 1) != 0)
						schaltartikelState--;
					else
						schaltartikelState++;
				}

				if (m_SchaltartikelInvers_23)
				{
					if ((schaltartikelState & 2) != 0)
						schaltartikelState-=2;
					else
						schaltartikelState+=2;
				}

				schaltartikelState++;
			}

			byte[] states = null;

			int s88State = 0;
			//s88State
			if (m_S88 != null)
			{
				int state = m_S88.State;
				s88State = (((state & (1<<(m_S88Port-1))) != 0) ? 1 : 2);
			}

			if (m_Schaltartikel != null)
			{
				m_PictureBox.BackgroundImage = GetValues(m_Scale, m_Type, m_RotateFlip, schaltartikelState, s88State, m_TextLine, 
					m_TextSize, m_TextColor, m_TextBackColor, this.Marked, ref states);
			}
		}

		/// <summary>
		/// Uses the state delivered with the event rather than rereading the article, then applies
		/// the same inversion and +1 mapping as RefreshImage. The S88 part is still read from the
		/// live module.
		/// </summary>
		private void m_Schaltartikel_OnStateChangedEx(int id, int state)
		{
			if (m_Schaltartikel != null)
			{
				//schaltartikelState
				if (m_Schaltartikel != null)
				{
					if (m_SchaltartikelInvers_01)
					{
						if ((state & 1) != 0)
							state--;
						else
							state++;
					}

					if (m_SchaltartikelInvers_23)
					{
						if ((state & 2) != 0)
							state-=2;
						else
							state+=2;
					}

					state++;
				}
			}

			// A local array takes the ref output, so an event-driven redraw leaves m_States
			// unchanged.
			byte[] states = null;

			int s88State = 0;
			//s88State
			if (m_S88 != null)
			{
				int s88 = m_S88.State;
				s88State = (((s88 & (1<<(m_S88Port-1))) != 0) ? 1 : 2);
			}

			if (m_Schaltartikel != null)
			{
				m_PictureBox.BackgroundImage = GetValues(m_Scale, m_Type, m_RotateFlip, state, s88State, m_TextLine, 
					m_TextSize, m_TextColor, m_TextBackColor, this.Marked, ref states);
			}
		}

		/// <summary>
		/// The event's port is zero-based while m_S88Port is one-based, hence the -1. Events from
		/// other modules or other ports of the same module are ignored.
		/// </summary>
		private void m_S88_OnStateChangedEx(int id, int port, bool stateSet)
		{
			if (id != m_S88.ID)
				return;
			if (port != (m_S88Port-1))
				return;

			byte[] states = null;

			int schaltartikelState = 0;
			//schaltartikelState
			if (m_Schaltartikel != null)
			{
				schaltartikelState = m_Schaltartikel.State;

				if (m_SchaltartikelInvers_01)
				{
					if ((schaltartikelState & 1) != 0)
						schaltartikelState--;
					else
						schaltartikelState++;
				}

				if (m_SchaltartikelInvers_23)
				{
					if ((schaltartikelState & 2) != 0)
						schaltartikelState-=2;
					else
						schaltartikelState+=2;
				}

				schaltartikelState++;
			}
			else if (m_Schalter != null)
			{
				schaltartikelState = m_Schalter.State;
				schaltartikelState++;
			}

			// The event's flag gives the S88 index directly: set is 1 and clear is 2, matching the
			// bit test elsewhere.
			int s88State = ((stateSet == true) ? 1 : 2);

			m_PictureBox.BackgroundImage = GetValues(m_Scale, m_Type, m_RotateFlip, schaltartikelState, s88State, m_TextLine, 
				m_TextSize, m_TextColor, m_TextBackColor, this.Marked, ref states);
		}

		/// <summary>
		/// The new state in the event arguments is not used; the current State of the switch object
		/// is read and offset by 1 instead.
		/// </summary>
		private void m_Schalter_OnStateChanged(int id, int stateOld, int stateNew)
		{
			byte[] states = null;

			int state = m_Schalter.State;
			int schaltartikelState = state + 1;

			int s88State = 0;
			//s88State
			if (m_S88 != null)
			{
				int stateS88 = m_S88.State;
				s88State = (((stateS88  & (1<<(m_S88Port-1))) != 0) ? 1 : 2);
			}

			m_PictureBox.BackgroundImage = GetValues(m_Scale, m_Type, m_RotateFlip, schaltartikelState, s88State, m_TextLine, 
				m_TextSize, m_TextColor, m_TextBackColor, this.Marked, ref states);
		}

		/// <summary>
		/// Builds a status-bar description from the first link found, in this order: S88, switching
		/// article, direct address, switch object. The module number shown is the S88 ID minus 99,
		/// so ID 100 appears as 1.
		/// </summary>
		private void GleisplanControl_MouseHover(object sender, EventArgs e)
		{
			if (OnStatusBarInfo != null)
			{
				string text = "";
				if (S88 != null)
				{
					text += string.Format("S88 {0} {1} Port:{2}", S88.Description, S88.ID-99, S88Port);
				}
				else if (SchaltArtikel != null)
				{
					text += string.Format(Localization.GetString("Schaltartikel {0} {1}"), SchaltArtikel.Description, 
						(SchaltArtikelInvers_01 || SchaltArtikelInvers_23) ? "invers" : "");
				}
				else if (!string.IsNullOrEmpty(DirektAdresse))
				{
					text += string.Format(Localization.GetString("DirektAdresse {0}"), DirektAdresse);
				}
				else if (Schalter != null)
				{
					// The switch number shown is its ID minus 100000 plus 1, so ID 100000 appears
					// as 1.
					text += string.Format(Localization.GetString("Schalter {0}"), Schalter.ID - 100000 + 1);
				}
				else
				{
					text += string.Format(Localization.GetString("keine Verknüpfung"));
				}
				OnStatusBarInfo(string.Format(text));
			}
		}

		/// <summary>
		/// Sends an empty string so the status bar is cleared when the pointer leaves the picture.
		/// </summary>
		private void GleisplanControl_MouseLeave(object sender, EventArgs e)
		{
			if (OnStatusBarInfo != null)
			{
				OnStatusBarInfo("");
			}
		}
	}
}
