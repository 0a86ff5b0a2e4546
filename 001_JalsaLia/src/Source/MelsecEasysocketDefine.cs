/*
 * Defines the numeric codes a multi-protocol communication library uses to choose a transport and
 * a target unit, plus two helpers that classify a unit code. Callers pass the code as a plain int.
 * Each helper converts the members it checks to their underlying values with Convert.ToInt32 and
 * compares, so a new unit needs adding to the enum and, where it applies, to the helper's list.
 */
using System;

namespace Talsaro.App.Common {
    // マルチプロトコル通信ライブラリで指定するプロトコル種別
    public class MelsecEasysocketDefine {
        // 接続対象機器情報
        public enum PROTOCOL_TYPE : int {
            /// <summary>
            /// Codes run from 1 to 21 without gaps, and none is 0, so default(PROTOCOL_TYPE) names
            /// no protocol.
            /// </summary>
            PROTOCOL_MNET2 = 1,
            PROTOCOL_MNET10 = 2,
            PROTOCOL_EMED = 3,
            PROTOCOL_SERIAL = 4,
            PROTOCOL_TCPIP = 5,         // TCP/IPプロトコル
            PROTOCOL_SHAREDMEMORY = 6,  // 共有メモリプロトコル
            PROTOCOL_CCLINK = 7,        // CC-Link通信プロトコル
            PROTOCOL_UDPIP = 8,         // UDP/IPプロトコル
            PROTOCOL_MSPANU = 9,
            PROTOCOL_TEL = 10,
            PROTOCOL_AF = 11,
            PROTOCOL_SSC = 12,
            PROTOCOL_USB = 13,          // USBプロトコル
            PROTOCOL_SERIALMODEM = 14,
            PROTOCOL_MNETH = 15,
            PROTOCOL_QBF = 16,
            PROTOCOL_QSS = 17,
            PROTOCOL_QBFQJ71WS96 = 18,
            PROTOCOL_USBGOT = 19,
            PROTOCOL_MNETG = 20,
            PROTOCOL_CCIEF = 21,        // CC-Link IE Field Network Basic
        }

        /// <summary>
        /// Codes fall into numeric blocks: small values from 0x01, the 0x40, 0x4A, 0x50 and 0x60
        /// groups, a 0x1000 block, a 0x2000 block, a 0x8000 block, and 0xffff for UNIT_OTHER.
        /// </summary>
        public enum UNIT_TYPE : int {
            // 接続対象機器情報
            // This flag defines the PLC CPU type.
            UNIT_FXVCPU = 0x2000,
            UNIT_FXVETHER = 0x2001,   // FXV ETHER
            UNIT_FXVETHER_DIRECT = 0x2002,   // FXV ETHER
            UNIT_FXV485 = 0x2003,   // FXV 485
            UNIT_FXVENET = 0x2004,   // FXV ENET 0x2004  
            UNIT_GOT_FXVCPU = 0x2005,
            UNIT_GOTETHER_FXVCPU = 0x2006,
            UNIT_GOT_FXVETHER = 0x2007,
            UNIT_GOT_FXVENET = 0x2008,
            UNIT_GOT_FXV_CCIEF = 0x2009,
            UNIT_GOTETHER_FXV_CCIEF = 0x200A,
            UNIT_GOTETHER_FXV_ETHER = 0x200B,
            UNIT_FXVUSB = 0x200C,   // FXV USB 0x200C

            UNIT_RUSB = 0x1004,
            UNIT_RJ71C24 = 0x1000,
            UNIT_RJ71EN71 = 0x1001,
            UNIT_RJ71EN71_DIRECT = 0x1005,
            UNIT_RETHER = 0x1002,
            UNIT_RNETHER_DIRECT = 0x1003,
            UNIT_ACPU = 0x01,
            UNIT_QCPU = 0x02,
            /// <summary>
            /// Several names share one value: UNIT_QCPU and UNIT_QCPUMAC are both 0x02, and the
            /// C24, UC24 and QC24 pairs likewise. They are the same enum value, so ToString cannot
            /// tell them apart, and a switch can list only one name from each pair.
            /// </summary>
            UNIT_QCPUMAC = 0x02,
            UNIT_C24 = 0x03,
            UNIT_UC24 = 0x04,
            UNIT_QC24 = 0x05,
            UNIT_C24MAC = 0x03,
            UNIT_UC24MAC = 0x04,
            UNIT_QC24MAC = 0x05,
            UNIT_E71 = 0x06,
            UNIT_QE71 = 0x07,
            UNIT_MNET2BOARD = 0x8,
            UNIT_MNET10BOARD = 0x9,
            UNIT_EMEDBOARD = 0xA,
            UNIT_SIMULATOR = 0xB,                // シミュレータ 0x0B
            UNIT_CCLINKBOARD = 0xC,              // CC-Link通信ボード                                  0xC
            UNIT_G4ACPU = 0x0D,
            UNIT_G4QCPU = 0x0E,
            UNIT_FXCPU = 0x0F,                   // FXシリーズCPUユニット  0x0F
            UNIT_MSPANUBOARD = 0x10,
            UNIT_AFBOARD = 0x11,
            UNIT_SSCBOARD = 0x12,
            UNIT_QNCPU = 0x13,
            UNIT_QNCPU_QNA = 0x14,
            UNIT_QNCPU_A = 0x15,
            UNIT_QNUSB = 0x16,
            UNIT_QNUSB_QNA = 0x17,
            UNIT_QNUSB_A = 0x18,
            UNIT_QJ71C24 = 0x19,
            UNIT_QJ71E71 = 0x1A,
            UNIT_G4QNCPU = 0x1B,
            UNIT_QNMOTION = 0x1C,
            UNIT_QNMOTIONUSB = 0x1D,
            UNIT_MNETHBOARD = 0x1E,
            UNIT_QBF = 0x1F,
            UNIT_QSS = 0x20,
            UNIT_A900GOT = 0x21,
            UNIT_QBFQJ71WS96 = 0x22,
            UNIT_FX232BD = 0x23,                // FX232BD 
            UNIT_FX485BD = 0x24,
            UNIT_FGOT_FX = 0x25,
            UNIT_FXENET = 0x26,
            UNIT_FXENET_ADP = 0x27,
            UNIT_QSCPU = 0x28,
            UNIT_QSUSB = 0x29,
            UNIT_QJ71E71_MULTI = 0x2A,
            UNIT_MNETGBOARD = 0x2B,
            UNIT_QNETHER = 0x2C,
            UNIT_QNETHER_DIRECT = 0x2D,
            UNIT_QBF2 = 0x2E,
            UNIT_CCIEFBOARD = 0x2F,       // CC-Link IE Field Network Basic対応ボード
            UNIT_SIMULATOR2 = 0x30,       // シミュレータ 0x30

