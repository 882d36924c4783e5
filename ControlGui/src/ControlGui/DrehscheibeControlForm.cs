/*
 * Shows a 48-position turntable as a picture of a ring with a rotating bridge, and sends switch
 * commands through m_ECoSControl.CGCom.AddRequest. Init reads the protocol, the control addresses
 * and one address per track from the turntable configuration section, resets the light and
 * direction outputs, and draws the first picture. Pointer movement maps the pointer to a track
 * through GetIndex and marks it, and a click makes the marked track the selected one and sends its
 * address. The buttons send turn, direction, light and step commands, and the step buttons also
 * move the drawn bridge by one position. Every redraw goes through Apply, which builds a new image
 * from the background, so any earlier markings are discarded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Ralranor.Log;
using ECoSObj;
using ECoSCom;
using ECoSControl;
using ECoSControlGui;
using ElbeVel;

namespace ControlGui
{
  public class DrehscheibeControlForm : System.Windows.Forms.Form
  {
    private ILogger m_Logger;

    private PictureBox m_PictureBox;

    private Button m_Button_Turn;
    private Button m_Button_Direction;
    private Button m_Button_Light;
    /// <summary>
    /// One configured address per track position; index i is read from key Adr_{i+1}, and an empty
    /// string means no track at that position, so it gets no square and cannot be marked by the
    /// pointer.
    /// </summary>
    private string[] m_Addresses = new string[48];
    /// <summary>
    /// Position where the bridge is drawn. It stays -1 only until Init sets it to 0.
    /// </summary>
    private int m_IndexSelected = -1;
    /// <summary>
    /// Track drawn blue as the pointer's current target; it only changes to a position that has an
    /// address.
    /// </summary>
    private int m_IndexMarked = -1;
    private string m_ProtocolType = "DCC";
    private string m_AddressLight = "";
    private string m_AddressDirection = "";
    private string m_AddressTurn = "";
    /// <summary>
    /// Starts false, which matches the "r" that Init sends to the direction address; true selects
    /// "g" for the turn and direction commands.
    /// </summary>
    private bool m_Direction_Left = false;
    private bool m_Light = false;
    private string m_AddressStep = "";
    private Button m_Button_StepLeft;
    private Button m_Button_StepRight;

    private System.ComponentModel.Container components = null;
    private CGControl m_ECoSControl;
    private Konfiguration m_Konfiguration;
    private Konfiguration m_KonfigWindows;

    public DrehscheibeControlForm(ILogger logger, CGControl eCoSControl, Konfiguration konfiguration, Konfiguration konfigWindows)
    {
      m_Logger = logger;
      m_ECoSControl = eCoSControl;
      m_Konfiguration = konfiguration;
      m_KonfigWindows = konfigWindows;
      //
      // Erforderlich für die Windows Form-Designerunterstützung
      //
      InitializeComponent();
      // Init has to run after InitializeComponent, because it sets button visibility and draws
      // into m_PictureBox.
      Init();
    }

    /// <summary>
    /// Maps a track index 0..47 to a pixel on a circle of radius middle - 10, going clockwise on
    /// screen. Index 0 is at the left, 12 at the top, 24 at the right and 36 at the bottom. It
    /// needs m_ImageBackground, which SetBuehne loads before Apply first calls here.
    /// </summary>
    private Point GetPoint(int index)
    {
      // Acos(0) is a quarter turn, so each of the 12 ticks in a quadrant is 7.5 degrees, which
      // gives 48 positions in total.
      double phi = Math.Acos(0);
      int middle = m_ImageBackground.Width / 2;
      double radius = middle - 10;
      int quadrant;
      if (0 <= index && index < 12) quadrant = 0;
      else if (12 <= index && index < 24) quadrant = 1;
      else if (24 <= index && index < 36) quadrant = 2;
      else quadrant = 3;
      int tick = index - quadrant * 12;
      double alpha = phi / 12 * tick;
      int x = (int)Math.Round(Math.Sin(alpha) * radius);
      int y = (int)Math.Round(Math.Cos(alpha) * radius);
      int quad_x, quad_y;
      // Quadrants 0 and 2 swap the sine and cosine parts so that tick 0 lies on the horizontal
      // axis. Example: index 18 is quadrant 1, tick 6, 45 degrees; with a 200-pixel background,
      // radius 90 gives x = y = 64, which yields (164, 36).
      if (quadrant == 0)
      {
        int temp = x;
        x = y;
        y = temp;
        quad_x = middle - x;
        quad_y = middle - y;
      }
      else if (quadrant == 1)
      {
        quad_x = middle + x;
        quad_y = middle - y;
      }
      else if (quadrant == 2)
      {
        int temp = x;
        x = y;
        y = temp;
        quad_x = middle + x;
        quad_y = middle + y;
      }
      else
      {
        quad_x = middle - x;
        quad_y = middle + y;
      }
      return new Point(quad_x, quad_y);
    }

    private void SetBuehne(int index)
    {
      Bitmap image;
      Graphics graphics = null;
      try
      {
        if (m_ImageBackground == null)
        {
          m_ImageBackground = ResourceHelper.GetResourceImage("drehscheibe_48_rahmen.bmp");
        }
        image = new Bitmap(m_ImageBackground);
        if (m_ImageBuehne == null)
        {
          m_ImageBuehne = ResourceHelper.GetResourceImage("drehscheibe_48_buehne.bmp");
          ((Bitmap)m_ImageBuehne).MakeTransparent();
        }
        graphics = Graphics.FromImage(image);
        // Moves the origin to the centre of the bridge image, so the rotation turns it about its
        // own middle, and the draw below is centred there.
        graphics.TranslateTransform(m_ImageBuehne.Width / 2, m_ImageBuehne.Height / 2);
        // Each track step is 360/48 = 7.5 degrees, and the -90 lines index 12 up with 0 degrees.
        // Example: index 0 gives -90, which the loop turns into 270.
        float angle = (float)(index / 48f * 360f - 90);
        while (angle < 0) angle += 360;
        graphics.RotateTransform(angle);
        graphics.TranslateTransform(0, 0);
        graphics.DrawImage(m_ImageBuehne, new Point(-m_ImageBuehne.Width / 2, -m_ImageBuehne.Height / 2));
        Image oldImage = m_PictureBox.Image;
        m_PictureBox.Image = image;
        // A fresh bitmap is made on every call, so the one it replaces is disposed. Any exception
        // is swallowed, and a failure before the swap leaves the previous image shown.
        if (oldImage != null && oldImage != image) oldImage.Dispose();
      }
      catch { }
      finally
      {
        if (graphics != null) graphics.Dispose();
      }
    }

    /// <summary>
    /// These are shared by all instances and loaded lazily by SetBuehne. GetPoint and GetIndex read
    /// the background's width from here.
    /// </summary>
    private static Image m_ImageBackground = null;
    private static Image m_ImageBuehne = null;

    /// <summary>
    /// Paints a 9x9 square centred on point directly into the bitmap the picture box is showing, so
    /// the square is lost at the next SetBuehne.
    /// </summary>
    private void SetColor(Point point, Color color)
    {
      try
      {
        Bitmap image = (Bitmap)m_PictureBox.Image;
        for (int x = 0; x < 9; x++)
        {
          for (int y = 0; y < 9; y++)
          {
            // A square reaching past the image edge throws here; the exception is logged, and the
            // pixels already set stay painted.
            image.SetPixel(point.X - 4 + x, point.Y - 4 + y, color);
          }
        }
        m_PictureBox.Image = image;
      }
      catch (Exception exception)
      {
        m_Logger.AddException(LogLevel.Error, exception);
      }
    }

    /// <summary>
    /// Inverse of GetPoint on the same clockwise layout; needs m_ImageBackground to be loaded. A
    /// point outside the ring from radius - 30 to radius + 15 returns -1, which matches no
    /// track.
    /// </summary>
    private int GetIndex(Point point)
    {
      double phi = Math.Acos(0);
      int middle = m_ImageBackground.Width / 2;
      double radius = middle - 5;
      // The offsets are added to the incoming point before the quadrant test, and MouseMove has
      // already subtracted 15 from Y, so the net shift is +10 in X and +5 in Y.
      int x = point.X + 10;
      int y = point.Y + 20;
      int quadrant;
      double beta;
      int tick;
      if (x > middle && y < middle)
      {
        quadrant = 1;
        x -= middle;
        y = middle - y;
        if (x == 0) beta = phi;
        else beta = Math.Atan(y / (double)x);
        // The angle measured from the top runs clockwise toward the right. Truncation assigns each
        // 7.5-degree sector to the track at its counter-clockwise edge. Example: at 45 degrees
        // beta equals phi / 2, so 24 - 6 gives 18, the same track GetPoint places there.
        tick = (int)(quadrant * 12 + 12 - 12 * (beta / phi));
      }
      else if (x > middle && y > middle)
      {
        quadrant = 2;
        x -= middle;
        y -= middle;
        if (y == 0) beta = phi;
        else beta = Math.Atan(x / (double)y);
        tick = (int)(quadrant * 12 + 12 - 12 * (beta / phi));
      }
      else if (x < middle && y > middle)
      {
        quadrant = 3;
        x = middle - x;
        y -= middle;
        if (x == 0) beta = phi;
        else beta = Math.Atan(y / (double)x);
        // Just above the left horizontal, beta tends to 0 and tick becomes 48, which the wrap
        // below maps to track 0.
        tick = (int)(quadrant * 12 + 12 - 12 * (beta / phi));
      }
      else
      {
        quadrant = 0;
        x = middle - x;
        y = middle - y;
        if (y == 0) beta = phi;
        else beta = Math.Atan(x / (double)y);
        tick = (int)(quadrant * 12 + 12 - 12 * (beta / phi));
      }
      // The distance uses the shifted, quadrant-folded coordinates, so the ring test is taken
      // around the same centre as the angle.
      double length = Math.Sqrt(x * x + y * y);
      if (!(radius + 15 > length && radius - 30 < length)) tick = -1;
      if (tick >= m_Addresses.Length) tick = 0;
      return tick;
    }

    private void Init()
    {
      // Missing keys fall back to "DCC" and to empty addresses. An empty address hides the
      // matching button.
      m_ProtocolType = m_Konfiguration.KonfigDrehscheibe.GetValueString("Protocol", "DCC");
      m_AddressLight = m_Konfiguration.KonfigDrehscheibe.GetValueString("Adr_Light", "");
      m_AddressDirection = m_Konfiguration.KonfigDrehscheibe.GetValueString("Adr_Direction", "");
      m_AddressTurn = m_Konfiguration.KonfigDrehscheibe.GetValueString("Adr_Turn", "");
      m_AddressStep = m_Konfiguration.KonfigDrehscheibe.GetValueString("Adr_Step", "");
      m_Button_Light.Visible = m_AddressLight != "";
      if (m_AddressLight != "")
      {
        // The command is protocol + address + "r", for example "switch[DCC12r]" for address "12".
        // This puts the output in the state that matches the initial false of m_Light or
        // m_Direction_Left.
        m_ECoSControl.CGCom.AddRequest(11, "set", new string[] {
          string.Format("switch[{0}{1}{2}]", m_ProtocolType, m_AddressLight, "r") 
        });
        // Sleep blocks the UI thread for 500 ms. DoEvents before and after handles pending window
        // messages around the pause.
        Application.DoEvents();
        Thread.Sleep(500);
        Application.DoEvents();
      }
      m_Button_Direction.Visible = m_AddressDirection != "";
      if (m_AddressDirection != "")
      {
        m_ECoSControl.CGCom.AddRequest(11, "set", new string[] {
          string.Format("switch[{0}{1}{2}]", m_ProtocolType, m_AddressDirection, "r") 
        });
        Application.DoEvents();
        Thread.Sleep(500);
        Application.DoEvents();
      }
      m_Button_Turn.Visible = m_AddressTurn != "";
      m_Button_StepLeft.Visible = m_AddressStep != "";
      m_Button_StepRight.Visible = m_AddressStep != "";
      for (int tick = 0; tick < 48; tick++)
      {
        m_Addresses[tick] = m_Konfiguration.KonfigDrehscheibe.GetValueString(string.Format("Adr_{0}", tick + 1), "");
      }
      // Both start at position 0 whether or not it has an address, and Apply then draws the first
      // picture.
      m_IndexSelected = 0;
      m_IndexMarked = 0;
      Apply(m_IndexSelected, m_IndexMarked);
    }

    /// <summary>
    /// Die verwendeten Ressourcen bereinigen.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Vom Windows Form-Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DrehscheibeControlForm));
      this.m_PictureBox = new System.Windows.Forms.PictureBox();
      this.m_Button_Turn = new System.Windows.Forms.Button();
      this.m_Button_Direction = new System.Windows.Forms.Button();
      this.m_Button_Light = new System.Windows.Forms.Button();
      this.m_Button_StepLeft = new System.Windows.Forms.Button();
      this.m_Button_StepRight = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // m_PictureBox
      // 
      resources.ApplyResources(this.m_PictureBox, "m_PictureBox");
      this.m_PictureBox.Name = "m_PictureBox";
      this.m_PictureBox.TabStop = false;
      this.m_PictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_PictureBox_MouseMove);
      this.m_PictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_PictureBox_MouseDown);
      // 
      // m_Button_Turn
      // 
      resources.ApplyResources(this.m_Button_Turn, "m_Button_Turn");
      this.m_Button_Turn.Name = "m_Button_Turn";
      this.m_Button_Turn.Click += new System.EventHandler(this.m_Button_Turn_Click);
      // 
      // m_Button_Direction
      // 
      resources.ApplyResources(this.m_Button_Direction, "m_Button_Direction");
      this.m_Button_Direction.Name = "m_Button_Direction";
      this.m_Button_Direction.Click += new System.EventHandler(this.m_Button_Direction_Click);
      // 
      // m_Button_Light
      // 
      resources.ApplyResources(this.m_Button_Light, "m_Button_Light");
      this.m_Button_Light.Name = "m_Button_Light";
      this.m_Button_Light.Click += new System.EventHandler(this.m_Button_Light_Click);
      // 
      // m_Button_StepLeft
      // 
      resources.ApplyResources(this.m_Button_StepLeft, "m_Button_StepLeft");
      this.m_Button_StepLeft.Name = "m_Button_StepLeft";
      this.m_Button_StepLeft.Click += new System.EventHandler(this.m_Button_StepLeft_Click);
      // 
      // m_Button_StepRight
      // 
      resources.ApplyResources(this.m_Button_StepRight, "m_Button_StepRight");
      this.m_Button_StepRight.Name = "m_Button_StepRight";
      this.m_Button_StepRight.Click += new System.EventHandler(this.m_Button_StepRight_Click);
      // 
      // DrehscheibeControlForm
      // 
      resources.ApplyResources(this, "$this");
      this.ControlBox = false;
      this.Controls.Add(this.m_Button_StepRight);
      this.Controls.Add(this.m_Button_StepLeft);
      this.Controls.Add(this.m_Button_Light);
      this.Controls.Add(this.m_Button_Direction);
      this.Controls.Add(this.m_Button_Turn);
      this.Controls.Add(this.m_PictureBox);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "DrehscheibeControlForm";
      this.ShowInTaskbar = false;
      this.Move += new System.EventHandler(this.DrehscheibeControlForm_Move);
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    private void DrehscheibeControlForm_Move(object sender, EventArgs e)
    {
      if (Visible)
      {
        // The position is only stored while the form is visible, so moves made while it is hidden
        // do not overwrite the saved location.
        m_KonfigWindows.SetValue(string.Format("Drehscheibe_X"), Location.X);
        m_KonfigWindows.SetValue(string.Format("Drehscheibe_Y"), Location.Y);
      }
    }

    /// <summary>
    /// The bridge has to be drawn first, because SetBuehne replaces the whole image; the squares
    /// are then painted onto it, blue for the marked track and red for the others with an address.
    /// </summary>
    private void Apply(int selected, int marked)
    {
      SetBuehne(selected);
      for (int index = 0; index < 48; index++)
      {
        if (m_Addresses[index] != "")
        {
          SetColor(GetPoint(index), index == marked ? Color.Blue : Color.Red);
        }
      }
    }

    private void m_PictureBox_MouseDown(object sender, MouseEventArgs e)
    {
      // A click anywhere on the picture commits the last marked track, even if the pointer has
      // since left the ring.
      m_IndexSelected = m_IndexMarked;
      if (m_Addresses[m_IndexSelected] != "")
      {
        // Unlike the other commands, this sends the configured address as it stands, with no
        // protocol prefix and no "g"/"r" suffix.
        m_ECoSControl.CGCom.AddRequest(11, "set", new string[] {
          string.Format("switch[{0}]", m_Addresses[m_IndexSelected]) 
        });
      }
      Apply(m_IndexSelected, m_IndexMarked);
    }

    private void m_PictureBox_MouseMove(object sender, MouseEventArgs e)
    {
      // An off-ring point (-1) or a position without an address keeps the previous mark. The image
      // is rebuilt on every move either way.
      int tick = GetIndex(new Point(e.X, e.Y - 15));
      if (tick >= 0 && m_Addresses[tick] != "")
      {
        m_IndexMarked = tick;
      }
      Apply(m_IndexSelected, m_IndexMarked);
    }

    private void m_Button_Turn_Click(object sender, EventArgs e)
    {
      // Sends "g" when the direction is left and "r" otherwise; neither m_IndexSelected nor the
      // drawing changes.
      m_ECoSControl.CGCom.AddRequest(11, "set", new string[] {
        string.Format("switch[{0}{1}{2}]", m_ProtocolType, m_AddressTurn, (m_Direction_Left ? "g" : "r")) 
      });
      Apply(m_IndexSelected, m_IndexMarked);
    }

    private void m_Button_Direction_Click(object sender, EventArgs e)
    {
      // The new state is shown as "<" or ">". The same request then goes out three times, 100 ms
      // apart.
      m_Direction_Left = !m_Direction_Left;
      m_Button_Direction.Text = m_Direction_Left ? "<" : ">";
      m_ECoSControl.CGCom.AddRequest(11, "set", new string[] {
        string.Format("switch[{0}{1}{2}]", m_ProtocolType, m_AddressDirection, (m_Direction_Left ? "g" : "r")) 
      });
      // DoEvents can run other handlers during these pauses, for example a second click.
      Application.DoEvents();
      Thread.Sleep(100);
      Application.DoEvents();
      m_ECoSControl.CGCom.AddRequest(11, "set", new string[] {
        string.Format("switch[{0}{1}{2}]", m_ProtocolType, m_AddressDirection, (m_Direction_Left ? "g" : "r")) 
      });
      Application.DoEvents();
      Thread.Sleep(100);
      Application.DoEvents();
      m_ECoSControl.CGCom.AddRequest(11, "set", new string[] {
        string.Format("switch[{0}{1}{2}]", m_ProtocolType, m_AddressDirection, (m_Direction_Left ? "g" : "r")) 
      });
    }

    private void m_Button_Light_Click(object sender, EventArgs e)
    {
      m_Light = !m_Light;
      m_Button_Light.BackColor = m_Light ? Color.LightGreen : Color.LightGray;
      m_ECoSControl.CGCom.AddRequest(11, "set", new string[] {
        string.Format("switch[{0}{1}{2}]", m_ProtocolType, m_AddressLight, (m_Light ? "g" : "r")) 
      });
      Application.DoEvents();
      Thread.Sleep(100);
      Application.DoEvents();
      m_ECoSControl.CGCom.AddRequest(11, "set", new string[] {
        string.Format("switch[{0}{1}{2}]", m_ProtocolType, m_AddressLight, (m_Light ? "g" : "r")) 
      });
      Application.DoEvents();
      Thread.Sleep(100);
      Application.DoEvents();
      m_ECoSControl.CGCom.AddRequest(11, "set", new string[] {
        string.Format("switch[{0}{1}{2}]", m_ProtocolType, m_AddressLight, (m_Light ? "g" : "r")) 
      });
    }

    private void m_Button_StepLeft_Click(object sender, EventArgs e)
    {
      m_ECoSControl.CGCom.AddRequest(11, "set", new string[] {
        string.Format("switch[{0}{1}{2}]", m_ProtocolType, m_AddressStep, "g") 
      });
      Application.DoEvents();
      Thread.Sleep(100);
      Application.DoEvents();
      m_ECoSControl.CGCom.AddRequest(11, "set", new string[] {
        string.Format("switch[{0}{1}{2}]", m_ProtocolType, m_AddressStep, "g") 
      });
      Application.DoEvents();
      Thread.Sleep(100);
      Application.DoEvents();
      m_ECoSControl.CGCom.AddRequest(11, "set", new string[] {
        string.Format("switch[{0}{1}{2}]", m_ProtocolType, m_AddressStep, "g") 
      });

      // The direction is only recorded and shown here; no direction command is sent. The bridge
      // moves one position counter-clockwise in the drawing, wrapping from 0 to 47, whether or not
      // that position has an address.
      m_Direction_Left = true;
      m_Button_Direction.Text = m_Direction_Left ? "<" : ">";
      if (m_IndexSelected == 0)
        m_IndexSelected = 47;
      else m_IndexSelected--;
      Apply(m_IndexSelected, m_IndexMarked);
    }

    private void m_Button_StepRight_Click(object sender, EventArgs e)
    {
      m_ECoSControl.CGCom.AddRequest(11, "set", new string[] {
        string.Format("switch[{0}{1}{2}]", m_ProtocolType, m_AddressStep, "r") 
      });
      Application.DoEvents();
      Thread.Sleep(100);
      Application.DoEvents();
      m_ECoSControl.CGCom.AddRequest(11, "set", new string[] {
        string.Format("switch[{0}{1}{2}]", m_ProtocolType, m_AddressStep, "r") 
      });
      Application.DoEvents();
      Thread.Sleep(100);
      Application.DoEvents();
      m_ECoSControl.CGCom.AddRequest(11, "set", new string[] {
        string.Format("switch[{0}{1}{2}]", m_ProtocolType, m_AddressStep, "r") 
      });

      // Mirror of the step-left case: "r" is sent, the direction is set to right, and the
      // selection wraps from 47 to 0.
      m_Direction_Left = false;
      m_Button_Direction.Text = m_Direction_Left ? "<" : ">";
      if (m_IndexSelected == 47)
        m_IndexSelected = 0;
      else m_IndexSelected++;
      Apply(m_IndexSelected, m_IndexMarked);
    }
  }

}
