/*
 * Holds the fixed table of device prefixes that DevDef uses to recognise an address, each with its
 * device type and number base. Find returns the first entry, in table order, whose name starts the
 * given address text, so the order of the table decides which prefix wins.
 */
using System;
using System.Collections.Generic;

namespace Talsaro.App.Common
{
    public class SupDevList
    {

        private List<SupDev> _lstDev;

        public SupDevList()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Order matters: every two-letter prefix comes before the one-letter ones because Find
            // takes the first match. If S came before SB, SB10 would match S, and B10 would then
            // fail to parse as a decimal number. Several texts share one type: ST maps to SS, T to
            // TS and C to CS.
            _lstDev = new List<SupDev>
            {
                new SupDev("YP", Define.MELSEC_DEVICE_TYPE.YP, true, true),
                new SupDev("MP", Define.MELSEC_DEVICE_TYPE.MP, false, true),
                new SupDev("SB", Define.MELSEC_DEVICE_TYPE.SB, true, true),
                new SupDev("TS", Define.MELSEC_DEVICE_TYPE.TS, false, true),
                new SupDev("TC", Define.MELSEC_DEVICE_TYPE.TC, false, true),
                new SupDev("SS", Define.MELSEC_DEVICE_TYPE.SS, false, true),
                new SupDev("SC", Define.MELSEC_DEVICE_TYPE.SC, false, true),
                new SupDev("CS", Define.MELSEC_DEVICE_TYPE.CS, false, true),
                new SupDev("CC", Define.MELSEC_DEVICE_TYPE.CC, false, true),
                new SupDev("SM", Define.MELSEC_DEVICE_TYPE.SM, false, true),
                new SupDev("SW", Define.MELSEC_DEVICE_TYPE.SW, true, false),
                new SupDev("TN", Define.MELSEC_DEVICE_TYPE.TN, false, false),
                new SupDev("SN", Define.MELSEC_DEVICE_TYPE.SN, false, false),
                new SupDev("CN", Define.MELSEC_DEVICE_TYPE.CN, false, false),
                new SupDev("SD", Define.MELSEC_DEVICE_TYPE.SD, false, false),
                new SupDev("ZR", Define.MELSEC_DEVICE_TYPE.ZR, false, false),
                new SupDev("LB", Define.MELSEC_DEVICE_TYPE.LB, true, true),
                new SupDev("LW", Define.MELSEC_DEVICE_TYPE.LW, true, false),
                new SupDev("DX", Define.MELSEC_DEVICE_TYPE.DX, true, true),
                new SupDev("DY", Define.MELSEC_DEVICE_TYPE.DY, true, true),
                new SupDev("ST", Define.MELSEC_DEVICE_TYPE.SS, false, true),
                new SupDev("X", Define.MELSEC_DEVICE_TYPE.X, true, true),
                new SupDev("Y", Define.MELSEC_DEVICE_TYPE.Y, true, true),
                new SupDev("M", Define.MELSEC_DEVICE_TYPE.M, false, true),
                new SupDev("L", Define.MELSEC_DEVICE_TYPE.L, false, true),
                new SupDev("F", Define.MELSEC_DEVICE_TYPE.F, false, true),
                new SupDev("V", Define.MELSEC_DEVICE_TYPE.V, false, true),
                new SupDev("S", Define.MELSEC_DEVICE_TYPE.S, false, true),
                new SupDev("B", Define.MELSEC_DEVICE_TYPE.B, true, false),
                new SupDev("D", Define.MELSEC_DEVICE_TYPE.D, false, false),
                new SupDev("W", Define.MELSEC_DEVICE_TYPE.W, true, false),
                new SupDev("R", Define.MELSEC_DEVICE_TYPE.R, false, false),
                new SupDev("T", Define.MELSEC_DEVICE_TYPE.TS, false, true),
                new SupDev("C", Define.MELSEC_DEVICE_TYPE.CS, false, true)
            };
        }

        public SupDev Find(string addr)
        {
            // Matches when addr starts with the device name. The comparison is case-sensitive, so
            // addr is expected in upper case, as DevDef supplies it. No match gives null; addr
            // must not be null.
            return _lstDev.Find(d => addr.IndexOf(d.DevName) == 0);
        }
    }
}
