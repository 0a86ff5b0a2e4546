/*
 * Lets the user choose how the PC reaches the PLC and writes that choice into the
 * EZPartsDriverConfig passed to the constructor. The PC side is USB, Ethernet or serial, the PLC
 * side is a CPU module, an Ethernet module or C24, and a routed station is optional. Load reads
 * the config's UnitType to check the radio buttons, then SetPCsideSetting, SetPLCsideSetting and
 * SetOtherStationSetting enable and prefill the panels in that order, with PlcEtherSettingChanged
 * refining the Ethernet fields. Most radio buttons have AutoCheck off, so their click handlers set
 * the checks themselves after a Yes to canDeleteSetting; isChangePc and isChangePlc skip that
 * prompt. OK runs canSetValue before SetConnectSetting writes the driver fields.
 */
using System;
using Microsoft.VisualBasic;
using System.Xml.Serialization;
using System.Windows.Forms;



namespace Talsaro.App.Common
{
	public partial class CsglVer30Form : System.Windows.Forms.Form
	{

		#region "フィールド"

		/// <summary>
		/// melsecCpuDefine - CPU情報を保持するクラス
		/// </summary>
		private Define.MelsecCpuDefine _melsecCpuDefine;
		/// <summary>
		/// 読み取り/書込み可能なプロパティ
		/// </summary>
		public Define.MelsecCpuDefine melsecCpuDefine
		{
			// Load branches on series and typeStrGUI read through here, and SetConnectSetting
			// copies typeStrGUI and typeId into the driver config.
			get {return _melsecCpuDefine;}
			set {_melsecCpuDefine = value;}
		}

		/// <summary>
		/// ezpartsDriverConfig - Driv*.ini情報を保持するクラス
		/// </summary>
		private EZPartsDriverConfig _ezpartsDriverConfig;
		/// <summary>
		/// 読み取り/書込み可能なプロパティ
		/// </summary>
		public EZPartsDriverConfig ezpartsDriverConfig
		{
			// SetConnectSetting assigns the driver fields through this getter, so the object
			// handed to the constructor is the one holding the result after OK.
			get {return _ezpartsDriverConfig;}
			set {_ezpartsDriverConfig = value;}
		}

		// PC側の接続変更時に確認を行うかどうか
		private bool isChangePc = true;
		// PLC側の接続変更時に確認を行うかどうか
		private bool isChangePlc = true;
		// Mono の RadioButton は AutoCheck が False でもクリックで Checked を反転してから Click を発生させ、フォーカスが入ってもクリックを発生させない
		private static readonly bool isMono = Type.GetType("Mono.Runtime") != null;

		#endregion

		#region "定数"

		// バリデーションチェック
		private const int ETHER_NETWORK_MIN = 1; // ネットワーク番号(最小値)
		/// <summary>
		/// These inclusive bounds are applied by canSetValue only to boxes that are enabled at OK
		/// time; the MIN values also give ResetTextBox its starting text.
		/// </summary>
		private const int ETHER_NETWORK_MAX = 239; // ネットワーク番号(最大値)
		private const int ETHER_STATION_MIN = 1; // Ethernet局番(最小値)
		private const int ETHER_STATION_MAX = 120; // Ethernet局番(最大値)

		/// <summary>
		/// The hub network box mirrors the Ethernet network box through TextChanged, so both limit
		/// pairs usually test the same number; HUB_STATION_MIN seeds textBoxHubStation.
		/// </summary>
		private const int HUB_NETWORK_MIN = 1; // ホストネットワーク番号(最小値)
		private const int HUB_NETWORK_MAX = 239; // ホストネットワーク番号(最大値)
		private const int HUB_STATION_MIN = 1; // ホスト局番(最小値)
		private const int HUB_STATION_MAX = 120; // ホスト局番(最大値)

		/// <summary>
		/// Each dot-separated part of the IP address must lie in this range; IP_ADDRESS_MAX is also
		/// the 255 written to StationNumber and HostStationNumber in branches that don't take them
		/// from the form.
		/// </summary>
		private const int IP_ADDRESS_MIN = 0; // IPアドレス(最小値)
		private const int IP_ADDRESS_MAX = 255; // IPアドレス(最大値)
		/// <summary>
		/// STR_IP_ADDRESS_MIN is the IP text ResetTextBox starts with; STR_IP_ADDRESS_MAX is
		/// written as HostAddress by both direct-connection branches, where the IP and host name
		/// boxes are disabled.
		/// </summary>
		private const string STR_IP_ADDRESS_MIN = "0.0.0.0"; // IPアドレス(Min文字列)
		private const string STR_IP_ADDRESS_MAX = "255.255.255.255"; // IPアドレス(Max文字列)

		private const int HOST_NAME_MIN = 0; // ホスト名(最小値)
		private const int HOST_NAME_MAX = 15; // ホスト名(最大値)

		private const int C24_STATION_MIN = 0; // C24局番(最小値)
		private const int C24_STATION_MAX = 31; // C24局番(最大値)

		/// <summary>
		/// Seconds as typed in textBoxCheckTime; SetConnectSetting stores them times 1000 in
		/// TimeOut and SetTextBox divides back, so 9999 becomes 9999000 and returns as 9999.
		/// </summary>
		private const int CHECK_TIME_MIN = 1; // 通信監視時間(最小値)
		private const int CHECK_TIME_MAX = 9999; // 通信監視時間(最大値)

		/// <summary>
		/// Bounds for the routed-station boxes, checked only while radioButtonOtherStation has them
		/// enabled.
		/// </summary>
		private const int CCIEC_NETWORK_MIN = 1; // ネットワーク番号(最小値)
		private const int CCIEC_NETWORK_MAX = 239; // ネットワーク番号(最大値)
		private const int CCIEC_STATION_MIN = 1; // 局番(最小値)
		private const int CCIEC_STATION_MAX = 120; // 局番(最大値)

		// IPアドレスから次の桁を読み込むためのデリミタ
		private const char CHAR_PERIODE = '.';

		// 値セット用
		private const int EZ_VALID = 0; // EasySocketDrivの有効設定値
		private const int EZ_INVALID = 1; // EasySocketDrivの無効設定値
		/// <summary>
		/// SetConnectSetting maps comboBoxTargetPlc index 0 to 4 onto these five values in order
		/// and SetComboBox maps them back; an IONumber outside them leaves the combo where
		/// ResetComboBox put it.
		/// </summary>
		private const int EZ_IO_NATHING = 1023; // 対象PLCなし(0x3FF)
		private const int EZ_IO_NUMBER_1 = 992; // 対象PLC1(0x3E0)
		private const int EZ_IO_NUMBER_2 = 993; // 対象PLC2(0x3E1)
		private const int EZ_IO_NUMBER_3 = 994; // 対象PLC3(0x3E2)
		private const int EZ_IO_NUMBER_4 = 995; // 対象PLC4(0x3E3)
		/// <summary>
		/// Written as PacketType by every SetConnectSetting branch; its text "1" is also the
		/// default that PlcEtherSettingChanged and OtherStationSettingChanged put into network and
		/// station boxes.
		/// </summary>
		private const int EZ_PACKET_PLC1 = 1; // PLCシリーズ1
		/// <summary>
		/// Baud rates indexed by comboBoxSerialTransSpeed, from index 0 for 9600 up to index 4 for
		/// 115200, which ResetComboBox selects by default.
		/// </summary>
		private const int EZ_CBR_9600 = 9600; // 通信速度
		private const int EZ_CBR_19200 = 19200; // 通信速度
		private const int EZ_CBR_38400 = 38400; // 通信速度
		private const int EZ_CBR_57600 = 57600; // 通信速度
		private const int EZ_CBR_115200 = 115200; // 通信速度
		/// <summary>
		/// Serial framing written by both serial branches along with 8 data bits; only the C24
		/// branch sets Control to EZ_TRC_DTR, the CPU-module serial branch writes 0.
		/// </summary>
		private const int EZ_PARITY_ODDPARITY = 1; // 奇数の設定値
		private const int EZ_STOPBIT_ONESTOPBIT = 0; // ストップビットの設定値
		private const int EZ_TRC_DTR = 1; // TCPの設定値

		/// <summary>
		/// The E71 ports serve the Ethernet-module branches (TCP 5002, UDP 5001, direct 5003); the
		/// ETHER ports serve CPU-module branches for series IQR, and the FXV ports replace TCP and
		/// direct for other series while UDP stays 5006.
		/// </summary>
		private const int EZ_PORT_NUM_E71_UDP = 5001; // ポート番号(UDP)
		private const int EZ_PORT_NUM_E71_TCP = 5002; // ポート番号(TCP)
		private const int EZ_PORT_NUM_E71_DIR = 5003; // ポート番号(UDP 直結接続)
		private const int EZ_PORT_NUM_ETHER_UDP = 5006; // ポート番号(UDP)
		private const int EZ_PORT_NUM_ETHER_TCP = 5007; // ポート番号(TCP)
		private const int EZ_PORT_NUM_ETHER_DIR = 5008; // ポート番号(UDP 直結接続)
		private const int EZ_PORT_NUM_ETHER_DIR_FXV = 5560; // ポート番号(UDP 直結接続) ※FX5U/FX5UC/FX5UJ
		private const int EZ_PORT_NUM_ETHER_TCP_FXV = 5562; // ポート番号(TCP) ※FX5U/FX5UC/FX5UJ

		#endregion


		/// <summary>
		/// Keeps references to the CPU definition and the driver config; the config is read in Load
		/// and written only when OK passes validation.
		/// </summary>
		public CsglVer30Form(Define.MelsecCpuDefine melsecCpuDefine , EZPartsDriverConfig ezpartsDriverConfig)
		{

			//この呼び出しはデザイナに必要です。
			InitializeComponent();

			// Both must be set before the form is shown, since Load dereferences them right away.
			_melsecCpuDefine = melsecCpuDefine;
			_ezpartsDriverConfig = ezpartsDriverConfig;

			// C24 はクリック時の処理がないため、Mono で反転した Checked を戻すだけ
			radioButtonC24.Click += (sender, e) => RestoreCheckedOnMono(radioButtonC24);
		}

		#region "Ethernet設定"
		/// <summary>
		/// Ethernetパネルの設定を行う。
		/// </summary>
		/// <param name="canConnect">入力可(true)/不可(False)</param>
		public void EtherSetting(bool canConnect)
		{
			// Only sets Enabled; on the Ethernet path SetPLCsideSetting runs next, and
			// PlcEtherSettingChanged then disables the two boxes again for a CPU module and may
			// lock comboBoxEtherProtocol, so this is a first pass.
			textBoxEtherNetwork.Enabled = canConnect;
			textBoxEtherStation.Enabled = canConnect;
			comboBoxEtherProtocol.Enabled = canConnect;
			return;
		}

		#endregion

