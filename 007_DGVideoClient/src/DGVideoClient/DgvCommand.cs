/*
 * Maps each viewer operation to a fixed command id posted through the current DgvMessageAdapter,
 * to the window handle that adapter holds. NormalState and CancelingState call these methods in
 * reaction to ACKs and save messages.
 */
using System;
using System.Threading;

namespace Talsaro.App.DGVideoClient
{
    public class DgvCommand
    {
        private DgvMessageAdapter mes;

        public DgvCommand(DgvMessageAdapter adapter)
        {
            this.mes = adapter;
        }

        public DgvMessageAdapter Adapter
        {
            // The new adapter inherits the old adapter's window handle, or IntPtr.Zero if there
            // was no old adapter; value must not be null, because its VideoHandle is written.
            set 
            {
                IntPtr h = IntPtr.Zero;
                if (this.mes != null)
                {
                    h = this.mes.VideoHandle;
                }

                this.mes = value;
                this.mes.VideoHandle = h;
            }
        }

        public IntPtr VideoHandle
        {
            get { return this.mes.VideoHandle; }
            set { this.mes.VideoHandle = value; }
        }

        public void SendCamOpen()
        {
            this.mes.PostMessage(33168);
        }

        public void SendCamClose()
        {
            this.mes.PostMessage(33169);
        }

        public void SendSaveVideoDir(string saveDir)
        {
            this.mes.PostMessage(33198);
            // The directory string follows the posted command id after a 100 ms pause, and the
            // calling thread is blocked for that time.
            Thread.Sleep(100);
            this.mes.SendMessage(saveDir);
        }

        public void SendSaveTopPos(DateTime gmt)
        {
            // Passing true also sends the millisecond part of the time.
            this.mes.PostMessage(33208, gmt, true);
        }

        public void SendSaveEndPos(DateTime gmt)
        {
            this.mes.PostMessage(33209, gmt, true);
        }

        public void SendSaveStart()
        {
            this.mes.PostMessage(33218);
        }

        public void SendSaveEnd()
        {
            this.mes.PostMessage(33219);
        }
    }
}
