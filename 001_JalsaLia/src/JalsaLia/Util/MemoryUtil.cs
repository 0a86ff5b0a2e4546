/*
 * Reports process and system memory in megabytes and decides whether a feature may start.
 * CheckMemory refreshes the current process and, only for a 32-bit process as told by
 * Check64BitApp, derives the megabytes left under a limit. It then compares that figure with a
 * minimum from Define chosen by the trigger.
 */
using System;
using System.Diagnostics;


namespace Talsaro.App.Common {
    /// <summary>
    /// メモリ監視汎用クラス
    /// </summary>
    public class MemoryUtil {
        private const int ptrSize32 = 4;
        private const int ptrSize64 = 8;

        /// <summary>
        /// Refreshes the cached process figures and returns private bytes in whole megabytes,
        /// truncated: 3,000,000 bytes gives 2.
        /// </summary>
        public static long GetProcessPrivateMemorySize() {
            var process = Process.GetCurrentProcess();
            process.Refresh();
            return process.PrivateMemorySize64 / 1024 / 1024;
        }

        /// <summary>
        /// Reads the system Available MBytes counter from the Memory category. The float reading is
        /// cast to long, which drops any fraction.
        /// </summary>
        public static long GetOSAvailableMemorySize() {
            PerformanceCounter pc = null;
            pc = new PerformanceCounter();
            pc.CategoryName = "Memory";
            //パフォーマンスカウンタの名前
            pc.CounterName = "Available MBytes";
            //パフォーマンスカウンタの値を取得する
            return (long)pc.NextValue();
        }

        /// <summary>
        /// An exception from either reading yields this fixed text instead of propagating, so a
        /// caller building a log line is not interrupted.
        /// </summary>
        public static string GetMemoryInfoString() {
            try {
                return string.Format("OS Available:{0}MB, Process Use:{1}MB", GetOSAvailableMemorySize(), GetProcessPrivateMemorySize());
            }
            catch {
                return "GetMemoryInfoString Exception";
            }
        }

        /// <summary>
        /// メモリチェック
        /// </summary>
        /// <param name="trigger">メモリチェックトリガー</param>
        /// <returns>True:正常、False:メモリ不足</returns>
        public static bool CheckMemory(MEMORY_CHECK_TRIGGER trigger) {
            //メモリチェック
            try {
                //プロセス初期化
                var process = Process.GetCurrentProcess();
                //秘密プロセス再読み込み(メモリ状況を更新する)
                process.Refresh();

                // On 64-bit, headroom stays long.MaxValue, so every threshold passes. On 32-bit it
                // is Define.KEEP_MEMORY_MAX minus private megabytes: a limit of 1800 with 1500 MB
                // used leaves 300 to compare.
                long allowMemory = long.MaxValue;
                //32ビットの場合、プロセスが利用できる制限値は2GBに設定されている。
                if (!Check64BitApp()) {
                    allowMemory = Define.KEEP_MEMORY_MAX - process.PrivateMemorySize64 / 1024 / 1024;
                }

                //トリガー判定
                switch (trigger) {
                    //リアルタイムトレンド用
                    case MEMORY_CHECK_TRIGGER.REALTIME:
                        if (allowMemory >= Define.KEEP_REALTIME_MEMORY_MIN) {
                            return true;
                        }
                        break;
                    //基板関係データ呼び出し用
                    case MEMORY_CHECK_TRIGGER.HISTORICAL:
                        if (allowMemory >= Define.KEEP_HISTORICAL_MEMORY_MIN) {
                            return true;
                        }
                        break;
                    //アラームログビュー用
                    case MEMORY_CHECK_TRIGGER.ALARM:
                        if (allowMemory >= Define.KEEP_ALARM_MEMORY_MIN) {
                            return true;
                        }
                        break;
                    //CSV出力機能用
                    case MEMORY_CHECK_TRIGGER.CSVOUTPUT:
                        if (allowMemory >= Define.KEEP_CSVOUTPUT_MEMORY_MIN) {
                            return true;
                        }
                        break;
                    //複数ライブモニター用
                    case MEMORY_CHECK_TRIGGER.MULTI_LIVEMONITOR:
                        // Both live monitor triggers pass without looking at headroom.
                        return true;
                    //ライブモニター用
                    case MEMORY_CHECK_TRIGGER.LIVEMONITOR:
                        return true;
                    case MEMORY_CHECK_TRIGGER.ANALYZETREND:
                        if (allowMemory >= Define.KEEP_ANALYZETREND_MEMORY_MIN) {
                            return true;
                        }
                        break;
                    case MEMORY_CHECK_TRIGGER.PARATE:
                        if (allowMemory >= Define.KEEP_PARATE_MEMORY_MIN) {
                            return true;
                        }
                        break;
                    case MEMORY_CHECK_TRIGGER.GANTT:
                        if (allowMemory >= Define.KEEP_GANTT_MEMORY_MIN) {
                            return true;
                        }
                        break;
                    // Unlisted trigger values end at the false return below.
                    default:
                        break;
                }
                return false;
            }
            catch {
                // If reading process data throws, the check reports enough memory so the caller
                // proceeds.
                return true;
            }
        }

        public enum MEMORY_CHECK_TRIGGER {
            REALTIME = 0,
            HISTORICAL = 1,
            ALARM = 2,
            CSVOUTPUT = 3,
            MULTI_LIVEMONITOR = 4,
            LIVEMONITOR = 5,
            ANALYZETREND = 6,
            PARATE = 7,
            GANTT = 8,
        }

        /// <summary>
        /// IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, so pointer size alone
        /// decides the result.
        /// </summary>
        public static bool Check64BitApp() {
            if (IntPtr.Size == ptrSize64)
                return true; // 64bit !
            return false; // 32bit !
        }

    }
}