		#region "シリアル設定"
		/// <summary>
		/// シリアルパネルの設定を行う。
		/// </summary>
		/// <param name="canConnect">入力可(true)/不可(False)</param>
		public void SerialSetting(bool canConnect)
		{
			// The combos keep their selection while disabled; SetComboBox later tests
			// comboBoxSerialComPort.Enabled to decide whether to restore the saved port.
			comboBoxSerialComPort.Enabled = canConnect;
			comboBoxSerialTransSpeed.Enabled = canConnect;
			return;
		}

		#endregion

		#region "PLC側Ethernet設定"
		/// <summary>
		/// PLC側Ethernetパネルの設定を行う。
		/// </summary>
		/// <param name="canConnect">入力可(true)/不可(False)</param>
		public void PlcEtherSetting(bool canConnect) 
		{
			// Disabling also clears the whole hub area through ViaHubSetting; enabling only frees
			// the direct/hub radios, and PlcEtherSettingChanged decides which hub fields come
			// back.
			radioButtonConnectDirect.Enabled = canConnect;
			radioButtonConnectHub.Enabled = canConnect;
			if (canConnect == false) {
				ViaHubSetting(canConnect);
			}
			return;
		}

		#endregion

		#region "HUB経由接続設定"
		/// <summary>
		/// 伝送経路パネルの設定を行う。
		/// </summary>
		/// <param name="canConnect">入力可(true)/不可(False)</param>
		public void ViaHubSetting(bool canConnect)
		{
			// Enabled doubles as "in use": canSetValue range-checks only enabled boxes and
			// SetTextBox picks the IP or host name box by Enabled, so disabling here removes these
			// fields from validation and restore.
			textBoxHubNetwork.Enabled = canConnect;
			textBoxHubStation.Enabled = canConnect;
			radioButtonIPAddress.Enabled = canConnect;
			radioButtonHostName.Enabled = canConnect;
			textBoxIPAddress.Enabled = canConnect;
			textBoxHostName.Enabled = canConnect;
			return;
		}

		#endregion

		#region "C24設定"
		/// <summary>
		/// C24パネルの設定を行う。
		/// </summary>
		/// <param name="canConnect">入力可(true)/不可(False)</param>
		public void C24Setting(bool canConnect) 
		{
			// Applied with true on every serial selection, also when the CPU module is the target,
			// so the C24 station is validated then even though that SetConnectSetting branch
			// doesn't read it.
			textBoxC24Station.Enabled = canConnect;
			return;
		}

		#endregion

		#region "経由ネットワーク設定"
		/// <summary>
		/// 経由ネットワーク設定を行う。
		/// </summary>
		/// <param name="canConnect">入力可(true)/不可(False)</param>
		public void NetworkComRouteSetting(bool canConnect)
		{
			// OtherStationSettingChanged sets the same two Enabled flags along with their text, so
			// the two methods have to agree on when routing is active.
			textBoxCCIECNetwork.Enabled = canConnect;
			textBoxCCIEStation.Enabled = canConnect;
			return;
		}

		#endregion

        #region "パネル接続可/不可の設定"
		/// <summary>
		/// Mono がクリックで反転した Checked をクリック前に戻す（.NET Framework と同じ状態でクリック処理を行うため）
		/// </summary>
		/// <param name="radioButton">クリックされた AutoCheck が False のラジオボタン</param>
		private void RestoreCheckedOnMono(RadioButton radioButton)
		{
			// Toggling back hands the handler the state from before the click, which it tests to
			// see whether the clicked button was already checked; off Mono nothing changes because
			// AutoCheck is false.
			if (isMono == true) {
				radioButton.Checked = ! radioButton.Checked;
			}
		}

        /// <summary>
        /// PC側の接続にUSBを選択した時の右側の設定
        /// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void radioButtonUsb_Click(System.Object sender, System.EventArgs e)
        {
			// Must run first, because the checks below read radioButtonUsb.Checked as it was
			// before the click.
			RestoreCheckedOnMono(radioButtonUsb);
			// 右側の設定を行うかどうか
			if (radioButtonUsb.Checked == true) {
				// 右側の接続設定のラジオボタンをクリックした署に、右側の設定を行うかどうかのメッセージ表示を行わないようにするため
				isChangePc = false;
			}
			// isChangePc is false here when USB was already checked, or when Load left it false
			// for the first PC-side click; either way nothing changes and the flag is reset below.
			if (isChangePc == true) {
				// Any answer other than Yes leaves every control as it was.
				if (canDeleteSetting() == true) {
					// AutoCheck is off, so the three PC-side buttons are made exclusive by hand
					// before the cascade reads them.
					radioButtonUsb.Checked = true;
					radioButtonEther.Checked = false;
					radioButtonSerial.Checked = false;

					SetPCsideSetting();
					// isChangePlc is cleared only for the duration of SetPLCsideSetting, so a
					// PLC-side click handler entered meanwhile takes no prompt; it is set back to
					// true right after.
					isChangePlc = false;
					SetPLCsideSetting();
					isChangePlc = true;

					// Runs last because its conditions read the PLC-side checks that
					// SetPLCsideSetting has just set.
					SetOtherStationSetting();
				}
			}
			// 次の設定をやるための初期化
			isChangePc = true;
        }
        /// <summary>
        /// PC側の接続にEthernetを選択した時の右側の設定
        /// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void radioButtonEther_Click(System.Object sender, System.EventArgs e)
        {
			RestoreCheckedOnMono(radioButtonEther);
			// 右側の設定を行うかどうか
			if (radioButtonEther.Checked == true) {
				// 右側の接続設定のラジオボタンをクリックした署に、右側の設定を行うかどうかのメッセージ表示を行わないようにするため
				isChangePc = false;
			}
			if (isChangePc == true) {
				if (canDeleteSetting() == true) {
					radioButtonUsb.Checked = false;
					// Switching to Ethernet keeps an Ethernet module that was already checked;
					// SetPLCsideSetting falls back to the CPU module only when it isn't.
					radioButtonEther.Checked = true;
					radioButtonSerial.Checked = false;

					SetPCsideSetting();
					isChangePlc = false;
					SetPLCsideSetting();
					isChangePlc = true;

					SetOtherStationSetting();
				}
			}
			// 次の設定をやるための初期化
			isChangePc = true;
        }

        /// <summary>
        /// PC側の接続にシリアルを選択した時の右側の設定
        /// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void radioButtonSerial_Click(System.Object sender, System.EventArgs e)
        {
			RestoreCheckedOnMono(radioButtonSerial);
			// 右側の設定を行うかどうか
			if (radioButtonSerial.Checked == true) {
				// 右側の接続設定のラジオボタンをクリックした署に、右側の設定を行うかどうかのメッセージ表示を行わないようにするため
				isChangePc = false;
			}
			if (isChangePc == true) {
				if (canDeleteSetting() == true) {
					radioButtonUsb.Checked = false;
					radioButtonEther.Checked = false;
					// With serial, SetPLCsideSetting moves the PLC side to C24 for series IQR and
					// to the CPU module for other series.
					radioButtonSerial.Checked = true;

					SetPCsideSetting();
					isChangePlc = false;
					SetPLCsideSetting();
					isChangePlc = true;

					SetOtherStationSetting();
				}
			}
			// 次の設定をやるための初期化
			isChangePc = true;
		}

		/// <summary>
		/// PC側の設定を行う。
		/// </summary>
		private void SetPCsideSetting()
		{
			// Decided from the radio states, not from arguments; the final else also covers serial
			// and any state with no PC-side button checked, enabling the serial combos.
			if (radioButtonUsb.Checked == true) {
				EtherSetting(false);
				SerialSetting(false);
			} else if (radioButtonEther.Checked == true) {
				EtherSetting(true);
				SerialSetting(false);
			} else {
				EtherSetting(false);
				SerialSetting(true);
			}

			return;
		}

		/// <summary>
		/// PLC側の設定を行う。
		/// </summary>
		private void SetPLCsideSetting()
		{
			// USB allows only the CPU module, Ethernet allows the CPU or Ethernet module, serial
			// allows C24 for IQR and the CPU module otherwise; disallowed buttons are both
			// disabled and unchecked, so later Checked tests never see them.
			if (radioButtonUsb.Checked == true) {
				radioButtonPlcModule.Enabled = true;
				radioButtonPlcModule.Checked = true;
				radioButtonEtherModule.Enabled = false;
				radioButtonEtherModule.Checked = false;
				radioButtonC24.Enabled = false;
				radioButtonC24.Checked = false;
				PlcEtherSetting(false);
				C24Setting(false);
			} else if (radioButtonEther.Checked == true) {
				radioButtonPlcModule.Enabled = true;
				radioButtonEtherModule.Enabled = true;
				// An existing Ethernet-module choice survives a PC-side change; otherwise the CPU
				// module becomes the choice.
				if (radioButtonEtherModule.Checked == false) {
					radioButtonPlcModule.Checked = true;
				}
				radioButtonC24.Enabled = false;
				radioButtonC24.Checked = false;
				PlcEtherSetting(true);
				C24Setting(false);
				// Only the Ethernet path refines the fields here; PlcEtherSettingChanged calls
				// back into SetPLCsideSetting only when neither module is checked, which the lines
				// above have ruled out.
				PlcEtherSettingChanged();
			} else {
				// The series decides whether serial goes through C24 (IQR) or the CPU module;
				// SetConnectSetting's CPU-module serial branch writes UNIT_FXVCPU for whichever
				// series reaches it.
				if (melsecCpuDefine.series == Define.CPU_SERIES.IQR) {
					radioButtonPlcModule.Enabled = false;
					radioButtonPlcModule.Checked = false;
					radioButtonEtherModule.Enabled = false;
					radioButtonEtherModule.Checked = false;
					radioButtonC24.Enabled = true;
					radioButtonC24.Checked = true;
				} else {
					radioButtonPlcModule.Enabled = true;
					radioButtonPlcModule.Checked = true;
					radioButtonEtherModule.Enabled = false;
					radioButtonEtherModule.Checked = false;
					radioButtonC24.Enabled = false;
					radioButtonC24.Checked = false;
				}
				// The C24 station box is enabled for both serial cases, see C24Setting.
				PlcEtherSetting(false);
				C24Setting(true);
			}

			return;
		}

