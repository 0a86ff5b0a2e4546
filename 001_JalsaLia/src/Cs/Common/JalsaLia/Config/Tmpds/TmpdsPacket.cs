/*
 * Models one packet inside a TmpdsGroupConfig: its ID, enabled flag, size, comment, destination
 * address and port, and the ordered list of TmpdsSignalConfig entries it carries.
 * GetShowSignalList lays the signals out word by word and packs runs of BOOL signals into the bits
 * of a shared word. UpdateSignalTotalSize takes the end of that layout as signalTotalSize. The
 * insert methods add a signal, recompute the size and undo the insert when the limit is exceeded.
 * The test methods do the same but always undo. Setters and successful changes flag IsModify on
 * the TmpdsConfig three parents up.
 */
using System.Collections.Generic;

namespace Talsaro.App.Common
{
    /// <summary>
    /// TMPDSのパケット情報(TmpdsGroupConfig配下)
    /// </summary>
    public class TmpdsPacketConfig
    {
        /// <summary>
        /// One laid-out signal: wordNo is its word offset from the start of the signal area, and
        /// bitPosition is its bit within that word, nonzero only for packed BOOL signals.
        /// </summary>
        public struct SHOW_SIGNAL_ITEM
        {
            public int wordNo;
            public int bitPosition;
            public TmpdsSignalConfig signal;
        }

        //============================================
        // プロパティ実体
        private int packetID = -1;
        private bool isEffective;
        /// <summary>
        /// Holds -1 until assigned, and it is stored separately rather than derived from
        /// signalTotalSize.
        /// </summary>
        private int packetSize = -1;

        private string comment = "";

        private string destAddr = "";
        private int destPort = -1;

        private System.Collections.ArrayList signals = new System.Collections.ArrayList();


        //============================================
        // 非プロパティメンバ
        private TmpdsGroupConfig parentTmpdsGroupConfig;
        /// <summary>
        /// Words used by the current signal list, changed only by UpdateSignalTotalSize and
        /// DeleteSignalByAddr, so it is not updated when Signals is changed directly until one of
        /// them runs.
        /// </summary>
        private int signalTotalSize;

        /// <summary>
        /// The group, its ParentPlcConfig and that object's ParentTmpdsConfig must all be set
        /// before any setter runs.
        /// </summary>
        public TmpdsPacketConfig(TmpdsGroupConfig tmpdsGroupConfig) { this.parentTmpdsGroupConfig = tmpdsGroupConfig; }

        public int PacketID
        {
            get { return this.packetID; }
            set
            {
                this.packetID = value;
                this.parentTmpdsGroupConfig.ParentPlcConfig.ParentTmpdsConfig.IsModify = true;    // ★★★ここだけすごく深い
            }
        }

