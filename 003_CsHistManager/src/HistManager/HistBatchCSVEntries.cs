using Talsaro.App.Common;
using Talsaro.Utility.Log;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Talsaro.App.DataManagerTypes;
using Talsaro.App.DataManagerUtility;
using Define = Talsaro.App.Common.Define;

namespace Talsaro.App.HistManager
{
    /// <summary>
    /// Describes one output column: its data type, the DataUse id it carries and the title text
    /// shown in the header line.
    /// </summary>
    public class EntryDefine
    {
        SystemDataTypeEnum dataType;
        DataUseEnum dataUse;
        string colName;

        public SystemDataTypeEnum DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }
        public DataUseEnum DataUse
        {
            get { return dataUse; }
            set { dataUse = value; }
        }
        public string ColName
        {
            get { return colName; }
            set { colName = value; }
        }
    }

    /// <summary>
    /// Builds the column list for Talsaro trend output from a group config and the localized
    /// item-name file. The file is read at most once per instance.
    /// </summary>
    public class HistBatchCSVEntries
    {
        GroupConfig originalGc = null;
        ItemNames talsaroItemNames = null;

        public HistBatchCSVEntries(GroupConfig originalGc)
        {
            this.originalGc = originalGc;
        }

        /// <summary>
        /// Can throw IOException on the first call if the item-name file cannot be read.
        /// </summary>
        public List<EntryDefine> GetOutputEntries()
        {
            // for Talsaro
            List<EntryDefine> entries = MakeOutputEntriesForTalsaro(originalGc);
            return entries;
        }

        public IFileTypeDefine GetFileTypeDefine()
        {
            // for Talsaro
            return CreateFileTypeDefineOfTalsaro();
        }

        public DataUseEnum GetDataUseOfTrend()
        {
            return DataUseEnum.TalsaroTrendData;
        }

        private List<EntryDefine> MakeOutputEntriesForTalsaro(GroupConfig originalGc)
        {
            ItemNames itemNames = ReadTalsaroItemNameFile();

            List<EntryDefine> outputEntries = MakeOutputEntriesForTalsaro(originalGc, itemNames);
            return outputEntries;
        }

        /// <summary>
        /// Columns come out in the order of the "history" id list. Each id is parsed with
        /// ushort.Parse, so a non-numeric or out-of-range id throws. A null itemNames gives an
        /// empty list.
        /// </summary>
        public static List<EntryDefine> MakeOutputEntriesForTalsaro(GroupConfig originalGc, ItemNames itemNames)
        {
            // for Export, Magnet define. Declares an array of source TEXT output.
            List<EntryDefine> outputEntries = new List<EntryDefine>();

            // let us finally use the ItemNames from MonitorServer.
            if (itemNames != null)
            {
                // get List of the Item names saved into the Talsaro file.
                List<string> id3Items = itemNames.GetIdList("history");

                foreach (string itemId in id3Items)
                {
                    // ItemId(DataUseEnum)
                    DataUseEnum dataUse = (DataUseEnum)ushort.Parse(itemId);

                    // we need to use the definition of Group.ini. after 
                    Define.DATA_TYPE magnetDataType = Define.DATA_TYPE.UWORD;
                    SystemDataTypeEnum systemDataType = SystemDataTypeEnum.Ushort;

                    // GetLotNumberSignal, LotTypeSignal
                    bool isUsedSignalConfig = false;
                    bool isStdDataType = false;
                    // Lot number and lot type columns take their type from the group's signal
                    // config. If that config is null, the Debug.Assert fires only in debug builds,
                    // and in release builds the item is silently dropped by the continue.
                    if (dataUse == DataUseEnum.TalsaroTrendLotNo)
                    {
                        Debug.Assert(originalGc.LotNumberSignalConfig != null);
                        if (originalGc.LotNumberSignalConfig == null) continue;
                        magnetDataType = originalGc.LotNumberSignalConfig.DataType;
                        systemDataType = StdDataConverter.GetStdDatatype(magnetDataType, ref isStdDataType);
                        // A signal type with no standard mapping is written as Binary rather than
                        // failing.
                        systemDataType = (isStdDataType == true) ? systemDataType : SystemDataTypeEnum.Binary;
                        isUsedSignalConfig = true;
                    }
                    if (dataUse == DataUseEnum.TalsaroTrendLotType)
                    {
                        Debug.Assert(originalGc.LotTypeSignalConfig != null);
                        if (originalGc.LotTypeSignalConfig == null) continue;
                        magnetDataType = originalGc.LotTypeSignalConfig.DataType;
                        systemDataType = StdDataConverter.GetStdDatatype(magnetDataType, ref isStdDataType);
                        systemDataType = (isStdDataType == true) ? systemDataType : SystemDataTypeEnum.Binary;
                        isUsedSignalConfig = true;
                    }

                    // Declaring an instance of the output destination text.
                    if (dataUse != DataUseEnum.TalsaroLinkDataInfo)
                    {
                        // TalsaroLinkDataInfo is in the id list but never becomes a column.
                        EntryDefine newEntry = new EntryDefine();
                        // Only lot columns get an explicit DataType. Every other column keeps the
                        // enum's default value.
                        if (isUsedSignalConfig == true) { newEntry.DataType = systemDataType; } // *** It does not usually appear if the Trend data.
                        newEntry.DataUse = dataUse;
                        newEntry.ColName = itemNames.GetItemName(itemId);       // Description of the output destination (title line)

                        outputEntries.Add(newEntry);
                    }
                }
            }

            // it is returned in the array of sources of the output
            return outputEntries;
        }

        /// <summary>
        /// Open Talsaro, and store one of the ItemNames the file reads to ItemNames
        /// </summary>
        /// <returns></returns>
        public ItemNames ReadTalsaroItemNameFile() // For Magnet Control 
        {
            // It does not open the file, if the instance of ItemNames already has been initialized
            if (talsaroItemNames != null) { return talsaroItemNames; }

            // Name of current folder
            string curFolder = FileController.GetAppDirectory();

            // The name of the file to open(ItemNameList_ja.xml) (Japanese)
            string fPath;
            // Only the exact ja-JP LCID selects the Japanese list. The neutral "ja" culture has a
            // different LCID, so it falls back to English like every other culture.
            if ((Thread.CurrentThread.CurrentUICulture.LCID == CultureInfo.GetCultureInfo("ja-JP").LCID))
            {
                fPath = Path.Combine(curFolder, "ItemNameList_ja.xml");
            }
            else
            // English
            {
                fPath = Path.Combine(curFolder, "ItemNameList_en.xml");
            }

            // Open the file. When you fail, it is made exceptionally.
            ItemNames itemName = new ItemNames(fPath, "talsaro");
            Talsaro.App.DataManagerUtility.LogWriter itemNamesCSVLogWriter = null;
            int reval = itemName.ReadItemNames(ref itemNamesCSVLogWriter);
            // Any nonzero result throws, and talsaroItemNames is left null, so the next call tries
            // the read again.
            if (reval != 0)
            {
                throw new IOException("Cannot open the file that listed item's name of Talsaro.");
            }

            // The list is cached only after a successful read.
            talsaroItemNames = itemName;
            return itemName;
        }

        private IFileTypeDefine CreateFileTypeDefineOfTalsaro()
        {
            // Always the TrendData file type, whatever the group config holds.
            IFileTypeDefine def = FileTypeDefineFactory.CreateFileTypeDefine(BaseFileType.TrendData);

            return def;
        }
    }
}
