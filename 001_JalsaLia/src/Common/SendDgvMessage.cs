/*
 * Wraps the Win32 PostMessage and SendMessage calls used to send commands to a window handle, and
 * records the last command sent in one static field. The instance property SendCommand reads and
 * writes that same static value, so every instance sees the last command from any caller.
 */
using System;
using Talsaro.Utility.Log;

namespace Talsaro.App.Common
{
    /// <summary>
    /// Dgv로 SendMessage Array를 Send하는 Class
    /// </summary>
    public class SendDgvMessage
    {
        // 처리 되었는지 확인 하기 위한 마지막 전송 명령
        private static int sendCommand;
        public int SendCommand
        {
            get { return sendCommand; }
            set { sendCommand = value; }
        }
        public static void PostMessage(int command, IntPtr handle)
        {
            Win32.PostMessage(handle, command, IntPtr.Zero, IntPtr.Zero);
            // Recorded after PostMessage returns; posting only queues the message, so this marks
            // it as queued, not handled.
            sendCommand = command;
        }
        public static void PostMessage(int command, IntPtr handle, IntPtr wParam)
        {
            Win32.PostMessage(handle, command, wParam, IntPtr.Zero);
            sendCommand = command;
        }
        public static void PostMessage(int command, IntPtr handle, IntPtr wParam, IntPtr lParam)
        {
            Win32.PostMessage(handle, command, wParam, lParam);
            sendCommand = command;
        }

        public static void SendMessage(IntPtr handle, IntPtr wParam, Win32.COPYDATASTRUCT copyData)
        {
            // SendMessage waits for the target window to process WM_COPYDATA, so the field is set
            // only after the receiver returns.
            Win32.SendMessage(handle, Win32.WM_COPYDATA, wParam, ref copyData);
            sendCommand = Win32.WM_COPYDATA;
        }
    }
}
