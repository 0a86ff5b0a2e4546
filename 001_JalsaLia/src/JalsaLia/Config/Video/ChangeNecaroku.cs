/*
 * Collects up to CHANGE_NECAROKU_MAX change entries, each mapping a current camera IP and optional
 * port to new network settings, and finds the entry for a given address. The list is created on
 * the first add, so the count, lookup and clear methods all treat an instance that was never added
 * to as empty.
 */
namespace Talsaro.App.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ChangeNecaroku
    {
        /// <summary>
        /// Public and writable, and the limit is read again on each AddNecarokuInfo call.
        /// </summary>
        public static int CHANGE_NECAROKU_MAX = 64;

        private List<ChangeNecarokuInfo> list;

        public ChangeNecaroku()
        {
        }

        /// <summary>
        /// ネカロクの変更情報を設定する。
        /// </summary>
        /// <param name="nekarokuInfo">変更情報。</param>
        public bool AddNecarokuInfo(ChangeNecarokuInfo nekarokuInfo)
        {
            if( null == list )
            {
                list = new List<ChangeNecarokuInfo>();
            }
          
            // With the limit of 64, the 65th add returns false and leaves the list unchanged;
            // duplicate entries are not rejected.
            if (CHANGE_NECAROKU_MAX <= list.Count)
            {
                // エラー「上限エラー」
                return false;
            }
          
            list.Add(nekarokuInfo);

            return true;           
        }
    
        /// <summary>
        /// 変更対象情報を取得する。
        /// </summary>
        /// <param name="targetIp">対象IPアドレス。</param>
        /// <param name="targetPort">対象ポート。</param>
        /// <returns>変更情報。
        /// ネカロク設定一覧に含まれていなければnull。</returns>
        public ChangeNecarokuInfo GetNecarokuInfo(string targetIp, string targetPort)
        {
            if (null == list)
            {
                // ネカロク情報が一つもない。
                return null;
            }

            // A null or empty IP never matches, even an entry whose TargetIp is empty.
            if (String.IsNullOrEmpty(targetIp))
            {
                return null;
            }

            // Entries are checked in insertion order and the first match wins. An IP-only entry
            // added before a port-specific entry for the same IP is therefore returned for any
            // port, including the port the later entry names.
            foreach (var item in list )
            {
                //[HKWS-710] 変更対象の設定がポート指定無しの場合は、IPアドレスだけを見る。
                if (String.IsNullOrEmpty(item.TargetPort))
                {
                    if (item.TargetIp == targetIp)
                    {
                        return item;
                    }
                }
                else
                {
                    if ((item.TargetIp == targetIp) && ( item.TargetPort == targetPort) )
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// ネカロク情報個数を取得する。
        /// </summary>
        /// <returns>個数</returns>
        public int GetNecarokuInfoCount()
        {
            if (null == list)
            {
                return 0;
            }
         
            return list.Count();
      
        }

        public void ClearNecarokuInfo()
        {
            if( null == list )
            {
                // ネカロク情報が１つもない時にクリアを呼び出されても何もしない。
                return;
            }
         
            // Clearing keeps the list object, so later adds reuse it.
            list.Clear();
      
        }


    }
}
