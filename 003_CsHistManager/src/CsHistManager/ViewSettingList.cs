/*
 * Serializable holder for one view setting file path, copied by the backup.
 */
using System;

namespace Talsaro.App.HistManager
{
    [Serializable]
    public class ViewSettingList
    {
        public string filePath = string.Empty;
    }
}