            // GOT
            UNIT_GOT_QJ71E71 = 0x40,
            UNIT_GOT_QNETHER = 0x41,

            // Basicモデル
            UNIT_FXETHER = 0x4A,        // FX用Ethernetユニット     0x4A
            UNIT_FXETHER_DIRECT = 0x4B,       // FX用Ethernetユニット

            // LCPU
            UNIT_LNCPU = 0x50,
            UNIT_LNUSB = 0x51,
            UNIT_LNETHER = 0x52,
            UNIT_LNETHER_DIRECT = 0x53,
            UNIT_LJ71C24 = 0x54,
            UNIT_GOT_LNETHER = 0x55,
            UNIT_GOTETHER_QNCPU = 0x56,
            UNIT_GOTETHER_LNCPU = 0x57,
            UNIT_GOTETHER_QBUS = 0x58,
            UNIT_NZ2GF_ETB = 0x59,
            UNIT_NZ2GF_ETB_DIRECT = 0x5A,
            UNIT_GOT_NZ2GF_ETB = 0x5B,
            UNIT_LJ71E71 = 0x5C,
            UNIT_GOT_LJ71E71 = 0x5D,
            // GOT2000
            UNIT_GOTETHER_FXCPU = 0x60,
            /// <summary>
            /// Member order does not affect values; 0x63 to 0x65 are declared before 0x61 and 0x62.
            /// </summary>
            UNIT_GOT2000 = 0x63,
            UNIT_GOT2000_USB = 0x64,        // USB接続時
            UNIT_GOT2000_ETHER = 0x65,      // Ethernet接続時
            UNIT_GOT_FXETHER = 0x61,
            UNIT_GOT_FXENET = 0x62,

            UNIT_E71MD = 0x8001,
            UNIT_QE71MD = 0x8002,
            UNIT_ACPUMAC = 0x8003,
            UNIT_OTHER = 0xffff,
        }

        /// <summary>
        /// Returns true only for the eight codes listed, which range from 0x16 up to UNIT_RUSB at
        /// 0x1004. Any other int gives false, including values no member defines. Example: 0x16
        /// (UNIT_QNUSB) gives true, and 0x13 (UNIT_QNCPU) gives false.
        /// </summary>
        public static bool IsUsbPort(int type) {
            if (type == Convert.ToInt32(UNIT_TYPE.UNIT_RUSB) ||
                type == Convert.ToInt32(UNIT_TYPE.UNIT_QNUSB) ||
                type == Convert.ToInt32(UNIT_TYPE.UNIT_QNUSB_QNA) ||
                type == Convert.ToInt32(UNIT_TYPE.UNIT_QNUSB_A) ||
                type == Convert.ToInt32(UNIT_TYPE.UNIT_QNMOTIONUSB) ||
                type == Convert.ToInt32(UNIT_TYPE.UNIT_QSUSB) ||
                type == Convert.ToInt32(UNIT_TYPE.UNIT_LNUSB) ||
                type == Convert.ToInt32(UNIT_TYPE.UNIT_GOT2000_USB)
            ) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Same pattern for every member whose name ends in _DIRECT, seven in all. Any other value
        /// gives false, including UNIT_RETHER at 0x1002.
        /// </summary>
        public static bool IsEtherDirectPort(int type) {
            if (type == Convert.ToInt32(UNIT_TYPE.UNIT_RJ71EN71_DIRECT) ||
                type == Convert.ToInt32(UNIT_TYPE.UNIT_RNETHER_DIRECT) ||
                type == Convert.ToInt32(UNIT_TYPE.UNIT_QNETHER_DIRECT) ||
                type == Convert.ToInt32(UNIT_TYPE.UNIT_FXETHER_DIRECT) ||
                type == Convert.ToInt32(UNIT_TYPE.UNIT_LNETHER_DIRECT) ||
                type == Convert.ToInt32(UNIT_TYPE.UNIT_NZ2GF_ETB_DIRECT) ||
                type == Convert.ToInt32(UNIT_TYPE.UNIT_FXVETHER_DIRECT)
            ) {
                return true;
            } else {
                return false;
            }
        }
    }
}
