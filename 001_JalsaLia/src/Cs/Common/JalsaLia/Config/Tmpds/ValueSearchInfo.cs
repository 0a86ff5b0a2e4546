/*
 * Defines the operators for value search conditions, and the VALUE_SEARCH_CONDITION record that
 * names a signal, its data type, an operator and a comparison value.
 */
namespace Talsaro.App.Common
{
    /// <summary>
    /// 最大値最小値検索条件
    /// </summary>
    public class ValueSearchInfo
    {
        //---------------------------------------------
        // 定義
        // 検索リストに指定する値の個数
        public static int CONDITION_MAX = 1;

        // 検索方法
        // ※最大値、最小値はテーブルにないが、外部から最大、最小を許可するため定義しておく。
        public enum CONDITION_OPERATOR
        {
            NONE = -1,     // 不正値
            MAX = 0,       // 最大値
            /// <summary>
            /// The members after MAX count up from it: MIN is 1, RISING is 2, and so on up to
            /// CONTAINS at 10.
            /// </summary>
            MIN,           // 最小値
            RISING,        // 変化点（立ち上がり）
            FALLING,       // 変化点（立ち下がり）
            EQ,            // =
            NE,            // ！ =
            LT,            // <
            LE,            // < =
            GT,            // >
            GE,            // > =
            CONTAINS,      // TEXT用の含まれる
        };
    }

    public class VALUE_SEARCH_CONDITION
    {
        public int SignalID { get; set; }

        // 先のデータベースにあわせる。
        public Define.DATA_TYPE DataType { get; set; }

        /// <summary>
        /// A new instance holds 0 here, which is MAX, not NONE.
        /// </summary>
        public ValueSearchInfo.CONDITION_OPERATOR TermID { get; set; }
        public int ConditionType { get; set; }
        /// <summary>
        /// Held as object, so its runtime type must match what the reader of DataType expects, and
        /// nothing here checks that.
        /// </summary>
        public object ConditionValue { get; set; }

        // ケース４（Ｙ！１００のｘ＝ｙ、のｙの座標）を有効にするために追加。
        public int ConditionSignalID { get; set; }
        /// <summary>
        /// Only DevAddress starts as an empty string, while the other properties start at 0 or
        /// null.
        /// </summary>
        public string DevAddress { get; set; } = string.Empty;
    }
}
