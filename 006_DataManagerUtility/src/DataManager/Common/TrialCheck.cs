/*
 * Decides from two values stored in the registry whether the program runs as a trial and whether
 * the trial period still allows work. IsTrialMode reads the serial number and CanExecuteProcess
 * reads the install date, each through GetRegistry, which builds a RegInfoGOT key and reads it
 * through the RegistryAccessor instance. Neither method keeps any state between calls. A failed
 * read or an empty value means trial in IsTrialMode and not allowed in CanExecuteProcess.
 */
using Talsaro.App.Common;
using System;
using System.Globalization;

namespace Talsaro.App.DataManagerUtility
{
    /*-----------------------------------------------
     * 体験期間管理ロジック
     * 
     *-----------------------------------------------*/
    public class TrialCheck
    {
        //--------------------------------------------------------------------
        // enum
        private enum RegistryKeyType
        {
            SerialNo,   // シリアル番号
            InstallDate // インストール年月日
        }


        //-----------------------------------------------
        // 【メソッド名】IsTrialMode
        // 【機　　能】シリアル番号を取得しにいく
        // 【引　　数】
        //     なし
        // 【戻　り　値】true : 体験版 / false : 製品版
        //-----------------------------------------------
        public static Boolean IsTrialMode()
        {
            // シリアル番号取得メソッドを呼ぶ
            try
            {
                // Any exception from the read is caught below, so a missing key or a failed access
                // gives trial mode instead of an error.
                String SerialNo = TrialCheck.GetRegistry(RegistryKeyType.SerialNo);

                // 取得したシリアル番号がnull or ブランクの場合
                if (SerialNo == null || SerialNo.Length == 0)
                {
                    // 体験版
                    return true;
                }
            }
            catch
            {
                // 体験版
                return true;
            }

            // 製品版
            return false;
        }

        /// <summary>
        /// Returns true only when the stored install date parses as "M-d-yyyy" and today is 0 to 30
        /// days after it, with both ends included.
        /// </summary>
        public static Boolean CanExecuteProcess()
        {
            String InstallDate = null;

            try
            {
				  InstallDate = TrialCheck.GetRegistry(RegistryKeyType.InstallDate);
            
                // 取得したインストール年月日がnull or ブランクの場合
                if (InstallDate == null || InstallDate.Length == 0)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            try
            {
                // インストール年月日を取得
                DateTime theDayOfInstall = DateTime.ParseExact(InstallDate, "M-d-yyyy", CultureInfo.InvariantCulture);

                // 現在の日付を取得
                DateTime now = DateTime.Now;

                // 現在日付とインストール年月日の差を算出
                DateTime bufNow = new DateTime(now.Year, now.Month, now.Day);

                // bufNow has no time of day, so ts is a whole number of days; with the current
                // time left in, the thirtieth day would count as slightly more than 30 and fail.
                TimeSpan ts = bufNow - theDayOfInstall;

                // For example, the install day gives 0 and the day 30 days later gives 30, and
                // both are allowed; 31 days later, or an install date after today (negative),
                // falls through to false.
                if ((0 <= ts.TotalDays) && (ts.TotalDays <= 30))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns null for any other enum value. An exception from the accessor is not caught
        /// here; both callers catch it.
        /// </summary>
        private static String GetRegistry(RegistryKeyType RegistryType)
        {
            String RegistryValue = null;

            // RegistryAccessorのインスタンスを取得
            RegistryAccessor ra = RegistryAccessor.GetInstance();

            if (RegistryType == RegistryKeyType.SerialNo)
            {
                // GOT - シリアル番号のレジストリキー作成
                RegistryInfo ri = new RegInfoGOT(RegInfoGOT.RegNameGOT.SerialNo);

                // レジストリから文字列を取得する
                RegistryValue = ra.GetStringValue(ri);
            }
            else if (RegistryType == RegistryKeyType.InstallDate)
            {
                // GOT - インストール年月日のレジストリキー作成
                RegistryInfo ri = new RegInfoGOT(RegInfoGOT.RegNameGOT.InstallDate);

                // レジストリから文字列を取得する
                RegistryValue = ra.GetStringValue(ri);
            }

            return RegistryValue;
        }
    }
}
