/*
 * Applies a signal's value conversion setting to produce a number. Each method reads the value,
 * type and setting through the index-based getters and calls ConvertValue only when a setting
 * exists and its flag is not NONE.
 */
using System;

namespace Talsaro.App.Common
{

    public partial class GraphPlotInfo
    {
        /// <summary>
        /// 値変換設定を適用した値を取得する
        /// </summary>
        /// <param name="index">信号のインデックス</param>
        /// <returns>変換後の値</returns>
        public double GetEngValue(int index)
        {
            object value = GetValue(index);
            if (value == null || Convert.IsDBNull(value)) { return 0d; }

            double engValue = Convert.ToDouble(value);
            EngValueConvert conf = GetEngValConf(index);
            if (conf != null && conf.ConvertFlag != EngValueConvert.ConvetFlagType.NONE)
            {
                engValue = conf.ConvertValue(engValue);
            }
            return engValue;
        }

        /// <summary>
        /// 値変換設定が有効かどうか
        /// </summary>
        /// <param name="index">信号のインデックス</param>
        /// <returns>true : 変換あり / false : 変換なし</returns>
        public bool IsEngValConvert(int index)
        {
            EngValueConvert conf = GetEngValConf(index);
            if (conf != null && conf.ConvertFlag != EngValueConvert.ConvetFlagType.NONE)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 値変換設定を適用した値とデータ型を取得する
        /// </summary>
        /// <param name="index">信号のインデックス</param>
        /// <param name="dataType">信号のデータ型</param>
        /// <returns>変換後の値（変換対象外の型の場合はNaN）</returns>
        public double GetEngValue(int index, ref Define.DATA_TYPE dataType)
        {
            double engValue = double.NaN;
            dataType = GetType(index);
            // Types ordered at or before BIT in DATA_TYPE, INVALID included, return NaN; dataType
            // is still set for the caller.
            if (dataType <= Define.DATA_TYPE.INVALID) { return engValue; }
            if (dataType <= Define.DATA_TYPE.BIT) { return engValue; }

            engValue = Convert.ToDouble(GetValue(index));
            // NaN and infinite values are returned without conversion.
            if (double.IsNaN(engValue)) { return engValue; }
            if (double.IsInfinity(engValue)) { return engValue; }

            EngValueConvert conf = GetEngValConf(index);
            if (conf != null && conf.ConvertFlag != EngValueConvert.ConvetFlagType.NONE)
            {
                engValue = conf.ConvertValue(engValue);
            }
            return engValue;
        }
    }
}
