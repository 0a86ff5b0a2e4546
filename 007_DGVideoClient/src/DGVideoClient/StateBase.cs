/*
 * Decodes window messages from the viewer and dispatches them to per-state handlers.
 * ReceivedDGMessage sorts each message into ACK, NAK, timestamp or save result and unpacks wParam
 * and lParam. It logs NAKs, save errors and warnings with the configured camera ids, then calls
 * the matching abstract method. Subclasses react by posting the next command through the shared
 * DgvCommand or by setting Result, which DGVideoRecorder polls. Messages with any other id are
 * ignored.
 */
using System;
using System.Windows.Forms;
using Talsaro.Utility.Log;
using Talsaro.App.Common;

namespace Talsaro.App.DGVideoClient
{
    public abstract class StateBase
    {
        #region Properties        
        private SaveResult saveResult;

        /// <summary>
        /// Shared with DGVideoRecorder, so a window handle set here through SetDGWindowHandle is
        /// used by every later command.
        /// </summary>
        protected DgvCommand command;
        #endregion

        #region Abstract methods
        /// <summary>
        /// ACK command received
        /// </summary>
        /// <param name="cmdId">Send Command</param>
        protected abstract void AckReceived(long cmdId, nint hWnd);

        /// <summary>
        /// NAK command received
        /// </summary>
        /// <param name="cmdId">Send Command</param>
        protected abstract void NakReceived(long cmdId);

        protected abstract void SaveResultReceived(long cmdId, int errId);

        protected abstract void TimeStampReceived(DateTime timeStamp);
        #endregion

        #region constructor
        public StateBase(DgvCommand command, DGVideoSavingParameter saveParam)
        {
            this.command = command;
            this.SaveParam = saveParam;
        }
        #endregion

        public SaveResult Result
        {
            get { return this.saveResult; }
            set { this.saveResult = value; }
        }

        public DGVideoSavingParameter SaveParam { get; set; }

        #region DGVideoViewerForm Message Process

        /// <summary>
        /// Process the message send from DiGuard's Process.
        /// </summary>
        /// <param name="sender">This class.</param>
        /// <param name="e">Message of WndProc.</param>
        public virtual void ReceivedDGMessage(object sender, DGEventArgs e)
        {
            switch (e.M.Msg)
            {
                case 32968: // ACK
                case 32969: // NAK
                    {
                        // The high 16 bits of wParam give the acknowledged command's offset and
                        // the low 16 bits give an error code. For example, wParam 0x01900005 gives
                        // offset 400, command 33168 and error 5. The NAK log records the offset,
                        // not the full command id.
                        long commandMessageId = (e.M.WParam.ToInt32() & 0xFFFF0000) >> 16;
                        long sendCommand = commandMessageId + 32768L;
                        int errCode = e.M.WParam.ToInt32() & 0xFFFF;
                        // lParam carries a window handle, which the handlers pass to
                        // SetDGWindowHandle for the viewer-started ACK.
                        nint hWnd = e.M.LParam;
                        if (e.M.Msg == 32968)
                        {
                            // ACK (Normal)
                            this.AckReceived(sendCommand, hWnd);
                        }
                        else if (e.M.Msg == 32969)
                        {
                            // NAK (Miss)
                            this.OutErrorLog("DGV_ACK_NG", commandMessageId, errCode);
                            this.NakReceived(sendCommand);
                        }
                    }
                    break;

                case 32988: // date time
                    {
                        // wParam holds a time_t value converted by DateUtil, and lParam adds
                        // milliseconds, so lParam 250 gives that second plus 250 ms.
                        DateTime gmt = DateUtil.ConvertTime_TToDateTime((uint)(int)(IntPtr)e.M.WParam);
                        gmt = gmt.AddMilliseconds((double)(int)(IntPtr)e.M.LParam);
                        TimeStampReceived(gmt);
                    }
                    break;

                case 33008: // save end
                case 33009: // save error
                case 33010: // save warning
                    {
                        int errCode = e.M.WParam.ToInt32() & 0xFFFF;
                        if (e.M.Msg == 33009)
                        {
                            this.OutErrorLog("DGV_MSG_SAVE_ERROR", errCode);
                        }
                        else if (e.M.Msg == 33010)
                        {
                            this.OutWarningLog("DGV_MSG_SAVE_WARNING", errCode);
                        }

                        // The message id itself is passed as cmdId, widened to long, so subclasses
                        // match on the same 33008, 33009 and 33010 values.
                        SaveResultReceived(e.M.Msg, errCode);
                    }
                    break;

                default:
                    break;
            }
        }
        #endregion

        #region Log process
        /// <summary>
        /// Error module writer.
        /// </summary>
        /// <param name="msg">Error message.</param>        /// <param name="sendMsgId">Sent message id.</param>
        /// <param name="errCode">Error code as int.</param>
        private void OutErrorLog(string msg, long sendMsgId, int errCode)
        {
            LogWriter.Error(this.MakeLogSaving(msg, sendMsgId, errCode));
        }

        /// <summary>
        /// These overloads pass -1 as the message id, which MakeLogSaving uses to leave out the
        /// SendMessageId part.
        /// </summary>
        private void OutErrorLog(string msg, int errCode)
        {
            LogWriter.Error(this.MakeLogSaving(msg, -1, errCode));
        }

        private void OutWarningLog(string msg, int errCode)
        {
            LogWriter.Warn(this.MakeLogSaving(msg, -1, errCode));
        }

        /// <summary>
        /// msg is joined with the template before formatting. For example, msg "DGV_ACK_NG", id
        /// 400, cameras ["1","2"] and error 5 give "DGV_ACK_NG SendMessageId=&lt;400&gt;,
        /// CameraId=&lt;1, 2&gt;, ErrorCode=&lt;5&gt;". SaveParam and its CameraIds must be set,
        /// because they are read here.
        /// </summary>
        private string MakeLogSaving(string msg, long sendMsgId, int errCode)
        {
            string msgPart = string.Empty;
            if (sendMsgId != -1)
            {
                msgPart += string.Format(" SendMessageId=<{0}>,", sendMsgId);
            }
            msgPart += " CameraId=<{0}>, ErrorCode=<{1}>";

            string cameraIds = string.Empty;
            foreach (string id in this.SaveParam.CameraIds)
            {
                if (!string.IsNullOrEmpty(cameraIds))
                {
                    cameraIds += ", ";
                }
                cameraIds += id;
            }
            return string.Format(msg + msgPart, cameraIds, errCode);
        }

        #endregion

        /// <summary>
        /// Set the dg window handle.
        /// </summary>
        /// <param name="hWnd">dg window handle</param>
        protected void SetDGWindowHandle(nint hWnd)
        {
            // Writes through DgvCommand into the adapter, so every later posted command targets
            // this window.
            this.command.VideoHandle = hWnd;
        }
    }
}
