/*
 * Describes the PLC buffer signals to sample and the device and address rules that apply to them.
 * PBSignals holds PBSignal entries, which are serialized as repeated Signal XML elements. It can
 * deep-copy those entries and add up their per-sample byte size from each DataType string.
 * PBSignalDefine splits a combined device-address string such as "D100" into a device prefix and
 * an address. It accepts a prefix only if it is both known and usable, and only if its address
 * parses in the device's radix. Its helpers classify devices as hex, octal or bit-addressed and
 * turn address text into unsigned numbers, logging and returning false on parse errors.
 */
using Talsaro.App.Common;
using Talsaro.Utility.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace CsHistManager
{
    /// <summary>
    /// PBSignal モデル.
    /// </summary>
    public class PBSignals
    {
        /// <summary>
        /// Builds a new PBSignals whose list holds a fresh copy of each signal from
        /// PBSignal.DeepCopy, so adding, removing or editing signals in the copy leaves this
        /// instance unchanged.
        /// </summary>
        public PBSignals DeepCopy()
        {
            PBSignals copied = new PBSignals();
            foreach (PBSignal pbsignal in this.Signal)
            {
                copied.Signal.Add(pbsignal.DeepCopy());
            }
            return copied;
        }

        /// <summary>
        /// 1サンプリングあたりのデータサイズ.
        /// </summary>
        public int TotalDataByteNum
        {
            get
            {
                // Starts at zero, so an empty Signal list reports zero bytes per sample.
                int totalsize = 0;
                foreach (PBSignal pBSignal in this.Signal)
                {
                    // DataType must parse as a Define.DATA_TYPE member. Enum.Parse throws for
                    // other text, so one unparsable signal makes the whole getter throw instead of
                    // skipping that signal.
                    Define.DATA_TYPE _type = (Define.DATA_TYPE)Enum.Parse(typeof(Define.DATA_TYPE), pBSignal.DataType);
                    totalsize += HistPBbinFile.GetDataTypeSize(_type);
                }
                return totalsize;
            }
        }

        /// <summary>
        /// Signalの配列
        /// </summary>
        [XmlElement("Signal")]
        public List<PBSignal> Signal { get; set; } = new List<PBSignal>();

    }

    /// <summary>
    /// PlcBuffer取得条件格納用クラス
    /// </summary>
    public class PBSignal
    {
        /// <summary>
        /// 該当のインデックス番号
        /// </summary>
        [XmlAttribute]
        public int Id { get; set; }

        /// <summary>
        /// データ名
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// デバイス
        /// </summary>
        public string Device { get; set; } = string.Empty;

        /// <summary>
        /// アドレス
        /// </summary>
        public string Addr { get; set; } = string.Empty;

        /// <summary>
        /// データタイプ文字列.(BIT,WORD,...)
        /// </summary>
        public string DataType { get; set; } = string.Empty;

        public Define.DATA_TYPE EnumDataType { get; set; }

        public PBSignal DeepCopy()
        {
            // The copied members are ints and immutable strings, so the copy shares no state with
            // this instance that could be changed through it.
            PBSignal copied = new PBSignal();
            copied.Id = this.Id;
            copied.Name = this.Name;
            copied.Device = this.Device;
            copied.Addr = this.Addr;
            copied.DataType = this.DataType;
            return copied;
        }

    }

    /// <summary>
    /// 対応しているcpu、device、バッファタイプ定義クラス
    /// </summary>
    public class PBSignalDefine
    {
        /// <summary>
        /// PlcBufferで扱うデバイスタイプ配列.
        /// </summary>
        public static string[] TalsaroDeviceType = new string[]
        {
            "ZR" ,"LB" ,"LW", "DX", "DY", "SB", "TS", "TC", "SS", "SC", "CS", "CC", "SM", "SW", "TN", "SN", "CN", "SD",
            "B", "M", "X", "Y", "D", "W", "R", "L", "F", "V", "S" ,"T", "ST", "C" ,"YP" ,"MP" ,"STS" ,"STC",
            "LTS" ,"LTC" ,"LSTS" ,"LSTC" ,"LCS" ,"LCC" ,"STN" ,"LTN" ,"LSTN" ,"LCN", "RX", "RY", "RWr", "RWw"
        };

        /// <summary>
        /// Device、Addressの文字列（dev_addr）を[0]Device、[1]Addressに分割し、返す.
        /// </summary>
        /// <param name="devAddr">対象のデバイス・アドレス</param>
        /// <param name="device">(out)デバイスタイプ文字列</param>
        /// <param name="addr">(out)アドレス文字列</param>
        /// <param name="skipUseless">(out)スキップする場合はtrue</param>
        /// <returns>処理結果(true=正常終了<=>false=異常終了)</returns>
        public static bool SplitDeviceAndAddress(string devAddr, ref string device, out string addr, ref bool skipUseless)
        {
            string dev = string.Empty;
            addr = string.Empty;

            // Matching below uses exact, case-sensitive equality, so "rww" is not recognized as
            // "RWw".
            List<string> lst = TalsaroDeviceType.ToList<string>();
            List<string> usableLst = UsableDeviceType.ToList<string>();

            // Null or empty input falls through to return false, the same result as a string with
            // no known prefix.
            if (!string.IsNullOrEmpty(devAddr))
            {
                // Tries the longest prefix first so multi-letter devices win over shorter ones
                // with the same start. For "LW100", "LW10" is skipped by the length check, "LW1"
                // is unknown, and "LW" matches with address "100". Trying length 1 first would
                // have taken "L". Four is the longest entry length in TalsaroDeviceType.
                for (int ii = 4; ii >= 1; ii--)  // 4,3,2,1 の順に行う
                {
                    // The prefix must be strictly shorter than the input so at least one address
                    // character remains; "ZR" on its own therefore never matches.
                    if (ii < devAddr.Length)
                    {
                        dev = devAddr.Substring(0, ii);
                        if (lst.Exists(x => x.Equals(dev)))
                        {
                            // A prefix that is known but not usable, such as "SM", ends the
                            // search. The method returns true with skipUseless set, and addr stays
                            // empty.
                            if (usableLst.Exists(x => x.Equals(dev)))
                            {
                                string adr = devAddr.Substring(ii);
                                bool is16 = Is16Device(dev);
                                // Word devices may carry a bit suffix after a dot. Bit devices go
                                // to the else branch instead, where the whole remainder is parsed.
                                if (!IsBitDevice(dev))
                                {
                                    int dot_pos = adr.IndexOf('.');
                                    string fore_addr = string.Empty;
                                    string aft_addr = string.Empty;
                                    if (1 <= dot_pos)
                                    {
                                        fore_addr = adr.Substring(0, dot_pos);
                                        aft_addr = adr.Substring(dot_pos + 1);
                                        uint fore_addrval = 0;
                                        uint aft_addrval = 0;
                                        // The word part uses the device radix, while the part
                                        // after the dot is always read as hex. For example,
                                        // "D100.F" gives word 100 (decimal) and bit 15.
                                        if (!ConvertAddrToUInt(is16, fore_addr, ref fore_addrval) ||
                                            !ConvertAddrToUInt(true, aft_addr, ref aft_addrval))
                                        {
                                            skipUseless = true;
                                            return true;
                                        }
                                        // Rebuilds the address by dropping adr's last character
                                        // and appending the part after the dot. For "100.F" this
                                        // gives back "100.F".
                                        int len = adr.Length;
                                        adr = adr.Remove(len - 1);
                                        adr += aft_addr;
                                        addr = adr;
                                    }
                                    else if (dot_pos == 0)
                                    {
                                        // A dot with nothing before it, as in "D.5", leaves no
                                        // word address, so the entry is marked for skipping.
                                        skipUseless = true;
                                        return true;        // addr=''
                                    }
                                    else
                                    {
                                        uint addrVal = 0;
                                        if (!ConvertAddrToUInt(is16, adr, ref addrVal))
                                        {
                                            skipUseless = true;
                                            return true;        // addr=''
                                        }
                                        addr = adr;
                                    }
                                }
                                else
                                {
                                    // ConvertAddrToUInt ignores text from the last dot. So "M10.2"
                                    // passes when "10" parses, and addr keeps the full "10.2".
                                    uint addrVal = 0;
                                    if (!ConvertAddrToUInt(is16, adr, ref addrVal))
                                    {
                                        skipUseless = true;
                                        return true;        // addr=''
                                    }
                                    addr = adr;
                                }
                                // Device is assigned only here; on every skip path the caller's
                                // value stays as passed in. skipUseless is only ever set to true
                                // and never cleared, so the caller's initial value matters.
                                device = dev;
                                return true;
                            }
                            skipUseless = true;
                            return true;
                        }
                    }
                }
            }
            // False means no TalsaroDeviceType prefix matched at any length, or the input was
            // empty. Callers can tell this apart from a true return with skipUseless set.
            return false;
        }

        /// <summary>
        /// 16進数で計算するデバイス？
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool Is16Device(string device)
        {
            bool ret = false;
            // Devices listed here take hexadecimal addresses. Every other string, including
            // unknown ones, is treated as decimal.
            switch (device)
            {
                case "LB":
                case "RX":
                case "RY":
                case "LW":
                case "RWw":
                case "RWr":
                case "B":
                case "W":
                case "X":
                case "Y":
                    ret = true;
                    break;

                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Returns true only for X or Y, and only when cpu matches an entry whose series passes
        /// Define.CheckSeriesFXorIQF or matches no entry at all. A matching entry that fails the
        /// check returns false at once. The first matching typeStrGUI decides, because the loop
        /// returns or breaks on it.
        /// </summary>
        public static bool Is8Device(string device, string cpu)
        {
            for (int ii = 0; ii < Define.MELSEC_CPU_TABLE.Length; ii++)
            {
                if (Define.MELSEC_CPU_TABLE[ii].typeStrGUI.Equals(cpu))
                {
                    if (!Define.CheckSeriesFXorIQF(Define.MELSEC_CPU_TABLE[ii].series))
                    {
                        return false;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            if (device == "X" || device == "Y")
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// bit 演算を行うデバイス?
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool IsBitDevice(string device)
        {
            bool ret = false;
            // Bit-addressed devices; SplitDeviceAndAddress parses their whole remainder instead of
            // splitting off a dot suffix. LB, RX, RY, B, X and Y are also hex according to
            // Is16Device.
            switch (device)
            {
                case "LB":
                case "RX":
                case "RY":
                case "B":
                case "F":
                case "L":
                case "M":
                case "V":
                case "X":
                case "Y":
                    ret = true;
                    break;

                default:
                    break;
            }
            return ret;
        }

        public static bool ConvertAddrToUInt(bool is16, string addr, ref uint addrval)
        {
            uint ret = 0;
            // Zeroes the output first so every false return leaves addrval at 0.
            addrval = 0;
            if (string.IsNullOrEmpty(addr))
            {
                return false;
            }
            try
            {
                // Drops everything from the last dot, so "1F.3" is parsed as "1F". With is16 set
                // that yields 31; in decimal it fails.
                int dpos = addr.LastIndexOf(".");
                if (dpos != -1)
                {
                    addr = addr.Substring(0, dpos);
                }

                if (is16)
                {
                    ret = Convert.ToUInt32(addr, 16);
                }
                else
                {
                    ret = Convert.ToUInt32(addr, 10);
                }
            }
            catch (Exception e)
            {
                // Convert.ToUInt32 throws for characters outside the radix or values above
                // uint.MaxValue. These are logged and reported as false.
                LogWriter.Error(e.Message);
                LogWriter.Error(e.StackTrace);
                return false;
            }
            addrval = ret;
            return true;
        }

        public static bool Convert8DevAddrToUInt(string addr, ref uint addrval)
        {
            uint ret = 0;
            addrval = 0;
            if (string.IsNullOrEmpty(addr))
            {
                return false;
            }
            try
            {
                int dpos = addr.LastIndexOf(".");
                if (dpos != -1)
                {
                    addr = addr.Substring(0, dpos);
                }
                // Octal parse: "17" gives 15, while "18" throws and returns false. Only the
                // message is logged here, not the stack trace.
                ret = Convert.ToUInt32(addr, 8);
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                return false;
            }
            addrval = ret;
            return true;
        }

        /// <summary>
        /// Device/Addressの明示を必要とするデバイスタイプ配列.
        /// ビットデバイスのうち以下は明示が必要.
        /// "B","M","F","V","LB",
        /// ワードデバイスはすべて明示が必要.
        /// </summary>
        private static string[] UsableDeviceType = new string[]
        {
            "ZR" ,"LB" ,"LW" ,"B" ,"M" ,"X" ,"Y" ,"D" ,"W" ,"R" ,"L" ,"F" ,"V" ,"RX" ,"RY", "RWr", "RWw"
        };

    }
}
