/*
 * Holds the header values of one historical data file as public ints, each -1 until set, plus a
 * seven-slot reserve array that starts as zeros.
 */
namespace Talsaro.App.HistManager
{
    public class HistoricalDataHeader
    {
        public int historicalId = -1;	// ヒストリカルデータ番号
        public int historicalSubId = -1;	// ヒストリカルデータ番号(サブ番号)
        public int projectId = -1;	// プロジェクト番号
        public int serverId = -1;	// サーバー番号
        public int driverId = -1;	// ドライバ番号
        public int groupId = -1;	// グループ番号
        public int sizePerData = -1;	// データ1つのサイズ
        public int dataNum = -1;	// データ数
        public int fileVersion = -1;	// ファイルバージョン
        public int[] reserve = new int[7];	// 予備
    }
}