        public bool IsEffectiveGroup
        {
            get { return this.isEffective; }
            set
            {
                this.isEffective = value;
                this.parentTmpdsGroupConfig.ParentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }

        public int PacketSize
        {
            get { return this.packetSize; }
            set
            {
                this.packetSize = value;
                this.parentTmpdsGroupConfig.ParentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }

        public string Comment
        {
            get { return this.comment; }
            set
            {
                this.comment = value;
                this.parentTmpdsGroupConfig.ParentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }

        public string DestAddr
        {
            get { return this.destAddr; }
            set
            {
                this.destAddr = value;
                this.parentTmpdsGroupConfig.ParentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }

        public int DestPort
        {
            get { return this.destPort; }
            set
            {
                this.destPort = value;
                this.parentTmpdsGroupConfig.ParentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }

        public System.Collections.ArrayList Signals
        {
            get { return this.signals; }
        }

        // 以下、非プロパティメン.バ
        public TmpdsGroupConfig ParentTmpdsGroupConfig
        {
            get { return this.parentTmpdsGroupConfig; }
            set { this.parentTmpdsGroupConfig = value; }
        }

        //============================================
        public int SignalTotalSize
        {
            get { return this.signalTotalSize; }
        }

        //============================================
        /// <summary>
        /// Signalの末尾に、新規トリガ信号を追加。
        /// 追加に成功したら、SignalTotalSize取得を試みて、MAXサイズ以下ならtrue
        /// </summary>
        public bool AddPacketSignal(ref TmpdsSignalConfig sc)
        {
            // ★ここの先頭２バイトはトリガのサイズなので。
            return InsertPacketSignal(ref sc, -1);
        }
        /// <summary>
        /// Signalの途中に、新規トリガ信号を差し込む。
        /// insertIndex : 0～、-1:末尾(AddPacketSigna)
        /// </summary>
        public bool InsertPacketSignal(ref TmpdsSignalConfig sc, int insertIndex)
        {
            // 仮に追加する。
            if (insertIndex == -1)
            {
                this.signals.Add(sc);
            }
            else
            {
                // insertIndex must lie between 0 and Count, because any other value except -1
                // makes ArrayList.Insert throw.
                this.signals.Insert(insertIndex, sc);
            }

            this.UpdateSignalTotalSize();

            // Two words on top of the signal words are counted against PACKET_DATA_SIZE_MAX. For
            // example, with a limit of 10 and signals already using 7 words, adding a REAL gives 2
            // + 9 = 11, which is over, so the insert is rolled back.
            if ((2 + this.signalTotalSize) > Define.PACKET_DATA_SIZE_MAX)
            {
                // Max値越え。
                this.signals.Remove(sc);
                this.UpdateSignalTotalSize();
                return false;
            }

            // 正常にはいれたので、変更ありとする。
            this.parentTmpdsGroupConfig.ParentPlcConfig.ParentTmpdsConfig.IsModify = true;
            // The flag is raised only on success, and a rejected signal leaves the list, the size
            // and the flag as they were.
            return true;
        }
        /// <summary>
        /// Signalの末尾に、新規トリガ信号を仮に追加した場合のSignalTotalSizeを返す。
        /// 信号リストは元の状態に戻す。
        /// </summary>
        public int TestSignalAdd(ref TmpdsSignalConfig sc)
        {
            return TestSignalInsert(ref sc, -1);
        }
        public int TestSignalInsert(ref TmpdsSignalConfig sc, int insertIndex)
        {
            // 仮に追加する。
            if (insertIndex == -1)
            {
                this.signals.Add(sc);
            }
            else
            {
                this.signals.Insert(insertIndex, sc);
            }

            this.UpdateSignalTotalSize();

            // The size with the signal included is saved before the undo so it can be returned,
            // and the modified flag is never raised here.
            int backupTotalSize = this.signalTotalSize;

            // プロジェクト情報ではサイズを更新しない。あくまでテストなので。
            this.signals.Remove(sc);

            // 内部情報だけ元通りにして返す。
            this.UpdateSignalTotalSize();
            return backupTotalSize;
        }

        /// <summary>
        /// このパケットの登録信号を、ワード位置・ビット位置付きのSHOW_SIGNAL_ITEMのリストにして返す。
        /// </summary>
        /// <returns></returns>
        public System.Collections.ArrayList GetShowSignalList()
        {
            System.Collections.ArrayList retList = new System.Collections.ArrayList();

            // preWordAdd is the word offset of the signal being placed, and it advances by the
            // previous signal's word size whenever a new word is started.
            int preWordAdd = 0;
            int bitPosition = 0;
            // The struct is reused on each pass, but adding it to the ArrayList boxes a copy, so
            // each list item keeps its own values; all three fields are assigned before each Add.
            SHOW_SIGNAL_ITEM prevSignal;

            Define.TMPDS_SIGNAL_DATA_TYPE preDataType = Define.TMPDS_SIGNAL_DATA_TYPE.INT;
            int preSize = -1;
            bool isFirst = true;

            foreach (TmpdsSignalConfig sc in this.signals)
            {
                // ★ワード内ビット位置の下で、タイプが変わった場合は、元に戻して(はじめの位置を足して)ワード＋１につめる。
                if (!isFirst)
                {
                    if (sc.DataType == Define.TMPDS_SIGNAL_DATA_TYPE.BOOL)
                    {
                        // いま受け取ったタイプがBOOLで、タイプが同じかつ、bitPosにまだ余裕があるならば、bitPosのみを加算する。
                        if ((preDataType == sc.DataType) && (bitPosition < Define.TMPDS_BIT_POSITION_MAX))
                        {
                            // Bits run from 0 up to TMPDS_BIT_POSITION_MAX inclusive, so one word
                            // holds TMPDS_BIT_POSITION_MAX + 1 consecutive BOOL signals before the
                            // next one opens a new word.
                            bitPosition++;
                        }
                        else
                        {
                            bitPosition = 0;
                            preWordAdd += preSize;    // bitPosition使いきったりタイプが変わったならば、かさ上げしていく
                        }
                    }
                    else
                    {
                        // A non-BOOL signal always starts a new word, even when it follows a BOOL.
                        bitPosition = 0;
                        preWordAdd += preSize;    // bitPosition使いきったりタイプが変わったならば、かさ上げしていく
                    }
                }
                else
                {
                    // 先頭の信号。
                    isFirst = false;
                }

                prevSignal.wordNo = preWordAdd;
                prevSignal.bitPosition = bitPosition;
                prevSignal.signal = sc;
                retList.Add(prevSignal);

                preDataType = sc.DataType;
                // Example: INT, BOOL, BOOL, REAL, INT are placed at word 0, word 1 bit 0, word 1
                // bit 1, word 2 and word 4, since the REAL takes two words.
                preSize = sc.GetWordSize();
            }
            return retList;
        }

        /// <summary>
        /// 受け取ったデバイスアドレスの文字列に合致する信号が登録済みならば、削除する。
        /// </summary>
        /// <param name="name"></param>
        public void DeleteSignalByAddr(string name)
        {
            foreach (TmpdsSignalConfig sc in this.signals)
            {
                if (sc.DeviceAddress == name)
                {
                    // Only the first match is removed, and the break is required because the list
                    // changed during enumeration; GroupUse on the removed signal is left as it is.
                    this.signals.Remove(sc);
                    break;
                }
            }

            System.Collections.ArrayList list = GetShowSignalList();
            int preSize = 0;

            if (list.Count != 0)
            {
                // Gives the same total as UpdateSignalTotalSize, the last item's word offset plus
                // its word size, so the example layout ends at 4 + 1 = 5 words.
                preSize = ((SHOW_SIGNAL_ITEM)list[list.Count - 1]).wordNo + ((SHOW_SIGNAL_ITEM)list[list.Count - 1]).signal.GetWordSize();
            }
            this.signalTotalSize = preSize;


            // The flag is raised even when no signal had the address.
            this.parentTmpdsGroupConfig.ParentPlcConfig.ParentTmpdsConfig.IsModify = true;
        }

        //============================================
        /// <summary>
        /// 内部変数signalTotalSizeを更新。
        /// </summary>
        private void UpdateSignalTotalSize()
        {
            System.Collections.ArrayList capSignalAllSet = GetShowSignalList();
            // An empty packet has a size of 0.
            if (capSignalAllSet.Count == 0)
            {
                this.signalTotalSize = 0;
                return;
            }

            // リストの末尾を取得して、ワード位置、ワードサイズを加算。
            SHOW_SIGNAL_ITEM prevSignal = (SHOW_SIGNAL_ITEM)capSignalAllSet[capSignalAllSet.Count - 1];
            this.signalTotalSize = prevSignal.wordNo;
            this.signalTotalSize += prevSignal.signal.GetWordSize();
        }
    }
}
