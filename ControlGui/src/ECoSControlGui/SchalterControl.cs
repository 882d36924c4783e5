/*
 * Shows a row of up to ten buttons for a slice of an ECoSSchalter array starting at a given index,
 * with that index as the row label. Each visible button mirrors one switch: light green when its
 * State is 1, light gray otherwise. The constructor subscribes to OnStateChanged of every switch
 * in the slice. That handler goes through Invoke to OnStateChangedInternal, which calls
 * RefreshDisplay to repaint the whole row on the control's thread. Dispose removes the same
 * subscriptions, and clicks return at once unless editing was enabled at construction.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using ECoSObj;

namespace ECoSControlGui
{
	/// <summary>
	/// Zusammenfassung für SchalterControl.
	/// </summary>
	public class SchalterControl : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#region Button
		private System.Windows.Forms.Button m_Button_Func1;
		private System.Windows.Forms.Button m_Button_Func2;
		private System.Windows.Forms.Button m_Button_Func3;
		private System.Windows.Forms.Button m_Button_Func4;
		private System.Windows.Forms.Button m_Button_Func5;
		private System.Windows.Forms.Button m_Button_Func6;
		private System.Windows.Forms.Button m_Button_Func7;
		private System.Windows.Forms.Button m_Button_Func8;
		private System.Windows.Forms.Button m_Button_Func9;
		private System.Windows.Forms.Button m_Button_Func10;
		#endregion
		/// <summary>
		/// Array supplied by the caller. This control only reads it and hooks events on its slice.
		/// </summary>
		private ECoSSchalter[] m_ECoSSchalter;
		/// <summary>
		/// Index of the first switch shown; button n displays element StartIndex + n - 1.
		/// </summary>
		private int m_StartIndex;

		private System.Windows.Forms.Label m_Label_Description;

        /// <summary>
        /// Fixed at construction; when false, button clicks return immediately.
        /// </summary>
        private bool m_CanEditState;

		/// <summary>
		/// Parameterless event raised through Invoke, so the refresh runs on the thread that owns
		/// the control.
		/// </summary>
		public delegate void OnStateChangedInternalEvent();
		public event OnStateChangedInternalEvent OnStateChangedInternal=null;

		private ECoSSchalter[] ECoSSchalter
		{
			get
			{
				return m_ECoSSchalter;
			}
		}
		private int StartIndex
		{
			get
			{
				return m_StartIndex;
			}
		}
		private void OnStateChangedInternalVoid()
		{
			RefreshDisplay();
		}
		/// <summary>
		/// Ignores which switch changed and its old and new states; any change in the slice
		/// repaints all ten buttons. Control.Invoke waits until the handler has run on the
		/// control's thread.
		/// </summary>
		private void OnStateChanged(int id, int stateOld, int stateNew)
		{
			if(OnStateChangedInternal!=null)
				this.Invoke(OnStateChangedInternal, null);
		}

		/// <summary>
		/// Visibility is computed first because each color update indexes the array only for a
		/// visible button, which keeps the index in bounds. Example: with 13 switches and
		/// StartIndex 10, buttons 1 to 3 show elements 10, 11 and 12, and buttons 4 to 10 are
		/// hidden.
		/// </summary>
		private void RefreshDisplay()
		{
			m_Label_Description.Text=String.Format("{0}", StartIndex);

			m_Button_Func1.Visible=ECoSSchalter.Length>StartIndex+0;
			m_Button_Func2.Visible=ECoSSchalter.Length>StartIndex+1;
			m_Button_Func3.Visible=ECoSSchalter.Length>StartIndex+2;
			m_Button_Func4.Visible=ECoSSchalter.Length>StartIndex+3;
			m_Button_Func5.Visible=ECoSSchalter.Length>StartIndex+4;
			m_Button_Func6.Visible=ECoSSchalter.Length>StartIndex+5;
			m_Button_Func7.Visible=ECoSSchalter.Length>StartIndex+6;
			m_Button_Func8.Visible=ECoSSchalter.Length>StartIndex+7;
			m_Button_Func9.Visible=ECoSSchalter.Length>StartIndex+8;
			m_Button_Func10.Visible=ECoSSchalter.Length>StartIndex+9;

			if(m_Button_Func1.Visible)
			{
				m_Button_Func1.BackColor=ECoSSchalter[StartIndex+0].State==1?Color.LightGreen:Color.LightGray;
			}
			if(m_Button_Func2.Visible)
			{
				m_Button_Func2.BackColor=ECoSSchalter[StartIndex+1].State==1?Color.LightGreen:Color.LightGray;
			}
			if(m_Button_Func3.Visible)
			{
				m_Button_Func3.BackColor=ECoSSchalter[StartIndex+2].State==1?Color.LightGreen:Color.LightGray;
			}
			if(m_Button_Func4.Visible)
			{
				m_Button_Func4.BackColor=ECoSSchalter[StartIndex+3].State==1?Color.LightGreen:Color.LightGray;
			}
			if(m_Button_Func5.Visible)
			{
				m_Button_Func5.BackColor=ECoSSchalter[StartIndex+4].State==1?Color.LightGreen:Color.LightGray;
			}
			if(m_Button_Func6.Visible)
			{
				m_Button_Func6.BackColor=ECoSSchalter[StartIndex+5].State==1?Color.LightGreen:Color.LightGray;
			}
			if(m_Button_Func7.Visible)
			{
				m_Button_Func7.BackColor=ECoSSchalter[StartIndex+6].State==1?Color.LightGreen:Color.LightGray;
			}
			if(m_Button_Func8.Visible)
			{
				m_Button_Func8.BackColor=ECoSSchalter[StartIndex+7].State==1?Color.LightGreen:Color.LightGray;
			}
			if(m_Button_Func9.Visible)
			{
				m_Button_Func9.BackColor=ECoSSchalter[StartIndex+8].State==1?Color.LightGreen:Color.LightGray;
			}
			if(m_Button_Func10.Visible)
			{
				m_Button_Func10.BackColor=ECoSSchalter[StartIndex+9].State==1?Color.LightGreen:Color.LightGray;
			}
		}
		#region constructors
		public SchalterControl(ECoSSchalter[] ecosSchalter, int startIndex, bool canEditState)
		{
			m_ECoSSchalter=ecosSchalter;
			
			m_StartIndex=startIndex;

            m_CanEditState = canEditState;

			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();

			// Hooks only elements that exist, using the same Length test as RefreshDisplay, so a
			// short array is never indexed past its end.
			for(int i=0;i<10;i++)
			{
				if(ECoSSchalter.Length>m_StartIndex+i)
				{
					m_ECoSSchalter[m_StartIndex+i].OnStateChanged+=new ECoSSchalter.OnStateChangedEvent(this.OnStateChanged);
				}
			}
			// Attaches the refresh handler, then paints the initial state so the row is correct
			// before any change arrives.
			OnStateChangedInternal+=new OnStateChangedInternalEvent(this.OnStateChangedInternalVoid);
			RefreshDisplay();
		}
		#endregion
		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// A new delegate instance removes the earlier subscription because delegates
				// compare equal by target and method. This loop's range must match the
				// constructor's loop so that every subscription added there is removed.
				for(int i=0;i<10;i++)
				{
					if(ECoSSchalter.Length>m_StartIndex+i)
					{
						m_ECoSSchalter[m_StartIndex+i].OnStateChanged-=new ECoSSchalter.OnStateChangedEvent(this.OnStateChanged);
					}
				}
				OnStateChangedInternal-=new OnStateChangedInternalEvent(this.OnStateChangedInternalVoid);
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_Button_Func1 = new System.Windows.Forms.Button();
			this.m_Button_Func2 = new System.Windows.Forms.Button();
			this.m_Button_Func3 = new System.Windows.Forms.Button();
			this.m_Button_Func4 = new System.Windows.Forms.Button();
			this.m_Button_Func5 = new System.Windows.Forms.Button();
			this.m_Button_Func6 = new System.Windows.Forms.Button();
			this.m_Button_Func7 = new System.Windows.Forms.Button();
			this.m_Button_Func8 = new System.Windows.Forms.Button();
			this.m_Button_Func9 = new System.Windows.Forms.Button();
			this.m_Button_Func10 = new System.Windows.Forms.Button();
			this.m_Label_Description = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_Button_Func1
			// 
			this.m_Button_Func1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Button_Func1.Location = new System.Drawing.Point(33, 0);
			this.m_Button_Func1.Name = "m_Button_Func1";
			this.m_Button_Func1.Size = new System.Drawing.Size(20, 20);
			this.m_Button_Func1.TabIndex = 7;
			this.m_Button_Func1.Text = "1";
			this.m_Button_Func1.Click += new System.EventHandler(this.m_Button_Func_Click);
			// 
			// m_Button_Func2
			// 
			this.m_Button_Func2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Button_Func2.Location = new System.Drawing.Point(53, 0);
			this.m_Button_Func2.Name = "m_Button_Func2";
			this.m_Button_Func2.Size = new System.Drawing.Size(20, 20);
			this.m_Button_Func2.TabIndex = 13;
			this.m_Button_Func2.Text = "2";
			this.m_Button_Func2.Click += new System.EventHandler(this.m_Button_Func_Click);
			// 
			// m_Button_Func3
			// 
			this.m_Button_Func3.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Button_Func3.Location = new System.Drawing.Point(73, 0);
			this.m_Button_Func3.Name = "m_Button_Func3";
			this.m_Button_Func3.Size = new System.Drawing.Size(20, 20);
			this.m_Button_Func3.TabIndex = 14;
			this.m_Button_Func3.Text = "3";
			this.m_Button_Func3.Click += new System.EventHandler(this.m_Button_Func_Click);
			// 
			// m_Button_Func4
			// 
			this.m_Button_Func4.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Button_Func4.Location = new System.Drawing.Point(93, 0);
			this.m_Button_Func4.Name = "m_Button_Func4";
			this.m_Button_Func4.Size = new System.Drawing.Size(20, 20);
			this.m_Button_Func4.TabIndex = 18;
			this.m_Button_Func4.Text = "4";
			this.m_Button_Func4.Click += new System.EventHandler(this.m_Button_Func_Click);
			// 
			// m_Button_Func5
			// 
			this.m_Button_Func5.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Button_Func5.Location = new System.Drawing.Point(113, 0);
			this.m_Button_Func5.Name = "m_Button_Func5";
			this.m_Button_Func5.Size = new System.Drawing.Size(20, 20);
			this.m_Button_Func5.TabIndex = 19;
			this.m_Button_Func5.Text = "5";
			this.m_Button_Func5.Click += new System.EventHandler(this.m_Button_Func_Click);
			// 
			// m_Button_Func6
			// 
			this.m_Button_Func6.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Button_Func6.Location = new System.Drawing.Point(133, 0);
			this.m_Button_Func6.Name = "m_Button_Func6";
			this.m_Button_Func6.Size = new System.Drawing.Size(20, 20);
			this.m_Button_Func6.TabIndex = 20;
			this.m_Button_Func6.Text = "6";
			this.m_Button_Func6.Click += new System.EventHandler(this.m_Button_Func_Click);
			// 
			// m_Button_Func7
			// 
			this.m_Button_Func7.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Button_Func7.Location = new System.Drawing.Point(153, 0);
			this.m_Button_Func7.Name = "m_Button_Func7";
			this.m_Button_Func7.Size = new System.Drawing.Size(20, 20);
			this.m_Button_Func7.TabIndex = 21;
			this.m_Button_Func7.Text = "7";
			this.m_Button_Func7.Click += new System.EventHandler(this.m_Button_Func_Click);
			// 
			// m_Button_Func8
			// 
			this.m_Button_Func8.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Button_Func8.Location = new System.Drawing.Point(173, 0);
			this.m_Button_Func8.Name = "m_Button_Func8";
			this.m_Button_Func8.Size = new System.Drawing.Size(20, 20);
			this.m_Button_Func8.TabIndex = 22;
			this.m_Button_Func8.Text = "8";
			this.m_Button_Func8.Click += new System.EventHandler(this.m_Button_Func_Click);
			// 
			// m_Button_Func9
			// 
			this.m_Button_Func9.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Button_Func9.Location = new System.Drawing.Point(193, 0);
			this.m_Button_Func9.Name = "m_Button_Func9";
			this.m_Button_Func9.Size = new System.Drawing.Size(20, 20);
			this.m_Button_Func9.TabIndex = 31;
			this.m_Button_Func9.Text = "9";
			// 
			// m_Button_Func10
			// 
			this.m_Button_Func10.Font = new System.Drawing.Font("Microsoft Sans Serif", 5.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Button_Func10.Location = new System.Drawing.Point(213, 0);
			this.m_Button_Func10.Name = "m_Button_Func10";
			this.m_Button_Func10.Size = new System.Drawing.Size(20, 20);
			this.m_Button_Func10.TabIndex = 32;
			this.m_Button_Func10.Text = "10";
			// 
			// m_Label_Description
			// 
			this.m_Label_Description.Location = new System.Drawing.Point(3, 5);
			this.m_Label_Description.Name = "m_Label_Description";
			this.m_Label_Description.Size = new System.Drawing.Size(30, 15);
			this.m_Label_Description.TabIndex = 33;
			this.m_Label_Description.Text = "<Name>";
			// 
			// SchalterControl
			// 
			this.Controls.Add(this.m_Label_Description);
			this.Controls.Add(this.m_Button_Func10);
			this.Controls.Add(this.m_Button_Func9);
			this.Controls.Add(this.m_Button_Func8);
			this.Controls.Add(this.m_Button_Func7);
			this.Controls.Add(this.m_Button_Func6);
			this.Controls.Add(this.m_Button_Func5);
			this.Controls.Add(this.m_Button_Func4);
			this.Controls.Add(this.m_Button_Func3);
			this.Controls.Add(this.m_Button_Func2);
			this.Controls.Add(this.m_Button_Func1);
			this.Name = "SchalterControl";
			this.Size = new System.Drawing.Size(233, 20);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// When editing is enabled, the sender is compared against each button in turn, and each
		/// matching branch returns at once.
		/// </summary>
		private void m_Button_Func_Click(object sender, System.EventArgs e)
		{
            if (!m_CanEditState) return;
			
			if (sender==m_Button_Func1)
			{
				return;
			}
			if (sender==m_Button_Func2)
			{
				return;
			}
			if (sender==m_Button_Func3)
			{
				return;
			}
			if (sender==m_Button_Func4)
			{
				return;
			}
			if (sender==m_Button_Func5)
			{
				return;
			}
			if (sender==m_Button_Func6)
			{
				return;
			}
			if (sender==m_Button_Func7)
			{
				return;
			}
			if (sender==m_Button_Func8)
			{
				return;
			}
			if (sender==m_Button_Func9)
			{
				return;
			}
			if (sender==m_Button_Func10)
			{
				return;
			}
		}
	}
}
