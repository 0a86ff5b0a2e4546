/*
 * Holds the TMPDS settings for one PLC: a controller number, an auto flag, a driver list, a group
 * list and, through the base DriverConfig, a signal list. Drivers, groups and signals created with
 * this object as parent reach ParentTmpdsConfig here when they set IsModify, so it must be
 * non-null before any of them is changed. The Add and Delete methods and the setters raise the
 * flag. Items added directly to the exposed ArrayLists are not flagged. Deleting a signal by
 * address also removes it from every packet of every group when the signal is marked as in group
 * use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Talsaro.App.Common
{
    /// <summary>
    /// TMPDS用PLC設定情報 
    /// </summary>
    public class PlcConfig : DriverConfig
    {
        // プロパティ実体
        private int controllerNumber = -1;

        private bool isAutoConnect;

        /// <summary>
        /// Untyped list, and GetDriverByIndex casts its items to DriverConfig.
        /// </summary>
        private System.Collections.ArrayList driverList = new System.Collections.ArrayList();

        /// <summary>
        /// The lookup and delete methods cast every item to TmpdsGroupConfig and walk each group's
        /// PacketList, so only groups of that type belong here.
        /// </summary>
        private System.Collections.ArrayList tmpdsGroupList = new System.Collections.ArrayList();


        // 以下、非プロパティメン.バ
        private TmpdsConfig parentTmpds;

        /// <summary>
        /// parentTmpds must be non-null before any setter or Add method runs, because each of them
        /// sets its IsModify.
        /// </summary>
        public PlcConfig(TmpdsConfig tmpdsConfig) { this.parentTmpds = tmpdsConfig; }

        public int ControllerNumber
        {
            get { return this.controllerNumber; }
            set
            {
                this.controllerNumber = value;
                this.parentTmpds.IsModify = true;
            }
        }

        public System.Collections.ArrayList DriverList
        {
            get { return this.driverList; }
        }

        public bool IsAutoCollect
        {
            get { return this.isAutoConnect; }
            set
            {
                this.isAutoConnect = value;
                this.parentTmpds.IsModify = true;
            }
        }

        public System.Collections.ArrayList TmpdsGroupList
        {
            get { return this.tmpdsGroupList; }
        }

        public TmpdsConfig ParentTmpdsConfig
        {
            get { return this.parentTmpds; }
            set { this.parentTmpds = value; }
        }

        // =============================================

        // 廃止。互換性維持用プロパティ。
        public System.Collections.ArrayList GroupList { set { } }

        public void AddDriverList(DriverConfig dc)
        {
            this.driverList.Add(dc);
            this.parentTmpds.IsModify = true;
        }

        public DriverConfig GetDriverByIndex(int driverIndex)
        {
            // Only indexes at or past Count give null, and a negative index goes on to the
            // ArrayList indexer.
            if (this.driverList.Count <= driverIndex) return null;
            return (DriverConfig)(this.driverList[driverIndex]);
        }

        public void AddTmpdsGroupList(TmpdsGroupConfig gc)
        {
            this.tmpdsGroupList.Add(gc);
            this.parentTmpds.IsModify = true;
        }

        public TmpdsGroupConfig GetTmpdsGroupByIndex(int groupIndex)
        {
            if (this.tmpdsGroupList.Count <= groupIndex) return null;
            return (TmpdsGroupConfig)(this.tmpdsGroupList[groupIndex]);
        }

        public void AddSignalList(SignalConfig sc)
        {
            // Stores the signal through the base method, then marks the owning TmpdsConfig
            // modified.
            base.AddSignalList(sc);
            this.parentTmpds.IsModify = true;
        }

        public void AddSignalList(System.Collections.ArrayList signals)
        {
            // Appends the items in order without checking for duplicates or item type, and later
            // lookups cast every item to TmpdsSignalConfig.
            this.SignalList.AddRange(signals);
            this.parentTmpds.IsModify = true;
        }

        public TmpdsSignalConfig GetTmpdsSignalByAddr(string name)
        {
            // Linear search in list order, returning the first signal whose address equals name by
            // string equality, or null.
            foreach (TmpdsSignalConfig sc in this.SignalList)
            {
                if (sc.DeviceAddress == name) return sc;
            }
            return null;
        }

        public void DeleteTmpdsSingalByAddr(string name)
        {
            foreach (TmpdsSignalConfig sc in this.SignalList)
            {
                if (sc.DeviceAddress == name)
                {
                    // Removing inside the foreach works only because the loop breaks right after,
                    // since enumerating an ArrayList after it has changed throws
                    // InvalidOperationException.
                    this.SignalList.Remove(sc);

                    // 使用中フラグが立っているなら、グループレイアウトに登録されているものを削除。
                    if (sc.GroupUse)
                    {
                        foreach (TmpdsGroupConfig tgc in this.tmpdsGroupList)
                        {
                            foreach (TmpdsPacketConfig tpc in tgc.PacketList)
                            {
                                // Each packet removes the address from its own list and recomputes
                                // its total size.
                                tpc.DeleteSignalByAddr(name);
                            }
                        }
                    }
                    break;  // 最初に見つけたものが確定。重複しないよう調整しておくこと。
                }
            }
            // The flag is raised even when no signal matched name.
            this.parentTmpds.IsModify = true;
        }

        public TmpdsGroupConfig GetTmpdsGroupByType(string type)
        {
            foreach (TmpdsGroupConfig gc in this.tmpdsGroupList)
            {
                // The first group in list order with an equal type wins, and null is returned when
                // none matches.
                if (gc.GroupType == type) return gc;
            }
            return null;
        }

    }
}
