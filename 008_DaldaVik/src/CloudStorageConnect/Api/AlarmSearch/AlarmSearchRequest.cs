/*
 * Parameters for an alarm search: a project, server, driver and group scope, and a local-time
 * window, or the whole period when IsAllPeriod is set. It also holds a message filter, a maximum
 * alarm count, and whether exceeding that count raises an error. The storage connection settings
 * are inherited from AzureRequestBase.
 */
using Talsaro.App.Common;
using System;

namespace Talsaro.App.DaldaVik
{
    public class AlarmSearchRequest : AzureRequestBase
    {
        /// <summary>
        /// All scope ids default to -1 rather than 0, and AlarmCount defaults to int.MaxValue.
        /// </summary>
        public int ProjectId { get; set; } = -1;
        public int ServerId { get; set; } = -1;
        public int DriverId { get; set; } = -1;
        public int GroupId { get; set; } = -1;

        public DateTime SearchBeginTimeLocal { get; set; } = DateTime.MinValue;

        public DateTime SearchEndTimeLocal { get; set; } = DateTime.MinValue;

        public Boolean IsAllPeriod { get; set; }

        public string AlarmMessage { get; set; } = string.Empty;

        public int AlarmCount { get; set; } = int.MaxValue;

        public Boolean RaisesErrorWhenOver { get; set; } = true;


        public Boolean SearchKind { get; set; } = true;

        /// <summary>
        /// Builds multi-line log text. It starts with the base part, which truncates the connection
        /// string, then adds the ids, both local times formatted as yyyy/MM/dd HH:mm:ss, and the
        /// filter and limit settings.
        /// </summary>
        public override string ToString()
        {
            return "{" + base.ToString() +
                string.Format(",\nProjectId:{0}, ServerId:{1}, DriverId:{2}, GroupId:{3}, IsAllPeriod:{4},\n",
                       ProjectId, ServerId, DriverId, GroupId, IsAllPeriod) +
                string.Format("SearchBeginTimeLocal:{0:yyyy/MM/dd HH:mm:ss}, SearchEndTimeLocal:{1:yyyy/MM/dd HH:mm:ss},\n",
                    SearchBeginTimeLocal, SearchEndTimeLocal) +
                string.Format("AlarmMessage:{0}, AlarmCount:{1}, RaisesErrorWhenOver:{2}, SearchKind;{3}",
                    AlarmMessage, AlarmCount, RaisesErrorWhenOver, SearchKind) + "}";
        }
    }
}