		/// <summary>
		/// 括弧内に入れる伝送経路(通信経路)設定
		/// </summary>
		private void SetOtherStationSetting()
		{
			// Routing is offered for Ethernet with a CPU module, hub or direct, and for an
			// Ethernet module via hub; radioButtonOtherStation is set to the inverse of
			// radioButtonNoSpec because, with AutoCheck off, nothing else keeps the pair
			// exclusive.
			if (radioButtonEther.Checked == true && radioButtonPlcModule.Checked == true) {
				radioButtonNoSpec.Enabled = true;
				radioButtonOtherStation.Enabled = true;
				radioButtonOtherStation.Checked = ! radioButtonNoSpec.Checked;
				NetworkComRouteSetting(radioButtonOtherStation.Checked);
				OtherStationSettingChanged();
			} else if (radioButtonEther.Checked == true && radioButtonEtherModule.Checked == true && radioButtonConnectHub.Checked == true) {
				radioButtonNoSpec.Enabled = true;
				radioButtonOtherStation.Enabled = true;
				radioButtonOtherStation.Checked = ! radioButtonNoSpec.Checked;
				NetworkComRouteSetting(radioButtonOtherStation.Checked);
				OtherStationSettingChanged();
			} else {
				// Every other combination forces "no station" and disables both radios, matching
				// the USB, C24, serial and direct Ethernet-module branches of SetConnectSetting,
				// which write IsOtherStation false.
				radioButtonNoSpec.Enabled = false;
				radioButtonNoSpec.Checked = true;
				radioButtonOtherStation.Enabled = false;
				radioButtonOtherStation.Checked = false;
				NetworkComRouteSetting(false);
				// Called even while disabled, so the routed boxes show "-" once NoSpec has been
				// forced on.
				OtherStationSettingChanged();
			}

			return;
		}

		#endregion

		#region "右側の設定"
		/// <summary>
		/// PLC側の接続のPLCモジュールを選択した時の右側の設定
        /// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void radioButtonPlcModule_Click(System.Object sender, System.EventArgs e)
		{
			// Same prompt pattern as the PC-side handlers but gated by isChangePlc; clicking the
			// CPU module while it is already checked changes nothing.
			RestoreCheckedOnMono(radioButtonPlcModule);
			// 右側の設定を行うかどうか
			if (radioButtonPlcModule.Checked == true) {
				// 右側の接続設定のラジオボタンをクリックした署に、右側の設定を行うかどうかのメッセージ表示を行わないようにするため
				isChangePlc = false;
			}
			if (isChangePlc == true) {
				if (canDeleteSetting() == true) {
					radioButtonPlcModule.Checked = true;
					radioButtonEtherModule.Checked = false;
					radioButtonC24.Checked = false;
					// PlcEtherSettingChanged already calls SetOtherStationSetting for either
					// module, so that method runs both inside it and on the next call.
					PlcEtherSettingChanged();

					SetOtherStationSetting();
				}
			}
			// 次の設定をやるための初期化
			isChangePlc = true;
        }

		/// <summary>
		/// PLC側の接続のEthernetモジュールを選択した時の右側の設定
        /// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void radioButtonEtherModule_Click(System.Object sender, System.EventArgs e)
		{
			// Reachable only on the Ethernet path, because SetPLCsideSetting disables this button
			// for USB and serial.
			RestoreCheckedOnMono(radioButtonEtherModule);
			// 右側の設定を行うかどうか
			if (radioButtonEtherModule.Checked == true) {
				// 右側の接続設定のラジオボタンをクリックした署に、右側の設定を行うかどうかのメッセージ表示を行わないようにするため
				isChangePlc = false;
			}
			if (isChangePlc == true) {
				if (canDeleteSetting() == true) {
					radioButtonPlcModule.Checked = false;
					radioButtonEtherModule.Checked = true;
					radioButtonC24.Checked = false;
					// Switching to the module prefills the Ethernet network and station with "1"
					// and keeps an earlier hub station unless it was "-".
					PlcEtherSettingChanged();

					SetOtherStationSetting();
				}
			}
			// 次の設定をやるための初期化
			isChangePlc = true;
		}


		/// <summary>
		/// PLC側の接続のEthernetモジュール - PLCとEthernet直結・Ethernet間ルータ経由のチェックが真に変わった時の入力可／不可を変更するメソッド
        /// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void radioButtonConnectDirect_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			// ConnectDirect and ConnectHub share groupBoxPlcEtherModule with AutoCheck on, so
			// checking either flips both and this one CheckedChanged handler fires on every switch
			// in either direction.
			PlcEtherSettingChanged();
		}

