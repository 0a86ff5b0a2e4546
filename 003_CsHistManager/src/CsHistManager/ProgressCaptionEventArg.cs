/*
 * Progress event data with a range, an increment and a caption; it only holds values and computes
 * nothing.
 */
using System;

namespace Talsaro.App.HistManager
{
    public class ProgressCaptionEventArg : EventArgs
    {
        public int Min
        {
            get;
            set;
        }

        public int Max
        {
            get;
            set;
        }

        public int incValue
        {
            get;
            set;
        }

        public string Caption
        {
            get;
            set;
        }
    }
}
