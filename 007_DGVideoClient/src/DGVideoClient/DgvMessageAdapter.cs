/*
 * Delivers commands to the viewer window stored in VideoHandle. Posted messages carry a command id
 * with optional time or integer parameters, and strings go synchronously in a COPYDATASTRUCT. The
 * methods are virtual, so an adapter passed to SetMessageAdapter can override how messages are
 * delivered.
 */
using System;
using System.Text;
using Talsaro.App.Common;
using Win32 = Talsaro.App.Common.Win32;

namespace Talsaro.App.DGVideoClient
{
    public class DgvMessageAdapter
    {
        /// <summary>
        /// DGVideoViewerForm handle
        /// </summary>
        private IntPtr videoHandle;

        public IntPtr VideoHandle
        {
            get { return videoHandle; }
            set { videoHandle = value; }
        }

        public virtual void PostMessage(int commandId)
        {
            SendDgvMessage.PostMessage(commandId, this.videoHandle);
        }

        public virtual void PostMessage(int commandId, DateTime gmt)
        {
            this.PostMessage(commandId, gmt, false);
        }

        public virtual void PostMessage(int commandId, DateTime gmt, bool msecSent) 
        {
            // The time goes in wParam as the value from DateUtil.ConvertDateTimeToTime_T; with
            // msecSent, its 0–999 millisecond part goes in lParam.
            uint tt = DateUtil.ConvertDateTimeToTime_T(gmt);

            if (msecSent)
            {
                SendDgvMessage.PostMessage(commandId, this.videoHandle, (IntPtr)tt, (IntPtr)gmt.Millisecond);
            }
            else
            { 
                SendDgvMessage.PostMessage(commandId, this.videoHandle, (IntPtr)tt);
            }
        }

        public virtual void PostMessage(int commandId, int wParam)
        {
            SendDgvMessage.PostMessage(commandId, this.videoHandle, (IntPtr)wParam);
        }

        public virtual void SendMessage(string sendString)
        {
            Win32.COPYDATASTRUCT cd = new Win32.COPYDATASTRUCT();
            cd.dwData = IntPtr.Zero;
            cd.lpData = sendString;
            // Byte length in Shift_JIS plus one for a terminating byte; "abc" gives 4.
            cd.cbData = (uint)(Encoding.GetEncoding("Shift_JIS").GetByteCount(sendString) + 1);
            SendDgvMessage.SendMessage(this.videoHandle, (IntPtr)1, cd);
        }
    }
}
