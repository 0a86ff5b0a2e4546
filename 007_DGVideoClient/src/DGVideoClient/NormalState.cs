using System.Windows.Forms;
using DGDefine = Talsaro.App.Common.Define;
using Talsaro.App.Common;

namespace Talsaro.App.DGVideoClient
{
    /// <summary>
    /// Class that is expressed a state that is Normal State.
    /// </summary>
    public class NormalState : StateBase
    {
        /// <summary>
        /// Normal state: the setup sequence is camera open, save dir, end position, top position,
        /// then save start. Each step is sent only after the previous one is acknowledged.
        /// </summary>
        public NormalState(DgvCommand command, DGVideoSavingParameter saveParam)
            : base(command, saveParam)
        {
        }

        /// <summary>
        /// ACK command received
        /// </summary>
        /// <param name="cmdId">Send Command</param>
        protected override void AckReceived(long cmdId, nint hWnd)
        {
            switch (cmdId)
            {
                case 32768L: // viewer started
                    // The ACK's lParam is the viewer window handle. It must be stored before any
                    // command can reach the viewer.
                    SetDGWindowHandle(hWnd);

                    command.SendCamOpen();
                    break;
                case 33169L: // camera close
                    // Closing the camera ends the run as Finished.
                    this.Result = SaveResult.Finished;
                    break;
                case 33168L: // camera open
                    command.SendSaveVideoDir(this.SaveParam.DestinationDir);
                    break;
                case 33198L: // save video dir
                    // End position is EndTime plus margin plus SamplingCycle; with a 1000 ms cycle
                    // it is EndTime + (margin + 1000) ms.
                    command.SendSaveEndPos(
                    this.SaveParam.EndTime.AddMilliseconds((double)DGDefine.SAVING_TIME_MARGIN_MSEC + this.SaveParam.SamplingCycle));
                    break;
                case 33209L: // save end pos
                    // Top position is TopTime minus the same padding, sent only after the end
                    // position is acknowledged.
                    command.SendSaveTopPos(
                        this.SaveParam.TopTime.AddMilliseconds((double)(-1 * (DGDefine.SAVING_TIME_MARGIN_MSEC + this.SaveParam.SamplingCycle))));
                    break;
                case 33208L: // save top pos
                    command.SendSaveStart();
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// NAK command received
        /// </summary>
        /// <param name="cmdId">Send Command</param>
        protected override void NakReceived(long cmdId)
        {
            switch (cmdId)
            {
                case 32768L: // viewer started
                case 33168L: // camera open
                case 33169L: // camera close
                case 33198L: // save video dir
                case 33208L: // save top pos
                case 33209L: // save end pos
                case 33218L: // save start
                    // A refused setup step fails the save, and Save() then ends the viewer.
                    this.Result = SaveResult.Failed;
                    break;
                default:
                    break;
            }
        }

        protected override void SaveResultReceived(long cmdId, int errId)
        {
            switch (cmdId)
            {
                case 33008L: // save end
                    this.Result = SaveResult.Finished;
                    break;

                case 33009L: // save error
                    // Save warnings are logged by StateBase but do not change the result here.
                    this.Result = SaveResult.Failed;
                    break;
                default:
                    break;
            }
        }

        protected override void TimeStampReceived(System.DateTime timeStamp)
        {
            // do nothing here.
        }
    }
}
