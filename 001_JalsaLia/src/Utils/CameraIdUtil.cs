/*
 * Checks camera IDs, given as hex strings, against a list whose entries are either boxed ints or
 * hex strings. CheckCameraId splits a comma-separated ID string and needs IsExistCameraId to find
 * every part. IsExistCameraId compares numeric values rather than text, so "0A" matches 10 or "a".
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Talsaro.App.Common
{
    public class CameraIdUtil
    {
        private CameraIdUtil()
        {
        }

        /// <summary>
        /// IDが存在するかチェック
        /// </summary>
        /// <param name="cameraId">カメラID</param>
        /// <param name="list">チェックリスト</param>
        /// <returns>値が存在するかどうかのフラグ</returns>
        public static bool CheckCameraId(string cameraId, IList list)
        {
            bool ret = true;

            // Only the exact string "-1" is rejected here; any other string goes on to be split.
            if ("-1" == cameraId)
            {
                return false;
            }
            string[] cameraIdTmp = cameraId.Split(new Char[] { ',' });

            foreach (string id in cameraIdTmp)
            {
                // The loop stops at the first part not found, and the whole string is then
                // rejected.
                if (!IsExistCameraId(id, list))
                {
                    ret = false;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// IDが存在するかチェック
        /// </summary>
        /// <param name="cameraId">カメラID</param>
        /// <param name="list">チェックリスト</param>
        /// <returns>値が存在するかどうかのフラグ</returns>
        public static bool IsExistCameraId(string cameraId, IList list)
        {
            bool retStatus = false;
            int wkCameraId = 0;

            for (int i = 0; i < list.Count; i++)
            {
                // 抽出リストのフォーマットによって、生成の方法を変える
                wkCameraId = ((list[i] is int) ? (int)list[i] : Convert.ToInt32((string)list[i], 16));
                // cameraId is parsed once for each list entry. With an empty list the result is
                // false and cameraId is never parsed.
                if (wkCameraId == Convert.ToInt32(cameraId, 16))
                {
                    retStatus = true;
                    break;
                }
            }

            return retStatus;
        }
    }
}
