/*
 * Builds a CSV file name in this order: header, group name and a hyphen, then a four-digit
 * sequence number and hyphen unless the count is zero, then a timestamp. The assembled name goes
 * through FileUtil.CheckFileNameCharacter before it is returned.
 */
using System;

namespace Talsaro.App.Common
{
	public class BatchCSVUtil
	{
		private BatchCSVUtil()
		{ }

        /// <summary>
        /// Remote Viewerから保存するCSVファイル名を生成する
		///  "<ファイルヘッダ文字列><監視指定/グループ名>-<連番>-<ファイル保存年月日時分秒>.csv"
        /// </summary>
        /// <param name="gcName">監視指定/グループ名</param>
        /// <param name="headString">ファイルヘッダ文字列</param>
        /// <param name="fileCnt">ファイルの連番</param>
        /// <param name="saveTime">ファイル保存年月日時分秒</param>
        public static string getBatchCSVFileName(string gcName, string headString, int fileCnt, DateTime saveTime)
        {

            //  "<ファイルヘッダ文字列><監視指定/グループ名>-<連番>-<ファイル保存年月日時分秒>.csv" となるように作成する。

            string csvFileName = headString;
            csvFileName += gcName;
            csvFileName += "-";

            //-連番 を追加. 4桁の連番で作る.
            //連番が0の時は、ファイル番号がつかないようにして、ファイル名作成する.
            if (fileCnt != 0)
            {
                // Pads to at least four digits, so 7 becomes "0007", while 12345 stays five
                // digits.
                csvFileName += String.Format("{0,0:0000}", fileCnt);
                csvFileName += "-";
            }
            csvFileName += String.Format("{0:yyyy.MM.dd HHmmss}", saveTime);
            csvFileName += ".csv";
            // The whole name is passed through here, including headString and gcName.
            csvFileName = FileUtil.CheckFileNameCharacter(csvFileName);

            return csvFileName;
        }
	}
}
