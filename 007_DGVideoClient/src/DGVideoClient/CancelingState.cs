using System.Windows.Forms;
using Talsaro.App.Common;

namespace Talsaro.App.DGVideoClient
{
    /// <summary>
    /// Class that is expressed a state that is Canceling.
    /// </summary>
    public class CancelingState : StateBase
    {
        public CancelingState(DgvCommand command, DGVideoSavingParameter saveParam)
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
                    // The viewer-started ACK carries the viewer window handle, which later
                    // commands need.
                    SetDGWindowHandle(hWnd);
                    this.Result = SaveResult.Finished;
                    break;
                case 33168L: // camera open
                case 33169L: // camera close
                case 33198L: // save video dir
                case 33208L: // save top pos
                case 33209L: // save end pos
                case 33219L: // save end
                    this.Result = SaveResult.Finished;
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
                    // Any NAK except save end turns the cancellation into Failed, so Save() then
                    // ends the viewer.
                    this.Result = SaveResult.Failed;
                    break;
                case 33219L: // save end
                    // A refused save end still counts as a finished cancellation.
                    this.Result = SaveResult.Finished;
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
                    // Unlike NormalState, a save error while cancelling counts as Finished.
                    this.Result = SaveResult.Finished;
                    break;

                case 33010L: // save warning
                    command.SendSaveEnd();
                    break;

                default:
                    break;
            }
        }

        protected override void TimeStampReceived(System.DateTime timeStamp)
        {
            // Each timestamp during cancelling asks the viewer to stop saving.
            command.SendSaveEnd();
        }
    }
}
