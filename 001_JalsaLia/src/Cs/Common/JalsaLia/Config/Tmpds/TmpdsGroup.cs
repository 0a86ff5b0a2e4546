/*
 * Holds one TMPDS group under a PlcConfig: a type string, a cycle value and the ordered list of
 * TmpdsPacketConfig packets it owns. Setters and the add and delete methods set IsModify on the
 * TmpdsConfig reached through the parent PlcConfig. Packets are found by list index or by
 * PacketID. Deleting a packet also clears GroupUse on each of its signals, so PlcConfig no longer
 * purges them from packets when they are deleted.
 */
using System;
using System.Collections.Generic;

namespace Talsaro.App.Common
{
    /// <summary>
    /// TMPDS専用のグループ情報(PlcConfig配下)。
    /// </summary>
    public class TmpdsGroupConfig : GroupConfig
    {
        //============================================
        // プロパティ実体
        private string groupType = "";
        /// <summary>
        /// Holds -1 until a cycle is assigned.
        /// </summary>
        private int cycle = -1;
        private System.Collections.ArrayList packetList = new System.Collections.ArrayList();

        //============================================
        // 非プロパティメンバ
        private PlcConfig parentPlcConfig;

        public TmpdsGroupConfig(PlcConfig plcConfig) { this.parentPlcConfig = plcConfig;  }

        public string GroupType
        {
            get { return this.groupType; }
            set
            {
                this.groupType = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public int Cycle
        {
            get { return this.cycle; }
            set
            {
                this.cycle = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }

        public PlcConfig ParentPlcConfig
        {
            get { return this.parentPlcConfig; }
            set { this.parentPlcConfig = value; }
        }

        public System.Collections.ArrayList PacketList
        {
            get { return this.packetList; }
        }

        //============================================
        public void AddPacketList(TmpdsPacketConfig pc)
        {
            this.packetList.Add(pc);
            this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
        }

        public TmpdsPacketConfig GetPacketConfigByIndex(int index)
        {
            // Indexes at or past Count give null, and a negative index goes on to the ArrayList
            // indexer.
            if (index >= this.packetList.Count) return null;
            return (TmpdsPacketConfig)this.packetList[index];
        }

        public TmpdsPacketConfig GetPacketConfigById(int id)
        {
            // When several packets share an ID, the first in list order is returned.
            foreach (TmpdsPacketConfig pc in this.packetList)
            {
                if (pc.PacketID == id) return pc;
            }
            return null;
        }

        public void DeletePacketConfigById(int id)
        {
            foreach (TmpdsPacketConfig pc in this.packetList)
            {
                if (pc.PacketID == id)
                {
                    foreach (TmpdsSignalConfig sc in pc.Signals)
                    {
                        // Each assignment goes through the TmpdsSignalConfig setter, which also
                        // flags the change.
                        sc.GroupUse = false;
                    }
                    this.packetList.Remove(pc);
                    this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
                    // Returning at once is required because the list was just changed inside its
                    // own foreach. Only the first packet with the ID is deleted, and an unknown ID
                    // changes nothing and raises no flag.
                    return;
                }
            }
        }
    }
}
