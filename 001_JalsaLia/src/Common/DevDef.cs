/*
 * Parses a device address made of a device prefix, a number and an optional bit after a dot, using
 * a SupDevList to recognise the prefix and tell whether its number is hexadecimal. The constructor
 * parses once, stores the device name, type, number and bit, and sets IsValid to report success.
 * EqualParsing later parses another address by the same rules without storing anything and reports
 * whether it names the same device type, number and bit. Addr rebuilds an address text from the
 * stored parts.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Talsaro.Utility.Log;
using System.Diagnostics;
using System.Globalization;

namespace Talsaro.App.Common
{
    public class DevDef
    {
        #region Fields

        private string _devName = string.Empty;
        private Define.MELSEC_DEVICE_TYPE _devType;
        /// <summary>
        /// short.MinValue means no bit was given; Addr and EqualsBit test for it with &lt; 0.
        /// </summary>
        private short _shtBit = short.MinValue;
        /// <summary>
        /// Stays int.MinValue until an address number is parsed.
        /// </summary>
        private int _nAddress = int.MinValue;
        private bool _isHex;
        private readonly char[] _splt = new char[] { '.' };

        private bool _isValid;
        private SupDevList _supList;
        #endregion

        #region Properties

        public string Addr
        {
            get
            {
                // For example prefix D with number 100 in decimal gives D100; prefix W with number
                // 0x1A in hex gives W1A, and with bit 3 it becomes W1A.3. The bit is always
                // written in hex.
                string fm = _isHex ? "{0}{1:X}" : "{0}{1}";
                string n = string.Format(fm, _devName, _nAddress);
                if (_shtBit >= 0)
                    n = string.Format("{0}.{1:X}", n, _shtBit);

                return n;
            }
        }

        public bool IsValid { get { return _isValid; } }
        public Define.MELSEC_DEVICE_TYPE DevType { get { return _devType; } }
        #endregion

        #region Constructor

        public DevDef(SupDevList list, string addr)
        {
            Initialize(list);
            // saveData is true so the parsed parts are stored; a failed parse throws nothing out
            // of the constructor and leaves IsValid false.
            ParseDevice(addr, true);
        }

        #endregion

        #region Method

        private void Initialize(SupDevList list)
        {
            _supList = list;
        }

        /// <summary>
        /// 전시 Device 분류
        /// </summary>
        /// <param name="addr"></param>
        /// <returns></returns>
        private void ParseDevice(string addr, bool saveData)
        {
            var lstAddr = Split(addr);
            // The bit is checked before the address, so for D100.Z the non-hex bit fails and no
            // device data is stored.
            if (!CheckBit(lstAddr, saveData))
            {
                this._isValid = false;
                return;
            }

            this._isValid = ParseAddress(lstAddr[0], saveData);
        }

        private List<string> Split(string addr)
        {
            if (string.IsNullOrEmpty(addr)) return null;
            // Upper-casing first lets lower-case input such as d100.a match the upper-case
            // prefixes. D100 splits into one part and D100.A into two; more dots give more parts,
            // which CheckAddr rejects.
            return addr.ToUpper().Split(_splt).OfType<string>().ToList();
        }

        private bool CheckBit(List<string> lstAddr, bool saveData)
        {
            if (!CheckAddr(lstAddr)) return false;

            try
            {
                if (lstAddr.Count == 2)
                {
                    // The bit is read as hex, so .A is bit 10 and .10 is bit 16. Non-hex text or
                    // values past short range throw and are caught below.
                    short shtBit = short.Parse(lstAddr[1], NumberStyles.HexNumber);
                    if (saveData) _shtBit = shtBit;
                }

                return true;
            }
            catch (Exception ex)
            {
                LogWriter.Error(ex.Message);
                LogWriter.Error(ex.StackTrace);
                return false;
            }
        }

        private bool CheckAddr(List<string> lstAddr)
        {
            if (lstAddr == null) return false;
            if (lstAddr.Count < 1 || lstAddr.Count > 2) return false;
            return true;
        }

        /// <summary>
        /// 일반 주소 파싱
        /// </summary>
        /// <param name="strAddr"></param>
        /// <returns></returns>
        private bool ParseAddress(string strAddr, bool saveData)
        {
            if (string.IsNullOrEmpty(strAddr)) return false;

            try
            {
                // Find returns the first prefix in table order that the text starts with; for
                // SB100 that is SB, not S.
                var dev = _supList.Find(strAddr);
                if (dev == null) return false;

                NumberStyles ns = dev.IsHex ? NumberStyles.HexNumber : NumberStyles.Integer;

                // A bare prefix such as D has no number and is rejected. Otherwise the rest is
                // parsed in the device's base, e.g. X1F gives 31 and D100 gives 100.
                if (dev.DevName.Length < strAddr.Length)
                    _nAddress = int.Parse(strAddr.Substring(dev.DevName.Length), ns);
                else
                {
                    LogWriter.Error("ParseAddress() No Address Number. [{0}]", strAddr);
                    return false;
                }

                // _nAddress is already written above whatever saveData is; the prefix, type and
                // hex flag are stored only when saveData is true.
                if (saveData) SaveData(dev);
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.Error(ex.Message);
                LogWriter.Error(ex.StackTrace);
                return false;
            }
        }

        private void SaveData(SupDev dev)
        {
            _devType = dev.DevType;
            _devName = dev.DevName;
            _isHex = dev.IsHex;
        }

        /// <summary>
        /// Parses strAddr with the same split and prefix rules but compares it with the stored
        /// parts instead of storing; any parse error gives false.
        /// </summary>
        public bool EqualParsing(string strAddr)
        {
            if (string.IsNullOrEmpty(strAddr)) return false;

            try
            {
                var lstAddr = Split(strAddr);
                if (!EqualsBit(lstAddr)) return false;
                return EqualsAddr(lstAddr[0]);
            }
            catch (Exception ex)
            {
                LogWriter.Error(ex.Message);
                LogWriter.Error(ex.StackTrace);
                return false;
            }
        }

        private bool EqualsBit(List<string> lstAddr)
        {
            if (!CheckAddr(lstAddr)) return false;

            try
            {
                switch (lstAddr.Count)
                {
                    case 1:
                        // An address with no bit matches only when this one also had none.
                        return _shtBit < 0;
                    case 2:
                        // Compared as a hex number after upper-casing, so D100.a and D100.A both
                        // match bit 10.
                        return _shtBit == short.Parse(lstAddr[1], NumberStyles.HexNumber);
                    default:
                        return false;
                }

            }
            catch (Exception ex)
            {
                LogWriter.Error(ex.Message);
                LogWriter.Error(ex.StackTrace);
                return false;
            }
        }

        private bool EqualsAddr(string strAddr)
        {
            if (string.IsNullOrEmpty(strAddr)) return false;

            try
            {
                var dev = _supList.Find(strAddr);
                if (dev == null) return false;

                // Devices are compared by type, not by prefix text. SupDevList maps ST to SS, T to
                // TS and C to CS, so T5 and TS5 compare equal.
                if (_devType != dev.DevType) return false;

                if (strAddr.Length <= dev.DevName.Length) return false;
                NumberStyles ns = dev.IsHex ? NumberStyles.HexNumber : NumberStyles.Integer;
                // The number is read in the found device's base, so the same digits can mean
                // different values: 10 is 16 under a hex prefix and 10 under a decimal one.
                if (_nAddress != int.Parse(strAddr.Substring(dev.DevName.Length), ns)) return false;

                return true;
            }
            catch (Exception ex)
            {
                LogWriter.Error(ex.Message);
                LogWriter.Error(ex.StackTrace);
                return false;
            }
        }

        #endregion
    }
}
