using System;
using System.Collections.Generic;

namespace Talsaro.App.DGVideoClient
{
    public class DGVideoSavingParameter
    {
        /// <summary>
        /// A list of camera ids to be saved takeplace.
        /// </summary>
        public List<string> CameraIds { get; set; }

        /// <summary>
        /// Configuration file directory passed to the viewer.
        /// If null or empty, it is not passed.
        /// </summary>
        public string IniFileDir { get; set; }

        /// <summary>
        /// videos destination directory path.
        /// </summary>
        public string DestinationDir { get; set; }

        /// <summary>
        /// It's the saving time zone.
        /// </summary>
        public System.DateTime TopTime { get; set; }

        /// <summary>
        /// It's the saving time zone.
        /// </summary>
        public System.DateTime EndTime { get; set; }

        private int samplingCycle;
        /// <summary>
        /// Sampling cycle [Millisecond].
        /// </summary>
        public int SamplingCycle { get { return this.samplingCycle; } set { this.samplingCycle = value; } }
    }

    /// <summary>
    /// Result starts as NotFinished; Save() keeps waiting until it becomes Finished or Failed.
    /// </summary>
    public enum SaveResult
    { 
        /// <summary>
        /// Video saving is being processed.
        /// </summary>
        NotFinished = 0,

        /// <summary>
        /// Video saving has finished successfully.
        /// </summary>
        Finished = 1,

        /// <summary>
        /// Video could not be saved and the viewer process is ended.
        /// </summary>
        Failed = 2
    }
}
