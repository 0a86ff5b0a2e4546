/*
 * Runs one video-saving job against an external viewer process and blocks until that job ends.
 * Save starts the viewer with the hidden form's handle on its command line, then pumps Windows
 * messages in a loop. Each message the viewer sends to the form goes to the current StateBase,
 * whose handlers post the next command through DgvCommand and finally set Result. The loop ends
 * once Result leaves NotFinished. A true HasCanceled switches to a CancelingState, and the viewer
 * exiting early turns a pending result into Failed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Talsaro.App.Common;
using Win32 = Talsaro.App.Common.Win32;
using Talsaro.Utility.Log;

namespace Talsaro.App.DGVideoClient
{
    public class DGVideoRecorder : IDisposable
    {
        public delegate bool HasCanceledDelegate();
        
        /// <summary>
        /// Polled once per loop pass in Save; while it is null the run cannot be cancelled.
        /// </summary>
        public HasCanceledDelegate HasCanceled;

        private Process process;
        
        private DGVideoClientForm form;

        private DGVideoSavingParameter saveParam;

        private DgvMessageAdapter mesAdapter;
        
        private DgvCommand command;

        private StateBase behavior;

        /// <summary>
        /// Empty means the viewer's path and working directory come from Common.Define; otherwise
        /// the value is treated as the directory that holds DGVideoViewer.exe.
        /// </summary>
        private string diguardExePath = string.Empty;

        public DGVideoRecorder()
        {
            this.mesAdapter = new DgvMessageAdapter();
            this.command = new DgvCommand(this.mesAdapter);
        }

        public DGVideoRecorder(string diguardDir)
            : this() 
        {
            this.diguardExePath = diguardDir;
        }

        /// <summary>
        /// Goes through DgvCommand.Adapter, which copies the current viewer window handle onto the
        /// new adapter so later commands still reach the same window.
        /// </summary>
        public void SetMessageAdapter(DgvMessageAdapter adapter)
        {
            this.mesAdapter = adapter;
            this.command.Adapter = this.mesAdapter;
        }

        public bool Save(DGVideoSavingParameter param)
        {
            // Only the first id is checked: ["", "2"] is rejected while ["1", ""] passes.
            if (!this.ValidateCameraIds(param.CameraIds))
            {
                // If CameraIds is null or empty or empty string, return.
                return false;
            }

            this.saveParam = param;

            if (!StartProcess())
            {
                // process could not be started.
                return false;
            }

            // The following process should be executed intermittently.
            while(this.behavior.Result == SaveResult.NotFinished)
            {
                // Check whether user has canceled work.
                if (this.HasCanceled != null)
                {
                    if (this.HasCanceled())
                    {
                        this.ChangeToCancelingState();
                    }
                }

                // DoEvents dispatches pending window messages, which is how the viewer's ACK, NAK
                // and save messages reach the form and change Result while this method is still
                // running.
                System.Windows.Forms.Application.DoEvents();
            }

            if (this.behavior.Result == SaveResult.Failed)
            {
                // Exit process.
                this.EndProcess();
            }

            // Returns true only for Finished; a Failed run has its viewer closed above, while a
            // Finished one leaves the viewer running until Dispose.
            return (this.behavior.Result == SaveResult.Finished);
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing asks the viewer to close the camera, then closes its window and releases the
        /// form; the finalizer passes false, so this does nothing in that case.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Closes camera.
                this.command.SendCamClose();
                // Exit process.
                this.EndProcess();
            }
        }

        ~DGVideoRecorder()
        {
            // If Dispose() has been called, 
            // yo'll never get this line executed 
            this.Dispose(false); // Dispose here is your own function
        }

        private bool StartProcess()
        {
            bool ret = true;
            try
            {
                // Tears down any viewer and form left from an earlier run first, so the new Exited
                // handler and message subscription apply only to fresh objects.
                this.EndProcess();

                this.form = new DGVideoClientForm();
                this.form.ReceivedDGMessage += form_ReceivedDGMessage;

                // Reading form.Handle creates the window, and the viewer is told to report back to
                // this handle.
                string argStr = this.MakeStartArgString(
                    this.form.Handle, this.saveParam.CameraIds, this.saveParam.IniFileDir);

                this.process = new Process();
                this.process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                if (this.diguardExePath == string.Empty)
                {
                    this.process.StartInfo.FileName = Common.Define.GetDiguardExePath();
                    this.process.StartInfo.WorkingDirectory = Common.Define.GetDiguardDir();
                }
                else 
                {
                    this.process.StartInfo.FileName = Path.Combine(this.diguardExePath, "DGVideoViewer.exe");
                    this.process.StartInfo.WorkingDirectory = this.diguardExePath;
                }
                
                this.process.StartInfo.Arguments = argStr;
                this.process.EnableRaisingEvents = true;
                this.process.Exited += process_Exited;
				// Set before Start so that any message the form receives from the new viewer finds
				// a NormalState whose Result is NotFinished.
				ChangeToNormalState();

            	this.process.Start();
            }
            catch (Exception)
            {
                LogWriter.Error("DGVideoRecorder: Failed starting DGVideoViewer.exe.");
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Readies a NormalState and posts the save directory. Under NormalState, that ACK chains
        /// to end position, top position and save start, which skips the camera-open step.
        /// </summary>
        private void StartReusingProcess()
        {
            this.ChangeToNormalState();
            this.command.SendSaveVideoDir(this.saveParam.DestinationDir);
        }

        private void EndProcess()
        {
            // The close message goes to the viewer window handle learned from the started ACK;
            // Process.Close then releases this component's resources for the process.
            if ((this.process != null) && !this.process.HasExited)
            {
                Win32.SendMessage(this.command.VideoHandle, Win32.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                this.process.Close();
            }
            this.process = null;

            if (this.form != null)
            {
                this.form.ReceivedDGMessage -= form_ReceivedDGMessage;
                this.form.Dispose();
            }
            this.form = null;
        }

        /// <summary>
        /// Reusing an existing NormalState still resets Result to NotFinished; without that, a
        /// state left Finished by the previous run would end Save's loop at once.
        /// </summary>
        private void ChangeToNormalState()
        {
            if ((this.behavior == null) || (this.behavior.GetType() != typeof(NormalState)))
            {
                this.behavior = new NormalState(this.command, this.saveParam);
                LogWriter.Log("DGVideoRecorder#ChangeToNormalState() Normal State.");
            }
            else
            {
                this.behavior.Result = SaveResult.NotFinished;
                this.behavior.SaveParam = this.saveParam;
            }
        }

        private void ChangeToCancelingState()
        {
            if ((this.behavior == null) || (this.behavior.GetType() != typeof(CancelingState)))
            {
                this.behavior = new CancelingState(this.command, this.saveParam);
                LogWriter.Log("DGVideoRecorder#ChangeToCancelingState() Has canceled by user.");
            }
            else
            {
                this.behavior.Result = SaveResult.NotFinished;
                this.behavior.SaveParam = this.saveParam;
            }
        }

        private void form_ReceivedDGMessage(object sender, DGEventArgs e)
        {
            if (behavior != null)
            {
                this.behavior.ReceivedDGMessage(sender, e);
            }
        }

        private bool ValidateCameraIds(List<string> cameraIds)
        {
            bool ret = false;
            if ((cameraIds != null) && (cameraIds.Count > 0) && !string.IsNullOrEmpty(cameraIds[0]))
            {
                ret = true;
            }

            return ret;
        }

        private string MakeStartArgString(IntPtr handle, List<string> cameraIds, string iniFileDir)
        {
            string ret = string.Empty;
            // Example: handle 0x1A2B, cameras ["3","7"] and iniFileDir "cfg" give " -H 1A2B -S -C
            // \"3,7\" -P \"cfg\""; the -P part is left out when iniFileDir is null or empty.
            ret = string.Format(" -H {0:X}", handle.ToInt32());

            ret += " -S";

            string tmp = string.Empty;
            foreach (string id in cameraIds)
            {
                if (!string.IsNullOrEmpty(tmp))
                {
                    tmp += ",";
                }
                tmp += id;
            }
            ret = string.Format("{0} -C \"{1}\"", ret, tmp);

            if (!string.IsNullOrEmpty(iniFileDir))
            {
                ret += string.Format(" -P \"{0}\"", iniFileDir);
            }

            return ret;
        }

        /// <summary>
        /// True only when a viewer process object exists, a previous parameter set is present, and
        /// both sets have the same IniFileDir and the same camera ids in the same order; ["1","2"]
        /// against ["2","1"] gives false.
        /// </summary>
        private bool CanUseSameProcess(DGVideoSavingParameter oldParam, DGVideoSavingParameter newParam)
        {
            if ((this.process == null) || (oldParam == null))
            {
                return false;
            }

            if (oldParam.IniFileDir != newParam.IniFileDir)
            {
                return false;
            }

            if (oldParam.CameraIds.Count != newParam.CameraIds.Count)
            {
                return false;
            }

            for (int ii = 0; ii < newParam.CameraIds.Count; ii++)
            {
                if (oldParam.CameraIds[ii] != newParam.CameraIds[ii])
                {
                    return false;
                }
            }

            return true;
        }

        private void process_Exited(object sender, EventArgs e)
        {
            StateBase current = this.behavior;
            // Comparing sender with the current process ignores the exit of a viewer that
            // EndProcess already dropped. A result that is already set is left unchanged.
            if ((sender == this.process) && (current != null) && (current.Result == SaveResult.NotFinished))
            {
                current.Result = SaveResult.Failed;
            }
        }
    }

    
}
