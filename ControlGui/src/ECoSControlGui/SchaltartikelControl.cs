/*
 * Shows one switchable item from the ECoSObj layer as a row with two read-only text boxes and up
 * to four state buttons, and writes button presses back to the item's State. The constructor
 * subscribes to the item's value and definition events. Their handlers pass control to the UI
 * thread through Invoke and two internal events, and these end in RefreshDisplay with a flag that
 * says whether button visibility must be worked out again. Every displayed value is read from the
 * wrapped item through thin read-only properties, so the control keeps no copy of the item's
 * state.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ECoSControlGui
{
	/// <summary>
	/// Summary description for SchaltartikelControl.
	/// </summary>
	public class SchaltartikelControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// There is one button for each item state from 0 to 3. RefreshDisplay shows as many
		/// buttons as the item has states and highlights the one matching State.
		/// </summary>
		private System.Windows.Forms.Button m_Button_Func0;
		private System.Windows.Forms.Button m_Button_Func1;
		private System.Windows.Forms.Button m_Button_Func2;
		private System.Windows.Forms.Button m_Button_Func3;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.TextBox m_TextBox_Description;
		private System.Windows.Forms.TextBox m_TextBox_Name;
		/// <summary>
		/// The wrapped item is set once in the constructor and never replaced. Every property,
		/// handler and refresh reads through it, so it must not be null.
		/// </summary>
		private	ECoSObj.ECoSSchaltartikel	m_ECoSSchaltartikel	= null;

		private	ECoSObj.ECoSSchaltartikel		Schaltartikel		{ get { return m_ECoSSchaltartikel; } }


		/// <summary>
		/// Rebuilds the whole row from the item on each call. Passing true for definitionChanged
		/// also works out which buttons are visible. The method touches controls, so the item's
		/// events reach it only through Invoke.
		/// </summary>
		private void RefreshDisplay(bool definitionChanged)
		{
			// An address of 0 means the item has no plain address, so the text shows the extended
			// address instead. The type label is a localization key.
			if (Address != 0)
				m_TextBox_Description.Text		= String.Format("{0} [{1}] {2}", ECosMisc.Localization.GetString(Schaltartikel.Type == "ROUTE" ? "Fahrstrasse" : (Mode == "SWITCH" ? "Schaltartikel" : "Impulsartikel")), Address, Protocol);
			else
				m_TextBox_Description.Text		= String.Format("{0} [{1}] {2}", ECosMisc.Localization.GetString(Schaltartikel.Type == "ROUTE" ? "Fahrstrasse" : (Mode == "SWITCH" ? "Schaltartikel" : "Impulsartikel")), AddressExt, Protocol);

			// Grey marks an item this program does not currently control.
			m_TextBox_Description.BackColor		= Schaltartikel.HasControl ? Color.GhostWhite : Color.LightGray;
			m_TextBox_Name.Text					= Description;

			// Example: with States 2, buttons 0 and 1 are shown and buttons 2 and 3 are hidden.
			int	states							= Schaltartikel.States;
			// Button visibility changes only when the definition changes. Plain value updates just
			// recolour, so the layout does not flicker.
			if (definitionChanged)
			{
				m_Button_Func0.Visible	= (states > 0);
				m_Button_Func1.Visible	= (states > 1);
				m_Button_Func2.Visible	= (states > 2);
				m_Button_Func3.Visible	= (states > 3);

				// Routes and pulse items get a single button whatever their state count.
				if (Schaltartikel.Type == "ROUTE" || Schaltartikel.Mode == "PULSE")
				{
					m_Button_Func1.Visible	= false;
					m_Button_Func2.Visible	= false;
					m_Button_Func3.Visible	= false;
				}
			}

			// For routes and pulse items, button 0 is highlighted while State is 1 (route active
			// or pulse held).
			if (Schaltartikel.Type == "ROUTE" || Schaltartikel.Mode == "PULSE")
			{
				// Example: a route with State 1 shows button 0 flat and light green. With State 0
				// it shows raised and grey.
				m_Button_Func0.FlatStyle			= State == 1 ? FlatStyle.Flat : FlatStyle.Standard;
				m_Button_Func0.BackColor			= State == 1 ? Color.LightGreen : Color.LightGray;
			}
			else
			{
				// Reset every button first so the previously active one loses its highlight.
				m_Button_Func0.BackColor			= Color.LightGray;
				m_Button_Func1.BackColor			= Color.LightGray;
				m_Button_Func2.BackColor			= Color.LightGray;
				m_Button_Func3.BackColor			= Color.LightGray;

				m_Button_Func0.FlatStyle			= FlatStyle.Standard;
				m_Button_Func1.FlatStyle			= FlatStyle.Standard;
				m_Button_Func2.FlatStyle			= FlatStyle.Standard;
				m_Button_Func3.FlatStyle			= FlatStyle.Standard;

				Color	activeColor					= Color.LightGreen;
				Button	activeButton				= null;
				// A state outside 0..3 leaves every button unhighlighted.
				switch (State)
				{
					// Example: a switch item with State 2 makes button 2 flat and yellow, while
					// the other three stay grey and raised.
					case 0:		activeButton		= m_Button_Func0;	activeColor		= Color.LightGreen;		break;
					case 1:		activeButton		= m_Button_Func1;	activeColor		= Color.Red;			break;
					case 2:		activeButton		= m_Button_Func2;	activeColor		= Color.Yellow;			break;
					case 3:		activeButton		= m_Button_Func3;	activeColor		= Color.White;			break;
				}
					
				if (activeButton != null)
				{
					activeButton.FlatStyle			= FlatStyle.Flat;
					activeButton.BackColor			= activeColor;
				}
			}
		}

		/// <summary>
		/// The setter writes straight to the item and does not refresh the display itself. The row
		/// changes only when the item raises its value event.
		/// </summary>
		public int	State
		{
			get		{ return Schaltartikel.State;		}
			set		{ Schaltartikel.State = value;		}
		}

		/// <summary>
		/// This and the properties below pass the item's fields through read-only. State is the
		/// only one that can be written.
		/// </summary>
		public int	Address
		{
			get		{ return Schaltartikel.Address;		}
		}

		public string AddressExt
		{
			get		{ return Schaltartikel.AddressExt;		}
		}

		public string Protocol
		{
			get		{ return Schaltartikel.Protocol;	}
		}

		public string Description
		{
			get		{ return Schaltartikel.Description;	}
		}

		public string Name1
		{
			get		{ return Schaltartikel.Name1;		}
		}

		public string Name2
		{
			get		{ return Schaltartikel.Name2;		}
		}

		public string Name3
		{
			get		{ return Schaltartikel.Name3;		}
		}

		public string Mode
		{
			get		{ return Schaltartikel.Mode;		}
		}

		public int Duration
		{
			get		{ return Schaltartikel.Duration;	}
		}

		/// <summary>
		/// The closing RefreshDisplay(true) sets text, colours and button visibility before any
		/// event from the item arrives.
		/// </summary>
		public SchaltartikelControl(ECoSObj.ECoSSchaltartikel ecosSchaltartikel)
		{
			// This call is required by the Windows.Forms Designer.
			m_ECoSSchaltartikel			= ecosSchaltartikel;
			// The buttons must exist before the item's events can trigger a refresh, so subscribe
			// after InitializeComponent.
			InitializeComponent();
			m_ECoSSchaltartikel.OnValueChanged	+= new ECoSObj.ECoSSchaltartikel.OnValueChangedEvent(OnValueChanged);
			m_ECoSSchaltartikel.OnDefinitionChanged		+= new ECoSObj.ECoSSchaltartikel.OnDefinitionChangedEvent(OnDefinitionChanged);
			OnValueChangedInternal		+= new OnValueChangedInternalEvent(OnValueChangedInternalVoid);
			OnDefinitionChangedInternal	+= new OnDefinitionChangedInternalEvent(OnDefinitionChangedInternalVoid);

			RefreshDisplay(true);
		}

		/// <summary>
		/// These internal events give Invoke a delegate to run on the UI thread. Each gets a single
		/// handler in the constructor.
		/// </summary>
		public delegate void OnValueChangedInternalEvent();
		public	event OnValueChangedInternalEvent	OnValueChangedInternal;
		public delegate void OnDefinitionChangedInternalEvent();
		public	event OnDefinitionChangedInternalEvent	OnDefinitionChangedInternal;

		private void OnValueChangedInternalVoid()
		{
			RefreshDisplay(false);
		}

		private void OnDefinitionChangedInternalVoid()
		{
			RefreshDisplay(true);
		}

		/// <summary>
		/// If the internal event has no handlers, the notification is dropped and nothing is
		/// refreshed.
		/// </summary>
		private void OnValueChanged()
		{
			// The item may raise its events off the UI thread. Invoke runs the refresh on the
			// control's thread and blocks the caller until it finishes.
			if (OnValueChangedInternal != null)
				Invoke(OnValueChangedInternal);
		}

		private void OnDefinitionChanged()
		{
			if (OnDefinitionChangedInternal != null)
				Invoke(OnDefinitionChangedInternal);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing )
			{
				// A new delegate with the same target and method compares equal, so this removes
				// the handler added in the constructor. The item then stops calling into this
				// control.
				m_ECoSSchaltartikel.OnValueChanged	-= new ECoSObj.ECoSSchaltartikel.OnValueChangedEvent(OnValueChanged);
				m_ECoSSchaltartikel.OnDefinitionChanged	-= new ECoSObj.ECoSSchaltartikel.OnDefinitionChangedEvent(OnDefinitionChanged);
				OnValueChangedInternal				-= new OnValueChangedInternalEvent(OnValueChangedInternalVoid);

				if(components != null)
				{
					components.Dispose();
				}
			}
			// When disposing is false, the event detaching above is skipped and only the base
			// disposal runs.
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SchaltartikelControl));
			this.m_TextBox_Name = new System.Windows.Forms.TextBox();
			this.m_Button_Func0 = new System.Windows.Forms.Button();
			this.m_Button_Func1 = new System.Windows.Forms.Button();
			this.m_Button_Func2 = new System.Windows.Forms.Button();
			this.m_Button_Func3 = new System.Windows.Forms.Button();
			this.m_TextBox_Description = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// m_TextBox_Name
			// 
			this.m_TextBox_Name.AccessibleDescription = resources.GetString("m_TextBox_Name.AccessibleDescription");
			this.m_TextBox_Name.AccessibleName = resources.GetString("m_TextBox_Name.AccessibleName");
			this.m_TextBox_Name.Anchor = ((System.Windows.Forms.AnchorStyles  )(resources.GetObject("m_TextBox_Name.Anchor")));
			this.m_TextBox_Name.AutoSize = ((bool  )(resources.GetObject("m_TextBox_Name.AutoSize")));
			this.m_TextBox_Name.BackgroundImage = ((System.Drawing.Image  )(resources.GetObject("m_TextBox_Name.BackgroundImage")));
			this.m_TextBox_Name.Dock = ((System.Windows.Forms.DockStyle  )(resources.GetObject("m_TextBox_Name.Dock")));
			this.m_TextBox_Name.Enabled = ((bool  )(resources.GetObject("m_TextBox_Name.Enabled")));
			this.m_TextBox_Name.Font = ((System.Drawing.Font  )(resources.GetObject("m_TextBox_Name.Font")));
			this.m_TextBox_Name.ImeMode = ((System.Windows.Forms.ImeMode  )(resources.GetObject("m_TextBox_Name.ImeMode")));
			this.m_TextBox_Name.Location = ((System.Drawing.Point  )(resources.GetObject("m_TextBox_Name.Location")));
			this.m_TextBox_Name.MaxLength = ((int  )(resources.GetObject("m_TextBox_Name.MaxLength")));
			this.m_TextBox_Name.Multiline = ((bool  )(resources.GetObject("m_TextBox_Name.Multiline")));
			this.m_TextBox_Name.Name = "m_TextBox_Name";
			this.m_TextBox_Name.PasswordChar = ((char  )(resources.GetObject("m_TextBox_Name.PasswordChar")));
			this.m_TextBox_Name.ReadOnly = true;
			this.m_TextBox_Name.RightToLeft = ((System.Windows.Forms.RightToLeft  )(resources.GetObject("m_TextBox_Name.RightToLeft")));
			this.m_TextBox_Name.ScrollBars = ((System.Windows.Forms.ScrollBars  )(resources.GetObject("m_TextBox_Name.ScrollBars")));
			this.m_TextBox_Name.Size = ((System.Drawing.Size  )(resources.GetObject("m_TextBox_Name.Size")));
			this.m_TextBox_Name.TabIndex = ((int  )(resources.GetObject("m_TextBox_Name.TabIndex")));
			this.m_TextBox_Name.Text = resources.GetString("m_TextBox_Name.Text");
			this.m_TextBox_Name.TextAlign = ((System.Windows.Forms.HorizontalAlignment  )(resources.GetObject("m_TextBox_Name.TextAlign")));
			this.m_TextBox_Name.Visible = ((bool  )(resources.GetObject("m_TextBox_Name.Visible")));
			this.m_TextBox_Name.WordWrap = ((bool  )(resources.GetObject("m_TextBox_Name.WordWrap")));
			// 
			// m_Button_Func0
			// 
			this.m_Button_Func0.AccessibleDescription = resources.GetString("m_Button_Func0.AccessibleDescription");
			this.m_Button_Func0.AccessibleName = resources.GetString("m_Button_Func0.AccessibleName");
			this.m_Button_Func0.Anchor = ((System.Windows.Forms.AnchorStyles  )(resources.GetObject("m_Button_Func0.Anchor")));
			this.m_Button_Func0.BackgroundImage = ((System.Drawing.Image  )(resources.GetObject("m_Button_Func0.BackgroundImage")));
			this.m_Button_Func0.Dock = ((System.Windows.Forms.DockStyle  )(resources.GetObject("m_Button_Func0.Dock")));
			this.m_Button_Func0.Enabled = ((bool  )(resources.GetObject("m_Button_Func0.Enabled")));
			this.m_Button_Func0.FlatStyle = ((System.Windows.Forms.FlatStyle  )(resources.GetObject("m_Button_Func0.FlatStyle")));
			this.m_Button_Func0.Font = ((System.Drawing.Font  )(resources.GetObject("m_Button_Func0.Font")));
			this.m_Button_Func0.Image = ((System.Drawing.Image  )(resources.GetObject("m_Button_Func0.Image")));
			this.m_Button_Func0.ImageAlign = ((System.Drawing.ContentAlignment  )(resources.GetObject("m_Button_Func0.ImageAlign")));
			this.m_Button_Func0.ImageIndex = ((int  )(resources.GetObject("m_Button_Func0.ImageIndex")));
			this.m_Button_Func0.ImeMode = ((System.Windows.Forms.ImeMode  )(resources.GetObject("m_Button_Func0.ImeMode")));
			this.m_Button_Func0.Location = ((System.Drawing.Point  )(resources.GetObject("m_Button_Func0.Location")));
			this.m_Button_Func0.Name = "m_Button_Func0";
			this.m_Button_Func0.RightToLeft = ((System.Windows.Forms.RightToLeft  )(resources.GetObject("m_Button_Func0.RightToLeft")));
			this.m_Button_Func0.Size = ((System.Drawing.Size  )(resources.GetObject("m_Button_Func0.Size")));
			this.m_Button_Func0.TabIndex = ((int  )(resources.GetObject("m_Button_Func0.TabIndex")));
			this.m_Button_Func0.Text = resources.GetString("m_Button_Func0.Text");
			this.m_Button_Func0.TextAlign = ((System.Drawing.ContentAlignment  )(resources.GetObject("m_Button_Func0.TextAlign")));
			this.m_Button_Func0.Visible = ((bool  )(resources.GetObject("m_Button_Func0.Visible")));
			this.m_Button_Func0.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_Button_Func0_MouseUp);
			this.m_Button_Func0.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_Button_Func0_MouseDown);
			// 
			// m_Button_Func1
			// 
			this.m_Button_Func1.AccessibleDescription = resources.GetString("m_Button_Func1.AccessibleDescription");
			this.m_Button_Func1.AccessibleName = resources.GetString("m_Button_Func1.AccessibleName");
			this.m_Button_Func1.Anchor = ((System.Windows.Forms.AnchorStyles  )(resources.GetObject("m_Button_Func1.Anchor")));
			this.m_Button_Func1.BackgroundImage = ((System.Drawing.Image  )(resources.GetObject("m_Button_Func1.BackgroundImage")));
			this.m_Button_Func1.Dock = ((System.Windows.Forms.DockStyle  )(resources.GetObject("m_Button_Func1.Dock")));
			this.m_Button_Func1.Enabled = ((bool  )(resources.GetObject("m_Button_Func1.Enabled")));
			this.m_Button_Func1.FlatStyle = ((System.Windows.Forms.FlatStyle  )(resources.GetObject("m_Button_Func1.FlatStyle")));
			this.m_Button_Func1.Font = ((System.Drawing.Font  )(resources.GetObject("m_Button_Func1.Font")));
			this.m_Button_Func1.Image = ((System.Drawing.Image  )(resources.GetObject("m_Button_Func1.Image")));
			this.m_Button_Func1.ImageAlign = ((System.Drawing.ContentAlignment  )(resources.GetObject("m_Button_Func1.ImageAlign")));
			this.m_Button_Func1.ImageIndex = ((int  )(resources.GetObject("m_Button_Func1.ImageIndex")));
			this.m_Button_Func1.ImeMode = ((System.Windows.Forms.ImeMode  )(resources.GetObject("m_Button_Func1.ImeMode")));
			this.m_Button_Func1.Location = ((System.Drawing.Point  )(resources.GetObject("m_Button_Func1.Location")));
			this.m_Button_Func1.Name = "m_Button_Func1";
			this.m_Button_Func1.RightToLeft = ((System.Windows.Forms.RightToLeft  )(resources.GetObject("m_Button_Func1.RightToLeft")));
			this.m_Button_Func1.Size = ((System.Drawing.Size  )(resources.GetObject("m_Button_Func1.Size")));
			this.m_Button_Func1.TabIndex = ((int  )(resources.GetObject("m_Button_Func1.TabIndex")));
			this.m_Button_Func1.Text = resources.GetString("m_Button_Func1.Text");
			this.m_Button_Func1.TextAlign = ((System.Drawing.ContentAlignment  )(resources.GetObject("m_Button_Func1.TextAlign")));
			this.m_Button_Func1.Visible = ((bool  )(resources.GetObject("m_Button_Func1.Visible")));
			this.m_Button_Func1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_Button_Func1_MouseDown);
			// 
			// m_Button_Func2
			// 
			this.m_Button_Func2.AccessibleDescription = resources.GetString("m_Button_Func2.AccessibleDescription");
			this.m_Button_Func2.AccessibleName = resources.GetString("m_Button_Func2.AccessibleName");
			this.m_Button_Func2.Anchor = ((System.Windows.Forms.AnchorStyles  )(resources.GetObject("m_Button_Func2.Anchor")));
			this.m_Button_Func2.BackgroundImage = ((System.Drawing.Image  )(resources.GetObject("m_Button_Func2.BackgroundImage")));
			this.m_Button_Func2.Dock = ((System.Windows.Forms.DockStyle  )(resources.GetObject("m_Button_Func2.Dock")));
			this.m_Button_Func2.Enabled = ((bool  )(resources.GetObject("m_Button_Func2.Enabled")));
			this.m_Button_Func2.FlatStyle = ((System.Windows.Forms.FlatStyle  )(resources.GetObject("m_Button_Func2.FlatStyle")));
			this.m_Button_Func2.Font = ((System.Drawing.Font  )(resources.GetObject("m_Button_Func2.Font")));
			this.m_Button_Func2.Image = ((System.Drawing.Image  )(resources.GetObject("m_Button_Func2.Image")));
			this.m_Button_Func2.ImageAlign = ((System.Drawing.ContentAlignment  )(resources.GetObject("m_Button_Func2.ImageAlign")));
			this.m_Button_Func2.ImageIndex = ((int  )(resources.GetObject("m_Button_Func2.ImageIndex")));
			this.m_Button_Func2.ImeMode = ((System.Windows.Forms.ImeMode  )(resources.GetObject("m_Button_Func2.ImeMode")));
			this.m_Button_Func2.Location = ((System.Drawing.Point  )(resources.GetObject("m_Button_Func2.Location")));
			this.m_Button_Func2.Name = "m_Button_Func2";
			this.m_Button_Func2.RightToLeft = ((System.Windows.Forms.RightToLeft  )(resources.GetObject("m_Button_Func2.RightToLeft")));
			this.m_Button_Func2.Size = ((System.Drawing.Size  )(resources.GetObject("m_Button_Func2.Size")));
			this.m_Button_Func2.TabIndex = ((int  )(resources.GetObject("m_Button_Func2.TabIndex")));
			this.m_Button_Func2.Text = resources.GetString("m_Button_Func2.Text");
			this.m_Button_Func2.TextAlign = ((System.Drawing.ContentAlignment  )(resources.GetObject("m_Button_Func2.TextAlign")));
			this.m_Button_Func2.Visible = ((bool  )(resources.GetObject("m_Button_Func2.Visible")));
			this.m_Button_Func2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_Button_Func2_MouseDown);
			// 
			// m_Button_Func3
			// 
			this.m_Button_Func3.AccessibleDescription = resources.GetString("m_Button_Func3.AccessibleDescription");
			this.m_Button_Func3.AccessibleName = resources.GetString("m_Button_Func3.AccessibleName");
			this.m_Button_Func3.Anchor = ((System.Windows.Forms.AnchorStyles  )(resources.GetObject("m_Button_Func3.Anchor")));
			this.m_Button_Func3.BackgroundImage = ((System.Drawing.Image  )(resources.GetObject("m_Button_Func3.BackgroundImage")));
			this.m_Button_Func3.Dock = ((System.Windows.Forms.DockStyle  )(resources.GetObject("m_Button_Func3.Dock")));
			this.m_Button_Func3.Enabled = ((bool  )(resources.GetObject("m_Button_Func3.Enabled")));
			this.m_Button_Func3.FlatStyle = ((System.Windows.Forms.FlatStyle  )(resources.GetObject("m_Button_Func3.FlatStyle")));
			this.m_Button_Func3.Font = ((System.Drawing.Font  )(resources.GetObject("m_Button_Func3.Font")));
			this.m_Button_Func3.Image = ((System.Drawing.Image  )(resources.GetObject("m_Button_Func3.Image")));
			this.m_Button_Func3.ImageAlign = ((System.Drawing.ContentAlignment  )(resources.GetObject("m_Button_Func3.ImageAlign")));
			this.m_Button_Func3.ImageIndex = ((int  )(resources.GetObject("m_Button_Func3.ImageIndex")));
			this.m_Button_Func3.ImeMode = ((System.Windows.Forms.ImeMode  )(resources.GetObject("m_Button_Func3.ImeMode")));
			this.m_Button_Func3.Location = ((System.Drawing.Point  )(resources.GetObject("m_Button_Func3.Location")));
			this.m_Button_Func3.Name = "m_Button_Func3";
			this.m_Button_Func3.RightToLeft = ((System.Windows.Forms.RightToLeft  )(resources.GetObject("m_Button_Func3.RightToLeft")));
			this.m_Button_Func3.Size = ((System.Drawing.Size  )(resources.GetObject("m_Button_Func3.Size")));
			this.m_Button_Func3.TabIndex = ((int  )(resources.GetObject("m_Button_Func3.TabIndex")));
			this.m_Button_Func3.Text = resources.GetString("m_Button_Func3.Text");
			this.m_Button_Func3.TextAlign = ((System.Drawing.ContentAlignment  )(resources.GetObject("m_Button_Func3.TextAlign")));
			this.m_Button_Func3.Visible = ((bool  )(resources.GetObject("m_Button_Func3.Visible")));
			this.m_Button_Func3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_Button_Func3_MouseDown);
			// 
			// m_TextBox_Description
			// 
			this.m_TextBox_Description.AccessibleDescription = resources.GetString("m_TextBox_Description.AccessibleDescription");
			this.m_TextBox_Description.AccessibleName = resources.GetString("m_TextBox_Description.AccessibleName");
			this.m_TextBox_Description.Anchor = ((System.Windows.Forms.AnchorStyles  )(resources.GetObject("m_TextBox_Description.Anchor")));
			this.m_TextBox_Description.AutoSize = ((bool  )(resources.GetObject("m_TextBox_Description.AutoSize")));
			this.m_TextBox_Description.BackgroundImage = ((System.Drawing.Image  )(resources.GetObject("m_TextBox_Description.BackgroundImage")));
			this.m_TextBox_Description.Dock = ((System.Windows.Forms.DockStyle  )(resources.GetObject("m_TextBox_Description.Dock")));
			this.m_TextBox_Description.Enabled = ((bool  )(resources.GetObject("m_TextBox_Description.Enabled")));
			this.m_TextBox_Description.Font = ((System.Drawing.Font  )(resources.GetObject("m_TextBox_Description.Font")));
			this.m_TextBox_Description.ImeMode = ((System.Windows.Forms.ImeMode  )(resources.GetObject("m_TextBox_Description.ImeMode")));
			this.m_TextBox_Description.Location = ((System.Drawing.Point  )(resources.GetObject("m_TextBox_Description.Location")));
			this.m_TextBox_Description.MaxLength = ((int  )(resources.GetObject("m_TextBox_Description.MaxLength")));
			this.m_TextBox_Description.Multiline = ((bool  )(resources.GetObject("m_TextBox_Description.Multiline")));
			this.m_TextBox_Description.Name = "m_TextBox_Description";
			this.m_TextBox_Description.PasswordChar = ((char  )(resources.GetObject("m_TextBox_Description.PasswordChar")));
			this.m_TextBox_Description.ReadOnly = true;
			this.m_TextBox_Description.RightToLeft = ((System.Windows.Forms.RightToLeft  )(resources.GetObject("m_TextBox_Description.RightToLeft")));
			this.m_TextBox_Description.ScrollBars = ((System.Windows.Forms.ScrollBars  )(resources.GetObject("m_TextBox_Description.ScrollBars")));
			this.m_TextBox_Description.Size = ((System.Drawing.Size  )(resources.GetObject("m_TextBox_Description.Size")));
			this.m_TextBox_Description.TabIndex = ((int  )(resources.GetObject("m_TextBox_Description.TabIndex")));
			this.m_TextBox_Description.Text = resources.GetString("m_TextBox_Description.Text");
			this.m_TextBox_Description.TextAlign = ((System.Windows.Forms.HorizontalAlignment  )(resources.GetObject("m_TextBox_Description.TextAlign")));
			this.m_TextBox_Description.Visible = ((bool  )(resources.GetObject("m_TextBox_Description.Visible")));
			this.m_TextBox_Description.WordWrap = ((bool  )(resources.GetObject("m_TextBox_Description.WordWrap")));
			// 
			// SchaltartikelControl
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool  )(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size  )(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size  )(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image  )(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.m_TextBox_Description);
			this.Controls.Add(this.m_Button_Func3);
			this.Controls.Add(this.m_Button_Func2);
			this.Controls.Add(this.m_Button_Func1);
			this.Controls.Add(this.m_Button_Func0);
			this.Controls.Add(this.m_TextBox_Name);
			this.Enabled = ((bool  )(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font  )(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode  )(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point  )(resources.GetObject("$this.Location")));
			this.Name = "SchaltartikelControl";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft  )(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size  )(resources.GetObject("$this.Size")));
			this.Load += new System.EventHandler(this.SchaltartikelControl_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void SchaltartikelControl_Load(object sender, System.EventArgs e)
		{
			// Button captions are cleared, so the background colour alone shows the state.
			m_Button_Func0.Text	= "";
			m_Button_Func1.Text	= "";
			m_Button_Func2.Text	= "";
			m_Button_Func3.Text	= "";
		}

		/// <summary>
		/// Example: a multi-traction item at State 3 goes to 0, and at State 0 it goes to 1.
		/// </summary>
		private void m_Button_Func0_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Multi-traction items toggle between 0 and 1. Routes and pulse items go to 1 when
			// pressed, and MouseUp returns pulse items to 0. Other items select state 0.
			if (Schaltartikel.IsMultiTraktion)
				Schaltartikel.State	= Schaltartikel.State != 0 ? 0 : 1;
			else if (Schaltartikel.Mode == "PULSE" || Schaltartikel.Type == "ROUTE")
				Schaltartikel.State = 1;
			else
				Schaltartikel.State	= 0;
		}

		/// <summary>
		/// Only button 0 has a MouseUp handler, so buttons 1 to 3 set a state on press and never
		/// undo it.
		/// </summary>
		private void m_Button_Func0_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only pulse items are momentary, so only they release on mouse up.
			if (Schaltartikel.Mode == "PULSE")
				Schaltartikel.State = 0;
		}

		/// <summary>
		/// Buttons 1 to 3 set their own index as the new state, whatever the current state is.
		/// Routes and pulse items keep these buttons hidden after a definition refresh.
		/// </summary>
		private void m_Button_Func1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Schaltartikel.State	= 1;
		}

		private void m_Button_Func2_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Schaltartikel.State	= 2;
		}

		private void m_Button_Func3_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Schaltartikel.State	= 3;
		}
	}
}
