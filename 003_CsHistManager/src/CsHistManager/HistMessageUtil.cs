/*
 * Static helpers that put a wait cursor on a form and block its input, restore both afterwards,
 * and fetch message strings from an embedded resource table. One pair of calls works on the form
 * passed to Initialize, and the other pair works on any form given as an argument. Each Begin call
 * saves the form's current cursor in a static field, and the matching End call restores it and
 * then clears the field. The calls must therefore be paired, and a second Begin before the End
 * overwrites the saved cursor. Resource lookups log exceptions and return an empty string.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using Talsaro.Utility;
using Talsaro.Utility.Log;

namespace Talsaro.App.HistManager
{
    public class HistMessageUtil
    {
        /// <summary>
        /// Created on first use by GetResManager and reused for every later lookup.
        /// </summary>
        private static ResourceManager resourceManager;
        private static Form applicationForm;
        private static Cursor backupCursor;
        /// <summary>
        /// One slot serves all local forms, so overlapping waits on two forms leave both restored
        /// to whichever cursor was saved last.
        /// </summary>
        private static Cursor localBackupCursor;

        /// <summary>
        /// Until this is called, BeginWaitCursor() and EndWaitCursor() do nothing, because the
        /// stored form is null.
        /// </summary>
        public static void Initialize(Form appForm)
        {
            applicationForm = appForm;
        }

        public static void BeginWaitCursor()
        {
            if (applicationForm != null)
            {
                backupCursor = applicationForm.Cursor;
                applicationForm.Cursor = Cursors.WaitCursor;
                applicationForm.Enabled = false;
            }
        }

        /// <summary>
        /// Disables each top-level control rather than the form itself, so the window stays enabled
        /// while its contents refuse input.
        /// </summary>
        public static void BeginWaitCursor(Form localForm)
        {
            if (localForm != null)
            {
                localBackupCursor = localForm.Cursor;
                localForm.Cursor = Cursors.WaitCursor;
                for (int i = 0; i < localForm.Controls.Count; ++i)
                {
                    Control ctrl = localForm.Controls[i];
                    ctrl.Enabled = false;
                }
            }
        }

        public static void EndWaitCursor()
        {
            if (applicationForm != null)
            {
                applicationForm.Cursor = backupCursor;
                backupCursor = null;
                applicationForm.Enabled = true;
                // Activate brings the re-enabled main form back to the front after the wait.
                applicationForm.Activate();
            }
        }

        public static void EndWaitCursor(Form localForm)
        {
            if (localForm != null)
            {
                localForm.Cursor = localBackupCursor;
                localBackupCursor = null;
                // Enables every top-level control, including any that were already disabled before
                // BeginWaitCursor(Form) ran.
                for (int i = 0; i < localForm.Controls.Count; ++i)
                {
                    Control ctrl = localForm.Controls[i];
                    ctrl.Enabled = true;
                }
                localForm.Activate();
            }
        }

        //******************** Resource ********************

        private static ResourceManager GetResManager()
        {
            if (resourceManager == null)
            {
                // If this resource set is not embedded in the executing assembly, GetString
                // throws, and GetResString logs the failure.
                resourceManager = new ResourceManager("CsHistManager.Message.MsgString", Assembly.GetExecutingAssembly());
            }
            return resourceManager;
        }

        public static string GetResString(string key)
        {
            // Stays empty when the lookup throws; a key with no entry yields null from GetString
            // instead.
            string retString = "";
            try
            {
                retString = GetResManager().GetString(key);
            }
            catch (Exception ex)
            {
                LogWriter.Error(ex.Message + " " + string.Format("ResourceKey={0}", key));
            }

            return retString;
        }
    }

    /// <summary>
    /// Event data for search progress: a count range, the current count and a cancel flag. The
    /// shorter constructors default the missing values to empty, zero or false.
    /// </summary>
    [Serializable]
    public class SearchProgresseEventArgs : EventArgs
    {
        public string Address;
        public int ProcessId;
        public int MinCount;
        public int MaxCount;
        public int ProgressCount;
        public bool IsCanceled;

        public SearchProgresseEventArgs()
            : this(string.Empty, 0, 0, 0, 0, false)
        {
        }

        public SearchProgresseEventArgs(string address, int processId, int min, int max, int count, bool canceled)
        {
            this.Address = address;
            this.ProcessId = processId;
            this.MinCount = min;
            this.MaxCount = max;
            this.ProgressCount = count;
            this.IsCanceled = canceled;
        }

        public SearchProgresseEventArgs(string address, int processId, int min, int max, int count)
            : this(address, processId, min, max, count, false)
        {
        }
    }
}
