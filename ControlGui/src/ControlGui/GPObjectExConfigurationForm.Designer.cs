namespace ControlGui {
  partial class GPObjectExConfigurationForm {
    /// <summary>
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Windows Form-Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent() {
      this.m_Label_S88_A = new System.Windows.Forms.Label();
      this.m_ComboBox_S88_A = new System.Windows.Forms.ComboBox();
      this.m_NumericUpDown_S88_A = new System.Windows.Forms.NumericUpDown();
      this.m_NumericUpDown_S88_B = new System.Windows.Forms.NumericUpDown();
      this.m_ComboBox_S88_B = new System.Windows.Forms.ComboBox();
      this.m_Label_S88_B = new System.Windows.Forms.Label();
      this.m_Label_Schaltung = new System.Windows.Forms.Label();
      this.m_ComboBox_Schaltung = new System.Windows.Forms.ComboBox();
      this.m_ComboBox_Direct = new System.Windows.Forms.ComboBox();
      this.m_Label_Direct = new System.Windows.Forms.Label();
      this.m_PictureBox_Object = new System.Windows.Forms.PictureBox();
      this.m_PictureBox_State3 = new System.Windows.Forms.PictureBox();
      this.m_PictureBox_State2 = new System.Windows.Forms.PictureBox();
      this.m_PictureBox_State1 = new System.Windows.Forms.PictureBox();
      this.m_PictureBox_State0 = new System.Windows.Forms.PictureBox();
      this.m_PictureBox_S88_B = new System.Windows.Forms.PictureBox();
      this.m_PictureBox_S88_A = new System.Windows.Forms.PictureBox();
      this.m_GroupBox_State0 = new System.Windows.Forms.GroupBox();
      this.m_RadioButton_03 = new System.Windows.Forms.RadioButton();
      this.m_RadioButton_02 = new System.Windows.Forms.RadioButton();
      this.m_RadioButton_01 = new System.Windows.Forms.RadioButton();
      this.m_RadioButton_00 = new System.Windows.Forms.RadioButton();
      this.m_Label_State0 = new System.Windows.Forms.Label();
      this.m_GroupBox_State1 = new System.Windows.Forms.GroupBox();
      this.m_RadioButton_13 = new System.Windows.Forms.RadioButton();
      this.m_RadioButton_12 = new System.Windows.Forms.RadioButton();
      this.m_RadioButton_11 = new System.Windows.Forms.RadioButton();
      this.m_RadioButton_10 = new System.Windows.Forms.RadioButton();
      this.m_Label_State1 = new System.Windows.Forms.Label();
      this.m_GroupBox_State2 = new System.Windows.Forms.GroupBox();
      this.m_RadioButton_23 = new System.Windows.Forms.RadioButton();
      this.m_RadioButton_22 = new System.Windows.Forms.RadioButton();
      this.m_RadioButton_21 = new System.Windows.Forms.RadioButton();
      this.m_RadioButton_20 = new System.Windows.Forms.RadioButton();
      this.m_Label_State2 = new System.Windows.Forms.Label();
      this.m_GroupBox_State3 = new System.Windows.Forms.GroupBox();
      this.m_RadioButton_33 = new System.Windows.Forms.RadioButton();
      this.m_RadioButton_32 = new System.Windows.Forms.RadioButton();
      this.m_RadioButton_31 = new System.Windows.Forms.RadioButton();
      this.m_RadioButton_30 = new System.Windows.Forms.RadioButton();
      this.m_Label_State3 = new System.Windows.Forms.Label();
      this.m_Button_OK = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDown_S88_A)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDown_S88_B)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_Object)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_State3)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_State2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_State1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_State0)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_S88_B)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_S88_A)).BeginInit();
      this.m_GroupBox_State0.SuspendLayout();
      this.m_GroupBox_State1.SuspendLayout();
      this.m_GroupBox_State2.SuspendLayout();
      this.m_GroupBox_State3.SuspendLayout();
      this.SuspendLayout();
      // m_Label_S88_A
      this.m_Label_S88_A.AutoSize = true;
      this.m_Label_S88_A.Location = new System.Drawing.Point(14, 74);
      this.m_Label_S88_A.Name = "m_Label_S88_A";
      this.m_Label_S88_A.Size = new System.Drawing.Size(42, 13);
      this.m_Label_S88_A.TabIndex = 0;
      this.m_Label_S88_A.Text = "S88 - A";
      // m_ComboBox_S88_A
      this.m_ComboBox_S88_A.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_ComboBox_S88_A.FormattingEnabled = true;
      this.m_ComboBox_S88_A.Location = new System.Drawing.Point(83, 71);
      this.m_ComboBox_S88_A.Name = "m_ComboBox_S88_A";
      this.m_ComboBox_S88_A.Size = new System.Drawing.Size(233, 21);
      this.m_ComboBox_S88_A.TabIndex = 0;
      this.m_ComboBox_S88_A.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_S88_A_SelectedIndexChanged);
      // m_NumericUpDown_S88_A
      this.m_NumericUpDown_S88_A.Location = new System.Drawing.Point(322, 71);
      this.m_NumericUpDown_S88_A.Name = "m_NumericUpDown_S88_A";
      this.m_NumericUpDown_S88_A.Size = new System.Drawing.Size(62, 20);
      this.m_NumericUpDown_S88_A.TabIndex = 1;
      // m_NumericUpDown_S88_B
      this.m_NumericUpDown_S88_B.Location = new System.Drawing.Point(322, 98);
      this.m_NumericUpDown_S88_B.Name = "m_NumericUpDown_S88_B";
      this.m_NumericUpDown_S88_B.Size = new System.Drawing.Size(62, 20);
      this.m_NumericUpDown_S88_B.TabIndex = 3;
      // m_ComboBox_S88_B
      this.m_ComboBox_S88_B.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_ComboBox_S88_B.FormattingEnabled = true;
      this.m_ComboBox_S88_B.Location = new System.Drawing.Point(83, 98);
      this.m_ComboBox_S88_B.Name = "m_ComboBox_S88_B";
      this.m_ComboBox_S88_B.Size = new System.Drawing.Size(233, 21);
      this.m_ComboBox_S88_B.TabIndex = 2;
      this.m_ComboBox_S88_B.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_S88_B_SelectedIndexChanged);
      // m_Label_S88_B
      this.m_Label_S88_B.AutoSize = true;
      this.m_Label_S88_B.Location = new System.Drawing.Point(14, 101);
      this.m_Label_S88_B.Name = "m_Label_S88_B";
      this.m_Label_S88_B.Size = new System.Drawing.Size(42, 13);
      this.m_Label_S88_B.TabIndex = 3;
      this.m_Label_S88_B.Text = "S88 - B";
      // m_Label_Schaltung
      this.m_Label_Schaltung.AutoSize = true;
      this.m_Label_Schaltung.Location = new System.Drawing.Point(14, 155);
      this.m_Label_Schaltung.Name = "m_Label_Schaltung";
      this.m_Label_Schaltung.Size = new System.Drawing.Size(55, 13);
      this.m_Label_Schaltung.TabIndex = 6;
      this.m_Label_Schaltung.Text = "Schaltung";
      // m_ComboBox_Schaltung
      this.m_ComboBox_Schaltung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_ComboBox_Schaltung.FormattingEnabled = true;
      this.m_ComboBox_Schaltung.Location = new System.Drawing.Point(83, 152);
      this.m_ComboBox_Schaltung.Name = "m_ComboBox_Schaltung";
      this.m_ComboBox_Schaltung.Size = new System.Drawing.Size(353, 21);
      this.m_ComboBox_Schaltung.TabIndex = 4;
      // m_ComboBox_Direct
      this.m_ComboBox_Direct.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_ComboBox_Direct.FormattingEnabled = true;
      this.m_ComboBox_Direct.Location = new System.Drawing.Point(83, 179);
      this.m_ComboBox_Direct.Name = "m_ComboBox_Direct";
      this.m_ComboBox_Direct.Size = new System.Drawing.Size(353, 21);
      this.m_ComboBox_Direct.TabIndex = 5;
      // m_Label_Direct
      this.m_Label_Direct.AutoSize = true;
      this.m_Label_Direct.Location = new System.Drawing.Point(14, 182);
      this.m_Label_Direct.Name = "m_Label_Direct";
      this.m_Label_Direct.Size = new System.Drawing.Size(57, 13);
      this.m_Label_Direct.TabIndex = 8;
      this.m_Label_Direct.Text = "Direkt-Adr.";
      // m_PictureBox_Object
      this.m_PictureBox_Object.Location = new System.Drawing.Point(17, 12);
      this.m_PictureBox_Object.Name = "m_PictureBox_Object";
      this.m_PictureBox_Object.Size = new System.Drawing.Size(25, 25);
      this.m_PictureBox_Object.TabIndex = 36;
      this.m_PictureBox_Object.TabStop = false;
      // m_PictureBox_State3
      this.m_PictureBox_State3.Location = new System.Drawing.Point(401, 234);
      this.m_PictureBox_State3.Name = "m_PictureBox_State3";
      this.m_PictureBox_State3.Size = new System.Drawing.Size(25, 25);
      this.m_PictureBox_State3.TabIndex = 35;
      this.m_PictureBox_State3.TabStop = false;
      // m_PictureBox_State2
      this.m_PictureBox_State2.Location = new System.Drawing.Point(370, 234);
      this.m_PictureBox_State2.Name = "m_PictureBox_State2";
      this.m_PictureBox_State2.Size = new System.Drawing.Size(25, 25);
      this.m_PictureBox_State2.TabIndex = 34;
      this.m_PictureBox_State2.TabStop = false;
      // m_PictureBox_State1
      this.m_PictureBox_State1.Location = new System.Drawing.Point(342, 234);
      this.m_PictureBox_State1.Name = "m_PictureBox_State1";
      this.m_PictureBox_State1.Size = new System.Drawing.Size(25, 25);
      this.m_PictureBox_State1.TabIndex = 33;
      this.m_PictureBox_State1.TabStop = false;
      // m_PictureBox_State0
      this.m_PictureBox_State0.Location = new System.Drawing.Point(311, 234);
      this.m_PictureBox_State0.Name = "m_PictureBox_State0";
      this.m_PictureBox_State0.Size = new System.Drawing.Size(25, 25);
      this.m_PictureBox_State0.TabIndex = 32;
      this.m_PictureBox_State0.TabStop = false;
      // m_PictureBox_S88_B
      this.m_PictureBox_S88_B.Location = new System.Drawing.Point(411, 98);
      this.m_PictureBox_S88_B.Name = "m_PictureBox_S88_B";
      this.m_PictureBox_S88_B.Size = new System.Drawing.Size(25, 25);
      this.m_PictureBox_S88_B.TabIndex = 31;
      this.m_PictureBox_S88_B.TabStop = false;
      // m_PictureBox_S88_A
      this.m_PictureBox_S88_A.Location = new System.Drawing.Point(411, 71);
      this.m_PictureBox_S88_A.Name = "m_PictureBox_S88_A";
      this.m_PictureBox_S88_A.Size = new System.Drawing.Size(25, 25);
      this.m_PictureBox_S88_A.TabIndex = 30;
      this.m_PictureBox_S88_A.TabStop = false;
      // m_GroupBox_State0
      this.m_GroupBox_State0.Controls.Add(this.m_RadioButton_03);
      this.m_GroupBox_State0.Controls.Add(this.m_RadioButton_02);
      this.m_GroupBox_State0.Controls.Add(this.m_RadioButton_01);
      this.m_GroupBox_State0.Controls.Add(this.m_RadioButton_00);
      this.m_GroupBox_State0.Controls.Add(this.m_Label_State0);
      this.m_GroupBox_State0.Location = new System.Drawing.Point(248, 265);
      this.m_GroupBox_State0.Name = "m_GroupBox_State0";
      this.m_GroupBox_State0.Size = new System.Drawing.Size(188, 40);
      this.m_GroupBox_State0.TabIndex = 37;
      this.m_GroupBox_State0.TabStop = false;
      // m_RadioButton_03
      this.m_RadioButton_03.AutoSize = true;
      this.m_RadioButton_03.Location = new System.Drawing.Point(159, 16);
      this.m_RadioButton_03.Name = "m_RadioButton_03";
      this.m_RadioButton_03.Size = new System.Drawing.Size(14, 13);
      this.m_RadioButton_03.TabIndex = 15;
      this.m_RadioButton_03.TabStop = true;
      this.m_RadioButton_03.UseVisualStyleBackColor = true;
      // m_RadioButton_02
      this.m_RadioButton_02.AutoSize = true;
      this.m_RadioButton_02.Location = new System.Drawing.Point(128, 16);
      this.m_RadioButton_02.Name = "m_RadioButton_02";
      this.m_RadioButton_02.Size = new System.Drawing.Size(14, 13);
      this.m_RadioButton_02.TabIndex = 14;
      this.m_RadioButton_02.TabStop = true;
      this.m_RadioButton_02.UseVisualStyleBackColor = true;
      // m_RadioButton_01
      this.m_RadioButton_01.AutoSize = true;
      this.m_RadioButton_01.Location = new System.Drawing.Point(100, 16);
      this.m_RadioButton_01.Name = "m_RadioButton_01";
      this.m_RadioButton_01.Size = new System.Drawing.Size(14, 13);
      this.m_RadioButton_01.TabIndex = 13;
      this.m_RadioButton_01.TabStop = true;
      this.m_RadioButton_01.UseVisualStyleBackColor = true;
      // m_RadioButton_00
      this.m_RadioButton_00.AutoSize = true;
      this.m_RadioButton_00.Location = new System.Drawing.Point(69, 16);
      this.m_RadioButton_00.Name = "m_RadioButton_00";
      this.m_RadioButton_00.Size = new System.Drawing.Size(14, 13);
      this.m_RadioButton_00.TabIndex = 12;
      this.m_RadioButton_00.TabStop = true;
      this.m_RadioButton_00.UseVisualStyleBackColor = true;
      // m_Label_State0
      this.m_Label_State0.AutoSize = true;
      this.m_Label_State0.Location = new System.Drawing.Point(11, 16);
      this.m_Label_State0.Name = "m_Label_State0";
      this.m_Label_State0.Size = new System.Drawing.Size(28, 13);
      this.m_Label_State0.TabIndex = 11;
      this.m_Label_State0.Text = "grün";
      // m_GroupBox_State1
      this.m_GroupBox_State1.Controls.Add(this.m_RadioButton_13);
      this.m_GroupBox_State1.Controls.Add(this.m_RadioButton_12);
      this.m_GroupBox_State1.Controls.Add(this.m_RadioButton_11);
      this.m_GroupBox_State1.Controls.Add(this.m_RadioButton_10);
      this.m_GroupBox_State1.Controls.Add(this.m_Label_State1);
      this.m_GroupBox_State1.Location = new System.Drawing.Point(248, 311);
      this.m_GroupBox_State1.Name = "m_GroupBox_State1";
      this.m_GroupBox_State1.Size = new System.Drawing.Size(188, 40);
      this.m_GroupBox_State1.TabIndex = 38;
      this.m_GroupBox_State1.TabStop = false;
      // m_RadioButton_13
      this.m_RadioButton_13.AutoSize = true;
      this.m_RadioButton_13.Location = new System.Drawing.Point(159, 14);
      this.m_RadioButton_13.Name = "m_RadioButton_13";
      this.m_RadioButton_13.Size = new System.Drawing.Size(14, 13);
      this.m_RadioButton_13.TabIndex = 20;
      this.m_RadioButton_13.TabStop = true;
      this.m_RadioButton_13.UseVisualStyleBackColor = true;
      // m_RadioButton_12
      this.m_RadioButton_12.AutoSize = true;
      this.m_RadioButton_12.Location = new System.Drawing.Point(128, 14);
      this.m_RadioButton_12.Name = "m_RadioButton_12";
      this.m_RadioButton_12.Size = new System.Drawing.Size(14, 13);
      this.m_RadioButton_12.TabIndex = 19;
      this.m_RadioButton_12.TabStop = true;
      this.m_RadioButton_12.UseVisualStyleBackColor = true;
      // m_RadioButton_11
      this.m_RadioButton_11.AutoSize = true;
      this.m_RadioButton_11.Location = new System.Drawing.Point(100, 14);
      this.m_RadioButton_11.Name = "m_RadioButton_11";
      this.m_RadioButton_11.Size = new System.Drawing.Size(14, 13);
      this.m_RadioButton_11.TabIndex = 18;
      this.m_RadioButton_11.TabStop = true;
      this.m_RadioButton_11.UseVisualStyleBackColor = true;
      // m_RadioButton_10
      this.m_RadioButton_10.AutoSize = true;
      this.m_RadioButton_10.Location = new System.Drawing.Point(69, 14);
      this.m_RadioButton_10.Name = "m_RadioButton_10";
      this.m_RadioButton_10.Size = new System.Drawing.Size(14, 13);
      this.m_RadioButton_10.TabIndex = 17;
      this.m_RadioButton_10.TabStop = true;
      this.m_RadioButton_10.UseVisualStyleBackColor = true;
      // m_Label_State1
      this.m_Label_State1.AutoSize = true;
      this.m_Label_State1.Location = new System.Drawing.Point(11, 14);
      this.m_Label_State1.Name = "m_Label_State1";
      this.m_Label_State1.Size = new System.Drawing.Size(19, 13);
      this.m_Label_State1.TabIndex = 16;
      this.m_Label_State1.Text = "rot";
      // m_GroupBox_State2
      this.m_GroupBox_State2.Controls.Add(this.m_RadioButton_23);
      this.m_GroupBox_State2.Controls.Add(this.m_RadioButton_22);
      this.m_GroupBox_State2.Controls.Add(this.m_RadioButton_21);
      this.m_GroupBox_State2.Controls.Add(this.m_RadioButton_20);
      this.m_GroupBox_State2.Controls.Add(this.m_Label_State2);
      this.m_GroupBox_State2.Location = new System.Drawing.Point(248, 357);
      this.m_GroupBox_State2.Name = "m_GroupBox_State2";
      this.m_GroupBox_State2.Size = new System.Drawing.Size(188, 40);
      this.m_GroupBox_State2.TabIndex = 39;
      this.m_GroupBox_State2.TabStop = false;
      // m_RadioButton_23
      this.m_RadioButton_23.AutoSize = true;
      this.m_RadioButton_23.Location = new System.Drawing.Point(159, 14);
      this.m_RadioButton_23.Name = "m_RadioButton_23";
      this.m_RadioButton_23.Size = new System.Drawing.Size(14, 13);
      this.m_RadioButton_23.TabIndex = 25;
      this.m_RadioButton_23.TabStop = true;
      this.m_RadioButton_23.UseVisualStyleBackColor = true;
      // m_RadioButton_22
      this.m_RadioButton_22.AutoSize = true;
      this.m_RadioButton_22.Location = new System.Drawing.Point(128, 14);
      this.m_RadioButton_22.Name = "m_RadioButton_22";
      this.m_RadioButton_22.Size = new System.Drawing.Size(14, 13);
      this.m_RadioButton_22.TabIndex = 24;
      this.m_RadioButton_22.TabStop = true;
      this.m_RadioButton_22.UseVisualStyleBackColor = true;
      // m_RadioButton_21
      this.m_RadioButton_21.AutoSize = true;
      this.m_RadioButton_21.Location = new System.Drawing.Point(100, 14);
      this.m_RadioButton_21.Name = "m_RadioButton_21";
      this.m_RadioButton_21.Size = new System.Drawing.Size(14, 13);
      this.m_RadioButton_21.TabIndex = 23;
      this.m_RadioButton_21.TabStop = true;
      this.m_RadioButton_21.UseVisualStyleBackColor = true;
      // m_RadioButton_20
      this.m_RadioButton_20.AutoSize = true;
      this.m_RadioButton_20.Location = new System.Drawing.Point(69, 14);
      this.m_RadioButton_20.Name = "m_RadioButton_20";
      this.m_RadioButton_20.Size = new System.Drawing.Size(14, 13);
      this.m_RadioButton_20.TabIndex = 22;
      this.m_RadioButton_20.TabStop = true;
      this.m_RadioButton_20.UseVisualStyleBackColor = true;
      // m_Label_State2
      this.m_Label_State2.AutoSize = true;
      this.m_Label_State2.Location = new System.Drawing.Point(11, 14);
      this.m_Label_State2.Name = "m_Label_State2";
      this.m_Label_State2.Size = new System.Drawing.Size(27, 13);
      this.m_Label_State2.TabIndex = 21;
      this.m_Label_State2.Text = "gelb";
      // m_GroupBox_State3
      this.m_GroupBox_State3.Controls.Add(this.m_RadioButton_33);
      this.m_GroupBox_State3.Controls.Add(this.m_RadioButton_32);
      this.m_GroupBox_State3.Controls.Add(this.m_RadioButton_31);
      this.m_GroupBox_State3.Controls.Add(this.m_RadioButton_30);
      this.m_GroupBox_State3.Controls.Add(this.m_Label_State3);
      this.m_GroupBox_State3.Location = new System.Drawing.Point(248, 404);
      this.m_GroupBox_State3.Name = "m_GroupBox_State3";
      this.m_GroupBox_State3.Size = new System.Drawing.Size(188, 40);
      this.m_GroupBox_State3.TabIndex = 39;
      this.m_GroupBox_State3.TabStop = false;
      // m_RadioButton_33
      this.m_RadioButton_33.AutoSize = true;
      this.m_RadioButton_33.Location = new System.Drawing.Point(159, 14);
      this.m_RadioButton_33.Name = "m_RadioButton_33";
      this.m_RadioButton_33.Size = new System.Drawing.Size(14, 13);
      this.m_RadioButton_33.TabIndex = 30;
      this.m_RadioButton_33.TabStop = true;
      this.m_RadioButton_33.UseVisualStyleBackColor = true;
      // m_RadioButton_32
      this.m_RadioButton_32.AutoSize = true;
      this.m_RadioButton_32.Location = new System.Drawing.Point(128, 14);
      this.m_RadioButton_32.Name = "m_RadioButton_32";
      this.m_RadioButton_32.Size = new System.Drawing.Size(14, 13);
      this.m_RadioButton_32.TabIndex = 29;
      this.m_RadioButton_32.TabStop = true;
      this.m_RadioButton_32.UseVisualStyleBackColor = true;
      // m_RadioButton_31
      this.m_RadioButton_31.AutoSize = true;
      this.m_RadioButton_31.Location = new System.Drawing.Point(100, 14);
      this.m_RadioButton_31.Name = "m_RadioButton_31";
      this.m_RadioButton_31.Size = new System.Drawing.Size(14, 13);
      this.m_RadioButton_31.TabIndex = 28;
      this.m_RadioButton_31.TabStop = true;
      this.m_RadioButton_31.UseVisualStyleBackColor = true;
      // m_RadioButton_30
      this.m_RadioButton_30.AutoSize = true;
      this.m_RadioButton_30.Location = new System.Drawing.Point(69, 14);
      this.m_RadioButton_30.Name = "m_RadioButton_30";
      this.m_RadioButton_30.Size = new System.Drawing.Size(14, 13);
      this.m_RadioButton_30.TabIndex = 27;
      this.m_RadioButton_30.TabStop = true;
      this.m_RadioButton_30.UseVisualStyleBackColor = true;
      // m_Label_State3
      this.m_Label_State3.AutoSize = true;
      this.m_Label_State3.Location = new System.Drawing.Point(11, 14);
      this.m_Label_State3.Name = "m_Label_State3";
      this.m_Label_State3.Size = new System.Drawing.Size(29, 13);
      this.m_Label_State3.TabIndex = 26;
      this.m_Label_State3.Text = "weiß";
      // m_Button_OK
      this.m_Button_OK.Location = new System.Drawing.Point(396, 12);
      this.m_Button_OK.Name = "m_Button_OK";
      this.m_Button_OK.Size = new System.Drawing.Size(40, 23);
      this.m_Button_OK.TabIndex = 40;
      this.m_Button_OK.Text = "OK";
      this.m_Button_OK.UseVisualStyleBackColor = true;
      this.m_Button_OK.Click += new System.EventHandler(this.m_Button_OK_Click);
      // GPObjectExConfigurationForm
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(459, 460);
      this.Controls.Add(this.m_Button_OK);
      this.Controls.Add(this.m_GroupBox_State2);
      this.Controls.Add(this.m_GroupBox_State3);
      this.Controls.Add(this.m_GroupBox_State1);
      this.Controls.Add(this.m_GroupBox_State0);
      this.Controls.Add(this.m_PictureBox_Object);
      this.Controls.Add(this.m_PictureBox_State3);
      this.Controls.Add(this.m_PictureBox_State2);
      this.Controls.Add(this.m_PictureBox_State1);
      this.Controls.Add(this.m_PictureBox_State0);
      this.Controls.Add(this.m_PictureBox_S88_B);
      this.Controls.Add(this.m_PictureBox_S88_A);
      this.Controls.Add(this.m_ComboBox_Direct);
      this.Controls.Add(this.m_Label_Direct);
      this.Controls.Add(this.m_ComboBox_Schaltung);
      this.Controls.Add(this.m_Label_Schaltung);
      this.Controls.Add(this.m_NumericUpDown_S88_B);
      this.Controls.Add(this.m_ComboBox_S88_B);
      this.Controls.Add(this.m_Label_S88_B);
      this.Controls.Add(this.m_NumericUpDown_S88_A);
      this.Controls.Add(this.m_ComboBox_S88_A);
      this.Controls.Add(this.m_Label_S88_A);
      this.Name = "GPObjectExConfigurationForm";
      this.Text = "GPObjectExConfigurationForm";
      ((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDown_S88_A)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDown_S88_B)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_Object)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_State3)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_State2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_State1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_State0)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_S88_B)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_S88_A)).EndInit();
      this.m_GroupBox_State0.ResumeLayout(false);
      this.m_GroupBox_State0.PerformLayout();
      this.m_GroupBox_State1.ResumeLayout(false);
      this.m_GroupBox_State1.PerformLayout();
      this.m_GroupBox_State2.ResumeLayout(false);
      this.m_GroupBox_State2.PerformLayout();
      this.m_GroupBox_State3.ResumeLayout(false);
      this.m_GroupBox_State3.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label m_Label_S88_A;
    private System.Windows.Forms.ComboBox m_ComboBox_S88_A;
    private System.Windows.Forms.NumericUpDown m_NumericUpDown_S88_A;
    private System.Windows.Forms.NumericUpDown m_NumericUpDown_S88_B;
    private System.Windows.Forms.ComboBox m_ComboBox_S88_B;
    private System.Windows.Forms.Label m_Label_S88_B;
    private System.Windows.Forms.Label m_Label_Schaltung;
    private System.Windows.Forms.ComboBox m_ComboBox_Schaltung;
    private System.Windows.Forms.ComboBox m_ComboBox_Direct;
    private System.Windows.Forms.Label m_Label_Direct;
    private System.Windows.Forms.PictureBox m_PictureBox_S88_A;
    private System.Windows.Forms.PictureBox m_PictureBox_S88_B;
    private System.Windows.Forms.PictureBox m_PictureBox_State0;
    private System.Windows.Forms.PictureBox m_PictureBox_State1;
    private System.Windows.Forms.PictureBox m_PictureBox_State2;
    private System.Windows.Forms.PictureBox m_PictureBox_State3;
    private System.Windows.Forms.PictureBox m_PictureBox_Object;
    private System.Windows.Forms.GroupBox m_GroupBox_State0;
    private System.Windows.Forms.RadioButton m_RadioButton_03;
    private System.Windows.Forms.RadioButton m_RadioButton_02;
    private System.Windows.Forms.RadioButton m_RadioButton_01;
    private System.Windows.Forms.RadioButton m_RadioButton_00;
    private System.Windows.Forms.Label m_Label_State0;
    private System.Windows.Forms.GroupBox m_GroupBox_State1;
    private System.Windows.Forms.RadioButton m_RadioButton_13;
    private System.Windows.Forms.RadioButton m_RadioButton_12;
    private System.Windows.Forms.RadioButton m_RadioButton_11;
    private System.Windows.Forms.RadioButton m_RadioButton_10;
    private System.Windows.Forms.Label m_Label_State1;
    private System.Windows.Forms.GroupBox m_GroupBox_State2;
    private System.Windows.Forms.RadioButton m_RadioButton_23;
    private System.Windows.Forms.RadioButton m_RadioButton_22;
    private System.Windows.Forms.RadioButton m_RadioButton_21;
    private System.Windows.Forms.RadioButton m_RadioButton_20;
    private System.Windows.Forms.Label m_Label_State2;
    private System.Windows.Forms.GroupBox m_GroupBox_State3;
    private System.Windows.Forms.RadioButton m_RadioButton_33;
    private System.Windows.Forms.RadioButton m_RadioButton_32;
    private System.Windows.Forms.RadioButton m_RadioButton_31;
    private System.Windows.Forms.RadioButton m_RadioButton_30;
    private System.Windows.Forms.Label m_Label_State3;
    private System.Windows.Forms.Button m_Button_OK;
  }
}
