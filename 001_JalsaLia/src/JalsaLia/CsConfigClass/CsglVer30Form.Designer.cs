namespace Talsaro.App.Common
{
	partial class CsglVer30Form
	{
		/// <summary>
		/// 必要なデザイナー変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CsglVer30Form));
			this.radioButtonEtherModule = new System.Windows.Forms.RadioButton();
			this.radioButtonC24 = new System.Windows.Forms.RadioButton();
			this.radioButtonEther = new System.Windows.Forms.RadioButton();
			this.radioButtonSerial = new System.Windows.Forms.RadioButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBoxEthernet = new System.Windows.Forms.GroupBox();
			this.comboBoxEtherProtocol = new System.Windows.Forms.ComboBox();
			this.textBoxEtherStation = new System.Windows.Forms.TextBox();
			this.textBoxEtherNetwork = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.groupBoxSerial = new System.Windows.Forms.GroupBox();
			this.comboBoxSerialTransSpeed = new System.Windows.Forms.ComboBox();
			this.comboBoxSerialComPort = new System.Windows.Forms.ComboBox();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.radioButtonPlcModule = new System.Windows.Forms.RadioButton();
			this.groupBoxPlcEtherModule = new System.Windows.Forms.GroupBox();
			this.panel4 = new System.Windows.Forms.Panel();
			this.radioButtonHostName = new System.Windows.Forms.RadioButton();
			this.radioButtonIPAddress = new System.Windows.Forms.RadioButton();
			this.textBoxHostName = new System.Windows.Forms.TextBox();
			this.textBoxIPAddress = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.radioButtonConnectHub = new System.Windows.Forms.RadioButton();
			this.textBoxHubStation = new System.Windows.Forms.TextBox();
			this.textBoxHubNetwork = new System.Windows.Forms.TextBox();
			this.radioButtonConnectDirect = new System.Windows.Forms.RadioButton();
			this.groupBoxC24 = new System.Windows.Forms.GroupBox();
			this.label23 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.label19 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.textBoxC24Station = new System.Windows.Forms.TextBox();
			this.radioButtonNoSpec = new System.Windows.Forms.RadioButton();
			this.groupBoxHostStation = new System.Windows.Forms.GroupBox();
			this.label21 = new System.Windows.Forms.Label();
			this.label20 = new System.Windows.Forms.Label();
			this.textBoxCheckTime = new System.Windows.Forms.TextBox();
			this.groupBoxMultipleCpu = new System.Windows.Forms.GroupBox();
			this.label22 = new System.Windows.Forms.Label();
			this.comboBoxTargetPlc = new System.Windows.Forms.ComboBox();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.radioButtonUsb = new System.Windows.Forms.RadioButton();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.radioButtonOtherStation = new System.Windows.Forms.RadioButton();
			this.groupBoxCCIEC = new System.Windows.Forms.GroupBox();
			this.label26 = new System.Windows.Forms.Label();
			this.label25 = new System.Windows.Forms.Label();
			this.textBoxCCIEStation = new System.Windows.Forms.TextBox();
			this.textBoxCCIECNetwork = new System.Windows.Forms.TextBox();
			this.panel1.SuspendLayout();
			this.groupBoxEthernet.SuspendLayout();
			this.groupBoxSerial.SuspendLayout();
			this.groupBoxPlcEtherModule.SuspendLayout();
			this.panel4.SuspendLayout();
			this.groupBoxC24.SuspendLayout();
			this.groupBoxHostStation.SuspendLayout();
			this.groupBoxMultipleCpu.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.groupBoxCCIEC.SuspendLayout();
			this.SuspendLayout();
			// 
			// radioButtonEtherModule
			// 
			this.radioButtonEtherModule.AutoCheck = false;
			resources.ApplyResources(this.radioButtonEtherModule, "radioButtonEtherModule");
			this.radioButtonEtherModule.Name = "radioButtonEtherModule";
			this.radioButtonEtherModule.UseVisualStyleBackColor = true;
			this.radioButtonEtherModule.Click += new System.EventHandler(this.radioButtonEtherModule_Click);
			// 
			// radioButtonC24
			// 
			this.radioButtonC24.AutoCheck = false;
			resources.ApplyResources(this.radioButtonC24, "radioButtonC24");
			this.radioButtonC24.Name = "radioButtonC24";
			this.radioButtonC24.UseVisualStyleBackColor = true;
			// 
			// radioButtonEther
			// 
			this.radioButtonEther.AutoCheck = false;
			resources.ApplyResources(this.radioButtonEther, "radioButtonEther");
			this.radioButtonEther.Name = "radioButtonEther";
			this.radioButtonEther.UseVisualStyleBackColor = true;
			this.radioButtonEther.Click += new System.EventHandler(this.radioButtonEther_Click);
			// 
			// radioButtonSerial
			// 
			this.radioButtonSerial.AutoCheck = false;
			resources.ApplyResources(this.radioButtonSerial, "radioButtonSerial");
			this.radioButtonSerial.Name = "radioButtonSerial";
			this.radioButtonSerial.UseVisualStyleBackColor = true;
			this.radioButtonSerial.Click += new System.EventHandler(this.radioButtonSerial_Click);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.panel1.Controls.Add(this.label4);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.label1);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.ForeColor = System.Drawing.SystemColors.Window;
			this.label4.Name = "label4";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.ForeColor = System.Drawing.SystemColors.Window;
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.ForeColor = System.Drawing.SystemColors.Window;
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.ForeColor = System.Drawing.SystemColors.Window;
			this.label1.Name = "label1";
			// 
			// groupBoxEthernet
			// 
			this.groupBoxEthernet.Controls.Add(this.comboBoxEtherProtocol);
			this.groupBoxEthernet.Controls.Add(this.textBoxEtherStation);
			this.groupBoxEthernet.Controls.Add(this.textBoxEtherNetwork);
			this.groupBoxEthernet.Controls.Add(this.label7);
			this.groupBoxEthernet.Controls.Add(this.label6);
			this.groupBoxEthernet.Controls.Add(this.label5);
			resources.ApplyResources(this.groupBoxEthernet, "groupBoxEthernet");
			this.groupBoxEthernet.Name = "groupBoxEthernet";
			this.groupBoxEthernet.TabStop = false;
			// 
			// comboBoxEtherProtocol
			// 
			this.comboBoxEtherProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxEtherProtocol, "comboBoxEtherProtocol");
			this.comboBoxEtherProtocol.FormattingEnabled = true;
			this.comboBoxEtherProtocol.Items.AddRange(new object[] {
            resources.GetString("comboBoxEtherProtocol.Items"),
            resources.GetString("comboBoxEtherProtocol.Items1")});
			this.comboBoxEtherProtocol.Name = "comboBoxEtherProtocol";
			// 
			// textBoxEtherStation
			// 
			resources.ApplyResources(this.textBoxEtherStation, "textBoxEtherStation");
			this.textBoxEtherStation.Name = "textBoxEtherStation";
			this.textBoxEtherStation.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxEtherStation_KeyPress);
			// 
			// textBoxEtherNetwork
			// 
			resources.ApplyResources(this.textBoxEtherNetwork, "textBoxEtherNetwork");
			this.textBoxEtherNetwork.Name = "textBoxEtherNetwork";
			this.textBoxEtherNetwork.TextChanged += new System.EventHandler(this.textBoxEtherNetwork_TextChanged);
			this.textBoxEtherNetwork.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxEtherNetwork_KeyPress);
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// groupBoxSerial
			// 
			this.groupBoxSerial.Controls.Add(this.comboBoxSerialTransSpeed);
			this.groupBoxSerial.Controls.Add(this.comboBoxSerialComPort);
			this.groupBoxSerial.Controls.Add(this.label9);
			this.groupBoxSerial.Controls.Add(this.label8);
			resources.ApplyResources(this.groupBoxSerial, "groupBoxSerial");
			this.groupBoxSerial.Name = "groupBoxSerial";
			this.groupBoxSerial.TabStop = false;
			// 
			// comboBoxSerialTransSpeed
			// 
			this.comboBoxSerialTransSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxSerialTransSpeed, "comboBoxSerialTransSpeed");
			this.comboBoxSerialTransSpeed.FormattingEnabled = true;
			this.comboBoxSerialTransSpeed.Items.AddRange(new object[] {
            resources.GetString("comboBoxSerialTransSpeed.Items"),
            resources.GetString("comboBoxSerialTransSpeed.Items1"),
            resources.GetString("comboBoxSerialTransSpeed.Items2"),
            resources.GetString("comboBoxSerialTransSpeed.Items3"),
            resources.GetString("comboBoxSerialTransSpeed.Items4")});
			this.comboBoxSerialTransSpeed.Name = "comboBoxSerialTransSpeed";
			// 
			// comboBoxSerialComPort
			// 
			this.comboBoxSerialComPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxSerialComPort, "comboBoxSerialComPort");
			this.comboBoxSerialComPort.FormattingEnabled = true;
			this.comboBoxSerialComPort.Items.AddRange(new object[] {
            resources.GetString("comboBoxSerialComPort.Items"),
            resources.GetString("comboBoxSerialComPort.Items1"),
            resources.GetString("comboBoxSerialComPort.Items2"),
            resources.GetString("comboBoxSerialComPort.Items3"),
            resources.GetString("comboBoxSerialComPort.Items4"),
            resources.GetString("comboBoxSerialComPort.Items5"),
            resources.GetString("comboBoxSerialComPort.Items6"),
            resources.GetString("comboBoxSerialComPort.Items7"),
            resources.GetString("comboBoxSerialComPort.Items8"),
            resources.GetString("comboBoxSerialComPort.Items9"),
            resources.GetString("comboBoxSerialComPort.Items10"),
            resources.GetString("comboBoxSerialComPort.Items11"),
            resources.GetString("comboBoxSerialComPort.Items12"),
            resources.GetString("comboBoxSerialComPort.Items13"),
            resources.GetString("comboBoxSerialComPort.Items14"),
            resources.GetString("comboBoxSerialComPort.Items15"),
            resources.GetString("comboBoxSerialComPort.Items16"),
            resources.GetString("comboBoxSerialComPort.Items17"),
            resources.GetString("comboBoxSerialComPort.Items18"),
            resources.GetString("comboBoxSerialComPort.Items19"),
            resources.GetString("comboBoxSerialComPort.Items20"),
            resources.GetString("comboBoxSerialComPort.Items21"),
            resources.GetString("comboBoxSerialComPort.Items22"),
            resources.GetString("comboBoxSerialComPort.Items23"),
            resources.GetString("comboBoxSerialComPort.Items24"),
            resources.GetString("comboBoxSerialComPort.Items25"),
            resources.GetString("comboBoxSerialComPort.Items26"),
            resources.GetString("comboBoxSerialComPort.Items27"),
            resources.GetString("comboBoxSerialComPort.Items28"),
            resources.GetString("comboBoxSerialComPort.Items29"),
            resources.GetString("comboBoxSerialComPort.Items30"),
            resources.GetString("comboBoxSerialComPort.Items31"),
            resources.GetString("comboBoxSerialComPort.Items32"),
            resources.GetString("comboBoxSerialComPort.Items33"),
            resources.GetString("comboBoxSerialComPort.Items34"),
            resources.GetString("comboBoxSerialComPort.Items35"),
            resources.GetString("comboBoxSerialComPort.Items36"),
            resources.GetString("comboBoxSerialComPort.Items37"),
            resources.GetString("comboBoxSerialComPort.Items38"),
            resources.GetString("comboBoxSerialComPort.Items39"),
            resources.GetString("comboBoxSerialComPort.Items40"),
            resources.GetString("comboBoxSerialComPort.Items41"),
            resources.GetString("comboBoxSerialComPort.Items42"),
            resources.GetString("comboBoxSerialComPort.Items43"),
            resources.GetString("comboBoxSerialComPort.Items44"),
            resources.GetString("comboBoxSerialComPort.Items45"),
            resources.GetString("comboBoxSerialComPort.Items46"),
            resources.GetString("comboBoxSerialComPort.Items47"),
            resources.GetString("comboBoxSerialComPort.Items48"),
            resources.GetString("comboBoxSerialComPort.Items49"),
            resources.GetString("comboBoxSerialComPort.Items50"),
            resources.GetString("comboBoxSerialComPort.Items51"),
            resources.GetString("comboBoxSerialComPort.Items52"),
            resources.GetString("comboBoxSerialComPort.Items53"),
            resources.GetString("comboBoxSerialComPort.Items54"),
            resources.GetString("comboBoxSerialComPort.Items55"),
            resources.GetString("comboBoxSerialComPort.Items56"),
            resources.GetString("comboBoxSerialComPort.Items57"),
            resources.GetString("comboBoxSerialComPort.Items58"),
            resources.GetString("comboBoxSerialComPort.Items59"),
            resources.GetString("comboBoxSerialComPort.Items60"),
            resources.GetString("comboBoxSerialComPort.Items61"),
            resources.GetString("comboBoxSerialComPort.Items62")});
			this.comboBoxSerialComPort.Name = "comboBoxSerialComPort";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// radioButtonPlcModule
			// 
			this.radioButtonPlcModule.AutoCheck = false;
			resources.ApplyResources(this.radioButtonPlcModule, "radioButtonPlcModule");
			this.radioButtonPlcModule.Name = "radioButtonPlcModule";
			this.radioButtonPlcModule.TabStop = true;
			this.radioButtonPlcModule.UseVisualStyleBackColor = true;
			this.radioButtonPlcModule.Click += new System.EventHandler(this.radioButtonPlcModule_Click);
			// 
			// groupBoxPlcEtherModule
			// 
			this.groupBoxPlcEtherModule.Controls.Add(this.panel4);
			this.groupBoxPlcEtherModule.Controls.Add(this.label11);
			this.groupBoxPlcEtherModule.Controls.Add(this.label10);
			this.groupBoxPlcEtherModule.Controls.Add(this.radioButtonConnectHub);
			this.groupBoxPlcEtherModule.Controls.Add(this.textBoxHubStation);
			this.groupBoxPlcEtherModule.Controls.Add(this.textBoxHubNetwork);
			this.groupBoxPlcEtherModule.Controls.Add(this.radioButtonConnectDirect);
			resources.ApplyResources(this.groupBoxPlcEtherModule, "groupBoxPlcEtherModule");
			this.groupBoxPlcEtherModule.Name = "groupBoxPlcEtherModule";
			this.groupBoxPlcEtherModule.TabStop = false;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.radioButtonHostName);
			this.panel4.Controls.Add(this.radioButtonIPAddress);
			this.panel4.Controls.Add(this.textBoxHostName);
			this.panel4.Controls.Add(this.textBoxIPAddress);
			resources.ApplyResources(this.panel4, "panel4");
			this.panel4.Name = "panel4";
			// 
			// radioButtonHostName
			// 
			resources.ApplyResources(this.radioButtonHostName, "radioButtonHostName");
			this.radioButtonHostName.Name = "radioButtonHostName";
			this.radioButtonHostName.UseVisualStyleBackColor = true;
			// 
			// radioButtonIPAddress
			// 
			resources.ApplyResources(this.radioButtonIPAddress, "radioButtonIPAddress");
			this.radioButtonIPAddress.Checked = true;
			this.radioButtonIPAddress.Name = "radioButtonIPAddress";
			this.radioButtonIPAddress.TabStop = true;
			this.radioButtonIPAddress.UseVisualStyleBackColor = true;
			this.radioButtonIPAddress.CheckedChanged += new System.EventHandler(this.radioButtonIPAddress_CheckedChanged);
			// 
			// textBoxHostName
			// 
			resources.ApplyResources(this.textBoxHostName, "textBoxHostName");
			this.textBoxHostName.Name = "textBoxHostName";
			// 
			// textBoxIPAddress
			// 
			resources.ApplyResources(this.textBoxIPAddress, "textBoxIPAddress");
			this.textBoxIPAddress.Name = "textBoxIPAddress";
			this.textBoxIPAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxIPAddress_KeyPress);
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// radioButtonConnectHub
			// 
			resources.ApplyResources(this.radioButtonConnectHub, "radioButtonConnectHub");
			this.radioButtonConnectHub.Checked = true;
			this.radioButtonConnectHub.Name = "radioButtonConnectHub";
			this.radioButtonConnectHub.TabStop = true;
			this.radioButtonConnectHub.UseVisualStyleBackColor = true;
			// 
			// textBoxHubStation
			// 
			resources.ApplyResources(this.textBoxHubStation, "textBoxHubStation");
			this.textBoxHubStation.Name = "textBoxHubStation";
			this.textBoxHubStation.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxHubStation_KeyPress);
			// 
			// textBoxHubNetwork
			// 
			this.textBoxHubNetwork.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.textBoxHubNetwork, "textBoxHubNetwork");
			this.textBoxHubNetwork.Name = "textBoxHubNetwork";
			this.textBoxHubNetwork.ReadOnly = true;
			this.textBoxHubNetwork.TabStop = false;
			// 
			// radioButtonConnectDirect
			// 
			resources.ApplyResources(this.radioButtonConnectDirect, "radioButtonConnectDirect");
			this.radioButtonConnectDirect.Name = "radioButtonConnectDirect";
			this.radioButtonConnectDirect.UseVisualStyleBackColor = true;
			this.radioButtonConnectDirect.CheckedChanged += new System.EventHandler(this.radioButtonConnectDirect_CheckedChanged);
			// 
			// groupBoxC24
			// 
			this.groupBoxC24.Controls.Add(this.label23);
			this.groupBoxC24.Controls.Add(this.label15);
			this.groupBoxC24.Controls.Add(this.label19);
			this.groupBoxC24.Controls.Add(this.label17);
			this.groupBoxC24.Controls.Add(this.label18);
			this.groupBoxC24.Controls.Add(this.label16);
			this.groupBoxC24.Controls.Add(this.label14);
			this.groupBoxC24.Controls.Add(this.label13);
			this.groupBoxC24.Controls.Add(this.label12);
			this.groupBoxC24.Controls.Add(this.textBoxC24Station);
			resources.ApplyResources(this.groupBoxC24, "groupBoxC24");
			this.groupBoxC24.Name = "groupBoxC24";
			this.groupBoxC24.TabStop = false;
			// 
			// label23
			// 
			resources.ApplyResources(this.label23, "label23");
			this.label23.Name = "label23";
			// 
			// label15
			// 
			resources.ApplyResources(this.label15, "label15");
			this.label15.Name = "label15";
			// 
			// label19
			// 
			resources.ApplyResources(this.label19, "label19");
			this.label19.Name = "label19";
			// 
			// label17
			// 
			resources.ApplyResources(this.label17, "label17");
			this.label17.Name = "label17";
			// 
			// label18
			// 
			resources.ApplyResources(this.label18, "label18");
			this.label18.Name = "label18";
			// 
			// label16
			// 
			resources.ApplyResources(this.label16, "label16");
			this.label16.Name = "label16";
			// 
			// label14
			// 
			resources.ApplyResources(this.label14, "label14");
			this.label14.Name = "label14";
			// 
			// label13
			// 
			resources.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			// 
			// textBoxC24Station
			// 
			resources.ApplyResources(this.textBoxC24Station, "textBoxC24Station");
			this.textBoxC24Station.Name = "textBoxC24Station";
			this.textBoxC24Station.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxC24Station_KeyPress);
			// 
			// radioButtonNoSpec
			// 
			this.radioButtonNoSpec.AutoCheck = false;
			resources.ApplyResources(this.radioButtonNoSpec, "radioButtonNoSpec");
			this.radioButtonNoSpec.Checked = true;
			this.radioButtonNoSpec.Name = "radioButtonNoSpec";
			this.radioButtonNoSpec.TabStop = true;
			this.radioButtonNoSpec.UseVisualStyleBackColor = true;
			this.radioButtonNoSpec.Click += new System.EventHandler(this.radioButtonNoSpec_Click);
			// 
			// groupBoxHostStation
			// 
			this.groupBoxHostStation.Controls.Add(this.label21);
			this.groupBoxHostStation.Controls.Add(this.label20);
			this.groupBoxHostStation.Controls.Add(this.textBoxCheckTime);
			resources.ApplyResources(this.groupBoxHostStation, "groupBoxHostStation");
			this.groupBoxHostStation.Name = "groupBoxHostStation";
			this.groupBoxHostStation.TabStop = false;
			// 
			// label21
			// 
			resources.ApplyResources(this.label21, "label21");
			this.label21.Name = "label21";
			// 
			// label20
			// 
			resources.ApplyResources(this.label20, "label20");
			this.label20.Name = "label20";
			// 
			// textBoxCheckTime
			// 
			resources.ApplyResources(this.textBoxCheckTime, "textBoxCheckTime");
			this.textBoxCheckTime.Name = "textBoxCheckTime";
			this.textBoxCheckTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxCheckTime_KeyPress);
			// 
			// groupBoxMultipleCpu
			// 
			this.groupBoxMultipleCpu.Controls.Add(this.label22);
			this.groupBoxMultipleCpu.Controls.Add(this.comboBoxTargetPlc);
			resources.ApplyResources(this.groupBoxMultipleCpu, "groupBoxMultipleCpu");
			this.groupBoxMultipleCpu.Name = "groupBoxMultipleCpu";
			this.groupBoxMultipleCpu.TabStop = false;
			// 
			// label22
			// 
			resources.ApplyResources(this.label22, "label22");
			this.label22.Name = "label22";
			// 
			// comboBoxTargetPlc
			// 
			this.comboBoxTargetPlc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTargetPlc.FormattingEnabled = true;
			this.comboBoxTargetPlc.Items.AddRange(new object[] {
            resources.GetString("comboBoxTargetPlc.Items"),
            resources.GetString("comboBoxTargetPlc.Items1"),
            resources.GetString("comboBoxTargetPlc.Items2"),
            resources.GetString("comboBoxTargetPlc.Items3"),
            resources.GetString("comboBoxTargetPlc.Items4")});
			resources.ApplyResources(this.comboBoxTargetPlc, "comboBoxTargetPlc");
			this.comboBoxTargetPlc.Name = "comboBoxTargetPlc";
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// radioButtonUsb
			// 
			this.radioButtonUsb.AutoCheck = false;
			resources.ApplyResources(this.radioButtonUsb, "radioButtonUsb");
			this.radioButtonUsb.Name = "radioButtonUsb";
			this.radioButtonUsb.TabStop = true;
			this.radioButtonUsb.UseVisualStyleBackColor = true;
			this.radioButtonUsb.Click += new System.EventHandler(this.radioButtonUsb_Click);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.groupBoxSerial);
			this.panel2.Controls.Add(this.groupBoxEthernet);
			this.panel2.Controls.Add(this.radioButtonSerial);
			this.panel2.Controls.Add(this.radioButtonEther);
			this.panel2.Controls.Add(this.radioButtonUsb);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.groupBoxC24);
			this.panel3.Controls.Add(this.groupBoxPlcEtherModule);
			this.panel3.Controls.Add(this.radioButtonC24);
			this.panel3.Controls.Add(this.radioButtonEtherModule);
			this.panel3.Controls.Add(this.radioButtonPlcModule);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// radioButtonOtherStation
			// 
			this.radioButtonOtherStation.AutoCheck = false;
			resources.ApplyResources(this.radioButtonOtherStation, "radioButtonOtherStation");
			this.radioButtonOtherStation.Name = "radioButtonOtherStation";
			this.radioButtonOtherStation.TabStop = true;
			this.radioButtonOtherStation.UseVisualStyleBackColor = true;
			this.radioButtonOtherStation.Click += new System.EventHandler(this.radioButtonOtherStation_Click);
			// 
			// groupBoxCCIEC
			// 
			this.groupBoxCCIEC.Controls.Add(this.label26);
			this.groupBoxCCIEC.Controls.Add(this.label25);
			this.groupBoxCCIEC.Controls.Add(this.textBoxCCIEStation);
			this.groupBoxCCIEC.Controls.Add(this.textBoxCCIECNetwork);
			resources.ApplyResources(this.groupBoxCCIEC, "groupBoxCCIEC");
			this.groupBoxCCIEC.Name = "groupBoxCCIEC";
			this.groupBoxCCIEC.TabStop = false;
			// 
			// label26
			// 
			resources.ApplyResources(this.label26, "label26");
			this.label26.Name = "label26";
			// 
			// label25
			// 
			resources.ApplyResources(this.label25, "label25");
			this.label25.Name = "label25";
			// 
			// textBoxCCIEStation
			// 
			resources.ApplyResources(this.textBoxCCIEStation, "textBoxCCIEStation");
			this.textBoxCCIEStation.Name = "textBoxCCIEStation";
			this.textBoxCCIEStation.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxCCIEStation_KeyPress);
			// 
			// textBoxCCIECNetwork
			// 
			resources.ApplyResources(this.textBoxCCIECNetwork, "textBoxCCIECNetwork");
			this.textBoxCCIECNetwork.Name = "textBoxCCIECNetwork";
			this.textBoxCCIECNetwork.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxCCIECNetwork_KeyPress);
			// 
			// CsglVer30Form
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.buttonCancel;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.groupBoxMultipleCpu);
			this.Controls.Add(this.groupBoxCCIEC);
			this.Controls.Add(this.groupBoxHostStation);
			this.Controls.Add(this.radioButtonOtherStation);
			this.Controls.Add(this.radioButtonNoSpec);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CsglVer30Form";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Load += new System.EventHandler(this.CsglVer30Form_Load);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.groupBoxEthernet.ResumeLayout(false);
			this.groupBoxEthernet.PerformLayout();
			this.groupBoxSerial.ResumeLayout(false);
			this.groupBoxSerial.PerformLayout();
			this.groupBoxPlcEtherModule.ResumeLayout(false);
			this.groupBoxPlcEtherModule.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.groupBoxC24.ResumeLayout(false);
			this.groupBoxC24.PerformLayout();
			this.groupBoxHostStation.ResumeLayout(false);
			this.groupBoxHostStation.PerformLayout();
			this.groupBoxMultipleCpu.ResumeLayout(false);
			this.groupBoxMultipleCpu.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.groupBoxCCIEC.ResumeLayout(false);
			this.groupBoxCCIEC.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBoxEthernet;
		private System.Windows.Forms.GroupBox groupBoxSerial;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox textBoxEtherNetwork;
		private System.Windows.Forms.TextBox textBoxEtherStation;
		private System.Windows.Forms.ComboBox comboBoxEtherProtocol;
		private System.Windows.Forms.ComboBox comboBoxSerialComPort;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.ComboBox comboBoxSerialTransSpeed;
		private System.Windows.Forms.RadioButton radioButtonPlcModule;
		private System.Windows.Forms.GroupBox groupBoxPlcEtherModule;
		private System.Windows.Forms.RadioButton radioButtonConnectDirect;
		private System.Windows.Forms.RadioButton radioButtonConnectHub;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox textBoxHubNetwork;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox textBoxHubStation;
		private System.Windows.Forms.RadioButton radioButtonIPAddress;
		private System.Windows.Forms.TextBox textBoxIPAddress;
		private System.Windows.Forms.RadioButton radioButtonHostName;
		private System.Windows.Forms.TextBox textBoxHostName;
		private System.Windows.Forms.GroupBox groupBoxC24;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox textBoxC24Station;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.RadioButton radioButtonNoSpec;
		private System.Windows.Forms.GroupBox groupBoxHostStation;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.TextBox textBoxCheckTime;
		private System.Windows.Forms.GroupBox groupBoxMultipleCpu;
        private System.Windows.Forms.Label label22;
		private System.Windows.Forms.ComboBox comboBoxTargetPlc;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.RadioButton radioButtonUsb;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.RadioButton radioButtonEtherModule;
		private System.Windows.Forms.RadioButton radioButtonC24;
		private System.Windows.Forms.RadioButton radioButtonEther;
		private System.Windows.Forms.RadioButton radioButtonSerial;
		private System.Windows.Forms.Label label23;
        private System.Windows.Forms.RadioButton radioButtonOtherStation;
		private System.Windows.Forms.GroupBox groupBoxCCIEC;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.TextBox textBoxCCIECNetwork;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.TextBox textBoxCCIEStation;
	}
}