		/// <summary>
		/// PLC側の接続のEthernetモジュール - ホスト情報のIPアドレス/ホスト名入力テキストの入力可／不可を変更するメソッド
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void radioButtonIPAddress_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			// IPAddress and HostName sit together in panel4, so this single handler also catches a
			// switch to host name, including the one Load makes when restoring.
			PlcEtherSettingChanged();
		}

		/// <summary>
		/// PLC側の接続のEthernetモジュールの入力可／不可を変更するメソッド
		/// </summary>
		private void PlcEtherSettingChanged()
		{
			// With a CPU module the Ethernet and hub boxes are disabled and show "-", which
			// int.TryParse rejects; canSetValue skips them only because they are disabled.
			if (radioButtonPlcModule.Checked == true) {
				textBoxEtherNetwork.Enabled = false;
				textBoxEtherNetwork.Text = "-";
				textBoxEtherStation.Enabled = false;
				textBoxEtherStation.Text = "-";
				textBoxHubNetwork.Enabled = false;
				textBoxHubNetwork.Text = "-";
				textBoxHubStation.Enabled = false;
				textBoxHubStation.Text = "-";
				SetOtherStationSetting();
			} else if (radioButtonEtherModule.Checked == true) {
				textBoxEtherNetwork.Enabled = true;
				// Setting textBoxEtherNetwork.Text raises TextChanged when the text changes, which
				// already copies it into textBoxHubNetwork; the explicit copy that follows gives
				// the same result.
				textBoxEtherNetwork.Text = EZ_PACKET_PLC1.ToString();
				textBoxEtherStation.Enabled = true;
				textBoxEtherStation.Text = EZ_PACKET_PLC1.ToString();
				textBoxHubNetwork.Enabled = true;
				textBoxHubNetwork.Text = textBoxEtherNetwork.Text;
				textBoxHubStation.Enabled = true;
				// A hub station typed earlier is kept; only the "-" placeholder from the
				// CPU-module state is replaced, so "15" stays while "-" becomes "1".
				if (textBoxHubStation.Text == "-") {
					textBoxHubStation.Text = EZ_PACKET_PLC1.ToString();
				}
				SetOtherStationSetting();
			} else {
				// Neither module is checked (C24 or nothing): SetPLCsideSetting re-derives the PLC
				// side, and on the Ethernet path it checks the CPU module before calling back
				// here, so the recursion stops after one round.
				SetPLCsideSetting();
			}

			// Runs after either module branch, so the hub radios and address boxes follow
			// radioButtonConnectHub for both modules; with a CPU module via hub, the IP or host
			// box stays editable while hub network and station stay disabled.
			if (radioButtonConnectHub.Checked == true) {
				radioButtonIPAddress.Enabled = true;
				radioButtonHostName.Enabled = true;
				if (radioButtonIPAddress.Checked == true) {
					textBoxIPAddress.Enabled = true;
					textBoxHostName.Enabled = false;
				} else {
					textBoxHostName.Enabled = true;
					textBoxIPAddress.Enabled = false;
				}
			} else {
				// Direct connection: the hub values revert to "-" and ViaHubSetting disables them
				// together with both address boxes and radios.
				textBoxHubNetwork.Text = "-";
				textBoxHubStation.Text = "-";
				ViaHubSetting(false);
			}

			// Index 1 is what SetComboBox restores for PROTOCOL_UDPIP and what SetConnectSetting
			// turns into UDP, so a CPU module reached directly is pinned to UDP; IQR leaves the
			// choice open otherwise, other series are pinned to index 0, overriding EtherSetting's
			// Enabled.
			if (radioButtonPlcModule.Checked == true && radioButtonConnectDirect.Checked == true) {
				comboBoxEtherProtocol.SelectedIndex = 1;
				comboBoxEtherProtocol.Enabled = false;
			} else if (melsecCpuDefine.series == Define.CPU_SERIES.IQR) {
				comboBoxEtherProtocol.Enabled = true;
			} else {
				comboBoxEtherProtocol.SelectedIndex = 0;
				comboBoxEtherProtocol.Enabled = false;
			}

			return;
		}

		/// <summary>
		/// 括弧内に入れる伝送経路 - 指定なしを押した場合のメソッド
        /// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void radioButtonNoSpec_Click(System.Object sender, System.EventArgs e)
		{
			// Clicking "no station" while it is selected does nothing; otherwise, after a Yes, the
			// pair is set by hand and the routed boxes are reset to "-".
			RestoreCheckedOnMono(radioButtonNoSpec);
			// 右側の設定を行うかどうか
			if (radioButtonNoSpec.Checked == true) {
				// 右側の接続設定のラジオボタンをクリックした署に、右側の設定を行うかどうかのメッセージ表示を行わないようにするため
				isChangePlc = false;
			}
			// Uses isChangePlc, the same flag as the PLC-side buttons, and resets it to true
			// afterwards.
			if (isChangePlc == true) {
				if (canDeleteSetting() == true) {
					radioButtonNoSpec.Checked = true;
					radioButtonOtherStation.Checked = false;
					OtherStationSettingChanged();
				}
			}
			// 次の設定をやるための初期化
			isChangePlc = true;
		}

		/// <summary>
		/// 括弧内に入れる伝送経路 - 他局を指定するを押した場合のメソッド
        /// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void radioButtonOtherStation_Click(System.Object sender, System.EventArgs e)
		{
			// On Yes the routed network and station are refilled with "1" even if they held other
			// numbers.
			RestoreCheckedOnMono(radioButtonOtherStation);
			// 右側の設定を行うかどうか
			if (radioButtonOtherStation.Checked == true) {
				// 右側の接続設定のラジオボタンをクリックした署に、右側の設定を行うかどうかのメッセージ表示を行わないようにするため
				isChangePlc = false;
			}
			if (isChangePlc == true) {
				if (canDeleteSetting() == true) {
					radioButtonNoSpec.Checked = false;
					radioButtonOtherStation.Checked = true;
					OtherStationSettingChanged();
				}
			}
			// 次の設定をやるための初期化
			isChangePlc = true;
		}

		/// <summary>
		/// 括弧内に入れる伝送経路(通信経路)のメソッド
		/// </summary>
        private void OtherStationSettingChanged()
		{
			// When neither radio is checked, the boxes keep both their text and Enabled state.
			if (radioButtonNoSpec.Checked == true) {
				textBoxCCIECNetwork.Enabled = false;
				textBoxCCIECNetwork.Text = "-";
				textBoxCCIEStation.Enabled = false;
				textBoxCCIEStation.Text = "-";
			} else if (radioButtonOtherStation.Checked == true) {
				textBoxCCIECNetwork.Enabled = true;
				textBoxCCIECNetwork.Text = EZ_PACKET_PLC1.ToString();
				textBoxCCIEStation.Enabled = true;
				textBoxCCIEStation.Text = EZ_PACKET_PLC1.ToString();
			}

			return;
		}

		#endregion

		#region "共通メソッド群"

		/// <summary>
		/// 接続設定を行うと設定が削除されることをユーザに対して問いかける。
		/// OKが押されると右側の設定を行う。
		/// </summary>
		/// <returns></returns>
		private bool canDeleteSetting()
		{
			// The message is fetched by resource key and the dialog title is reused as the box
			// caption.
			string message = CommonMessageUtil.GetCommonResString("CSGL_SETTING_CHANGE_MSG"); // 接続設定を変更すると、右側の接続設定は最初からやり直しになりますが、よろしいでしょうか？
			DialogResult msgBoxResult = MessageBox.Show(message, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation); // MessageBox.Show
			// Only Yes returns true; otherwise the calling click handler leaves every control
			// untouched.
			if (msgBoxResult == DialogResult.Yes) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// テキストボックスのKeyPressイベント - Ethernetパネル - ネットワーク番号
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void textBoxEtherNetwork_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// RangeChecker decides through e which keystrokes to reject; the numeric range is
			// checked only at OK in canSetValue.
			RangeChecker.KeyPressDecNumCheck(e);
		}

		private void textBoxEtherNetwork_TextChanged(System.Object sender, System.EventArgs e)
		{
			// textBoxHubNetwork is read-only, so it shows whatever the Ethernet network box holds;
			// the mirror also fires when code writes "-" or the saved SourceNetworkNumber, before
			// SetTextBox overwrites the hub value in the hub case.
			textBoxHubNetwork.Text = textBoxEtherNetwork.Text;
		}

		/// <summary>
		/// テキストボックスのKeyPressイベント - Ethernetパネル - Ethernet局番
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void textBoxEtherStation_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			RangeChecker.KeyPressDecNumCheck(e);
		}

		/// <summary>
		/// テキストボックスのKeyPressイベント - 伝送経路パネル - 局番
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void textBoxHubStation_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			RangeChecker.KeyPressDecNumCheck(e);
		}

		/// <summary>
		/// テキストボックスのKeyPressイベント - 伝送経路パネル - IPアドレス
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void textBoxIPAddress_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// The IP box uses a separate key filter; the four-part structure and each part's 0-255
			// range are verified in canSetValue.
			RangeChecker.KeyPressIPAddresCheck(e);
		}

		/// <summary>
		/// テキストボックスのKeyPressイベント - C24パネル - 局番
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void textBoxC24Station_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			RangeChecker.KeyPressDecNumCheck(e);
		}

		/// <summary>
		/// テキストボックスのKeyPressイベント - ホスト局設定パネル - 通信監視時間
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void textBoxCheckTime_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			RangeChecker.KeyPressDecNumCheck(e);
		}

		/// <summary>
		/// テキストボックスのKeyPressイベント - 局指定設定 - ネットワーク番号
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void textBoxCCIECNetwork_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			RangeChecker.KeyPressDecNumCheck(e);
		}

		/// <summary>
		/// テキストボックスのKeyPressイベント - 局指定設定 - 局番
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void textBoxCCIEStation_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			RangeChecker.KeyPressDecNumCheck(e);
		}

		#endregion


		#region "OK,Cancelボタンのイベント"

		// <OK,Cancelボタンのイベント>

		/// <summary>
		/// キャンセルボタン接続メソッド
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonCancel_Click(System.Object sender, System.EventArgs e)
		{
			// buttonCancel already carries DialogResult.Cancel and is the form's CancelButton; the
			// driver config is not touched on this path.
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// OKボタン接続メソッド
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonOk_Click(System.Object sender, System.EventArgs e)
		{
			// InitializeComponent gives buttonOk DialogResult.OK, so resetting to None on a failed
			// check is what keeps the dialog open; the config is written only after validation,
			// since SetConnectSetting's Convert.ToInt32 calls would throw on "-" or blank text.
			if (canSetValue())
			{
				SetConnectSetting();
				this.DialogResult = DialogResult.OK;
			}
			else
			{
				this.DialogResult = DialogResult.None;
			}
		}

		/// <summary>
		/// 値設定可能メソッド
		/// </summary>
		/// <returns></returns>
		private bool canSetValue()
		{
			// Checks enabled fields in a fixed order and returns false at the first failure after
			// its message is shown, so the user sees at most one box per OK press.
			string errMsg = CommonMessageUtil.GetCommonResString("CSGL_VALUE_OVER_MSG"); // '%d' 以上 '%d' 以下の範囲にする必要があります。
			string errMsgBlank = CommonMessageUtil.GetCommonResString("CSGL_VALUE_BLANK_MSG"); // 値が入力されていません。
			if (textBoxEtherNetwork.Enabled)
			{
				if ( ! isValueRange(textBoxEtherNetwork.Text, ETHER_NETWORK_MIN, ETHER_NETWORK_MAX, errMsg, errMsgBlank, label5.Text))
				{
					return false;
				}
			}
			if (textBoxEtherStation.Enabled)
			{
				if ( ! isValueRange(textBoxEtherStation.Text, ETHER_STATION_MIN, ETHER_STATION_MAX, errMsg, errMsgBlank, label6.Text))
				{
					return false;
				}
			}
			// Because the hub network mirrors the Ethernet network, an Ethernet module via hub
			// checks the same number twice against 1-239 unless SetTextBox loaded a different
			// saved value.
			if (textBoxHubNetwork.Enabled)
			{
				if ( ! isValueRange(textBoxHubNetwork.Text, HUB_NETWORK_MIN, HUB_NETWORK_MAX, errMsg, errMsgBlank, label10.Text))
				{
					return false;
				}
			}
			if (textBoxHubStation.Enabled)
			{
				if ( ! isValueRange(textBoxHubStation.Text, HUB_STATION_MIN, HUB_STATION_MAX, errMsg, errMsgBlank, label11.Text))
				{
					return false;
				}
			}
			if (textBoxIPAddress.Enabled)
			{
				// IPアドレスを"."で分割して取得
				string[] ipaArray = textBoxIPAddress.Text.Split(CHAR_PERIODE);
				// Split keeps empty parts: "1.2.3" gives 3 parts and fails here, while "1.2.3."
				// gives 4 with an empty last one that isValueRange reports as blank.
				if (ipaArray.Length != 4)
				{
					// IPアドレスが範囲が指定と違っていると設定不可
					string warning = string.Format(CommonMessageUtil.GetCommonResString("CSGL_VALUE_OVER_MSG"), radioButtonIPAddress.Text);
					// Uses the range message with only the item name filled in, as isValueRange
					// does.
					DialogResult msgBoxResult = MessageBox.Show(warning, this.Text , MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				} else {
					for (int idx = 0; idx < 4; idx++)
					{
						if ( ! isValueRange(ipaArray[idx], IP_ADDRESS_MIN, IP_ADDRESS_MAX, errMsg, errMsgBlank, radioButtonIPAddress.Text))
						{
							return false;
						}
					}
				}
			}
			if (textBoxC24Station.Enabled)
			{
				if ( ! isValueRange(textBoxC24Station.Text, C24_STATION_MIN, C24_STATION_MAX, errMsg, errMsgBlank, label12.Text))
				{
					return false;
				}
			}

			// Checked whatever connection is chosen, because every SetConnectSetting branch
			// converts textBoxCheckTime into TimeOut.
			if ( ! isValueRange(textBoxCheckTime.Text, CHECK_TIME_MIN, CHECK_TIME_MAX, errMsg, errMsgBlank, label20.Text))
			{
				return false;
			}

			if (textBoxCCIECNetwork.Enabled)
			{
				if ( ! isValueRange(textBoxCCIECNetwork.Text, CCIEC_NETWORK_MIN, CCIEC_NETWORK_MAX, errMsg, errMsgBlank, label25.Text))
				{
					return false;
				}
			}
			if (textBoxCCIEStation.Enabled)
			{
				if ( ! isValueRange(textBoxCCIEStation.Text, CCIEC_STATION_MIN, CCIEC_STATION_MAX, errMsg, errMsgBlank, label26.Text))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// 値範囲チェックメソッド
		/// </summary>
		/// <param name="value"></param>
		/// <param name="valueMin"></param>
		/// <param name="valueMax"></param>
		/// <param name="errMsg"></param>
		/// <returns></returns>
		private bool isValueRange(int value, int valueMin, int valueMax, string errMsg)
		{
			if (value < valueMin || value > valueMax)
			{
				// 範囲外の場合は設定不可
				errMsg = string.Format(errMsg, valueMin, valueMax);
				DialogResult msgBoxResult = MessageBox.Show(errMsg, this.Text , MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}
			return true;
		}

		/// <summary>
		/// 値範囲チェックメソッド
		/// </summary>
		/// <param name="input"></param>
		/// <param name="valueMin"></param>
		/// <param name="valueMax"></param>
		/// <param name="errMsg"></param>
		/// <param name="errMsgBlank"></param>
		/// <param name="itemName">メッセージの {0} に入れる項目名</param>
		/// <returns></returns>
		private bool isValueRange(string input, int valueMin, int valueMax, string errMsg, string errMsgBlank, string itemName)
		{
			// Blank text gets its own message; a failed parse, such as the "-" placeholder, and
			// values outside the inclusive bounds both show errMsg with itemName as {0}; with
			// bounds 0 and 31, "31" passes and "32" fails.
			int value;

			if (string.IsNullOrEmpty(input))
			{
				// 空白の場合は設定不可
				DialogResult msgBoxResult = MessageBox.Show(string.Format(errMsgBlank, itemName), this.Text , MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			// The default integer style accepts a leading sign and surrounding white space, so "
			// 5" parses as 5 and "-5" parses but then fails the range test.
			bool isNumber = int.TryParse(input, out value);

			if ( ! isNumber || value < valueMin || value > valueMax)
			{
				// 範囲外の場合は設定不可
				errMsg = string.Format(errMsg, itemName);
				DialogResult msgBoxResult = MessageBox.Show(errMsg, this.Text , MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}
			return true;
		}

		#endregion
		#region "接続設定Ver3.0接続方法メソッド1"

		// <接続設定Ver3.0の接続方法>

		/// <summary>
		/// 接続設定Ver3.0の接続方法
		/// </summary>
		private void SetConnectSetting()
		{
			// Runs only after canSetValue, so each text box converted below was enabled and
			// range-checked. The CPU type is copied for every path; then the first branch whose
			// radio combination matches writes the driver fields, and if none matches only these
			// two change.
			ezpartsDriverConfig.CpuTypeStr = melsecCpuDefine.typeStrGUI;
			ezpartsDriverConfig.CpuType = melsecCpuDefine.typeId;

			// 局にアクセスする設定をした場合、ネットワークNo. と局番と対象マルチCPUの設定は共通で行われる
			if (radioButtonUsb.Checked)
			{
				// さらに、[USB]ボタンがチェックされている場合、以下の設定が行われる。
				ezpartsDriverConfig.NetworkNumber = 0; // ネットワーク番号
				// The pair NetworkNumber 0 / StationNumber 255 appears in each branch that doesn't
				// take the target station from the form.
				ezpartsDriverConfig.StationNumber = IP_ADDRESS_MAX; // CPU毎設定
				ezpartsDriverConfig.UnitNumber = 0; // 局番未使用

				ezpartsDriverConfig.ConnectUnitNumber = 0; // ドライブ情報ファイルに伝送経路はない

				// 対象マルチCPUの値を読み込んで局號の入力を行う。
				int target_Plc = comboBoxTargetPlc.SelectedIndex;
				// Index -1 matches no case and leaves IONumber at its previous value;
				// ResetComboBox's index 0 normally prevents that. Index 2, for example, writes
				// EZ_IO_NUMBER_2.
				switch (target_Plc)
				{
					case 0: // なし
						ezpartsDriverConfig.IONumber = EZ_IO_NATHING;
						break;
					case 1:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_1;
						break;
					case 2:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_2;
						break;
					case 3:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_3;
						break;
					case 4:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_4;
						break;
				}

				// The USB unit type follows the series, UNIT_RUSB for IQR and UNIT_FXVUSB
				// otherwise, and Load maps both back to the USB button.
				if (melsecCpuDefine.series == Define.CPU_SERIES.IQR)
				{
					ezpartsDriverConfig.UnitType = System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_RUSB);
				}
				else
				{
					ezpartsDriverConfig.UnitType = System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_FXVUSB);
				}
				ezpartsDriverConfig.PacketType = EZ_PACKET_PLC1;
				ezpartsDriverConfig.ProtocolType = System.Convert.ToInt32(MelsecEasysocketDefine.PROTOCOL_TYPE.PROTOCOL_USB);
                ezpartsDriverConfig.PortNumber = 1;
                ezpartsDriverConfig.BaudRate = 0;
                ezpartsDriverConfig.DataBits = 0;
                ezpartsDriverConfig.Parity = 0;
                ezpartsDriverConfig.StopBits = 0;
                ezpartsDriverConfig.Control = 0;
                ezpartsDriverConfig.HostAddress = null;
				ezpartsDriverConfig.CpuTimeOut = 0;
				// Seconds to milliseconds: the default "30" becomes 30000.
				ezpartsDriverConfig.TimeOut = 1000 * System.Convert.ToInt32(textBoxCheckTime.Text);
				ezpartsDriverConfig.SumCheck = 0; // 使用不可
				ezpartsDriverConfig.SourceNetworkNumber = 0; // Ethernetパネルの情報
				ezpartsDriverConfig.SourceStationNumber = 0; // Ethernetパネルの情報
				ezpartsDriverConfig.DestinationPortNumber = 0;
				ezpartsDriverConfig.DestinationIONumber = 0;
				ezpartsDriverConfig.MultiDropChannelNumber = 0;
				ezpartsDriverConfig.ThroughNetworkType = 0;
				ezpartsDriverConfig.IntelligentPreferenceBit = 0;
				// The DID/DSID bits are 1 for IQR over USB and 0 otherwise; the C24 and Ethernet
				// branches write 1 for any series, the CPU-module serial branch 0.
				if (melsecCpuDefine.series == Define.CPU_SERIES.IQR)
				{
					ezpartsDriverConfig.DidPropertyBit = 1;
					ezpartsDriverConfig.DsidPropertyBit = 1;
				}
				else
				{
					ezpartsDriverConfig.DidPropertyBit = 0;
					ezpartsDriverConfig.DsidPropertyBit = 0;
				}
				ezpartsDriverConfig.IsOtherStation = false; // 局指定なし
				ezpartsDriverConfig.HostNetworkNumber = 0; // 局指定用の経由のネットワーク番号
				ezpartsDriverConfig.HostStationNumber = IP_ADDRESS_MAX; // 局指定用の経由局番
			}
			else if (radioButtonC24.Checked)
			{
				ezpartsDriverConfig.NetworkNumber = 0; // ネットワーク番号
				ezpartsDriverConfig.StationNumber = IP_ADDRESS_MAX; // CPU毎設定
				ezpartsDriverConfig.UnitNumber = 0; // 局番未使用
				// SetTextBox reads this back from ConnectUnitNumber when serial is selected.
				ezpartsDriverConfig.ConnectUnitNumber = System.Convert.ToInt32(textBoxC24Station.Text); // C24局番

				// 対象マルチCPUの値を読み込んで局號の入力を行う。
				int target_Plc = comboBoxTargetPlc.SelectedIndex;
				switch (target_Plc)
				{
					case 0: // なし
						ezpartsDriverConfig.IONumber = EZ_IO_NATHING;
						break;
					case 1:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_1;
						break;
					case 2:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_2;
						break;
					case 3:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_3;
						break;
					case 4:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_4;
						break;
				}
				ezpartsDriverConfig.UnitType = System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_RJ71C24);
				ezpartsDriverConfig.PacketType = EZ_PACKET_PLC1;
				ezpartsDriverConfig.ProtocolType = System.Convert.ToInt32(MelsecEasysocketDefine.PROTOCOL_TYPE.PROTOCOL_SERIAL);
				// The port is the COM item's text after its first three characters; SetComboBox
				// restores it as index PortNumber - 1, so for a round trip item i must carry
				// number i + 1.
				ezpartsDriverConfig.PortNumber = System.Convert.ToInt32(comboBoxSerialComPort.Text.Substring(3));
				// Index 4, the default, gives 115200; an index outside 0-4 leaves BaudRate
				// unchanged.
				switch (comboBoxSerialTransSpeed.SelectedIndex)
				{
					case 0:
						ezpartsDriverConfig.BaudRate = EZ_CBR_9600;
						break;
					case 1:
						ezpartsDriverConfig.BaudRate = EZ_CBR_19200;
						break;
					case 2:
						ezpartsDriverConfig.BaudRate = EZ_CBR_38400;
						break;
					case 3:
						ezpartsDriverConfig.BaudRate = EZ_CBR_57600;
						break;
					case 4:
						ezpartsDriverConfig.BaudRate = EZ_CBR_115200;
						break;
				}
				ezpartsDriverConfig.DataBits = 8; // 全局共通で「 8 」
				ezpartsDriverConfig.Parity = EZ_PARITY_ODDPARITY;
				ezpartsDriverConfig.StopBits = EZ_STOPBIT_ONESTOPBIT;
				ezpartsDriverConfig.Control = EZ_TRC_DTR;
				ezpartsDriverConfig.HostAddress = null; // 空白
				ezpartsDriverConfig.CpuTimeOut = 0;
				ezpartsDriverConfig.TimeOut = 1000 * System.Convert.ToInt32(textBoxCheckTime.Text);
				ezpartsDriverConfig.SumCheck = 0;
				ezpartsDriverConfig.SourceNetworkNumber = 0; // Ethernetパネルの情報
				ezpartsDriverConfig.SourceStationNumber = 0; // Ethernetパネルの情報
				ezpartsDriverConfig.DestinationPortNumber = 0;
				ezpartsDriverConfig.DestinationIONumber = 0;
				ezpartsDriverConfig.MultiDropChannelNumber = 0;
				ezpartsDriverConfig.ThroughNetworkType = 0;
				ezpartsDriverConfig.IntelligentPreferenceBit = 0;
				ezpartsDriverConfig.DidPropertyBit = 1;
				ezpartsDriverConfig.DsidPropertyBit = 1;
				ezpartsDriverConfig.IsOtherStation = false; // 局指定なし
				ezpartsDriverConfig.HostNetworkNumber = 0; // 局指定用の経由のネットワーク番号
				ezpartsDriverConfig.HostStationNumber = IP_ADDRESS_MAX; // 局指定用の経由局番
			}
			else if (radioButtonEther.Checked && radioButtonEtherModule.Checked && radioButtonConnectHub.Checked) {
				// With a routed station the target goes to NetworkNumber/StationNumber and the hub
				// values become the Host numbers; without one, the hub values are the target. For
				// example, routed 2/5 via hub 1/3 gives Network 2, Station 5, HostNetwork 1,
				// HostStation 3.
				if (radioButtonOtherStation.Checked)
				{
					ezpartsDriverConfig.IsOtherStation = true; // 局指定あり
					ezpartsDriverConfig.NetworkNumber = System.Convert.ToInt32(textBoxCCIECNetwork.Text);
					ezpartsDriverConfig.StationNumber = System.Convert.ToInt32(textBoxCCIEStation.Text);
					ezpartsDriverConfig.HostNetworkNumber = System.Convert.ToInt32(textBoxHubNetwork.Text);
					ezpartsDriverConfig.HostStationNumber = System.Convert.ToInt32(textBoxHubStation.Text);
				}
				else
				{
					ezpartsDriverConfig.IsOtherStation = false; // 局指定なし
					ezpartsDriverConfig.HostNetworkNumber = 0; // 局指定用の経由のネットワーク番号
					ezpartsDriverConfig.HostStationNumber = IP_ADDRESS_MAX; // 局指定用の経由局番
					ezpartsDriverConfig.NetworkNumber = System.Convert.ToInt32(textBoxHubNetwork.Text);
					ezpartsDriverConfig.StationNumber = System.Convert.ToInt32(textBoxHubStation.Text);
				}
				ezpartsDriverConfig.UnitNumber = 0; // 局番未使用
				ezpartsDriverConfig.ConnectUnitNumber = 0; // 局番未使用

				// 対象マルチCPUの値を読み込んで局號の入力を行う。
				int target_Plc = comboBoxTargetPlc.SelectedIndex;
				switch (target_Plc)
				{
					case 0: // なし
						ezpartsDriverConfig.IONumber = EZ_IO_NATHING;
						break;
					case 1:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_1;
						break;
					case 2:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_2;
						break;
					case 3:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_3;
						break;
					case 4:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_4;
						break;
				}
				ezpartsDriverConfig.UnitType = System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_RJ71EN71);
				ezpartsDriverConfig.PacketType = EZ_PACKET_PLC1;
				// Index 0 selects TCP with destination port 5002, index 1 UDP with 5001; any other
				// index leaves ProtocolType and both ports unchanged.
				switch (comboBoxEtherProtocol.SelectedIndex)
				{
					case 0:
						ezpartsDriverConfig.ProtocolType = System.Convert.ToInt32(MelsecEasysocketDefine.PROTOCOL_TYPE.PROTOCOL_TCPIP);
						ezpartsDriverConfig.PortNumber = 0;
						ezpartsDriverConfig.DestinationPortNumber = EZ_PORT_NUM_E71_TCP;
						break;
					case 1:
						ezpartsDriverConfig.ProtocolType = System.Convert.ToInt32(MelsecEasysocketDefine.PROTOCOL_TYPE.PROTOCOL_UDPIP);
						ezpartsDriverConfig.PortNumber = 0;
						ezpartsDriverConfig.DestinationPortNumber = EZ_PORT_NUM_E71_UDP;
						break;
				}
				ezpartsDriverConfig.BaudRate = 0;
				ezpartsDriverConfig.DataBits = 0;
				ezpartsDriverConfig.Parity = 0;
				ezpartsDriverConfig.StopBits = 0;
				ezpartsDriverConfig.Control = 0;
				if (radioButtonIPAddress.Checked)
				{
					ezpartsDriverConfig.HostAddress = textBoxIPAddress.Text;
				}
				else
				{
					ezpartsDriverConfig.HostAddress = textBoxHostName.Text;
				}
				ezpartsDriverConfig.CpuTimeOut = 0;
				ezpartsDriverConfig.TimeOut = 1000 * System.Convert.ToInt32(textBoxCheckTime.Text);
				ezpartsDriverConfig.SumCheck = 0;
				// The source network and station come from the Ethernet panel only on
				// Ethernet-module paths; CPU-module paths write 0 for both.
				ezpartsDriverConfig.SourceNetworkNumber = System.Convert.ToInt32(textBoxEtherNetwork.Text);
				ezpartsDriverConfig.SourceStationNumber = System.Convert.ToInt32(textBoxEtherStation.Text);
				ezpartsDriverConfig.DestinationIONumber = 0;
				ezpartsDriverConfig.MultiDropChannelNumber = 0;
				ezpartsDriverConfig.ThroughNetworkType = 0;
				ezpartsDriverConfig.IntelligentPreferenceBit = 0;
				ezpartsDriverConfig.DidPropertyBit = 1;
				ezpartsDriverConfig.DsidPropertyBit = 1;
			}
			else if (radioButtonEther.Checked && radioButtonEtherModule.Checked && radioButtonConnectDirect.Checked) {
				ezpartsDriverConfig.NetworkNumber = System.Convert.ToInt32(textBoxEtherNetwork.Text); // ネットワーク番号
				ezpartsDriverConfig.StationNumber = System.Convert.ToInt32(textBoxEtherStation.Text); // ステーション番号
				ezpartsDriverConfig.UnitNumber = 0; // 局番未使用
				ezpartsDriverConfig.ConnectUnitNumber = 0; // 局番未使用

				// 対象マルチCPUの値を読み込んで局號の入力を行う。
				int target_Plc = comboBoxTargetPlc.SelectedIndex;
				switch (target_Plc)
				{
					case 0: // なし
						ezpartsDriverConfig.IONumber = EZ_IO_NATHING;
						break;
					case 1:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_1;
						break;
					case 2:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_2;
						break;
					case 3:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_3;
						break;
					case 4:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_4;
						break;
				}
				ezpartsDriverConfig.UnitType = System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_RJ71EN71_DIRECT);
				ezpartsDriverConfig.PacketType = EZ_PACKET_PLC1;
				ezpartsDriverConfig.ProtocolType = System.Convert.ToInt32(MelsecEasysocketDefine.PROTOCOL_TYPE.PROTOCOL_UDPIP);
				ezpartsDriverConfig.PortNumber = 0;
				ezpartsDriverConfig.BaudRate = 0;
				ezpartsDriverConfig.DataBits = 0;
				ezpartsDriverConfig.Parity = 0;
				ezpartsDriverConfig.StopBits = 0;
				ezpartsDriverConfig.Control = 0;
				// A fixed address text is written instead of a typed one, since both address boxes
				// are disabled on this path.
				ezpartsDriverConfig.HostAddress = STR_IP_ADDRESS_MAX;
				ezpartsDriverConfig.CpuTimeOut = 0;
				ezpartsDriverConfig.TimeOut = 1000 * System.Convert.ToInt32(textBoxCheckTime.Text);
				ezpartsDriverConfig.SumCheck = 0;
				ezpartsDriverConfig.SourceNetworkNumber = System.Convert.ToInt32(textBoxEtherNetwork.Text);
				ezpartsDriverConfig.SourceStationNumber = System.Convert.ToInt32(textBoxEtherStation.Text);
				// The direct Ethernet module always uses EZ_PORT_NUM_E71_DIR over UDP, with no
				// protocol choice.
				ezpartsDriverConfig.DestinationPortNumber = EZ_PORT_NUM_E71_DIR;
				ezpartsDriverConfig.DestinationIONumber = 0;
				ezpartsDriverConfig.ConnectUnitNumber = 0;
				ezpartsDriverConfig.MultiDropChannelNumber = 0;
				ezpartsDriverConfig.ThroughNetworkType = 0;
				ezpartsDriverConfig.IntelligentPreferenceBit = 0;
				ezpartsDriverConfig.DidPropertyBit = 1;
				ezpartsDriverConfig.DsidPropertyBit = 1;
				ezpartsDriverConfig.IsOtherStation = false; // 局指定なし
				ezpartsDriverConfig.HostNetworkNumber = 0; // 局指定用の経由のネットワーク番号
				ezpartsDriverConfig.HostStationNumber = IP_ADDRESS_MAX; // 局指定用の経由局番
}
			else if (radioButtonEther.Checked && radioButtonPlcModule.Checked && radioButtonConnectHub.Checked) {
				if (radioButtonOtherStation.Checked)
				{
					ezpartsDriverConfig.IsOtherStation = true; // 局指定あり
					ezpartsDriverConfig.NetworkNumber = System.Convert.ToInt32(textBoxCCIECNetwork.Text);
					ezpartsDriverConfig.StationNumber = System.Convert.ToInt32(textBoxCCIEStation.Text);
					ezpartsDriverConfig.HostNetworkNumber = 0;
					ezpartsDriverConfig.HostStationNumber = IP_ADDRESS_MAX;
				}
				else
				{
					ezpartsDriverConfig.IsOtherStation = false; // 局指定なし
					ezpartsDriverConfig.HostNetworkNumber = 0; // 局指定用の経由のネットワーク番号
					ezpartsDriverConfig.HostStationNumber = IP_ADDRESS_MAX; // 局指定用の経由局番
					ezpartsDriverConfig.NetworkNumber = 0;
					ezpartsDriverConfig.StationNumber = IP_ADDRESS_MAX;
				}
				ezpartsDriverConfig.UnitNumber = 0; // 局番未使用
				ezpartsDriverConfig.ConnectUnitNumber = 0; // 局番未使用

				// 対象マルチCPUの値を読み込んで局號の入力を行う。
				int target_Plc = comboBoxTargetPlc.SelectedIndex;
				switch (target_Plc)
				{
					case 0: // なし
						ezpartsDriverConfig.IONumber = EZ_IO_NATHING;
						break;
					case 1:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_1;
						break;
					case 2:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_2;
						break;
					case 3:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_3;
						break;
					case 4:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_4;
						break;
				}

				// CPU module via hub: UNIT_RETHER for IQR, UNIT_FXVETHER otherwise; Load maps both
				// back to Ethernet, CPU module and hub.
				if (melsecCpuDefine.series == Define.CPU_SERIES.IQR)
				{
					ezpartsDriverConfig.UnitType = System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_RETHER);
				}
				else
				{
					ezpartsDriverConfig.UnitType = System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_FXVETHER);
				}
				ezpartsDriverConfig.PacketType = EZ_PACKET_PLC1;
				// The TCP port follows the series, 5007 for IQR and 5562 otherwise, while UDP is
				// 5006 for both; for other series PlcEtherSettingChanged pins the combo to index 0
				// whenever it runs.
				switch (comboBoxEtherProtocol.SelectedIndex)
				{
					case 0:
						ezpartsDriverConfig.ProtocolType = System.Convert.ToInt32(MelsecEasysocketDefine.PROTOCOL_TYPE.PROTOCOL_TCPIP);
						if (melsecCpuDefine.series == Define.CPU_SERIES.IQR)
						{
							ezpartsDriverConfig.DestinationPortNumber = EZ_PORT_NUM_ETHER_TCP;
						}
						else
						{
							ezpartsDriverConfig.DestinationPortNumber = EZ_PORT_NUM_ETHER_TCP_FXV;
						}
						break;
					case 1:
						ezpartsDriverConfig.ProtocolType = System.Convert.ToInt32(MelsecEasysocketDefine.PROTOCOL_TYPE.PROTOCOL_UDPIP);
						ezpartsDriverConfig.DestinationPortNumber = EZ_PORT_NUM_ETHER_UDP;
						break;
				}
				ezpartsDriverConfig.PortNumber = 0;
				ezpartsDriverConfig.BaudRate = 0;
				ezpartsDriverConfig.DataBits = 0;
				ezpartsDriverConfig.Parity = 0;
				ezpartsDriverConfig.StopBits = 0;
				ezpartsDriverConfig.Control = 0;
				if (radioButtonIPAddress.Checked)
				{
					ezpartsDriverConfig.HostAddress = textBoxIPAddress.Text;
				}
				else
				{
					ezpartsDriverConfig.HostAddress = textBoxHostName.Text;
				}
				ezpartsDriverConfig.CpuTimeOut = 0;
				ezpartsDriverConfig.TimeOut = 1000 * System.Convert.ToInt32(textBoxCheckTime.Text);
				ezpartsDriverConfig.SumCheck = 0;
				// A CPU module takes no source network or station from the form.
				ezpartsDriverConfig.SourceNetworkNumber = 0;
				ezpartsDriverConfig.SourceStationNumber = 0;
				ezpartsDriverConfig.DestinationIONumber = 0;
				ezpartsDriverConfig.MultiDropChannelNumber = 0;
				ezpartsDriverConfig.ThroughNetworkType = 0;
				ezpartsDriverConfig.IntelligentPreferenceBit = 0;
				ezpartsDriverConfig.DidPropertyBit = 1;
				ezpartsDriverConfig.DsidPropertyBit = 1;
			}
			else if (radioButtonEther.Checked && radioButtonPlcModule.Checked && radioButtonConnectDirect.Checked) {
				if (radioButtonOtherStation.Checked)
				{
					ezpartsDriverConfig.IsOtherStation = true; // 局指定あり
					ezpartsDriverConfig.NetworkNumber = System.Convert.ToInt32(textBoxCCIECNetwork.Text);
					ezpartsDriverConfig.StationNumber = System.Convert.ToInt32(textBoxCCIEStation.Text);
					ezpartsDriverConfig.HostNetworkNumber = 0;
					ezpartsDriverConfig.HostStationNumber = IP_ADDRESS_MAX;
				}
				else
				{
					ezpartsDriverConfig.IsOtherStation = false; // 局指定なし
					ezpartsDriverConfig.HostNetworkNumber = 0; // 局指定用の経由のネットワーク番号
					ezpartsDriverConfig.HostStationNumber = IP_ADDRESS_MAX; // 局指定用の経由局番
					ezpartsDriverConfig.NetworkNumber = 0;
					ezpartsDriverConfig.StationNumber = IP_ADDRESS_MAX;
				}
				ezpartsDriverConfig.UnitNumber = 0; // 局番未使用
				ezpartsDriverConfig.ConnectUnitNumber = 0; // 局番未使用

				// 対象マルチCPUの値を読み込んで局號の入力を行う。
				int target_Plc = comboBoxTargetPlc.SelectedIndex;
				switch (target_Plc)
				{
					case 0: // なし
						ezpartsDriverConfig.IONumber = EZ_IO_NATHING;
						break;
					case 1:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_1;
						break;
					case 2:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_2;
						break;
					case 3:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_3;
						break;
					case 4:
						ezpartsDriverConfig.IONumber = EZ_IO_NUMBER_4;
						break;
				}

				// Unit type and destination port both follow the series: UNIT_RNETHER_DIRECT with
				// 5008 for IQR, UNIT_FXVETHER_DIRECT with 5560 otherwise, always over UDP.
				if (melsecCpuDefine.series == Define.CPU_SERIES.IQR)
				{
					ezpartsDriverConfig.UnitType = System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_RNETHER_DIRECT);
				}
				else
				{
					ezpartsDriverConfig.UnitType = System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_FXVETHER_DIRECT);
				}
				ezpartsDriverConfig.PacketType = EZ_PACKET_PLC1;
				ezpartsDriverConfig.ProtocolType = System.Convert.ToInt32(MelsecEasysocketDefine.PROTOCOL_TYPE.PROTOCOL_UDPIP);
				ezpartsDriverConfig.PortNumber = 0;
				ezpartsDriverConfig.BaudRate = 0;
				ezpartsDriverConfig.DataBits = 0;
				ezpartsDriverConfig.Parity = 0;
				ezpartsDriverConfig.StopBits = 0;
				ezpartsDriverConfig.Control = 0;
				ezpartsDriverConfig.HostAddress = STR_IP_ADDRESS_MAX;
				ezpartsDriverConfig.CpuTimeOut = 0;
				ezpartsDriverConfig.TimeOut = 1000 * System.Convert.ToInt32(textBoxCheckTime.Text);
				ezpartsDriverConfig.SumCheck = 0;
				ezpartsDriverConfig.SourceNetworkNumber = 0;
				ezpartsDriverConfig.SourceStationNumber = 0;
				if (melsecCpuDefine.series == Define.CPU_SERIES.IQR)
				{
					ezpartsDriverConfig.DestinationPortNumber = EZ_PORT_NUM_ETHER_DIR;
				}
				else
				{
					ezpartsDriverConfig.DestinationPortNumber = EZ_PORT_NUM_ETHER_DIR_FXV;
				}
				ezpartsDriverConfig.DestinationIONumber = 0;
				ezpartsDriverConfig.MultiDropChannelNumber = 0;
				ezpartsDriverConfig.ThroughNetworkType = 0;
				ezpartsDriverConfig.IntelligentPreferenceBit = 0;
				ezpartsDriverConfig.DidPropertyBit = 1;
				ezpartsDriverConfig.DsidPropertyBit = 1;
			}
			else if (radioButtonSerial.Checked && radioButtonPlcModule.Checked)
			{
                ezpartsDriverConfig.NetworkNumber = 0; // ネットワーク番号
                ezpartsDriverConfig.StationNumber = IP_ADDRESS_MAX; // CPU毎設定
                ezpartsDriverConfig.UnitNumber = 0; // 常に0
                ezpartsDriverConfig.ConnectUnitNumber = 0; // 伝送経路設定
                // No target CPU is written here, whatever comboBoxTargetPlc shows.
                ezpartsDriverConfig.IONumber = EZ_IO_NATHING; // 対象PLCなし
                // Only non-IQR series reach this branch, because SetPLCsideSetting checks C24
                // instead of the CPU module for IQR serial.
                ezpartsDriverConfig.UnitType = System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_FXVCPU);
                ezpartsDriverConfig.PacketType = EZ_PACKET_PLC1;
                ezpartsDriverConfig.ProtocolType = System.Convert.ToInt32(MelsecEasysocketDefine.PROTOCOL_TYPE.PROTOCOL_SERIAL);
                ezpartsDriverConfig.PortNumber = System.Convert.ToInt32(comboBoxSerialComPort.Text.Substring(3));
                switch (comboBoxSerialTransSpeed.SelectedIndex)
                {
                    case 0:
                        ezpartsDriverConfig.BaudRate = EZ_CBR_9600;
                        break;
                    case 1:
                        ezpartsDriverConfig.BaudRate = EZ_CBR_19200;
                        break;
                    case 2:
                        ezpartsDriverConfig.BaudRate = EZ_CBR_38400;
                        break;
                    case 3:
                        ezpartsDriverConfig.BaudRate = EZ_CBR_57600;
                        break;
                    case 4:
                        ezpartsDriverConfig.BaudRate = EZ_CBR_115200;
                        break;
                }
                ezpartsDriverConfig.DataBits = 8; // 全局共通で「 8 」
                ezpartsDriverConfig.Parity = EZ_PARITY_ODDPARITY;
                ezpartsDriverConfig.StopBits = EZ_STOPBIT_ONESTOPBIT;
                // Control is 0 here, whereas the C24 branch writes EZ_TRC_DTR.
                ezpartsDriverConfig.Control = 0;
                ezpartsDriverConfig.HostAddress = null; // 空白
                ezpartsDriverConfig.CpuTimeOut = 0;
                ezpartsDriverConfig.TimeOut = 1000 * System.Convert.ToInt32(textBoxCheckTime.Text);
                ezpartsDriverConfig.SumCheck = 0;
                ezpartsDriverConfig.SourceNetworkNumber = 0; // Ethernetパネルの情報
                ezpartsDriverConfig.SourceStationNumber = 0; // Ethernetパネルの情報
                ezpartsDriverConfig.DestinationPortNumber = 0;
                ezpartsDriverConfig.DestinationIONumber = 0;
                ezpartsDriverConfig.MultiDropChannelNumber = 0;
                ezpartsDriverConfig.ThroughNetworkType = 0;
                ezpartsDriverConfig.IntelligentPreferenceBit = 0;
                ezpartsDriverConfig.DidPropertyBit = 0;
                ezpartsDriverConfig.DsidPropertyBit = 0;
                ezpartsDriverConfig.IsOtherStation = false; // 局指定なし
                ezpartsDriverConfig.HostNetworkNumber = 0; // 局指定用の経由のネットワーク番号
                ezpartsDriverConfig.HostStationNumber = IP_ADDRESS_MAX; // 局指定用の経由局番
			}

			return;
		}

		#endregion

		#region "Form_Loadメソッド"

		// <Form_Loadメソッド>

		/// <summary>
		/// 初期値を入力するメソッド
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CsglVer30Form_Load(System.Object sender, System.EventArgs e)
		{
			// Combos and boxes are reset first so fields the saved config doesn't cover show
			// defaults; SetComboBox and SetTextBox overwrite them only after the radios and
			// Enabled states are in place, because both test Enabled or Checked.
			ResetComboBox();

			ResetTextBox();

			isChangePc = isMono; // Mono ではフォーカスでクリックが発生しないため、PC側の最初のクリックから確認する
			// isChangePlc stays false while the radios are restored; the Ethernet branches set it
			// true, but the USB, C24, serial CPU-module and IQR default paths leave it false, so
			// the next PLC-side click skips its prompt once.
			isChangePlc = false;

			// ドライブ情報の設定値から各パネルの設定を反映させる。
			if ( ! (ezpartsDriverConfig.UnitType == 0))
			{
				// UnitType 0 means no saved connection; any other value picks the branch below
				// that rebuilds the radios. Both USB unit types reopen as USB, and
				// SetPLCsideSetting chooses the PLC side.
				if (ezpartsDriverConfig.UnitType == System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_RUSB) || ezpartsDriverConfig.UnitType == System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_FXVUSB))
				{
					radioButtonUsb.Checked = true;
					radioButtonNoSpec.Checked = true;
					SetPCsideSetting();
					SetPLCsideSetting();
					SetOtherStationSetting();
				}
				else if (ezpartsDriverConfig.UnitType == System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_RJ71C24))
				{
					// Serial is checked and, for series IQR, SetPLCsideSetting then selects C24.
					radioButtonSerial.Checked = true;
					radioButtonNoSpec.Checked = true;
					SetPCsideSetting();
					SetPLCsideSetting();
					SetOtherStationSetting();
				}
				else if (ezpartsDriverConfig.UnitType == System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_RJ71EN71))
				{
					radioButtonEther.Checked = true;
					radioButtonEtherModule.Checked = true;
					radioButtonConnectHub.Checked = true;
					// Only NoSpec is set; SetOtherStationSetting derives OtherStation as its
					// inverse.
					if (ezpartsDriverConfig.IsOtherStation)
					{
						radioButtonNoSpec.Checked = false;
					}
					else
					{
						radioButtonNoSpec.Checked = true;
					}
					// Checking HostName unchecks IPAddress in panel4 and fires its CheckedChanged,
					// so PlcEtherSettingChanged already runs here; the calls below redo the layout
					// from the final state.
					if (ezpartsDriverConfig.HostAddress.IndexOf(CHAR_PERIODE) == -1) // IPアドレスかホスト名なのか取得
					{
						radioButtonHostName.Checked = true;
					} else {
						radioButtonIPAddress.Checked = true;
					}
					// PC side first, then PLC side, which runs PlcEtherSettingChanged for
					// Ethernet, then routing, each reading the checks the step before it set.
					SetPCsideSetting();
					SetPLCsideSetting();
					SetOtherStationSetting();
					isChangePlc = true;
				}
				else if (ezpartsDriverConfig.UnitType == System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_RJ71EN71_DIRECT))
				{
					radioButtonEther.Checked = true;
					radioButtonEtherModule.Checked = true;
					// Setting ConnectDirect raises its CheckedChanged, running
					// PlcEtherSettingChanged before the explicit cascade.
					radioButtonConnectDirect.Checked = true;
					radioButtonNoSpec.Checked = true;
					SetPCsideSetting();
					SetPLCsideSetting();
					SetOtherStationSetting();
					isChangePlc = true;
				}
				else if (ezpartsDriverConfig.UnitType == System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_RETHER) || ezpartsDriverConfig.UnitType == System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_FXVETHER))
				{
					radioButtonEther.Checked = true;
					radioButtonPlcModule.Checked = true;
					radioButtonConnectHub.Checked = true;
					if (ezpartsDriverConfig.HostAddress.IndexOf(CHAR_PERIODE) == -1) // IPアドレスかホスト名なのか取得 "."がなければホスト名を設定
					{
						radioButtonHostName.Checked = true;
					}
					else
					{
						radioButtonIPAddress.Checked = true;
					}
					if (ezpartsDriverConfig.IsOtherStation)
					{
						radioButtonNoSpec.Checked = false;
					}
					else
					{
						radioButtonNoSpec.Checked = true;
					}
					SetPCsideSetting();
					SetPLCsideSetting();
					SetOtherStationSetting();
					isChangePlc = true;
				}
				else if (ezpartsDriverConfig.UnitType == System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_RNETHER_DIRECT) || ezpartsDriverConfig.UnitType == System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_FXVETHER_DIRECT))
				{
					radioButtonEther.Checked = true;
					radioButtonPlcModule.Checked = true;
					radioButtonConnectDirect.Checked = true;
					if (ezpartsDriverConfig.IsOtherStation)
					{
						radioButtonNoSpec.Checked = false;
					}
					else
					{
						radioButtonNoSpec.Checked = true;
					}
					SetPCsideSetting();
					SetPLCsideSetting();
					SetOtherStationSetting();
					isChangePlc = true;
				}
				else if (ezpartsDriverConfig.UnitType == System.Convert.ToInt32(MelsecEasysocketDefine.UNIT_TYPE.UNIT_FXVCPU))
				{
					// Serial with a CPU module; for series IQR SetPLCsideSetting would move this
					// to C24.
					radioButtonSerial.Checked = true;
					radioButtonPlcModule.Checked = true;
					radioButtonNoSpec.Checked = true;
					SetPCsideSetting();
					SetPLCsideSetting();
					SetOtherStationSetting();
				}

				// Runs after the cascade so that comboBoxSerialComPort.Enabled reflects the
				// restored path.
				SetComboBox();

				// Runs last so the saved numbers replace the "1" and "-" defaults the cascade
				// wrote, and so Enabled and Checked reflect the saved connection.
				SetTextBox();

			}
			else
			{
				// ドライブ情報がない場合は、デフォルトの 接続先 の設定を行う。
				if (melsecCpuDefine.series == Define.CPU_SERIES.IQR)
				{
					// For series IQR the default is USB with the CPU module; these two checks are
					// the only changes made on this path.
					radioButtonUsb.Checked = true;
					radioButtonPlcModule.Checked = true;
				}
				else
				{
					// A typeStrGUI of "FX5U" defaults to Ethernet and, further below, has USB
					// disabled; any other non-IQR type defaults to USB.
					if (melsecCpuDefine.typeStrGUI == "FX5U")
					{
						radioButtonEther.Checked = true;
					}
					else
					{
						radioButtonUsb.Checked = true;
					}
					// The "-" placeholders match the CPU-module state; when Ethernet is chosen,
					// PlcEtherSettingChanged writes them again during the cascade.
					textBoxEtherNetwork.Text = "-";
					textBoxEtherStation.Text = "-";
					textBoxHubStation.Text = "-";
					SetPCsideSetting();
					SetPLCsideSetting();
					SetOtherStationSetting();
					isChangePlc = true;
				}
			}

			// 「FXV安全機能付き」はラジオボタンとグループボックスの表示を固定
			if (melsecCpuDefine.series == Define.CPU_SERIES.IQF)
			{
				// Applied after restoring, so hidden controls keep whatever checks the cascade
				// gave them; only visibility and the group title change.
				radioButtonEtherModule.Visible = false;
				radioButtonC24.Visible = false;
				groupBoxPlcEtherModule.Text = CommonMessageUtil.GetCommonResString("CSGL_PLC_SETTING_TITLE_IQF");
				groupBoxC24.Visible = false;
				label4.Visible = false;
				groupBoxMultipleCpu.Visible = false;
			}

			// FX5Uの場合はUSBラジオボタンを選択不可にする
			if (melsecCpuDefine.typeStrGUI == "FX5U")
			{
				// Runs last, after the default path may already have checked Ethernet for this
				// type.
				radioButtonUsb.Enabled = false;
			}

		}

		/// <summary>
		/// ComboBoxの初期化
		/// </summary>
		private void ResetComboBox()
		{
			// Index 0 of the protocol combo is TCP and index 1 UDP, as SetConnectSetting reads
			// them; index 4 of the speed list is 115200.
			comboBoxEtherProtocol.SelectedIndex = 0; // TCP/IPが初期値
			comboBoxSerialComPort.SelectedIndex = 0;
			comboBoxSerialTransSpeed.SelectedIndex = 4;
			comboBoxTargetPlc.SelectedIndex = 0; // (なし)
		}

		/// <summary>
		/// ドライブ情報を読み込んだ後のComboBoxの設定
		/// </summary>
		private void SetComboBox()
		{
			// Reverses SetConnectSetting's mapping; an unknown IONumber leaves index 0 from
			// ResetComboBox.
			switch (ezpartsDriverConfig.IONumber)
			{
				case EZ_IO_NATHING: // 対象PLCなし(0x3FF)
					comboBoxTargetPlc.SelectedIndex = 0;
					break;
				case EZ_IO_NUMBER_1: // 対象PLC1(0x3E0)
					comboBoxTargetPlc.SelectedIndex = 1;
					break;
				case EZ_IO_NUMBER_2: // 対象PLC2(0x3E1)
					comboBoxTargetPlc.SelectedIndex = 2;
					break;
				case EZ_IO_NUMBER_3: // 対象PLC3(0x3E2)
					comboBoxTargetPlc.SelectedIndex = 3;
					break;
				case EZ_IO_NUMBER_4: // 対象PLC4(0x3E3)
					comboBoxTargetPlc.SelectedIndex = 4;
					break;
			}
			// USBだと、comboBoxSerialComPortに-1の状態になるため書込み用の変数に影響が出るの高Enabled=falseを追加
			if (comboBoxSerialComPort.Enabled == true)
			{
				// PortNumber 1 selects index 0; the subtraction mirrors the three-character
				// Substring parse in SetConnectSetting.
				comboBoxSerialComPort.SelectedIndex = (ezpartsDriverConfig.PortNumber - 1);
			}
			// A BaudRate outside the five, such as the 0 written for non-serial paths, keeps index
			// 4.
			switch (ezpartsDriverConfig.BaudRate) // 通信速度 9600/19200/38400/57600/115200
			{
				case EZ_CBR_9600:
					comboBoxSerialTransSpeed.SelectedIndex = 0;
					break;
				case EZ_CBR_19200:
					comboBoxSerialTransSpeed.SelectedIndex = 1;
					break;
				case EZ_CBR_38400:
					comboBoxSerialTransSpeed.SelectedIndex = 2;
					break;
				case EZ_CBR_57600:
					comboBoxSerialTransSpeed.SelectedIndex = 3;
					break;
				case EZ_CBR_115200:
					comboBoxSerialTransSpeed.SelectedIndex = 4;
					break;
			}
			// Only PROTOCOL_UDPIP restores index 1; every other protocol value gives index 0.
			if (ezpartsDriverConfig.ProtocolType == System.Convert.ToInt32(MelsecEasysocketDefine.PROTOCOL_TYPE.PROTOCOL_UDPIP))
			{
				comboBoxEtherProtocol.SelectedIndex = 1;
			}
			else
			{
				comboBoxEtherProtocol.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// TextBoxを初期設定値にする処理
		/// </summary>
		private void ResetTextBox()
		{
			textBoxEtherNetwork.Text = ETHER_NETWORK_MIN.ToString();
			textBoxEtherStation.Text = ETHER_STATION_MIN.ToString();
			textBoxHubNetwork.Text = textBoxEtherNetwork.Text;
			textBoxHubStation.Text = HUB_STATION_MIN.ToString();
			textBoxIPAddress.Text = STR_IP_ADDRESS_MIN;
			textBoxHostName.Text = "";
			textBoxC24Station.Text = C24_STATION_MIN.ToString();
			// 30 seconds by default, 30000 in TimeOut after OK.
			textBoxCheckTime.Text = "30"; // 秒
			textBoxCCIECNetwork.Text = CCIEC_NETWORK_MIN.ToString();
			textBoxCCIEStation.Text = CCIEC_STATION_MIN.ToString();
		}

		/// <summary>
		/// ドライブ情報のTextBoxの設定値を読み込む処理
		/// </summary>
		private void SetTextBox()
		{
			// Integer division: 30000 gives "30", and 1500 would give "1".
			textBoxCheckTime.Text = (ezpartsDriverConfig.TimeOut / 1000).ToString();

			if (radioButtonSerial.Checked)
			{
				// ConnectUnitNumber holds the C24 station only on the C24 path; the serial
				// CPU-module path saved 0, shown as "0".
				textBoxC24Station.Text = ezpartsDriverConfig.ConnectUnitNumber.ToString();
			}
			if (radioButtonEther.Checked)
			{
				if (radioButtonEtherModule.Checked)
				{
					// Writing the Ethernet network fires TextChanged and copies it to the hub box;
					// the hub lines below then overwrite that copy with the saved value.
					textBoxEtherNetwork.Text = ezpartsDriverConfig.SourceNetworkNumber.ToString();
					textBoxEtherStation.Text = ezpartsDriverConfig.SourceStationNumber.ToString();
					// Reverses SetConnectSetting: with a routed station the hub numbers were
					// stored as Host numbers, otherwise as the target's Network and Station
					// numbers.
					if (radioButtonConnectHub.Checked && ezpartsDriverConfig.IsOtherStation)
					{
						textBoxHubNetwork.Text = ezpartsDriverConfig.HostNetworkNumber.ToString();
						textBoxHubStation.Text = ezpartsDriverConfig.HostStationNumber.ToString();
					}
					else if (radioButtonConnectHub.Checked)
					{
						textBoxHubNetwork.Text = ezpartsDriverConfig.NetworkNumber.ToString();
						textBoxHubStation.Text = ezpartsDriverConfig.StationNumber.ToString();
					}
				}
				// After the cascade at most one address box is enabled, so HostAddress lands in
				// the one that was selected; on direct paths both are disabled and the saved text
				// isn't shown.
				if (textBoxIPAddress.Enabled)
				{
					textBoxIPAddress.Text = ezpartsDriverConfig.HostAddress.ToString();
				}
				if (textBoxHostName.Enabled)
				{
					textBoxHostName.Text = ezpartsDriverConfig.HostAddress.ToString();
				}
				// For a routed station NetworkNumber and StationNumber hold the routed target,
				// replacing the "1" defaults that OtherStationSettingChanged wrote.
				if (radioButtonOtherStation.Checked)
				{
					textBoxCCIECNetwork.Text = ezpartsDriverConfig.NetworkNumber.ToString();
					textBoxCCIEStation.Text = ezpartsDriverConfig.StationNumber.ToString();
				}
			}
			return;
		}

		#endregion

	}
}
