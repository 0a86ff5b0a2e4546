/*
 * Serializes in-memory configuration objects to XML files through one XmlTextWriter held in a
 * field. Each public Write overload opens a new writer on the path given to the constructor and
 * writes the XML declaration. It then hands off to private helpers that append nested elements in
 * a fixed order, and it closes the writer in a finally block. The ProjectConfig overload descends
 * from the project through servers and drivers to their signal, alarm, group, monitor, table and
 * import sections. The TmpdsConfig overload writes a separate plcs tree, and the PatliteConfig
 * overload reuses the live check tool writer as a document of its own. Helpers that return bool
 * stop the descent on false, and that result is what Write returns.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;

using Talsaro.App.Common;

namespace Talsaro.App.Parser
{
    /// <summary>
    /// Talsaroアプリのビュワー設定ファイルの保存を行うクラス
    /// </summary>
    public class TalsaroXmlWriter
    {
        /// <summary>
        /// Shared by every private helper: each helper appends to whatever element is currently
        /// open on this writer, so helpers only work when called from inside one of the Write
        /// overloads, after the writer has been created and before it is closed. Each Write call
        /// replaces the previous instance.
        /// </summary>
        private XmlTextWriter talsaroXmlWriter = null;  // Talsaro XMLファイル書き込みオブジェクト

        /// <summary>
        /// Target path handed to XmlTextWriter on every Write call, so repeated Write calls on the
        /// same instance overwrite the same file.
        /// </summary>
        private String saveFile = null; // 保存先ファイル名

        /// <summary>
        /// Fixed text written as the name element of the alarm table in WriteDatabaseConfig; the
        /// stored table configuration does not supply that name.
        /// </summary>
        private const String ALARM_DATABASE_NAME = "Alarm / Event";

		/// <summary>
		/// コンストラクタ
		/// </summary>
        /// <param name="saveFile">保存先ファイル名</param>
        public TalsaroXmlWriter(String saveFile)
        {
            // Only the path is kept here; no file is opened until a Write overload runs.
            this.saveFile = saveFile;
        }

        /// <summary>
        /// Talsaro形式のXMLファイルを保存する
        /// </summary>
        /// <param name="projectConfig">プロジェクト設定情報</param>
        public bool Write(ProjectConfig projectConfig)
        {
            // Stays false only if WriteProjectConfig reports a failure; an exception leaves this
            // method without a return value.
            bool result = false;
            // The XmlTextWriter(string, Encoding) constructor creates the file or truncates an
            // existing one, so the previous contents are gone as soon as this line runs, before
            // any element is written. Encoding.UTF8 carries a byte order mark, which the writer
            // emits at the start of the file.
            talsaroXmlWriter = new XmlTextWriter(saveFile, Encoding.UTF8);
            // Indented formatting puts each child element on its own line under its parent.
            talsaroXmlWriter.Formatting = Formatting.Indented;

            try
            {
                // Passing true adds standalone="yes" to the XML declaration; the TmpdsConfig
                // overload calls the parameterless form and omits it.
                talsaroXmlWriter.WriteStartDocument(true);

                // Root element; every section written by WriteProjectConfig becomes a child of it.
                talsaroXmlWriter.WriteStartElement("project");   // プロジェクト設定

                // When a nested helper returns false it returns at once and leaves its own
                // elements open, so the element stack is no longer balanced when control comes
                // back here.
                result = WriteProjectConfig(projectConfig);
                // On success this closes project; after a false result it closes only the
                // innermost element left open by the failing helper.
                talsaroXmlWriter.WriteEndElement();

                // WriteEndDocument closes any elements still open, so even a failed save produces
                // a well-formed file containing everything written up to the failing driver.
                talsaroXmlWriter.WriteEndDocument();
            }
            catch (System.Exception e)
            {
                // The exception is passed on to the caller; the finally block below still runs
                // first.
                throw e;
            }
            finally
            {
                // Flush and Close run on success, on a false result and on an exception, so the
                // file handle is released in every case.
                talsaroXmlWriter.Flush();
                talsaroXmlWriter.Close();
            }

            // True means every server and driver was written; false means the file on disk was cut
            // short at the first unsupported or failing driver.
            return result;
        }

        /// <summary>
        /// プロジェクト情報をXMLファイルに書き込む
        /// </summary>
        /// <param name="pc">プロジェクト情報構造体</param>
        private bool WriteProjectConfig(ProjectConfig pc)
        {
            // The version comes from the Define constant, not from the ProjectConfig, so saving
            // always stamps the format version of the running application.
            talsaroXmlWriter.WriteElementString("version", Define.XML_CURRENT_VERSION.ToString());
            talsaroXmlWriter.WriteElementString("id", pc.ProjectId.ToString());
            talsaroXmlWriter.WriteElementString("name", pc.ProjectName);
            talsaroXmlWriter.WriteElementString("broadcast", pc.BroadcastAddress);

            talsaroXmlWriter.WriteStartElement("alarm", null);
            // Convert.ToInt32 on a bool gives 1 or 0; for example, distribution switched on with
            // port 5000 becomes an alarm element with onoff="1" and port="5000".
            talsaroXmlWriter.WriteAttributeString("onoff", Convert.ToInt32(pc.IsAlarmDistribute).ToString());
            talsaroXmlWriter.WriteAttributeString("port", pc.AlarmPortNumber.ToString());
            talsaroXmlWriter.WriteEndElement();

            // Same onoff and port layout as the alarm element, taken from the core status fields.
            talsaroXmlWriter.WriteStartElement("core_status", null);
            talsaroXmlWriter.WriteAttributeString("onoff", Convert.ToInt32(pc.IsCoreStatusDistribute).ToString());
            talsaroXmlWriter.WriteAttributeString("port", pc.CoreStatusPortNumber.ToString());
            talsaroXmlWriter.WriteEndElement();

            talsaroXmlWriter.WriteElementString("historical_path", pc.HistoricalPath);
            talsaroXmlWriter.WriteElementString("auto_csv_path", pc.AutoCsvPath);
            // The element name is spelled auto_csv_encording here, and the value is the 0/1 form
            // of AutoCsvUnicode, so a reader has to match both exactly.
            talsaroXmlWriter.WriteElementString("auto_csv_encording", Convert.ToInt32(pc.AutoCsvUnicode).ToString());
            // Wrapper holding a single 0/1 child; it is closed right after that child so later
            // elements are siblings again.
            talsaroXmlWriter.WriteStartElement("data_collection", null);
            talsaroXmlWriter.WriteElementString("stop_when_closingviewer", Convert.ToInt32(pc.IsStopCollectWhenClosingViewer).ToString());
            talsaroXmlWriter.WriteEndElement();

            talsaroXmlWriter.WriteStartElement("delete_file", null);
            // The three auto-delete values are written as attributes via ToString on one
            // delete_file element.
            talsaroXmlWriter.WriteAttributeString("mode", pc.AutoDeleteMode.ToString());
            talsaroXmlWriter.WriteAttributeString("free_space", pc.AutoDeleteDiscRemain.ToString());
            talsaroXmlWriter.WriteAttributeString("keep_days", pc.AutoDeleteDays.ToString());
            talsaroXmlWriter.WriteEndElement();

            // Exactly one recorder section is written, chosen by the global recorder mode rather
            // than by anything in the ProjectConfig: xprotect_setting when the mode is XProtect,
            // diguard_setting for every other mode.
            if (Define.RECORDER_MODE.XProtect == Define.RecorderMode)
            {
                WriteXProtectSetting(pc);
            }
            else
            {
                WriteDiguardSetting(pc);
            }
            // With the message license, the full notify_setting tree is written; without it,
            // WriteNotifySettingNoLicense writes the same element names with no content, so the
            // section is present either way.
            if (Define.GetMessageLicense())
            {
                WriteNotifySetting(pc);
            }
            else
            {
                WriteNotifySettingNoLicense();
            }

            // cloud_setting is always written; whether it has children depends on CloudEnable
            // inside WriteCloudSetting.
            WriteCloudSetting(pc);

            // With no servers the servers element is left out entirely rather than written empty.
            if (0 < pc.ServerCount)
            {
                talsaroXmlWriter.WriteStartElement("servers");
                // sequential_id is an attribute, so it has to be written before the first server
                // child element.
                talsaroXmlWriter.WriteAttributeString("sequential_id", pc.SequentialServerId.ToString());
                // The loop stops at whichever limit comes first: if ServerCount were 6 and
                // SERVER_MAX 4, only indices 0 to 3 would be written and the rest would not appear
                // in the file.
                for (int serverNum = 0; serverNum < pc.ServerCount && serverNum < Define.SERVER_MAX; ++serverNum)
                {
                    // A failing server ends the save at once, leaving servers and the server
                    // element open for Write to close.
                    if (!WriteServerConfig(pc, serverNum))
                    {
                        return false;
                    }
                }
                // Closes servers only on the path where every server succeeded.
                talsaroXmlWriter.WriteEndElement();
            }

            // True is returned whether or not any servers were written.
            return true;
        }

        /// <summary>
        /// サーバ情報をXMLファイルに書き込む
        /// </summary>
        /// <param name="index">サーバ情報のインデクス</param>
        private bool WriteServerConfig(ProjectConfig pc, Int32 index)
        {
            // The index comes from the caller's loop, which keeps it below both ServerCount and
            // SERVER_MAX.
            ServerConfig server = pc.GetServerByIndex(index);
            
            // The id attribute goes before the first child, as required once an element has
            // content.
            talsaroXmlWriter.WriteStartElement("server");
            talsaroXmlWriter.WriteAttributeString("id", server.ServerId.ToString());
            talsaroXmlWriter.WriteElementString("host", server.Host);
            talsaroXmlWriter.WriteElementString("comment", server.Comment);
            talsaroXmlWriter.WriteElementString("request_port", server.RequestPortNumber.ToString());
            talsaroXmlWriter.WriteElementString("distribute_port", server.DistributePortNumber.ToString());
            talsaroXmlWriter.WriteElementString("timeout", server.Timeout.ToString());
            talsaroXmlWriter.WriteElementString("driver_lib", server.DriverLib);

            // As with servers, the drivers wrapper is omitted when the server has none.
            if (0 < server.DriverCount)
            {
                talsaroXmlWriter.WriteStartElement("drivers");
                talsaroXmlWriter.WriteAttributeString("sequential_id", server.SequentialDriverId.ToString());
                // Drivers beyond DRIVER_MAX are not written, mirroring the server cap.
                for (int driverNum = 0; driverNum < server.DriverCount && driverNum < Define.DRIVER_MAX; ++driverNum)
                {
                    // One failing driver aborts the whole save and leaves drivers and server open.
                    if (!WriteDriverConfig(server, driverNum))
                    {
                        return false;
                    }
                }
                talsaroXmlWriter.WriteEndElement();
            }

            // Closing server after drivers keeps the drivers element nested inside its server.
            talsaroXmlWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// ドライバ情報をXMLファイルに書き込む
        /// </summary>
        /// <param name="sc">サーバ情報</param>
        private bool WriteDriverConfig(ServerConfig sc, Int32 index)
        {
            // Returned as the base type; the branches below cast it to the subclass matching
            // DriverType.
            DriverConfig dc = sc.GetDriverByIndex(index);

            Boolean isSuccess = false;

            // Each cast assumes the runtime class matches DriverType; a mismatch would throw
            // InvalidCastException rather than return false.
            if (dc.DriverType == Define.PLC_DRIVER_TYPE.CUNIT)   // Cユニット
            {
                isSuccess = WriteCUnitDriverConfig((CUnitDriverConfig)dc);
            }
            else if (dc.DriverType == Define.PLC_DRIVER_TYPE.PC)    // パソコンボード
            {
                isSuccess = WritePcDriverConfig((PcDriverConfig)dc);
            }
            else if (dc.DriverType == Define.PLC_DRIVER_TYPE.EZPARTS) // EZParts(Melsec)
            {
                isSuccess = WriteEZPartsDriverConfig((EZPartsDriverConfig)dc);
            }
            else if ((dc.DriverType == Define.PLC_DRIVER_TYPE.OPC_DA) || // OPC_DA
                     (dc.DriverType == Define.PLC_DRIVER_TYPE.OPC_UA))   // OPC_UA
            {
                // OPC_DA and OPC_UA share one writer, which branches on DriverType internally to
                // choose its attributes.
                isSuccess = WriteOpcDriverConfig((OpcDriverConfig)dc);
            }
            else
            {
                // Any other driver type returns false, which WriteServerConfig and
                // WriteProjectConfig pass straight up, ending the save.
                return false;
            }
            return isSuccess;
        }

        /// <summary>
        /// Writes a CUNIT driver: the common header, every slot of the fixed-size refresh and I/O
        /// tables, then the optional signal, alarm, group, monitor and table sections, all inside
        /// one driver element.
        /// </summary>
        private bool WriteCUnitDriverConfig(CUnitDriverConfig driverConfig)
        {
            talsaroXmlWriter.WriteStartElement("driver");
            talsaroXmlWriter.WriteAttributeString("id", driverConfig.DriverId.ToString());
            // Enum ToString writes the member name of the driver type, not its numeric value.
            talsaroXmlWriter.WriteAttributeString("type", driverConfig.DriverType.ToString());
            talsaroXmlWriter.WriteElementString("driver_host", driverConfig.DriverHost);
            talsaroXmlWriter.WriteElementString("driver_port", driverConfig.DriverPort.ToString());
            talsaroXmlWriter.WriteElementString("comment", driverConfig.Comment);
            talsaroXmlWriter.WriteElementString("target_cpu", driverConfig.TargetCpuNo.ToString());
            talsaroXmlWriter.WriteElementString("interruption_number", driverConfig.InterruptionNumber.ToString());

            // Every refresh unit and every setting slot is written whether or not it holds data,
            // so the element count is always CPU_COLLECT_MAX units times CPU_REFRESH_MAX_R12CCPUV
            // settings.
            talsaroXmlWriter.WriteStartElement("refresh_units");
            for(int i = 0; i < Define.CPU_COLLECT_MAX; i++)
            {
                talsaroXmlWriter.WriteStartElement("refresh");
                // Unit numbers are 1-based: array index 0 is written as unit="1".
                talsaroXmlWriter.WriteAttributeString("unit", (i + 1).ToString());
                talsaroXmlWriter.WriteAttributeString("total_size", driverConfig.multiCpuRefresh[i].totalSize.ToString());
                // Setting ids are also 1-based, so the first slot of the first unit appears as
                // unit="1" with a setting id="1"; device and size are written even for an empty
                // slot.
                for (int j = 0; j < Define.CPU_REFRESH_MAX_R12CCPUV; j++)
                {
                    string topDevice = driverConfig.multiCpuRefresh[i].refreshSetting[j].TopDevice;
                    int size = driverConfig.multiCpuRefresh[i].refreshSetting[j].DeviceSize;
                    talsaroXmlWriter.WriteStartElement("setting", null);
                    talsaroXmlWriter.WriteAttributeString("id", (j + 1).ToString());
                    talsaroXmlWriter.WriteAttributeString("device", topDevice);
                    talsaroXmlWriter.WriteAttributeString("size", size.ToString());
                    talsaroXmlWriter.WriteEndElement();
                }
                // Closes one refresh element after all of its settings.
                talsaroXmlWriter.WriteEndElement();
            }


            // Closes refresh_units once every unit has been written.
            talsaroXmlWriter.WriteEndElement();

            talsaroXmlWriter.WriteStartElement("io_units");
            // Unlike the refresh table, io_unit numbers keep the 0-based array index, and every
            // slot up to IO_ASSIGN_DEF_MAX_R12CCPUV is written.
            for (int ioNum = 0; ioNum < Define.IO_ASSIGN_DEF_MAX_R12CCPUV; ++ioNum)
            {
                Define.UNIT_TYPE unitType = driverConfig.ioAssign[ioNum].Type;
                CUnitDriverConfig.CollectSetting collectSetting = driverConfig.ioAssign[ioNum].collectSetting;
                // Both specific settings start as null and assurance as false; they are filled
                // only when the slot's type and the runtime class of collectSetting both match.
                CUnitDriverConfig.LinkDeviceSetting linkDeviceSetting = null;
                CUnitDriverConfig.CControllerSetting cControllerSetting = null;
                Boolean isAssurance = false;

                // Link devices and the assurance flag are taken only for CPU_RE and REMOTE_CC
                // slots whose collect setting really is a LinkDeviceSetting; any other combination
                // keeps the defaults.
                if ((unitType == Define.UNIT_TYPE.CPU_RE) || (unitType == Define.UNIT_TYPE.REMOTE_CC))
                {
                    if (collectSetting is CUnitDriverConfig.LinkDeviceSetting)
                    {
                        linkDeviceSetting = (CUnitDriverConfig.LinkDeviceSetting)collectSetting;
                        isAssurance = ((CUnitDriverConfig.LinkDeviceSetting)linkDeviceSetting).IsAssurance;
                    }
                }

                // CPU devices are attached only to an IO slot whose index equals TargetCpuNo; for
                // example, with TargetCpuNo 2 only io_unit number 2, and only if its type is IO,
                // can carry cpu_device children.
                if (unitType == Define.UNIT_TYPE.IO && ioNum == driverConfig.TargetCpuNo)
                {
                    if (collectSetting is CUnitDriverConfig.CControllerSetting)
                    {
                        cControllerSetting = (CUnitDriverConfig.CControllerSetting)collectSetting;
                    }
                }

                talsaroXmlWriter.WriteStartElement("io_unit");
                talsaroXmlWriter.WriteAttributeString("number", ioNum.ToString());
                // The unit type is written as its integer value here, while driver types elsewhere
                // are written by name.
                talsaroXmlWriter.WriteAttributeString("type", ((int)driverConfig.ioAssign[ioNum].Type).ToString());
                // 0 unless the slot passed the link device check above with IsAssurance set.
                talsaroXmlWriter.WriteAttributeString("assurance", Convert.ToInt32(isAssurance).ToString());
                talsaroXmlWriter.WriteElementString("comment", driverConfig.ioAssign[ioNum].Comment);
                talsaroXmlWriter.WriteElementString("xycount", driverConfig.ioAssign[ioNum].XYCount.ToString());
                // XYNumber is written as uppercase hex with a 0x prefix, so 32 becomes "0x20"; a
                // reader has to parse it as hex.
                talsaroXmlWriter.WriteElementString("xynumber", "0x" + driverConfig.ioAssign[ioNum].XYNumber.ToString("X"));
                talsaroXmlWriter.WriteElementString("target", Convert.ToInt32(driverConfig.ioAssign[ioNum].IsTarget).ToString());

                if (unitType == Define.UNIT_TYPE.CPU_RE || unitType == Define.UNIT_TYPE.REMOTE_CC)
                {
                    if (linkDeviceSetting != null)
                    {
                        // Every entry of the link device array is visited, but only LB and LW
                        // entries produce an element.
                        for (int lindDevNum = 0; lindDevNum < linkDeviceSetting.linkDeviceSetting.Length; ++lindDevNum)
                        {
                            CUnitDriverConfig.DeviceSetting deviceSetting = linkDeviceSetting.linkDeviceSetting[lindDevNum];
                            if (deviceSetting.DeviceType.Equals("LB"))
                            {
                                talsaroXmlWriter.WriteStartElement("lb_device");
                            }
                            else if (deviceSetting.DeviceType.Equals("LW"))
                            {
                                talsaroXmlWriter.WriteStartElement("lw_device");
                            }
                            else
                            {
                                // Other device types are skipped without output; because id is the
                                // array index, skipped entries leave gaps, so entries LB, X and LW
                                // give ids 0 and 2.
                                continue;
                            }
                            talsaroXmlWriter.WriteAttributeString("id", lindDevNum.ToString());
                            // start is the device type concatenated with StartAddr, so type "LW"
                            // with StartAddr "100" is written as "LW100".
                            talsaroXmlWriter.WriteAttributeString("start", deviceSetting.DeviceType + deviceSetting.StartAddr);
                            talsaroXmlWriter.WriteAttributeString("size", deviceSetting.Size.ToString());
                            talsaroXmlWriter.WriteEndElement();
                        }
                    }
                }

                if (unitType == Define.UNIT_TYPE.IO && ioNum == driverConfig.TargetCpuNo)
                {
                    if (cControllerSetting != null)
                    {
                        for (int cControllerNum = 0; cControllerNum < cControllerSetting.cControllerSetting.Length; ++cControllerNum)
                        {
                            CUnitDriverConfig.DeviceSetting deviceSetting = cControllerSetting.cControllerSetting[cControllerNum];
                            // Only the M, B, D, W and ZR device types are written; entries of any
                            // other type are dropped, and id again keeps the array index.
                            if (deviceSetting.DeviceType.Equals("M") ||
                                deviceSetting.DeviceType.Equals("B") ||
                                deviceSetting.DeviceType.Equals("D") ||
                                deviceSetting.DeviceType.Equals("W") ||
                                deviceSetting.DeviceType.Equals("ZR"))
                            {
                                talsaroXmlWriter.WriteStartElement("cpu_device");
                                talsaroXmlWriter.WriteAttributeString("id", cControllerNum.ToString());
                                talsaroXmlWriter.WriteAttributeString("start", deviceSetting.DeviceType + deviceSetting.StartAddr);
                                talsaroXmlWriter.WriteAttributeString("size", deviceSetting.Size.ToString());
                                talsaroXmlWriter.WriteEndElement();
                            }
                        }
                    }

                }

                // dx_device and dy_device are written for every slot regardless of unit type,
                // after any link or CPU device elements.
                talsaroXmlWriter.WriteStartElement("dx_device");
                talsaroXmlWriter.WriteAttributeString("start", driverConfig.ioAssign[ioNum].DXStartAddr);
                talsaroXmlWriter.WriteAttributeString("size", driverConfig.ioAssign[ioNum].DXSize.ToString());
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("dy_device");
                talsaroXmlWriter.WriteAttributeString("start", driverConfig.ioAssign[ioNum].DYStartAddr);
                talsaroXmlWriter.WriteAttributeString("size", driverConfig.ioAssign[ioNum].DYSize.ToString());
                talsaroXmlWriter.WriteEndElement();

                // Closes the io_unit after its device children.
                talsaroXmlWriter.WriteEndElement();
            }

            // Closes io_units before the shared sections, which are siblings of it inside driver.
            talsaroXmlWriter.WriteEndElement();

            // The && short-circuits, so WriteSignalConfig runs only when there are signals; a
            // false result returns immediately with driver still open. The same pattern repeats
            // for alarms, groups and monitors.
            if (driverConfig.SignalList.Count > 0 && !WriteSignalConfig(driverConfig))
            {
                return false;
            }

            if (driverConfig.AlarmList.Count > 0 && !WriteAlarmConfig(driverConfig))
            {
                return false;
            }

            if (driverConfig.GroupList.Count > 0 && !WriteGroupConfig(driverConfig))
            {
                return false;
            }

            if (driverConfig.MonitorList.Count > 0 && !WriteMonitorConfig(driverConfig))
            {
                return false;
            }

            // The tables section is written when either the trend or the alarm database
            // configuration is present.
            if (driverConfig.DbConfig != null || driverConfig.AlarmDbConfig != null)
            {
                if (!WriteDatabaseConfig(driverConfig))
                {
                    return false;
                }
            }

            // Closing driver last makes every section above a child of this driver element.
            talsaroXmlWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Writes a PC board driver: the common header, board type and number, optional FLnet
        /// fields, then the shared optional sections.
        /// </summary>
        private bool WritePcDriverConfig(PcDriverConfig driverConfig)
        {
            talsaroXmlWriter.WriteStartElement("driver");
            talsaroXmlWriter.WriteAttributeString("id", driverConfig.DriverId.ToString());
            talsaroXmlWriter.WriteAttributeString("type", driverConfig.DriverType.ToString());
            talsaroXmlWriter.WriteElementString("driver_host", driverConfig.DriverHost);
            talsaroXmlWriter.WriteElementString("driver_port", driverConfig.DriverPort.ToString());
            talsaroXmlWriter.WriteElementString("comment", driverConfig.Comment);

            // Enum.GetName writes the board type's member name instead of its numeric value.
            talsaroXmlWriter.WriteElementString("board_type", Enum.GetName(typeof(Define.PC_BOARD_TYPE), driverConfig.PcBoardType));
            talsaroXmlWriter.WriteElementString("board_number", driverConfig.PcBoardNumber.ToString());
            
            // The FLnet values are written directly inside driver, with no wrapper element, and
            // only when an FLnet configuration is attached.
            if(driverConfig.FlNetboardConfig != null)
            {
                WriteFLnetConfig(driverConfig.FlNetboardConfig);
            }

            // Same short-circuit pattern as the CUNIT writer: each section is written only when
            // its list is non-empty, and a failure ends the save.
            if (driverConfig.SignalList.Count > 0 && !WriteSignalConfig(driverConfig))
            {
                return false;
            }

            if (driverConfig.AlarmList.Count > 0 && !WriteAlarmConfig(driverConfig))
            {
                return false;
            }

            if (driverConfig.GroupList.Count > 0 && !WriteGroupConfig(driverConfig))
            {
                return false;
            }

            if (driverConfig.MonitorList.Count > 0 && !WriteMonitorConfig(driverConfig))
            {
                return false;
            }

            if (driverConfig.DbConfig != null || driverConfig.AlarmDbConfig != null)
            {
                if (!WriteDatabaseConfig(driverConfig))
                {
                    return false;
                }
            }
            // Closes driver after all optional sections.
            talsaroXmlWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Writes an EZParts driver: the common header, the connection parameters, the dialog
        /// definition strings, the use_llt code and station fields, then the shared optional
        /// sections.
        /// </summary>
        private bool WriteEZPartsDriverConfig(EZPartsDriverConfig driverConfig)
        {
            talsaroXmlWriter.WriteStartElement("driver");
            talsaroXmlWriter.WriteAttributeString("id", driverConfig.DriverId.ToString());
            talsaroXmlWriter.WriteAttributeString("type", driverConfig.DriverType.ToString());
            talsaroXmlWriter.WriteElementString("driver_host", driverConfig.DriverHost);
            talsaroXmlWriter.WriteElementString("driver_port", driverConfig.DriverPort.ToString());
            talsaroXmlWriter.WriteElementString("comment", driverConfig.Comment);

            talsaroXmlWriter.WriteElementString("cpu_type_str", driverConfig.CpuTypeStr);
            talsaroXmlWriter.WriteElementString("network_number", driverConfig.NetworkNumber.ToString());
            talsaroXmlWriter.WriteElementString("station_number", driverConfig.StationNumber.ToString());
            talsaroXmlWriter.WriteElementString("unit_number", driverConfig.UnitNumber.ToString());
            talsaroXmlWriter.WriteElementString("connect_unit_number", driverConfig.ConnectUnitNumber.ToString());
            talsaroXmlWriter.WriteElementString("io_number", driverConfig.IONumber.ToString());
            talsaroXmlWriter.WriteElementString("cpu_type", driverConfig.CpuType.ToString());
            talsaroXmlWriter.WriteElementString("unit_type", driverConfig.UnitType.ToString());
            talsaroXmlWriter.WriteElementString("packet_type", driverConfig.PacketType.ToString());
            talsaroXmlWriter.WriteElementString("protocol_type", driverConfig.ProtocolType.ToString());
            talsaroXmlWriter.WriteElementString("port_number", driverConfig.PortNumber.ToString());
            talsaroXmlWriter.WriteElementString("baud_rate", driverConfig.BaudRate.ToString());
            talsaroXmlWriter.WriteElementString("data_bits", driverConfig.DataBits.ToString());
            talsaroXmlWriter.WriteElementString("parity", driverConfig.Parity.ToString());
            talsaroXmlWriter.WriteElementString("stop_bits", driverConfig.StopBits.ToString());
            talsaroXmlWriter.WriteElementString("control", driverConfig.Control.ToString());
            talsaroXmlWriter.WriteElementString("host_address", driverConfig.HostAddress);
            talsaroXmlWriter.WriteElementString("cpu_timeout", driverConfig.CpuTimeOut.ToString());
            talsaroXmlWriter.WriteElementString("timeout", driverConfig.TimeOut.ToString());
            talsaroXmlWriter.WriteElementString("sum_check", driverConfig.SumCheck.ToString());
            talsaroXmlWriter.WriteElementString("source_network_number", driverConfig.SourceNetworkNumber.ToString());
            talsaroXmlWriter.WriteElementString("source_station_number", driverConfig.SourceStationNumber.ToString());
            talsaroXmlWriter.WriteElementString("destination_port_number", driverConfig.DestinationPortNumber.ToString());
            talsaroXmlWriter.WriteElementString("destination_io_number", driverConfig.DestinationIONumber.ToString());
            talsaroXmlWriter.WriteElementString("multi_drop_channel_number", driverConfig.MultiDropChannelNumber.ToString());
            talsaroXmlWriter.WriteElementString("through_network_type", driverConfig.ThroughNetworkType.ToString());
            talsaroXmlWriter.WriteElementString("intelligent_preference_bit", driverConfig.IntelligentPreferenceBit.ToString());
            talsaroXmlWriter.WriteElementString("did_property_bit", driverConfig.DidPropertyBit.ToString());
            talsaroXmlWriter.WriteElementString("dsid_property_bit", driverConfig.DsidPropertyBit.ToString());

            // PLC接続のダイアログ表示情報
            talsaroXmlWriter.WriteElementString("cnct_cpu_define", driverConfig.CnctCpuDefineStr);
            // These define strings are written as stored, one element each, alongside
            // cnct_cpu_define above.
            talsaroXmlWriter.WriteElementString("cnct_cpu3_define", driverConfig.CnctCpu3DefineStr);
            talsaroXmlWriter.WriteElementString("cnct_epc_define", driverConfig.CnctEpcDefineStr);
            talsaroXmlWriter.WriteElementString("cnct_ep2_define", driverConfig.CnctEp2DefineStr);
            talsaroXmlWriter.WriteElementString("cnct_ep3_define", driverConfig.CnctEp3DefineStr);
            talsaroXmlWriter.WriteElementString("cnct_param_define", driverConfig.CnctParamDefineStr);

            // The three flags collapse into one code, taking the first true one in order: IsUseLLT
            // gives "1", IsUseLLT2 "2", IsUseLLT3 "3", none "0". If IsUseLLT2 and IsUseLLT3 are
            // both set, "2" is written.
            if (driverConfig.IsUseLLT)
            {
                talsaroXmlWriter.WriteElementString("use_llt", "1");
            }
            else if (driverConfig.IsUseLLT2)
            {
                talsaroXmlWriter.WriteElementString("use_llt", "2");
            }
            else if (driverConfig.IsUseLLT3)
            {
                talsaroXmlWriter.WriteElementString("use_llt", "3");
            }
            else
            {
                talsaroXmlWriter.WriteElementString("use_llt", "0");
            }

            // The bool is stored as 0/1, while the PLC output settings write their IsOtherStation
            // value through ToString.
            talsaroXmlWriter.WriteElementString("is_other_station", Convert.ToInt32(driverConfig.IsOtherStation).ToString());
            talsaroXmlWriter.WriteElementString("host_network_number", driverConfig.HostNetworkNumber.ToString());
            talsaroXmlWriter.WriteElementString("host_station_number", driverConfig.HostStationNumber.ToString());

            // Shared optional sections in the same order as the other driver types.
            if (driverConfig.SignalList.Count > 0 && !WriteSignalConfig(driverConfig))
            {
                return false;
            }

            if (driverConfig.AlarmList.Count > 0 && !WriteAlarmConfig(driverConfig))
            {
                return false;
            }

            if (driverConfig.GroupList.Count > 0 && !WriteGroupConfig(driverConfig))
            {
                return false;
            }

            if (driverConfig.MonitorList.Count > 0 && !WriteMonitorConfig(driverConfig))
            {
                return false;
            }

            if (driverConfig.DbConfig != null || driverConfig.AlarmDbConfig != null)
            {
                if (!WriteDatabaseConfig(driverConfig))
                {
                    return false;
                }
            }

            talsaroXmlWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Writes an OPC driver: the common header, an opc element whose content depends on DA or
        /// UA, the shared optional sections, and finally the OPC import list.
        /// </summary>
        private bool WriteOpcDriverConfig(OpcDriverConfig driverConfig)
        {
            talsaroXmlWriter.WriteStartElement("driver");
            talsaroXmlWriter.WriteAttributeString("id", driverConfig.DriverId.ToString());
            talsaroXmlWriter.WriteAttributeString("type", driverConfig.DriverType.ToString());
            talsaroXmlWriter.WriteElementString("driver_host", driverConfig.DriverHost);
            talsaroXmlWriter.WriteElementString("driver_port", driverConfig.DriverPort.ToString());
            talsaroXmlWriter.WriteElementString("comment", driverConfig.Comment);

            // All attributes of opc are written before its child elements in both branches; an
            // attribute after a child would make the writer throw InvalidOperationException.
            talsaroXmlWriter.WriteStartElement("opc");
            // The dispatcher sends only OPC_DA and OPC_UA here, so the else branch handles UA.
            if (driverConfig.DriverType == Define.PLC_DRIVER_TYPE.OPC_DA)
            {
                talsaroXmlWriter.WriteAttributeString("progid", driverConfig.OpcProgid);
                talsaroXmlWriter.WriteAttributeString("delim", driverConfig.OpcTagDelim);
                talsaroXmlWriter.WriteElementString("opc_host", driverConfig.OpcHost);
                talsaroXmlWriter.WriteElementString("client_name", driverConfig.OpcClientName);
            }
            else
            {
                // UA endpoint and security values are attributes; security mode and policy are
                // written by ToString.
                talsaroXmlWriter.WriteAttributeString("endpointURL", driverConfig.OpcUaEndpoint);

                talsaroXmlWriter.WriteAttributeString("securityMode", driverConfig.OpcUaSecurityMode.ToString());
                talsaroXmlWriter.WriteAttributeString("securityPolicy", driverConfig.OpcUaSecurityPolicy.ToString());
                talsaroXmlWriter.WriteAttributeString("delim", driverConfig.OpcTagDelim);

                // is_anonymous is written with ToString rather than the 0/1 conversion used for
                // other flags in this file, so its text differs from them.
                talsaroXmlWriter.WriteElementString("is_anonymous", driverConfig.OpcUaIsAnonymous.ToString());
                talsaroXmlWriter.WriteElementString("user_name", driverConfig.OpcUaUserName);
                talsaroXmlWriter.WriteElementString("password", driverConfig.OpcUaPassword);
            }
            // Closes opc so the sections that follow are siblings of it under driver.
            talsaroXmlWriter.WriteEndElement();

            if (driverConfig.SignalList.Count > 0 && !WriteSignalConfig(driverConfig))
            {
                return false;
            }

            if (driverConfig.AlarmList.Count > 0 && !WriteAlarmConfig(driverConfig))
            {
                return false;
            }

            if (driverConfig.GroupList.Count > 0 && !WriteGroupConfig(driverConfig))
            {
                return false;
            }

            if (driverConfig.MonitorList.Count > 0 && !WriteMonitorConfig(driverConfig))
            {
                return false;
            }

            if (driverConfig.DbConfig != null || driverConfig.AlarmDbConfig != null)
            {
                if (!WriteDatabaseConfig(driverConfig))
                {
                    return false;
                }
            }

            // Imports exist only for OPC drivers and come after the tables section.
            if (0 < driverConfig.ImportPathList.Count)
            {
                if (!WriteImportInfoForOPC(driverConfig))
                {
                    return false;
                }
            }


            // Closes driver after the import list.
            talsaroXmlWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Writes every entry of SignalList with no maximum applied, unlike groups and monitors; it
        /// has no failure path and always returns true.
        /// </summary>
        private bool WriteSignalConfig(DriverConfig driverConfig)
        {
            talsaroXmlWriter.WriteStartElement("signals");
            talsaroXmlWriter.WriteAttributeString("sequential_id", driverConfig.SequentialSignalId.ToString());
            for (int i = 0; i < driverConfig.SignalList.Count; ++i)
            {
                // Each list entry is cast to SignalConfig; an entry of another type would throw
                // InvalidCastException.
                SignalConfig signal = (SignalConfig)driverConfig.SignalList[i];
                talsaroXmlWriter.WriteStartElement("signal");
                talsaroXmlWriter.WriteAttributeString("id", signal.SignalID.ToString());
                talsaroXmlWriter.WriteElementString("name", signal.SignalName);
                // OPC signals store their tag name under tag_name; every other driver type stores
                // the device address under addr.
                if (driverConfig is OpcDriverConfig)
                {
                    talsaroXmlWriter.WriteElementString("tag_name", signal.OpcTagName);
                }
                else
                {
                    talsaroXmlWriter.WriteElementString("addr", signal.DeviceAddress);
                }
                talsaroXmlWriter.WriteElementString("datatype", signal.DataTypeString);
                talsaroXmlWriter.WriteElementString("stringlen", signal.StringLength.ToString());
                talsaroXmlWriter.WriteElementString("unit", signal.Unit);
                // Minimum, maximum, scale and range values are written with ToString and no
                // format, so number formatting follows the current culture.
                talsaroXmlWriter.WriteElementString("minimum", signal.DMinValue.ToString());
                talsaroXmlWriter.WriteElementString("maximum", signal.DMaxValue.ToString());
                // The conversion flag is written as its integer value.
                talsaroXmlWriter.WriteElementString("convert_flag", ((int)signal.ConvertFlag).ToString());
                talsaroXmlWriter.WriteElementString("scale", signal.Scale.ToString());
                talsaroXmlWriter.WriteElementString("plc_value_min", signal.PlcValueMin.ToString());
                talsaroXmlWriter.WriteElementString("plc_value_max", signal.PlcValueMax.ToString());
                talsaroXmlWriter.WriteElementString("eng_value_min", signal.EngValueMin.ToString());
                talsaroXmlWriter.WriteElementString("eng_value_max", signal.EngValueMax.ToString());

                talsaroXmlWriter.WriteEndElement();
            }

            talsaroXmlWriter.WriteEndElement();

            return true;
        }
        /// <summary>
        /// Writes nine FLnet elements into whatever element is open, which WritePcDriverConfig
        /// makes the driver element.
        /// </summary>
        private void WriteFLnetConfig(FLnetBoardConfig flnetBoardConfig)
        {
            talsaroXmlWriter.WriteElementString("flnet_address", flnetBoardConfig.FLnetIPAddress);
            talsaroXmlWriter.WriteElementString("token_timeout", flnetBoardConfig.TokenMonitorTimeout.ToString());
            talsaroXmlWriter.WriteElementString("minimum_frame_cycle", flnetBoardConfig.MinimumFrameCycle.ToString());
            talsaroXmlWriter.WriteElementString("node_name", flnetBoardConfig.NodeName);
            talsaroXmlWriter.WriteElementString("transfer_rate", flnetBoardConfig.TransferRate.ToString());
            talsaroXmlWriter.WriteElementString("com1_address", flnetBoardConfig.Com1Address.ToString());
            talsaroXmlWriter.WriteElementString("com1_size", flnetBoardConfig.Com1Size.ToString());
            talsaroXmlWriter.WriteElementString("com2_address", flnetBoardConfig.Com2Address.ToString());
            talsaroXmlWriter.WriteElementString("com2_size", flnetBoardConfig.Com2Size.ToString());
        }

        /// <summary>
        /// Writes each alarm with type-specific attributes, an optional base graph block, detect
        /// and recover conditions, level, message and the plc_output and mail_send settings; it
        /// always returns true.
        /// </summary>
        private bool WriteAlarmConfig(DriverConfig driverConfig)
        {
            talsaroXmlWriter.WriteStartElement("alarms");
            for (int i = 0; i < driverConfig.AlarmList.Count; ++i)
            {
                AlarmConfig alarm = (AlarmConfig)driverConfig.AlarmList[i];
                talsaroXmlWriter.WriteStartElement("alarm");
                talsaroXmlWriter.WriteAttributeString("id", alarm.AlarmID.ToString());
                // The watch type is written as its enum member name in lower case, so TIMEOUT
                // becomes "timeout".
                talsaroXmlWriter.WriteAttributeString("type", alarm.AlarmWatchType.ToString().ToLower());

                // Type-specific attributes are written before any child element of alarm, because
                // attributes cannot follow content on XmlWriter.
                if (alarm.AlarmWatchType == AlarmInfo.ALARM_WATCH_TYPE.TIMEOUT)
                {
                    talsaroXmlWriter.WriteAttributeString("watch_timeout", alarm.TimeOutValue.ToString());
                }
                else if (alarm.AlarmWatchType == AlarmInfo.ALARM_WATCH_TYPE.GRAPH)
                {
                    talsaroXmlWriter.WriteAttributeString("compare_signal_id", alarm.CompareId.ToString());
					talsaroXmlWriter.WriteAttributeString("base_graph", alarm.BaseGraphName.ToString());

                    // The band_info block is written only for graph alarms that carry
                    // BaseGraphInfo.
                    if (alarm.BaseGraphInfo != null)
                    {
                        talsaroXmlWriter.WriteStartElement("band_info");
                        talsaroXmlWriter.WriteAttributeString("group_name", alarm.BaseGraphInfo.GroupName);
                        talsaroXmlWriter.WriteAttributeString("project_name", alarm.BaseGraphInfo.ProjectName);
                        talsaroXmlWriter.WriteAttributeString("driver_comment", alarm.BaseGraphInfo.DriverComment);
                        talsaroXmlWriter.WriteAttributeString("cycle", alarm.BaseGraphInfo.Cycle.ToString());
                        talsaroXmlWriter.WriteAttributeString("signal_name", alarm.BaseGraphInfo.SignalName);
                        talsaroXmlWriter.WriteAttributeString("signal_data_type", alarm.BaseGraphInfo.DataType.ToString());
                        talsaroXmlWriter.WriteAttributeString("start_trigger_signal", alarm.BaseGraphInfo.StartTrigger.Signal);
                        talsaroXmlWriter.WriteAttributeString("start_trigger_cond", alarm.BaseGraphInfo.StartTrigger.Cond);
                        talsaroXmlWriter.WriteAttributeString("start_trigger_val", alarm.BaseGraphInfo.StartTrigger.Val);
                        talsaroXmlWriter.WriteAttributeString("base_data", alarm.BaseGraphInfo.BaseData.ToString());
                        talsaroXmlWriter.WriteAttributeString("comment", alarm.BaseGraphInfo.Comment);
                        talsaroXmlWriter.WriteAttributeString("normal_range_min", alarm.BaseGraphInfo.RangeMin.ToString());
                        talsaroXmlWriter.WriteAttributeString("normal_range_max", alarm.BaseGraphInfo.RangeMax.ToString());
                        talsaroXmlWriter.WriteAttributeString("moving_average", alarm.BaseGraphInfo.Average.ToString());
                        talsaroXmlWriter.WriteAttributeString("tolerrance_level", alarm.BaseGraphInfo.TolerranceLevel.ToString());
                        talsaroXmlWriter.WriteAttributeString("base_graph_color", alarm.BaseGraphInfo.BaseColorNum.ToString());
                        talsaroXmlWriter.WriteAttributeString("base_graph_style", alarm.BaseGraphInfo.BaseGraphStyle.ToString());
                        talsaroXmlWriter.WriteAttributeString("upper_limit", alarm.BaseGraphInfo.UpperLimit.ToString());
                        talsaroXmlWriter.WriteAttributeString("lower_limit", alarm.BaseGraphInfo.LowerLimit.ToString());

                        // Plot values are joined with commas, so PlotData of 1.5, 2 and 3 gives
                        // "1.5,2,3"; double.ToString without a format uses the current culture for
                        // the decimal separator.
                        StringBuilder bandData = new StringBuilder();

                        foreach (double data in alarm.BaseGraphInfo.GraphData.PlotData)
                        {
                            // A comma is added before every value except the first, so there is no
                            // trailing separator and an empty list gives an empty string.
                            if (0 < bandData.Length) bandData.Append(",");
                            bandData.Append(data.ToString());
                        }
                        talsaroXmlWriter.WriteAttributeString("plot_real", bandData.ToString());
                        talsaroXmlWriter.WriteAttributeString("plot_data", alarm.BaseGraphInfo.GraphData.PlotStr.ToString());

						StringBuilder sbPlotMax = new StringBuilder();
						StringBuilder sbPlotMin = new StringBuilder();

						// The bound comes from MaxGraph.PlotNum, but MinGraph.PlotData is read at
						// the same indices, so the minimum graph needs at least that many points.
						for (int iPontCont = 0; iPontCont < alarm.BaseGraphInfo.MultiGraph.MaxGraph.PlotNum; ++iPontCont)
						{
							if (0 < sbPlotMax.Length) sbPlotMax.Append(","); 
							if (0 < sbPlotMin.Length) sbPlotMin.Append(","); 

							sbPlotMax.Append(alarm.BaseGraphInfo.MultiGraph.MaxGraph.PlotData[iPontCont].ToString());
							sbPlotMin.Append(alarm.BaseGraphInfo.MultiGraph.MinGraph.PlotData[iPontCont].ToString());
						}

						// multi_graph is a child of band_info, holding one max_graph and one
						// min_graph.
						talsaroXmlWriter.WriteStartElement("multi_graph");

							talsaroXmlWriter.WriteStartElement("max_graph");
								talsaroXmlWriter.WriteAttributeString("plot_real", sbPlotMax.ToString());
								talsaroXmlWriter.WriteAttributeString("plot_data", alarm.BaseGraphInfo.MultiGraph.MaxGraph.PlotStr);
							talsaroXmlWriter.WriteEndElement();

							talsaroXmlWriter.WriteStartElement("min_graph");
								talsaroXmlWriter.WriteAttributeString("plot_real", sbPlotMin.ToString());
								talsaroXmlWriter.WriteAttributeString("plot_data", alarm.BaseGraphInfo.MultiGraph.MinGraph.PlotStr);
							talsaroXmlWriter.WriteEndElement();
						// Closes multi_graph; the next WriteEndElement closes band_info.
						talsaroXmlWriter.WriteEndElement();

						talsaroXmlWriter.WriteEndElement();
                    }
                }

                // Detect conditions are written for every watch type.
                AbsSaveSignalCond[] detectSignalCondArr = alarm.DetectSignalCondArr;
                // The wrapper start and end are guarded by the same length test, so with no
                // conditions neither detect_condition nor any signal_condition is written.
                if (detectSignalCondArr.Length > 0)
                {
                    talsaroXmlWriter.WriteStartElement("detect_condition");
                }
                foreach (AbsSaveSignalCond signalCond in detectSignalCondArr)
                {
                    talsaroXmlWriter.WriteStartElement("signal_condition");
                    talsaroXmlWriter.WriteAttributeString("index", signalCond.Index.ToString());
                    talsaroXmlWriter.WriteAttributeString("signal", signalCond.SignalId.ToString());
                    talsaroXmlWriter.WriteAttributeString("cond", signalCond.Operator);
                    // val is formatted by GetSignalValString from the signal's conversion setting
                    // and data type.
                    talsaroXmlWriter.WriteAttributeString("val", GetSignalValString(driverConfig, signalCond));
                    talsaroXmlWriter.WriteEndElement();
                }
                if (detectSignalCondArr.Length > 0)
                {
                    talsaroXmlWriter.WriteEndElement();
                }
                AbsSaveSignalCond recoverSignalCond = alarm.RecoverOrDetectToSignalCond;
                // A recover condition is written only when one exists, the alarm is not a TIMEOUT
                // watch and its level is not EVENT.
                if (null != recoverSignalCond && AlarmInfo.ALARM_WATCH_TYPE.TIMEOUT != alarm.AlarmWatchType && (Define.ALARM_LEVEL.EVENT != alarm.AlarmLevel))
                {
                    talsaroXmlWriter.WriteStartElement("recover_condition");
                    talsaroXmlWriter.WriteStartElement("signal_condition");
                    talsaroXmlWriter.WriteAttributeString("index", recoverSignalCond.Index.ToString());
                    talsaroXmlWriter.WriteAttributeString("signal", recoverSignalCond.SignalId.ToString());
                    talsaroXmlWriter.WriteAttributeString("cond", recoverSignalCond.Operator);
                    talsaroXmlWriter.WriteAttributeString("val", GetSignalValString(driverConfig, recoverSignalCond));
                    talsaroXmlWriter.WriteEndElement();
                    talsaroXmlWriter.WriteEndElement();
                }

                // Level maps EVENT, HEAVY_ALARM and LIGHT_ALARM to "Event", "Heavy" and "Light";
                // any other value leaves an empty string, so the level element has no text.
                String level = String.Empty;
                switch (alarm.AlarmLevel)
                {
                    case Define.ALARM_LEVEL.EVENT:
                        level = "Event";
                        break;
                    case Define.ALARM_LEVEL.HEAVY_ALARM:
                        level = "Heavy";
                        break;
                    case Define.ALARM_LEVEL.LIGHT_ALARM:
                        level = "Light";
                        break;
                    default:
                        break;
                }
                talsaroXmlWriter.WriteElementString("level", level);
                talsaroXmlWriter.WriteElementString("message", alarm.Message);
                talsaroXmlWriter.WriteStartElement("plc_output");
                {
                    string isEnable;
                    // These flags are written as the literal strings "true" and "false", not as
                    // 0/1.
                    if (alarm.PlcWriteEnable == true)
                    {
                        isEnable = "true";
                    }
                    else
                    {
                        isEnable = "false";
                    }
                    talsaroXmlWriter.WriteAttributeString("write_enable", isEnable);
                    // The write device and off delay are written only when PLC output is enabled.
                    if (alarm.PlcWriteEnable == true)
                    {
                        talsaroXmlWriter.WriteElementString("write_device", alarm.PlcWriteDevice);
                        talsaroXmlWriter.WriteElementString("off_delay_min", alarm.PlcOffDelayMin.ToString());
                    }
                    // Closes plc_output, so mail_send below is its sibling inside alarm despite
                    // the brace nesting.
                    talsaroXmlWriter.WriteEndElement();
                    talsaroXmlWriter.WriteStartElement("mail_send");
                    {
                        string isEnable2;
                        if (alarm.MailSendEnable == true)
                        {
                            isEnable2 = "true";
                        }
                        else
                        {
                            isEnable2 = "false";
                        }
                        talsaroXmlWriter.WriteAttributeString("send_enable", isEnable2);
                        if (alarm.MailSendEnable == true)
                        {
                            talsaroXmlWriter.WriteElementString("mail_format_id", alarm.MailFormatId.ToString());
                        }
                        // Closes mail_send; the following WriteEndElement closes the alarm element
                        // itself.
                        talsaroXmlWriter.WriteEndElement();
                        talsaroXmlWriter.WriteEndElement();
                    }
                }
            }

            // Closes alarms after the last alarm.
            talsaroXmlWriter.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Picks which stored value of a condition becomes its val text. For example, a FLOAT
        /// signal with no engineering conversion writes FVal, while the same signal with a
        /// conversion flag set writes DVal.
        /// </summary>
        private String GetSignalValString(DriverConfig driverConf, AbsSaveSignalCond signalCond)
        {
            String valStr = String.Empty;
            // The signal is looked up by the condition's SignalId within this driver's signals.
            SignalConfig signalConf = driverConf.GetSignalConfig(signalCond.SignalId);
            // An engineering conversion takes precedence over the data type; the branch order
            // matches WriteSaveSignalCond, so both kinds of condition write their values the same
            // way.
            if (null != signalConf.EngValueConvert && (EngValueConvert.ConvetFlagType.NONE != signalConf.EngValueConvert.ConvertFlag))
            {
                valStr = signalCond.DVal.ToString();
            }
            else if (Define.DATA_TYPE.FLOAT == signalConf.DataType)
            {
                valStr = signalCond.FVal.ToString();
            }
            else if (Define.DATA_TYPE.DOUBLE == signalConf.DataType)
            {
                valStr = signalCond.DVal.ToString();
            }
            else
            {
                // Every data type other than FLOAT and DOUBLE uses the integer LVal.
                valStr = signalCond.LVal.ToString();
            }
            return valStr;
        }

        /// <summary>
        /// Writes up to GROUP_MAX groups with their save conditions, lot signals, collected signal
        /// slots, OPC settings, camera settings and auto CSV options; it always returns true.
        /// </summary>
        private bool WriteGroupConfig(DriverConfig driverConfig)
        {
            talsaroXmlWriter.WriteStartElement("groups");
            talsaroXmlWriter.WriteAttributeString("sequential_id", driverConfig.SequentialGroupId.ToString());
            // Groups beyond GROUP_MAX are not written.
            for (int i = 0; i < driverConfig.GroupList.Count && i < Define.GROUP_MAX; ++i)
            {
                GroupConfig group = driverConfig.GetGroupByIndex(i);
                talsaroXmlWriter.WriteStartElement("group");
                talsaroXmlWriter.WriteAttributeString("id", group.GroupID.ToString());
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(group.IsEffectiveGroup).ToString());
                talsaroXmlWriter.WriteElementString("name", group.GroupName);
                talsaroXmlWriter.WriteElementString("sampling_cycle", group.SamplingCycle.ToString());
                talsaroXmlWriter.WriteElementString("graph_refresh_cycle", group.GraphRefreshCycle.ToString());
                talsaroXmlWriter.WriteElementString("pre_save", group.PreSaveTime.ToString());
                talsaroXmlWriter.WriteElementString("post_save", group.PostSaveTime.ToString());
                talsaroXmlWriter.WriteElementString("save_always", Convert.ToInt32(group.IsSaveAlways).ToString());
                talsaroXmlWriter.WriteElementString("delete_file", Convert.ToInt32(group.IsAutoDelete).ToString());

                // Save conditions are written only when the group does not save always.
                if (!group.IsSaveAlways)
                {
                    ISaveCondition saveCondition = group.SaveCondition;
                    // Level triggers take precedence over edge triggers; if neither flag is set,
                    // no save_conditions element is written at all.
                    if (group.IsLevelTriggerCond)
                    {
                        AbsSaveSignalCond[] condArr = saveCondition.GetSignalConds(Define.SAVE_COND_SIGNAL_TYPE.LEVEL);
                        talsaroXmlWriter.WriteStartElement("save_conditions");
                        talsaroXmlWriter.WriteAttributeString("type", "level");
                        foreach (AbsSaveSignalCond signalCond in condArr)
                        {
                            WriteSaveSignalCond(this.talsaroXmlWriter, driverConfig, signalCond);
                        }
                        talsaroXmlWriter.WriteEndElement();
                    }
                    else if (group.IsEdgeTriggerCond)
                    {
                        talsaroXmlWriter.WriteStartElement("save_conditions");
                        talsaroXmlWriter.WriteAttributeString("type", "edge");

                        // 開始条件
                        AbsSaveSignalCond[] condArr = saveCondition.GetSignalConds(Define.SAVE_COND_SIGNAL_TYPE.EDGE_START);
                        // start_condition is always written for edge groups, even with no start
                        // signals, because it also holds start_detail.
                        talsaroXmlWriter.WriteStartElement("start_condition");
                        foreach (AbsSaveSignalCond signalCond in condArr)
                        {
                            WriteSaveSignalCond(talsaroXmlWriter, driverConfig, signalCond);
                        }

                        talsaroXmlWriter.WriteStartElement("start_detail");
                        talsaroXmlWriter.WriteElementString("startup_trigger", Convert.ToInt32(group.IsStartupTrigger).ToString());
                        talsaroXmlWriter.WriteEndElement();

                        talsaroXmlWriter.WriteEndElement();

                        // 終了条件
                        condArr = saveCondition.GetSignalConds(Define.SAVE_COND_SIGNAL_TYPE.EDGE_END);
                        // end_condition is written only when there are end signals, so the timeout
                        // detection detail inside it is dropped when there are none, even with
                        // IsTimeOutDetection set.
                        if (condArr.Length > 0)
                        {
                            talsaroXmlWriter.WriteStartElement("end_condition");
                            foreach (AbsSaveSignalCond signalCond in condArr)
                            {
                                WriteSaveSignalCond(talsaroXmlWriter, driverConfig, signalCond);
                            }

                            if (group.IsTimeOutDetection)
                            {
                                talsaroXmlWriter.WriteStartElement("detail");
                                talsaroXmlWriter.WriteStartElement("timeout_detection");
                                talsaroXmlWriter.WriteElementString("timeout", group.EndDetailTimeOut.ToString());
                                talsaroXmlWriter.WriteElementString("alarm_timeout_detection", Convert.ToInt32(group.IsAlarmTimeOutDetection).ToString());
                                talsaroXmlWriter.WriteElementString("timeout_detected_accumulation", Convert.ToInt32(group.IsTimeOutDetectedAccumulation).ToString());
                                talsaroXmlWriter.WriteEndElement();
                                talsaroXmlWriter.WriteEndElement();
                            }

                            // Closes end_condition; the WriteEndElement after this block closes
                            // save_conditions.
                            talsaroXmlWriter.WriteEndElement();    // 終了条件タグの終端部分
                        }

                        talsaroXmlWriter.WriteEndElement();        // 保存条件タグの終端部分
                    }
                }

                talsaroXmlWriter.WriteElementString("lotnumber_signal", group.LotNumberSignalId.ToString());
                talsaroXmlWriter.WriteElementString("lottype_signal", group.LotTypeSignalId.ToString());
                talsaroXmlWriter.WriteElementString("auto_accumulate", Convert.ToInt32(group.IsAutoAccumulate).ToString());

                talsaroXmlWriter.WriteStartElement("signals");
                // Every signal slot up to GROUP_SIGNAL_MAX is checked and empty slots are skipped,
                // but id keeps the slot index: signals in slots 0 and 2 give collect id="0" and
                // id="2".
                for (int signalNum = 0; signalNum < Define.GROUP_SIGNAL_MAX; ++signalNum)
                {
                    SignalConfig signalConfig = group.GetSignalConfigByIndex(signalNum);
                    // A null slot and a signal with SignalID -1 are both treated as empty.
                    if (null != signalConfig && -1 != signalConfig.SignalID)
                    {
                        talsaroXmlWriter.WriteStartElement("collect");
                        talsaroXmlWriter.WriteAttributeString("id", signalNum.ToString());
                        talsaroXmlWriter.WriteAttributeString("signal_id", signalConfig.SignalID.ToString());
                        talsaroXmlWriter.WriteEndElement();
                    }
                }
                talsaroXmlWriter.WriteEndElement();

                // OPC group settings are written only for OPC drivers, with active as 1/0.
                if (driverConfig is OpcDriverConfig)
                {
                    talsaroXmlWriter.WriteStartElement("opc_group");
                    if (group.OpcActive == true)
                    {
                        talsaroXmlWriter.WriteAttributeString("active", "1");
                    }
                    else
                    {
                        talsaroXmlWriter.WriteAttributeString("active", "0");
                    }
                    talsaroXmlWriter.WriteAttributeString("update_rate", group.OpcUpdateRate.ToString());
                    talsaroXmlWriter.WriteAttributeString("time_bias", group.OpcTimeBias.ToString());
                    talsaroXmlWriter.WriteAttributeString("dead_band", group.OpcDeadBand.ToString());
                    talsaroXmlWriter.WriteEndElement();
                }

                // Camera settings are written for every group.
                WriteCameraGroupSetting(group);

                talsaroXmlWriter.WriteStartElement("auto_csv");
                {
                    string isOutput;
                    if (group.IsAutoCsvOutput == true)
                    {
                        isOutput = "true";
                    }
                    else
                    {
                        isOutput = "false";
                    }
                    talsaroXmlWriter.WriteAttributeString("output_enable", isOutput);

                    // csv_out and keep_days take AutoCsvOut and AutoCsvSave by ToString.
                    talsaroXmlWriter.WriteElementString("csv_out", group.AutoCsvOut.ToString());
                    talsaroXmlWriter.WriteElementString("keep_days", group.AutoCsvSave.ToString());

                    talsaroXmlWriter.WriteStartElement("folder_setting");
                    {
                        string isFolderByDay;
                        if (group.IsAutoCsvFolderByEachDay == true)
                        {
                            isFolderByDay = "true";
                        }
                        else
                        {
                            isFolderByDay = "false";
                        }
                        talsaroXmlWriter.WriteElementString("by_each_day", isFolderByDay);
                    }
                    talsaroXmlWriter.WriteEndElement();

                    // file_setting holds both by_each_day and the specify_max_record element
                    // below.
                    talsaroXmlWriter.WriteStartElement("file_setting");
                    {
                        string isFileByDay;
                        if (group.IsAutoCsvFileByEachDay == true)
                        {
                            isFileByDay = "true";
                        }
                        else
                        {
                            isFileByDay = "false";
                        }
                        talsaroXmlWriter.WriteElementString("by_each_day", isFileByDay);
                    }
                    talsaroXmlWriter.WriteStartElement("specify_max_record");
                    {
                        string isFileByRows;
                        if (group.IsAutoCsvFileByEachRow == true)
                        {
                            isFileByRows = "true";
                        }
                        else
                        {
                            isFileByRows = "false";
                        }
                        talsaroXmlWriter.WriteAttributeString("enable", isFileByRows);
                    }
                    // max_record is written whether or not the row limit is enabled.
                    talsaroXmlWriter.WriteAttributeString("max_record", group.FileRows.ToString());
                    // Closes specify_max_record; the next call closes file_setting.
                    talsaroXmlWriter.WriteEndElement();
                    talsaroXmlWriter.WriteEndElement();

                }
                // Closes auto_csv; the following WriteEndElement closes group.
                talsaroXmlWriter.WriteEndElement();


                talsaroXmlWriter.WriteEndElement();
            }

            // Closes groups after the last group.
            talsaroXmlWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Writes up to MULTI_LIVEMONITOR_PAGE_MAX monitors, each with its camera settings; it
        /// always returns true.
        /// </summary>
        private bool WriteMonitorConfig(DriverConfig driverConfig)
        {
            talsaroXmlWriter.WriteStartElement("monitors");
            talsaroXmlWriter.WriteAttributeString("sequential_id", driverConfig.SequentialMonitorId.ToString());
            for (int i = 0; i < driverConfig.MonitorList.Count && i < Define.MULTI_LIVEMONITOR_PAGE_MAX; ++i)
            {
                MonitorConfig monitor = driverConfig.GetMonitorByIndex(i);

                talsaroXmlWriter.WriteStartElement("monitor");
                talsaroXmlWriter.WriteAttributeString("id", monitor.MonitorID.ToString());
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(monitor.IsEffectiveMonitor).ToString());
                talsaroXmlWriter.WriteElementString("name", monitor.MonitorName);
                talsaroXmlWriter.WriteElementString("layout", monitor.MonitorLayout.ToString());

                // switching_time is left out when empty or null.
                if (!String.IsNullOrEmpty(monitor.SwitchingTime))
                {
                    talsaroXmlWriter.WriteElementString("switching_time", monitor.SwitchingTime);
                }

                talsaroXmlWriter.WriteStartElement("camera_settings");
                // The camera count is converted to int for the loop bound, and each index fetches
                // one camera.
                for (int cameraNum = 0; cameraNum < Convert.ToInt32(monitor.MonitorCameraCount); cameraNum++)
                {
                    MonitorCamera monitorcamera= monitor.GetMonitorCameraByIndex(cameraNum);

                    talsaroXmlWriter.WriteStartElement("camera_setting");
                    talsaroXmlWriter.WriteAttributeString("id", monitorcamera.Id.ToString());
                    talsaroXmlWriter.WriteElementString("group_id", monitorcamera.GroupId.ToString());
                    talsaroXmlWriter.WriteElementString("type", Convert.ToInt32(monitorcamera.Type).ToString());
                    // camera_id and the signal element are written only when their strings are
                    // non-empty.
                    if (!String.IsNullOrEmpty(monitorcamera.StrCameraId))
                    {
                        talsaroXmlWriter.WriteElementString("camera_id", monitorcamera.StrCameraId.ToString());
                    }
                    if (!String.IsNullOrEmpty(monitorcamera.StrSignalId))
                    {
                        // The element name is spelled siganal_id, so a reader has to look for
                        // exactly that name.
                        talsaroXmlWriter.WriteElementString("siganal_id", monitorcamera.StrSignalId.ToString());
                    }
                    // blink is written for every camera, empty when there is no alarm id.
                    talsaroXmlWriter.WriteStartElement("blink");
                    if (!String.IsNullOrEmpty(monitorcamera.StrAlarmId))
                    {
                        talsaroXmlWriter.WriteElementString("alarm_id", monitorcamera.StrAlarmId.ToString());
                    }
                    talsaroXmlWriter.WriteEndElement();
                    talsaroXmlWriter.WriteEndElement();
                }
                talsaroXmlWriter.WriteEndElement();
                talsaroXmlWriter.WriteEndElement();
            }

            talsaroXmlWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Writes the database connection, every trend table up to DATABASE_MAX and at most one
        /// alarm table, all inside one tables element; it always returns true.
        /// </summary>
        private bool WriteDatabaseConfig(DriverConfig driverConfig)
        {
            talsaroXmlWriter.WriteStartElement("tables");
            talsaroXmlWriter.WriteAttributeString("sequential_id", driverConfig.SequentialDatabaseId.ToString());

            // The connection details are read from GetDatabaseConfig even when the caller entered
            // only because an alarm database configuration exists.
            DatabaseConfig dbConfig = driverConfig.GetDatabaseConfig();
            talsaroXmlWriter.WriteStartElement("db_setting");
            talsaroXmlWriter.WriteElementString("product", dbConfig.Product.ToString());
            talsaroXmlWriter.WriteElementString("host", dbConfig.Host);
            talsaroXmlWriter.WriteElementString("name", dbConfig.Name);
            talsaroXmlWriter.WriteElementString("user", dbConfig.User);
            talsaroXmlWriter.WriteElementString("password", dbConfig.Password);
            talsaroXmlWriter.WriteElementString("auth", dbConfig.Auth.ToString());
            talsaroXmlWriter.WriteEndElement();

            // Trend tables are marked datatype "trend" so they can be told apart from the alarm
            // table written later in the same list.
            for (int dbNum = 0; dbNum < dbConfig.databaseTables.Count && dbNum < Define.DATABASE_MAX; ++dbNum)
            {
                DatabaseTableConfig databaseTableConfig = dbConfig.GetDatabaseTableConfigByIndex(dbNum);
                talsaroXmlWriter.WriteStartElement("table");
                talsaroXmlWriter.WriteAttributeString("id", databaseTableConfig.Id.ToString());
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(databaseTableConfig.IsEffective).ToString());
                talsaroXmlWriter.WriteAttributeString("datatype", "trend");
                talsaroXmlWriter.WriteElementString("name", databaseTableConfig.Name);
                talsaroXmlWriter.WriteElementString("save_method", databaseTableConfig.SaveMethod.ToString());
                talsaroXmlWriter.WriteElementString("keep_days", databaseTableConfig.KeepDays.ToString());
                talsaroXmlWriter.WriteElementString("thinning_interval", databaseTableConfig.ThinningInterval.ToString());

                talsaroXmlWriter.WriteStartElement("table_setting");

                talsaroXmlWriter.WriteElementString("group_id", databaseTableConfig.GroupId.ToString());
                talsaroXmlWriter.WriteElementString("table_name", databaseTableConfig.TableName);

                talsaroXmlWriter.WriteStartElement("field_setting");
                // collect_info holds five fixed fields, each with a 0/1 effect and a field name.
                talsaroXmlWriter.WriteStartElement("collect_info");

                talsaroXmlWriter.WriteStartElement("collect_time");
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(databaseTableConfig.CollectTime.effect).ToString());
                talsaroXmlWriter.WriteAttributeString("field_name", databaseTableConfig.CollectTime.fieldName);
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("sequence_no");
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(databaseTableConfig.SequenceNo.effect).ToString());
                talsaroXmlWriter.WriteAttributeString("field_name", databaseTableConfig.SequenceNo.fieldName);
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("error_code");
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(databaseTableConfig.ErrorCode.effect).ToString());
                talsaroXmlWriter.WriteAttributeString("field_name", databaseTableConfig.ErrorCode.fieldName);
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("lot_no");
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(databaseTableConfig.LotNo.effect).ToString());
                talsaroXmlWriter.WriteAttributeString("field_name", databaseTableConfig.LotNo.fieldName);
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("lot_type");
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(databaseTableConfig.LotType.effect).ToString());
                talsaroXmlWriter.WriteAttributeString("field_name", databaseTableConfig.LotType.fieldName);
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("signal_info");
                // Signal columns beyond DATABASE_SIGNAL_MAX are not written.
                for (int signalNum = 0; signalNum < databaseTableConfig.signalInfos.Count && signalNum < Define.DATABASE_SIGNAL_MAX; ++signalNum)
                {
                    DatabaseTableConfig.SIGNAL_INFO signalInfo = (DatabaseTableConfig.SIGNAL_INFO)databaseTableConfig.signalInfos[signalNum];

                    talsaroXmlWriter.WriteStartElement("collect_signal");
                    talsaroXmlWriter.WriteAttributeString("signal_id", signalInfo.signalId.ToString());
                    talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(signalInfo.effect).ToString());
                    talsaroXmlWriter.WriteAttributeString("field_name", signalInfo.fieldName);
                    talsaroXmlWriter.WriteEndElement();
                }
                // Closes signal_info; the next two calls close field_setting and table_setting.
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteEndElement();
                talsaroXmlWriter.WriteEndElement();

                // support is a sibling of table_setting inside table.
                talsaroXmlWriter.WriteStartElement("support");
                talsaroXmlWriter.WriteElementString("create_sql", databaseTableConfig.CreateSql);
                talsaroXmlWriter.WriteEndElement();


                talsaroXmlWriter.WriteEndElement();
            }

            // The alarm table is appended after the trend tables inside the same tables element.
            AlarmDatabaseConfig alarmDbConfig = driverConfig.GetAlarmDatabaseConfig();
            if (alarmDbConfig != null && 0 < alarmDbConfig.AlarmDatabaseTableCount)
            {
                // Only the first alarm table is written, whatever AlarmDatabaseTableCount is.
                AlarmDatabaseTableConfig alarmDatabaseTableConfig = alarmDbConfig.GetDatabaseTableConfigByIndex(0);
                talsaroXmlWriter.WriteStartElement("table");
                talsaroXmlWriter.WriteAttributeString("id", alarmDatabaseTableConfig.Id.ToString());
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(alarmDatabaseTableConfig.IsEffective).ToString());
                talsaroXmlWriter.WriteAttributeString("datatype", "alarm");
                // The name comes from the fixed constant, not from the alarm table configuration.
                talsaroXmlWriter.WriteElementString("name", ALARM_DATABASE_NAME);
                talsaroXmlWriter.WriteElementString("keep_days", alarmDatabaseTableConfig.KeepDays.ToString());

                talsaroXmlWriter.WriteStartElement("table_setting");

                talsaroXmlWriter.WriteElementString("table_name", alarmDatabaseTableConfig.TableName);

                talsaroXmlWriter.WriteStartElement("field_setting");
                talsaroXmlWriter.WriteStartElement("alarmevent_info");

                // detect_id and collect_id carry only a field name, with no effect attribute,
                // unlike the fields that follow.
                talsaroXmlWriter.WriteStartElement("detect_id");
                talsaroXmlWriter.WriteAttributeString("field_name", alarmDatabaseTableConfig.DetectId.fieldName);
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("collect_id");
                talsaroXmlWriter.WriteAttributeString("field_name", alarmDatabaseTableConfig.CollectId.fieldName);
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("group_id");
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(alarmDatabaseTableConfig.GroupId.effect).ToString());
                talsaroXmlWriter.WriteAttributeString("field_name", alarmDatabaseTableConfig.GroupId.fieldName);
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("collect_name");
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(alarmDatabaseTableConfig.CollectName.effect).ToString());
                talsaroXmlWriter.WriteAttributeString("field_name", alarmDatabaseTableConfig.CollectName.fieldName);
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("group_name");
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(alarmDatabaseTableConfig.GroupName.effect).ToString());
                talsaroXmlWriter.WriteAttributeString("field_name", alarmDatabaseTableConfig.GroupName.fieldName);
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("level");
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(alarmDatabaseTableConfig.Level.effect).ToString());
                talsaroXmlWriter.WriteAttributeString("field_name", alarmDatabaseTableConfig.Level.fieldName);
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("detect_time");
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(alarmDatabaseTableConfig.DetectTime.effect).ToString());
                talsaroXmlWriter.WriteAttributeString("field_name", alarmDatabaseTableConfig.DetectTime.fieldName);
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("recover_time");
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(alarmDatabaseTableConfig.RecoverTime.effect).ToString());
                talsaroXmlWriter.WriteAttributeString("field_name", alarmDatabaseTableConfig.RecoverTime.fieldName);
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("confirm_time");
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(alarmDatabaseTableConfig.ConfirmTime.effect).ToString());
                talsaroXmlWriter.WriteAttributeString("field_name", alarmDatabaseTableConfig.ConfirmTime.fieldName);
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("message");
                talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(alarmDatabaseTableConfig.Message.effect).ToString());
                talsaroXmlWriter.WriteAttributeString("field_name", alarmDatabaseTableConfig.Message.fieldName);
                talsaroXmlWriter.WriteEndElement();

                // Closes alarmevent_info; the next two calls close field_setting and
                // table_setting.
                talsaroXmlWriter.WriteEndElement();
                talsaroXmlWriter.WriteEndElement();
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("support");
                talsaroXmlWriter.WriteElementString("create_sql", alarmDatabaseTableConfig.CreateSql);
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteEndElement();
            }

            // Closes tables after both the trend and alarm tables.
            talsaroXmlWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Writes each import path as a node whose id is its list index; it always returns true.
        /// </summary>
        private bool WriteImportInfoForOPC(OpcDriverConfig driverConfig)
        {
            talsaroXmlWriter.WriteStartElement("imports");
            for (int importNum = 0; importNum < driverConfig.ImportPathList.Count; ++importNum)
            {
                talsaroXmlWriter.WriteStartElement("node");
                talsaroXmlWriter.WriteAttributeString("id", importNum.ToString());
                talsaroXmlWriter.WriteElementString("name", driverConfig.ImportPathList[importNum].ToString());
                talsaroXmlWriter.WriteEndElement();
            }
            talsaroXmlWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// The writer parameter hides the field; every caller passes the field, so output goes to
        /// the same document.
        /// </summary>
        private void WriteSaveSignalCond(XmlTextWriter talsaroXmlWriter, DriverConfig driverConfig, AbsSaveSignalCond signalCond)
        {
            talsaroXmlWriter.WriteStartElement("save_condition");
            talsaroXmlWriter.WriteAttributeString("index", signalCond.Index.ToString());
            // A signal condition takes precedence over an alarm condition; with SignalId -1 and
            // AlarmId 3 only index and alarm="3" are written, and with both at -1 only index.
            if (-1 < signalCond.SignalId)
            {
                talsaroXmlWriter.WriteAttributeString("signal", signalCond.SignalId.ToString());
                talsaroXmlWriter.WriteAttributeString("cond", signalCond.Operator);
                SignalConfig signalConf = driverConfig.GetSignalConfig(signalCond.SignalId);
                // If the signal is not found, signal and cond are still written but val is
                // omitted.
                if (null != signalConf)
                {
                    // Same precedence as GetSignalValString: the engineering conversion first,
                    // then FLOAT, DOUBLE and integer.
                    if (null != signalConf.EngValueConvert && (EngValueConvert.ConvetFlagType.NONE != signalConf.EngValueConvert.ConvertFlag))
                    {
                        talsaroXmlWriter.WriteAttributeString("val", signalCond.DVal.ToString());
                    }
                    else if (Define.DATA_TYPE.FLOAT == signalConf.DataType)
                    {
                        talsaroXmlWriter.WriteAttributeString("val", signalCond.FVal.ToString());
                    }
                    else if (Define.DATA_TYPE.DOUBLE == signalConf.DataType)
                    {
                        talsaroXmlWriter.WriteAttributeString("val", signalCond.DVal.ToString());
                    }
                    else
                    {
                        talsaroXmlWriter.WriteAttributeString("val", signalCond.LVal.ToString());
                    }
                }
            }
            else if (-1 < signalCond.AlarmId)
            {
                talsaroXmlWriter.WriteAttributeString("alarm", signalCond.AlarmId.ToString());
            }
            talsaroXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Diguard設定をXMLファイルに書き込む
        /// </summary>
        /// <param name="pc">プロジェクト設定情報</param>
        private void WriteDiguardSetting(ProjectConfig pc)
        {
            // Writes the five stored setting strings followed by one camera element per camera
            // index that resolves.
            talsaroXmlWriter.WriteStartElement("diguard_setting");
            talsaroXmlWriter.WriteElementString("auth", pc.DiguardSettingAuth);
            talsaroXmlWriter.WriteElementString("commap", pc.DiguardSettingCommap);
            talsaroXmlWriter.WriteElementString("component", pc.DiguardSettingComponent);
            talsaroXmlWriter.WriteElementString("dgnetavxmanager", pc.DiguardSettingDgNetAvxManager);
            talsaroXmlWriter.WriteElementString("camconf", pc.DiguardSettingCamconf);
            talsaroXmlWriter.WriteStartElement("camera_setting");
            // Indices for which TryGetCamera fails are skipped without output.
            for (int serverNum = 0; serverNum < pc.CameraCount; serverNum++)
            {
                Camera camera;
                if (pc.TryGetCamera(serverNum, out camera))
                {
                    talsaroXmlWriter.WriteStartElement("camera");
                    // The id attribute comes from GetCameraHexId(true).
                    talsaroXmlWriter.WriteAttributeString("id", camera.GetCameraHexId(true));
                    talsaroXmlWriter.WriteAttributeString("name", camera.Name);
                    talsaroXmlWriter.WriteAttributeString("model", camera.Model);
                    talsaroXmlWriter.WriteAttributeString("destination_tosave", camera.DestinationToSave);
                    talsaroXmlWriter.WriteAttributeString("recorder_id", camera.RecorderId);
                    // recorder_version appears only in this section; the xprotect_setting camera
                    // elements omit it.
                    talsaroXmlWriter.WriteAttributeString("recorder_version", camera.RecorderVersion);
                    talsaroXmlWriter.WriteAttributeString("ptz", Convert.ToInt32(camera.IsPtz).ToString());
                    talsaroXmlWriter.WriteEndElement();
                }
            }

            talsaroXmlWriter.WriteEndElement();

            talsaroXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// XProtect設定をXMLファイルに書き込む
        /// </summary>
        /// <param name="pc">プロジェクト設定情報</param>
        private void WriteXProtectSetting(ProjectConfig pc)
        {
            // Writes the login info, one camera_info per dictionary entry, then the same camera
            // list as the other recorder section, minus recorder_version.
            talsaroXmlWriter.WriteStartElement("xprotect_setting");
            talsaroXmlWriter.WriteElementString("login_info", pc.XProtectSettingLoginInfo);
            // camera_info elements follow the dictionary's enumeration order.
            foreach (KeyValuePair<string, XProtectCameraInfo> cameraInfo in pc.XProtectSettingCameraInfos)
            {
                talsaroXmlWriter.WriteStartElement("camera_info");
                talsaroXmlWriter.WriteAttributeString("id", cameraInfo.Key);
                talsaroXmlWriter.WriteAttributeString("filename", cameraInfo.Value.FileName);
                // The value is written as element text; WriteString escapes markup characters such
                // as < and &.
                talsaroXmlWriter.WriteString(cameraInfo.Value.Value);
                talsaroXmlWriter.WriteEndElement();
            }
            talsaroXmlWriter.WriteStartElement("camera_setting");
            for (int serverNum = 0; serverNum < pc.CameraCount; serverNum++)
            {
                Camera camera;
                if (pc.TryGetCamera(serverNum, out camera))
                {
                    talsaroXmlWriter.WriteStartElement("camera");
                    talsaroXmlWriter.WriteAttributeString("id", camera.GetCameraHexId(true));
                    talsaroXmlWriter.WriteAttributeString("name", camera.Name);
                    talsaroXmlWriter.WriteAttributeString("model", camera.Model);
                    talsaroXmlWriter.WriteAttributeString("destination_tosave", camera.DestinationToSave);
                    talsaroXmlWriter.WriteAttributeString("recorder_id", camera.RecorderId);
                    talsaroXmlWriter.WriteAttributeString("ptz", Convert.ToInt32(camera.IsPtz).ToString());
                    talsaroXmlWriter.WriteEndElement();
                }
            }

            talsaroXmlWriter.WriteEndElement();

            talsaroXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// グループのカメラ設定をXMLファイルに書き込む
        /// </summary>
        /// <param name="gc">グループ設定情報</param>
        private void WriteCameraGroupSetting(GroupConfig gc)
        {
            // Writes the 0/1 video flag and one camera element per id in the group's list.
            talsaroXmlWriter.WriteStartElement("camera_group_setting");
            talsaroXmlWriter.WriteElementString("save_video", Convert.ToInt32(gc.IsVideoSave).ToString());
            foreach (int cameraId in gc.GetCameraIdList())
            {
                talsaroXmlWriter.WriteStartElement("camera");
                // Ids are formatted as uppercase hex padded to eight digits: 255 becomes "FF",
                // then "0x000000FF"; a negative id such as -1 becomes "0xFFFFFFFF".
                String cameraIdStr = cameraId.ToString("X");
                cameraIdStr = "0x" + cameraIdStr.PadLeft(8, '0');
                talsaroXmlWriter.WriteAttributeString("id", cameraIdStr);
                talsaroXmlWriter.WriteEndElement();
            }
            talsaroXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// 通知設定をXMLファイルに書き込む
        /// </summary>
        /// <param name="pc">プロジェクト設定情報</param>
        private void WriteNotifySetting(ProjectConfig pc)
        {
            // Writes notify_setting with the PLC output, mail and live check tool sections, in
            // that order.
            talsaroXmlWriter.WriteStartElement("notify_setting");
            WritePlcOutputSetting(pc);
            WriteMailSendSetting(pc);
            // The enable attribute is written before WriteLiveCheckToolSetting adds child
            // elements, as XmlWriter requires.
            talsaroXmlWriter.WriteStartElement("live_check_tool_setting");
            {
                string isPatliteEnable;
                if (pc.PatliteInfo.IsPatliteOutput == true)
                {
                    isPatliteEnable = "true";
                }
                else
                {
                    isPatliteEnable = "false";
                }
                talsaroXmlWriter.WriteAttributeString("enable", isPatliteEnable);
            }
            // The system element from WriteLiveCheckToolSetting becomes the child of
            // live_check_tool_setting.
            WriteLiveCheckToolSetting(pc.PatliteInfo);
            talsaroXmlWriter.WriteEndElement();
            talsaroXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the unlicensed placeholder: empty plc_output_setting and mail_send_setting and no
        /// live_check_tool_setting.
        /// </summary>
        private void WriteNotifySettingNoLicense()
        {
            talsaroXmlWriter.WriteStartElement("notify_setting");

            talsaroXmlWriter.WriteStartElement("plc_output_setting");
            talsaroXmlWriter.WriteEndElement();

            talsaroXmlWriter.WriteStartElement("mail_send_setting");
            talsaroXmlWriter.WriteEndElement();

            talsaroXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the project-level PLC output settings: two "true"/"false" attributes and a
        /// specify_plc tree of connection strings and open parameters.
        /// </summary>
        private void WritePlcOutputSetting(ProjectConfig pc)
        {
            talsaroXmlWriter.WriteStartElement("plc_output_setting");
            {
                string writeEnable;
                if (pc.PlcWriteEnable == true)
                {
                    writeEnable = "true";
                }
                else
                {
                    writeEnable = "false";
                }
                talsaroXmlWriter.WriteAttributeString("write_enable", writeEnable);

                string specifyPlcEnable;
                if (pc.SpecifyPlcEnable == true)
                {
                    specifyPlcEnable = "true";
                }
                else
                {
                    specifyPlcEnable = "false";
                }
                talsaroXmlWriter.WriteAttributeString("specify_plc_enable", specifyPlcEnable);

                // Nesting is specify_plc, then melsec_connect, then open_param, each closed in
                // reverse order below.
                talsaroXmlWriter.WriteStartElement("specify_plc");
                {
                    talsaroXmlWriter.WriteElementString("cpu", pc.plcOutputSetting.Cpu);
                    talsaroXmlWriter.WriteStartElement("melsec_connect");
                    {
                        talsaroXmlWriter.WriteElementString("dsp", pc.plcOutputSetting.Dsp);
                        talsaroXmlWriter.WriteElementString("cnct_cpu", pc.plcOutputSetting.CnctCpu);
                        talsaroXmlWriter.WriteElementString("cnct_cpu3", pc.plcOutputSetting.CnctCpu3);
                        talsaroXmlWriter.WriteElementString("cnct_epc", pc.plcOutputSetting.CnctEpc);
                        talsaroXmlWriter.WriteElementString("cnct_ep2", pc.plcOutputSetting.CnctEp2);
                        talsaroXmlWriter.WriteElementString("cnct_ep3", pc.plcOutputSetting.CnctEp3);
                        talsaroXmlWriter.WriteElementString("cnct_param", pc.plcOutputSetting.CnctParam);
                        talsaroXmlWriter.WriteStartElement("open_param");
                        {
                            talsaroXmlWriter.WriteElementString("cpu_type_str", pc.plcOutputSetting.OpenParam.CpuTypeStr);
                            talsaroXmlWriter.WriteElementString("network_number", pc.plcOutputSetting.OpenParam.NetworkNumber.ToString());
                            talsaroXmlWriter.WriteElementString("station_number", pc.plcOutputSetting.OpenParam.StationNumber.ToString());
                            talsaroXmlWriter.WriteElementString("unit_number", pc.plcOutputSetting.OpenParam.UnitNumber.ToString());
                            talsaroXmlWriter.WriteElementString("connect_unit_number", pc.plcOutputSetting.OpenParam.ConnectUnitNumber.ToString());
                            talsaroXmlWriter.WriteElementString("io_number", pc.plcOutputSetting.OpenParam.IONumber.ToString());
                            talsaroXmlWriter.WriteElementString("cpu_type", pc.plcOutputSetting.OpenParam.CpuType.ToString());
                            // cpu_series appears only here, not in the EZParts driver elements.
                            talsaroXmlWriter.WriteElementString("cpu_series", pc.plcOutputSetting.OpenParam.CpuSeries.ToString());
                            talsaroXmlWriter.WriteElementString("unit_type", pc.plcOutputSetting.OpenParam.UnitType.ToString());
                            talsaroXmlWriter.WriteElementString("packet_type", pc.plcOutputSetting.OpenParam.PacketType.ToString());
                            talsaroXmlWriter.WriteElementString("protocol_type", pc.plcOutputSetting.OpenParam.ProtocolType.ToString());
                            talsaroXmlWriter.WriteElementString("port_number", pc.plcOutputSetting.OpenParam.PortNumber.ToString());
                            talsaroXmlWriter.WriteElementString("baud_rate", pc.plcOutputSetting.OpenParam.BaudRate.ToString());
                            talsaroXmlWriter.WriteElementString("data_bits", pc.plcOutputSetting.OpenParam.DataBits.ToString());
                            talsaroXmlWriter.WriteElementString("parity", pc.plcOutputSetting.OpenParam.Parity.ToString());
                            talsaroXmlWriter.WriteElementString("stop_bits", pc.plcOutputSetting.OpenParam.StopBits.ToString());
                            talsaroXmlWriter.WriteElementString("control", pc.plcOutputSetting.OpenParam.Control.ToString());
                            talsaroXmlWriter.WriteElementString("host_address", pc.plcOutputSetting.OpenParam.HostAddress);
                            // These names are cpu_time_out and time_out, while the EZParts driver
                            // elements use cpu_timeout and timeout.
                            talsaroXmlWriter.WriteElementString("cpu_time_out", pc.plcOutputSetting.OpenParam.CpuTimeOut.ToString());
                            talsaroXmlWriter.WriteElementString("time_out", pc.plcOutputSetting.OpenParam.TimeOut.ToString());
                            talsaroXmlWriter.WriteElementString("sum_check", pc.plcOutputSetting.OpenParam.SumCheck.ToString());
                            talsaroXmlWriter.WriteElementString("source_network_number", pc.plcOutputSetting.OpenParam.SourceNetworkNumber.ToString());
                            talsaroXmlWriter.WriteElementString("source_station_number", pc.plcOutputSetting.OpenParam.SourceStationNumber.ToString());
                            talsaroXmlWriter.WriteElementString("destination_port_number", pc.plcOutputSetting.OpenParam.DestinationPortNumber.ToString());
                            talsaroXmlWriter.WriteElementString("destination_io_number", pc.plcOutputSetting.OpenParam.DestinationIONumber.ToString());
                            talsaroXmlWriter.WriteElementString("multi_drop_channel_number", pc.plcOutputSetting.OpenParam.MultiDropChannelNumber.ToString());
                            talsaroXmlWriter.WriteElementString("through_network_type", pc.plcOutputSetting.OpenParam.ThroughNetworkType.ToString());
                            talsaroXmlWriter.WriteElementString("intelligent_preference_bit", pc.plcOutputSetting.OpenParam.IntelligentPreferenceBit.ToString());
                            talsaroXmlWriter.WriteElementString("did_property_bit", pc.plcOutputSetting.OpenParam.DidPropertyBit.ToString());
                            talsaroXmlWriter.WriteElementString("dsid_property_bit", pc.plcOutputSetting.OpenParam.DsidPropertyBit.ToString());
                            // is_other_station is written with ToString here, whereas the EZParts
                            // driver writer uses Convert.ToInt32.
                            talsaroXmlWriter.WriteElementString("is_other_station", pc.plcOutputSetting.OpenParam.IsOtherStation.ToString());
                            talsaroXmlWriter.WriteElementString("host_network_number", pc.plcOutputSetting.OpenParam.HostNetworkNumber.ToString());
                            talsaroXmlWriter.WriteElementString("host_station_number", pc.plcOutputSetting.OpenParam.HostStationNumber.ToString());
                        }
                        talsaroXmlWriter.WriteEndElement();
                    }
                    talsaroXmlWriter.WriteEndElement();
                }
                talsaroXmlWriter.WriteEndElement();
            }
            talsaroXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the mail flag, SMTP server fields, address groups and mail formats, with every
        /// list entry written and no maximum.
        /// </summary>
        private void WriteMailSendSetting(ProjectConfig pc)
        {
            talsaroXmlWriter.WriteStartElement("mail_send_setting");
            {
                string mailSendEnable;
                if (pc.MailSendEnable == true)
                {
                    mailSendEnable = "true";
                }
                else
                {
                    mailSendEnable = "false";
                }
                talsaroXmlWriter.WriteAttributeString("send_enable", mailSendEnable);
                talsaroXmlWriter.WriteStartElement("mail_server");
                {
                    talsaroXmlWriter.WriteElementString("smtp_host", pc.mailServer.SmtpHost);
                    talsaroXmlWriter.WriteElementString("smtp_port", pc.mailServer.SmtpPort.ToString());
                    talsaroXmlWriter.WriteElementString("encrypt_method", pc.mailServer.EncryptMethod);
                    talsaroXmlWriter.WriteElementString("login_user", pc.mailServer.LoginUser);
                    talsaroXmlWriter.WriteElementString("login_password", pc.mailServer.LoginPassword);
                    talsaroXmlWriter.WriteElementString("mail_from", pc.mailServer.MailFrom);
                }
                talsaroXmlWriter.WriteEndElement();
                talsaroXmlWriter.WriteStartElement("mail_addr_groups");
                {
                    // Each sequential_id is written before the list children, as attributes must
                    // precede content.
                    talsaroXmlWriter.WriteAttributeString("sequential_id", pc.MailAddrGroupSequentialId.ToString());
                    for (int i = 0; i < pc.mailAddrGroups.Count; i++)
                    {
                        talsaroXmlWriter.WriteStartElement("mail_addr_group");
                        {
                            talsaroXmlWriter.WriteAttributeString("id", pc.mailAddrGroups[i].Id.ToString());
                            talsaroXmlWriter.WriteElementString("name", pc.mailAddrGroups[i].Name);
                            talsaroXmlWriter.WriteElementString("mail_addr", pc.mailAddrGroups[i].MailAddr);
                        }
                        talsaroXmlWriter.WriteEndElement();
                    }
                }
                talsaroXmlWriter.WriteEndElement();
                talsaroXmlWriter.WriteStartElement("mail_formats");
                {
                    talsaroXmlWriter.WriteAttributeString("sequential_id", pc.MailFormatSequentialId.ToString());
                    for (int i = 0; i < pc.mailFormats.Count; i++)
                    {
                        talsaroXmlWriter.WriteStartElement("mail_format");
                        {
                            talsaroXmlWriter.WriteAttributeString("id", pc.mailFormats[i].Id.ToString());
                            talsaroXmlWriter.WriteElementString("title", pc.mailFormats[i].Title);
                            talsaroXmlWriter.WriteElementString("mail_to", pc.mailFormats[i].MailTo);
                            talsaroXmlWriter.WriteElementString("mail_cc", pc.mailFormats[i].MailCc);
                            talsaroXmlWriter.WriteElementString("mail_bcc", pc.mailFormats[i].MailBcc);
                            talsaroXmlWriter.WriteElementString("mail_subject", pc.mailFormats[i].MailSubject);
                            talsaroXmlWriter.WriteElementString("mail_body", pc.mailFormats[i].MailBody);
                        }
                        talsaroXmlWriter.WriteEndElement();
                    }
                }
                talsaroXmlWriter.WriteEndElement();
            }
            talsaroXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the system element: one device per configured check kind, each with its check and
        /// matching output cases, then the shared output target and tool settings.
        /// </summary>
        private void WriteLiveCheckToolSetting(PatliteConfig pt)
        {
            // These initial values are overwritten inside the loops before they are read.
            Define.PATLITE_CHECK_KIND checkKind = Define.PATLITE_CHECK_KIND.CRITICAL;
            Define.PATLITE_STATUS outputSatatus = Define.PATLITE_STATUS.START;

            talsaroXmlWriter.WriteStartElement("system");
            talsaroXmlWriter.WriteStartElement("devices");
            foreach (string kind in Define.PATLITE_OUTPUT_KIND)
            {
                // Enum.Parse is case-sensitive and throws ArgumentException for a name that is not
                // a PATLITE_CHECK_KIND member, which escapes through Write.
                checkKind = (Define.PATLITE_CHECK_KIND)Enum.Parse(typeof(Define.PATLITE_CHECK_KIND), kind);
                talsaroXmlWriter.WriteStartElement("device");
                {
                    // Every device is written with the fixed name "Talsaro".
                    talsaroXmlWriter.WriteElementString("name", "Talsaro");
                    talsaroXmlWriter.WriteStartElement("checks");
                    {
                        talsaroXmlWriter.WriteStartElement("check");
                        {
                            talsaroXmlWriter.WriteElementString("kind", kind);
                            talsaroXmlWriter.WriteElementString("interval", pt.GetCheckInterval(checkKind).ToString());
                            talsaroXmlWriter.WriteStartElement("label");
                            {
                                // CRITICAL uses label index 0 and COMMAND index 1; any other kind
                                // takes its name from index 2 and shares the OK and NG labels at
                                // index 1 with COMMAND.
                                if (checkKind == Define.PATLITE_CHECK_KIND.CRITICAL)
                                {
                                    talsaroXmlWriter.WriteElementString("name", PatliteConfig.LABEL_NAME[0]);
                                    talsaroXmlWriter.WriteElementString("ok", PatliteConfig.LABEL_OK[0]);
                                    talsaroXmlWriter.WriteElementString("ng", PatliteConfig.LABEL_NG[0]);
                                }
                                else if (checkKind == Define.PATLITE_CHECK_KIND.COMMAND)
                                {
                                    talsaroXmlWriter.WriteElementString("name", PatliteConfig.LABEL_NAME[1]);
                                    talsaroXmlWriter.WriteElementString("ok", PatliteConfig.LABEL_OK[1]);
                                    talsaroXmlWriter.WriteElementString("ng", PatliteConfig.LABEL_NG[1]);
                                }
                                else
                                {
                                    talsaroXmlWriter.WriteElementString("name", PatliteConfig.LABEL_NAME[2]);
                                    talsaroXmlWriter.WriteElementString("ok", PatliteConfig.LABEL_OK[1]);
                                    talsaroXmlWriter.WriteElementString("ng", PatliteConfig.LABEL_NG[1]);
                                }
                            }
                            talsaroXmlWriter.WriteEndElement();
                        }
                        talsaroXmlWriter.WriteEndElement();
                    }
                    talsaroXmlWriter.WriteEndElement();
                    talsaroXmlWriter.WriteStartElement("output");
                    {
                        talsaroXmlWriter.WriteAttributeString("type", "patlite");
                        // Statuses are visited in the order of PATLITE_OUTPUT_STATUS, so case
                        // elements follow that order.
                        foreach (string status in Define.PATLITE_OUTPUT_STATUS)
                        {
                            outputSatatus = (Define.PATLITE_STATUS)Enum.Parse(typeof(Define.PATLITE_STATUS), status);
                            foreach (PatliteOutput output in pt.PatliteOutputs)
                            {
                                // The first output matching both this kind and this status is
                                // written.
                                if (output.CheckKind == checkKind && output.PatliteSatatus == outputSatatus)
                                {
                                    talsaroXmlWriter.WriteStartElement("case");
                                    talsaroXmlWriter.WriteAttributeString("status", status);
                                    talsaroXmlWriter.WriteElementString("color", ((int)output.PatliteColor).ToString());
                                    talsaroXmlWriter.WriteElementString("light", ((int)output.PatliteLight).ToString());
                                    talsaroXmlWriter.WriteElementString("buzzer", ((int)output.PatliteBuzzer).ToString());
                                    talsaroXmlWriter.WriteEndElement();
                                    // The break keeps at most one case per status; a later
                                    // duplicate is ignored, and a status with no match produces no
                                    // case.
                                    break;
                                }
                            }
                        }
                    }
                    talsaroXmlWriter.WriteEndElement();
                }
                talsaroXmlWriter.WriteEndElement();
            }
            talsaroXmlWriter.WriteEndElement();
            // A second output element sits directly under system, beside devices, holding the
            // overall interval and the target name, address and port.
            talsaroXmlWriter.WriteStartElement("output");
            {
                talsaroXmlWriter.WriteAttributeString("type", "patlite");
                talsaroXmlWriter.WriteElementString("interval", pt.PatliteInterval.ToString());
                talsaroXmlWriter.WriteStartElement("patlite");
                {
                    talsaroXmlWriter.WriteElementString("name", pt.PatliteName);
                    talsaroXmlWriter.WriteElementString("ipaddress", pt.PatliteHostName);
                    talsaroXmlWriter.WriteElementString("port", pt.PatlitePortNo.ToString());
                }
                talsaroXmlWriter.WriteEndElement();
            }
            talsaroXmlWriter.WriteEndElement();
            talsaroXmlWriter.WriteStartElement("tool_setting");
            {
                talsaroXmlWriter.WriteElementString("delayed_start", pt.PatliteDelayTime.ToString());
            }
            talsaroXmlWriter.WriteEndElement();
            // Closes system, the outermost element this method opens.
            talsaroXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes cloud_setting, always with its enable and target_cloud attributes; children are
        /// added only when the cloud is enabled.
        /// </summary>
        private void WriteCloudSetting(ProjectConfig pc)
        {
            talsaroXmlWriter.WriteStartElement("cloud_setting");
            // Written as "true" or "false" text.
            string cloudEnable = (pc.CloudEnable ? "true" : "false");
            talsaroXmlWriter.WriteAttributeString("enable", cloudEnable);
            talsaroXmlWriter.WriteAttributeString("target_cloud", pc.TargetCloud);
            if (pc.CloudEnable)
            {
                talsaroXmlWriter.WriteStartElement("azure_connect_setting");
                talsaroXmlWriter.WriteStartElement("device_setting");
                talsaroXmlWriter.WriteElementString("connect_string", pc.AzureDeviceConnetSetting);
                talsaroXmlWriter.WriteEndElement();
                talsaroXmlWriter.WriteEndElement();

                // The source target list goes between the connection settings and the destination
                // folder.
                WriteCloudRegistTarget(pc);

                talsaroXmlWriter.WriteStartElement("dst_regist_target");
                talsaroXmlWriter.WriteElementString("target_folder", pc.CloudTargetFolder);
                talsaroXmlWriter.WriteEndElement();

                talsaroXmlWriter.WriteStartElement("auto_delete");
                talsaroXmlWriter.WriteAttributeString("mode", pc.CloudAutoDeleteMode.ToString());
                talsaroXmlWriter.WriteAttributeString("storage_size", pc.CloudAutoDeleteStorageSize.ToString());
                talsaroXmlWriter.WriteAttributeString("keep_days", pc.CloudAutoDeleteKeepDays.ToString());
                talsaroXmlWriter.WriteEndElement();
            }

            talsaroXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes src_regist_target, with nested server, driver and group elements only when
        /// CloudSpecifyGroup is set.
        /// </summary>
        private void WriteCloudRegistTarget(ProjectConfig pc)
        {
            talsaroXmlWriter.WriteStartElement("src_regist_target");
            string specifyGroupEnable = (pc.CloudSpecifyGroup ? "true" : "false");
            talsaroXmlWriter.WriteAttributeString("specify_group_enable", specifyGroupEnable);
            if(pc.CloudSpecifyGroup)
            {
                // Each level is written in list order, with an id attribute and no cap.
                foreach(ProjectConfig.CloudRegistTargetServer server in pc.CloudRegistTargets)
                {
                    talsaroXmlWriter.WriteStartElement("target_server");
                    talsaroXmlWriter.WriteAttributeString("id", server.ServerId.ToString());
                    foreach(ProjectConfig.CloudRegistTargetDriver driver in server.Drivers)
                    {
                        talsaroXmlWriter.WriteStartElement("target_driver");
                        talsaroXmlWriter.WriteAttributeString("id", driver.DriverId.ToString());
                        foreach (ProjectConfig.CloudRegistTargetGroup group in driver.Groups)
                        {
                            talsaroXmlWriter.WriteStartElement("target_group");
                            talsaroXmlWriter.WriteAttributeString("id", group.GroupId.ToString());
                            talsaroXmlWriter.WriteEndElement();
                        }
                        talsaroXmlWriter.WriteEndElement();
                    }
                    talsaroXmlWriter.WriteEndElement();
                }
            }
            talsaroXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Talsaro形式（TMPDS設定情報のみ）のXMLファイルを保存する
        /// </summary>
        /// <param name="tmdpdsConfig">TMPDS設定情報</param>
        public bool Write(TmpdsConfig tmdpdsConfig)
        {
            // Same open, write and close pattern as the ProjectConfig overload, applied to the
            // TMPDS tree.
            bool result = false;
            talsaroXmlWriter = new XmlTextWriter(saveFile, Encoding.UTF8);
            talsaroXmlWriter.Formatting = Formatting.Indented;

            try
            {
                // The parameterless form omits standalone from the declaration.
                talsaroXmlWriter.WriteStartDocument();

                talsaroXmlWriter.WriteStartElement("tmpds");   // TMPDS設定

                // WriteFullEndElement after this call closes the innermost open element; on
                // success that is tmpds, written as an explicit end tag even if empty.
                result = WriteTmpdsConfig(tmdpdsConfig);
                // タグを自己終了させないようにする。
                talsaroXmlWriter.WriteFullEndElement();

                // Any elements left open by a false result are closed here.
                talsaroXmlWriter.WriteEndDocument();
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                talsaroXmlWriter.Flush();
                talsaroXmlWriter.Close();
            }

            return result;
        }

        /// <summary>
        /// TMPDS設定情報をXMLファイルに書き込む
        /// </summary>
        /// <param name="tc">TMPDS設定情報構造体</param>
        private bool WriteTmpdsConfig(TmpdsConfig tc)
        {
            // Without a PLC configuration the tmpds element stays empty and true is returned.
            if (tc.PlcConfig != null)
            {
                if (!WritePlcConfig(tc.PlcConfig))  // PLC設定
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// PLC設定をXMLファイルに書き込む
        /// </summary>
        /// <param name="plc">PLC設定情報</param>
        private bool WritePlcConfig(PlcConfig plc)
        {
            // plcs holds a single plc element, both closed at the end of this method.
            talsaroXmlWriter.WriteStartElement("plcs");
            talsaroXmlWriter.WriteStartElement("plc");
            // WriteComment emits an XML comment into the file itself, placed before the element it
            // labels.
            talsaroXmlWriter.WriteComment(" 接続設定 ");
            // The controller number comes from a Define constant; the element name is spelled
            // contoller_number.
            talsaroXmlWriter.WriteElementString("contoller_number", Define.TMPDS_CONTROLLER_NUMBER.ToString());
            if(plc.DriverList.Count > 0)
            {
                foreach (DriverConfig driverConfig in plc.DriverList)
                {
                    // Each driver is written directly inside plc; an unsupported type returns
                    // false and leaves plc and plcs open.
                    if (!WritePlcDriverConfig(driverConfig))
                    {
                        return false;
                    }
                }
            }

            talsaroXmlWriter.WriteComment(" 自動収集 ");
            talsaroXmlWriter.WriteElementString("auto_collect", Convert.ToInt32(plc.IsAutoCollect).ToString());

            talsaroXmlWriter.WriteComment(" アイテム ");
            talsaroXmlWriter.WriteStartElement("signals");
            // Both branches write sequencial_id on signals, either inside WritePlcSignalConfig or
            // here when the list is empty.
            if (plc.SignalList.Count > 0)
            {
                if (!WritePlcSignalConfig(plc))
                {
                    return false;
                }
            }
            else
            {
                talsaroXmlWriter.WriteAttributeString("sequencial_id", plc.SequentialSignalId.ToString());
            }
            // Full end tag, so an empty signal list is written as an open and close pair.
            talsaroXmlWriter.WriteFullEndElement();

            talsaroXmlWriter.WriteComment(" グループ ");
            talsaroXmlWriter.WriteStartElement("groups");
            // A group with an unknown type returns false here, leaving groups open.
            foreach (TmpdsGroupConfig group in plc.TmpdsGroupList)
            {
                if (!WritePlcGroupConfig(group))
                {
                    return false;
                }
            }
            talsaroXmlWriter.WriteFullEndElement();

            // Closes plc; the next call closes plcs.
            talsaroXmlWriter.WriteFullEndElement();
            talsaroXmlWriter.WriteFullEndElement();
            return true;
        }

        /// <summary>
        /// PLC接続情報をXMLファイルに書き込む
        /// </summary>
        /// <param name="dc">PLC接続情報構造体</param>
        /// <returns>bool</returns>
        private bool WritePlcDriverConfig(DriverConfig dc)
        {
            // The TMPDS file supports only PC and EZParts drivers.
            Boolean isSuccess = false;

            if (dc.DriverType == Define.PLC_DRIVER_TYPE.PC)    // パソコンボード
            {
                isSuccess = WritePlcPcDriverConfig((PcDriverConfig)dc);
            }
            else if (dc.DriverType == Define.PLC_DRIVER_TYPE.EZPARTS) // EZParts(Melsec)
            {
                isSuccess = WritePlcEZPartsDriverConfig((EZPartsDriverConfig)dc);
            }
            else
            {
                // Any other type, CUNIT and OPC included, returns false and stops the TMPDS save.
                return false;
            }
            return isSuccess;
        }

        /// <summary>
        /// Writes the PC board type and number only, with no id attribute and no other sections.
        /// </summary>
        private bool WritePlcPcDriverConfig(PcDriverConfig driverConfig)
        {
            talsaroXmlWriter.WriteStartElement("driver");
            talsaroXmlWriter.WriteAttributeString("type", driverConfig.DriverType.ToString());
            talsaroXmlWriter.WriteComment(" NETG/NETH/NET10 ");
            // The board type is written through ToString, giving the member name for defined
            // values.
            talsaroXmlWriter.WriteElementString("board_type", driverConfig.PcBoardType.ToString());
            talsaroXmlWriter.WriteComment(" 1/2/3/4 ");
            talsaroXmlWriter.WriteElementString("board_number", driverConfig.PcBoardNumber.ToString());
            talsaroXmlWriter.WriteFullEndElement();

            return true;
        }

        /// <summary>
        /// Writes the EZParts connection fields and dialog definitions, without the sections the
        /// project file adds.
        /// </summary>
        private bool WritePlcEZPartsDriverConfig(EZPartsDriverConfig driverConfig)
        {
            talsaroXmlWriter.WriteStartElement("driver");
            talsaroXmlWriter.WriteAttributeString("type", driverConfig.DriverType.ToString());
            talsaroXmlWriter.WriteComment(" CPUタイプ ");
            talsaroXmlWriter.WriteElementString("cpu_type_str", driverConfig.CpuTypeStr);
            talsaroXmlWriter.WriteComment(" PLC接続パラメータ ");
            talsaroXmlWriter.WriteElementString("network_number", driverConfig.NetworkNumber.ToString());
            talsaroXmlWriter.WriteElementString("station_number", driverConfig.StationNumber.ToString());
            talsaroXmlWriter.WriteElementString("unit_number", driverConfig.UnitNumber.ToString());
            talsaroXmlWriter.WriteElementString("connect_unit_number", driverConfig.ConnectUnitNumber.ToString());
            talsaroXmlWriter.WriteElementString("io_number", driverConfig.IONumber.ToString());
            talsaroXmlWriter.WriteElementString("cpu_type", driverConfig.CpuType.ToString());
            talsaroXmlWriter.WriteElementString("unit_type", driverConfig.UnitType.ToString());
            talsaroXmlWriter.WriteElementString("packet_type", driverConfig.PacketType.ToString());
            talsaroXmlWriter.WriteElementString("protocol_type", driverConfig.ProtocolType.ToString());
            talsaroXmlWriter.WriteElementString("port_number", driverConfig.PortNumber.ToString());
            talsaroXmlWriter.WriteElementString("baud_rate", driverConfig.BaudRate.ToString());
            talsaroXmlWriter.WriteElementString("data_bits", driverConfig.DataBits.ToString());
            talsaroXmlWriter.WriteElementString("parity", driverConfig.Parity.ToString());
            talsaroXmlWriter.WriteElementString("stop_bits", driverConfig.StopBits.ToString());
            talsaroXmlWriter.WriteElementString("control", driverConfig.Control.ToString());
            talsaroXmlWriter.WriteElementString("host_address", driverConfig.HostAddress);
            talsaroXmlWriter.WriteElementString("cpu_timeout", driverConfig.CpuTimeOut.ToString());
            talsaroXmlWriter.WriteElementString("timeout", driverConfig.TimeOut.ToString());
            talsaroXmlWriter.WriteElementString("sum_check", driverConfig.SumCheck.ToString());
            talsaroXmlWriter.WriteElementString("source_network_number", driverConfig.SourceNetworkNumber.ToString());
            talsaroXmlWriter.WriteElementString("source_station_number", driverConfig.SourceStationNumber.ToString());
            talsaroXmlWriter.WriteElementString("destination_port_number", driverConfig.DestinationPortNumber.ToString());
            talsaroXmlWriter.WriteElementString("destination_io_number", driverConfig.DestinationIONumber.ToString());
            talsaroXmlWriter.WriteElementString("multi_drop_channel_number", driverConfig.MultiDropChannelNumber.ToString());
            talsaroXmlWriter.WriteElementString("through_network_type", driverConfig.ThroughNetworkType.ToString());
            talsaroXmlWriter.WriteElementString("intelligent_preference_bit", driverConfig.IntelligentPreferenceBit.ToString());
            talsaroXmlWriter.WriteElementString("did_property_bit", driverConfig.DidPropertyBit.ToString());
            talsaroXmlWriter.WriteElementString("dsid_property_bit", driverConfig.DsidPropertyBit.ToString());

            talsaroXmlWriter.WriteComment(" PLC接続先指定画面情報 ");
            talsaroXmlWriter.WriteElementString("cnct_cpu_define", driverConfig.CnctCpuDefineStr);
            talsaroXmlWriter.WriteElementString("cnct_cpu3_define", driverConfig.CnctCpu3DefineStr);
            talsaroXmlWriter.WriteElementString("cnct_epc_define", driverConfig.CnctEpcDefineStr);
            talsaroXmlWriter.WriteElementString("cnct_ep2_define", driverConfig.CnctEp2DefineStr);
            talsaroXmlWriter.WriteElementString("cnct_ep3_define", driverConfig.CnctEp3DefineStr);
            talsaroXmlWriter.WriteElementString("cnct_param_define", driverConfig.CnctParamDefineStr);

            talsaroXmlWriter.WriteComment(" シミュレータ接続情報(将来用) ");
            // use_llt is always "0" in the TMPDS file, regardless of the driver's LLT flags.
            talsaroXmlWriter.WriteElementString("use_llt", "0");
            talsaroXmlWriter.WriteFullEndElement();

            return true;
        }

        /// <summary>
        /// PLCの信号情報をXMLファイルに書き込む
        /// </summary>
        /// <param name="plcConfig">PLC設定情報</param>
        private bool WritePlcSignalConfig(PlcConfig plcConfig)
        {
            // Must be called right after signals is opened, because it writes the attribute before
            // any signal child.
            talsaroXmlWriter.WriteAttributeString("sequencial_id", plcConfig.SequentialSignalId.ToString());

            foreach (TmpdsSignalConfig signal in plcConfig.SignalList)
            {
                talsaroXmlWriter.WriteStartElement("signal");
                talsaroXmlWriter.WriteAttributeString("id", signal.SignalID.ToString());
                // group_use is an attribute by ToString, alongside the id.
                talsaroXmlWriter.WriteAttributeString("group_use", signal.GroupUse.ToString());
                talsaroXmlWriter.WriteElementString("name", signal.SignalName);
                talsaroXmlWriter.WriteElementString("addr", signal.DeviceAddress);
                talsaroXmlWriter.WriteElementString("datatype", signal.DataTypeString);
                talsaroXmlWriter.WriteElementString("stringlen", signal.StringLength.ToString());
                // Each signal ends with an explicit end tag.
                talsaroXmlWriter.WriteFullEndElement();
            }

            return true;
        }

        /// <summary>
        /// PLCのグループ情報をXMLファイルに書き込む
        /// </summary>
        /// <param name="groupConfig">グループ設定情報</param>
        private bool WritePlcGroupConfig(TmpdsGroupConfig groupConfig)
        {
            // Writes one group preceded by an XML comment chosen from its type. For example,
            // GroupType "middle" writes the comment " 中速 ", then a group element with
            // type="middle" and its cycle.
            string commentStr = null;

            // The match is exact and case-sensitive on "high", "middle" and "low".
            switch (groupConfig.GroupType)
            {
                case "high":
                    commentStr = " 高速 ";
                    break;
                case "middle":
                    commentStr = " 中速 ";
                    break;
                case "low":
                    commentStr = " 低速 ";
                    break;
                default:
                    // An unknown type returns before anything is written, which aborts
                    // WritePlcConfig.
                    return false;
            }
            talsaroXmlWriter.WriteComment(commentStr);

            talsaroXmlWriter.WriteStartElement("group");
            talsaroXmlWriter.WriteAttributeString("type", groupConfig.GroupType);
            talsaroXmlWriter.WriteAttributeString("cycle", groupConfig.Cycle.ToString());

            talsaroXmlWriter.WriteComment(" パケット ");
            talsaroXmlWriter.WriteStartElement("packets");
            // A failing packet leaves packets and group open.
            foreach (TmpdsPacketConfig packetConfig in groupConfig.PacketList)
            {
                if (!WritePacketConfig(packetConfig))
                {
                    return false;
                }
            }
            talsaroXmlWriter.WriteFullEndElement();

            talsaroXmlWriter.WriteFullEndElement();

            return true;
        }

        /// <summary>
        /// パケット情報をXMLファイルに書き込む
        /// </summary>
        /// <param name="packetConfig">パケット情報</param>
        private bool WritePacketConfig(TmpdsPacketConfig packetConfig)
        {
            // Writes one packet with its attributes, destination fields and collected signals.
            talsaroXmlWriter.WriteStartElement("packet");
            talsaroXmlWriter.WriteAttributeString("id", packetConfig.PacketID.ToString());
            // The effect flag comes from IsEffectiveGroup as 0/1.
            talsaroXmlWriter.WriteAttributeString("effect", Convert.ToInt32(packetConfig.IsEffectiveGroup).ToString());
            talsaroXmlWriter.WriteAttributeString("size", packetConfig.PacketSize.ToString());

            talsaroXmlWriter.WriteElementString("comment", packetConfig.Comment);
            talsaroXmlWriter.WriteElementString("dest_addr", packetConfig.DestAddr);
            talsaroXmlWriter.WriteElementString("dest_port", packetConfig.DestPort.ToString());

            talsaroXmlWriter.WriteStartElement("signals");
            foreach (TmpdsSignalConfig signalConfig in packetConfig.Signals)
            {
                // Null slots are skipped; collect has no index attribute, so the slot positions
                // are not kept.
                if (signalConfig != null)
                {
                    talsaroXmlWriter.WriteStartElement("collect");
                    talsaroXmlWriter.WriteAttributeString("signal_id", signalConfig.SignalID.ToString());
                    // collect has no content, so WriteEndElement writes it self-closing.
                    talsaroXmlWriter.WriteEndElement();
                }
            }

            // Full end tags for signals and packet, so an empty signal list still gets an end tag.
            talsaroXmlWriter.WriteFullEndElement();
            talsaroXmlWriter.WriteFullEndElement();

            return true;
        }

        /// <summary>
        /// PATLITE設定のXMLファイルを保存する
        /// </summary>
        /// <param name="config">patlite設定情報</param>
        public bool Write(PatliteConfig config)
        {
            // The document's root here is the system element written by WriteLiveCheckToolSetting,
            // with no enclosing project or notify_setting elements.
            talsaroXmlWriter = new XmlTextWriter(saveFile, Encoding.UTF8);
            talsaroXmlWriter.Formatting = Formatting.Indented;

            try
            {
                // The standalone declaration matches the ProjectConfig overload.
                talsaroXmlWriter.WriteStartDocument(true);

                WriteLiveCheckToolSetting(config);

                talsaroXmlWriter.WriteEndDocument();
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                talsaroXmlWriter.Flush();
                talsaroXmlWriter.Close();
            }

            // Always true when no exception occurs, since WriteLiveCheckToolSetting has no failure
            // result.
            return true;
        }
    }
}
