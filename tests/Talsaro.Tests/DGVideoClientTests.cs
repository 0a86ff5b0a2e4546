/*
 * Tests DGVideoClient in two ways. The first test feeds window messages to the saving states and
 * records each command through the Recorded adapter. The second test emits a small
 * DGVideoViewer.exe with Reflection.Emit, whose Main writes its arguments to args.txt, so
 * DGVideoRecorder's launch arguments can be checked. That program never answers, so HasCanceled
 * ends the wait, and Dispose then sends the close command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Windows.Forms;
using Talsaro.App.DGVideoClient;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("WinForms")]
    public class DGVideoClientTests
    {
        static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);

        /// <summary>Records what would be posted or sent to the viewer's window.</summary>
        class Recorded : DgvMessageAdapter
        {
            public readonly List<string> Sent = new List<string>();
            public override void PostMessage(int commandId) { Sent.Add(commandId.ToString()); }
            /// <summary>
            /// Timed commands are recorded as id@HH:mm:ss.fff, which is how the saving range shows
            /// up in the assertion below.
            /// </summary>
            public override void PostMessage(int commandId, DateTime gmt, bool msecSent) { Sent.Add(commandId + "@" + gmt.ToString("HH:mm:ss.fff")); }
            public override void SendMessage(string sendString) { Sent.Add("dir " + sendString); }
        }

        static void Receive(StateBase state, int msg, long wParam, long lParam = 0)
        {
            // The sender is null; only the message number, wParam and lParam reach the state.
            state.ReceivedDGMessage(null, new DGEventArgs { M = Message.Create(IntPtr.Zero, msg, (IntPtr)wParam, (IntPtr)lParam) });
        }

        // ACK 32968 / NAK 32969: the command (less WM_APP) in the high word
        static void Ack(StateBase state, int command, long hWnd = 0) { Receive(state, 32968, (long)(command - 32768) << 16, hWnd); }

        static DGVideoSavingParameter Param()
        {
            return new DGVideoSavingParameter { CameraIds = new List<string> { "00001A2B", "00001A2C" }, IniFileDir = "/ini", DestinationDir = "/movie", TopTime = T0, EndTime = T0.AddSeconds(10), SamplingCycle = 500 };
        }

        [Fact]
        public void SavingFollowsTheViewersAnswers()
        {
            var sent = new Recorded();
            var command = new DgvCommand(sent);
            var normal = new NormalState(command, Param());
            // Command 32768 leaves a high word of 0, and lParam 77 becomes the viewer's handle.
            Ack(normal, 32768, 77);   // viewer started
            Assert.Equal((IntPtr)77, command.VideoHandle);
            Ack(normal, 33168);
            Ack(normal, 33198);
            Ack(normal, 33209);
            Ack(normal, 33208);
            Assert.Equal(SaveResult.NotFinished, normal.Result);
            // Worked range: the end 08:00:10 plus 500 ms and a 1 s margin gives 08:00:11.500; the
            // top 08:00:00 minus the same gives 07:59:58.500.
            Receive(normal, 33008, 0);   // save end
            Assert.Equal(SaveResult.Finished, normal.Result);
            // end and top positions widened by the margin and one sampling cycle
            Assert.Equal(new[] { "33168", "33198", "dir /movie", "33209@08:00:11.500", "33208@07:59:58.500", "33218" }, sent.Sent);

            var failing = new NormalState(command, Param());
            // The NAK carries the command in the high word and 5 in the low word; one NAK is
            // enough to fail the saving.
            Receive(failing, 32969, (long)(33198 - 32768) << 16 | 5);   // NAK of the save folder
            Assert.Equal(SaveResult.Failed, failing.Result);

            // after Cancel the next time stamp ends the saving
            sent.Sent.Clear();
            var canceling = new CancelingState(command, Param());
            // A time-stamp message arriving while canceling makes the state send 33219, and the
            // ACK of 33219 finishes it.
            Receive(canceling, 32988, 1709280000, 0);
            Assert.Equal(new[] { "33219" }, sent.Sent);
            Ack(canceling, 33219);
            Assert.Equal(SaveResult.Finished, canceling.Result);
        }

        [Fact]
        public void StartsTheViewerWithItsWindowCamerasAndSettingsFolder()
        {
            // a stand-in viewer program that writes its arguments beside itself
            string dir = TalsaroXmlTests.TempFile("diguard");
            Directory.CreateDirectory(dir);
            var name = new AssemblyName("DGVideoViewer");
            // AssemblyBuilderAccess.Save writes the assembly into dir, so the recorder can start
            // it as an exe there.
            AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, dir);
            TypeBuilder tb = ab.DefineDynamicModule(name.Name, name.Name + ".exe").DefineType("Viewer", TypeAttributes.Public);
            MethodBuilder main = tb.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), new[] { typeof(string[]) });
            ILGenerator il = main.GetILGenerator();
            il.Emit(OpCodes.Ldstr, Path.Combine(dir, "args.txt"));
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(File).GetMethod("WriteAllLines", new[] { typeof(string), typeof(string[]) }));
            il.Emit(OpCodes.Ret);
            tb.CreateType();
            ab.SetEntryPoint(main);
            ab.Save(name.Name + ".exe");

            var sent = new Recorded();
            var recorder = new DGVideoRecorder(dir);
            recorder.SetMessageAdapter(sent);
            // With an empty camera list Save returns false and starts nothing.
            Assert.False(recorder.Save(new DGVideoSavingParameter { CameraIds = new List<string>() }));   // no camera: nothing started
            recorder.HasCanceled = () =>
            {
                try
                {
                    // The recorder polls HasCanceled while it waits. Once args.txt holds all 7
                    // arguments the program has run, and throwing ends the wait. IOException,
                    // which includes a missing file, just means not yet.
                    if (File.ReadAllLines(Path.Combine(dir, "args.txt")).Length == 7) throw new OperationCanceledException();   // the stand-in has no window to answer
                }
                catch (IOException) { }
                return false;
            };
            Assert.Throws<OperationCanceledException>(() => recorder.Save(Param()));
            string[] args = File.ReadAllLines(Path.Combine(dir, "args.txt"));
            // args[1] is skipped because it holds the handle in hex, checked only for being
            // non-zero.
            Assert.Equal(new[] { "-H", "-S", "-C", "00001A2B,00001A2C", "-P", "/ini" }, new[] { args[0], args[2], args[3], args[4], args[5], args[6] });
            Assert.NotEqual(0, Convert.ToInt64(args[1], 16));
            Thread.Sleep(1000);   // the stand-in has ended
            // Dispose posts exactly one command to the viewer.
            recorder.Dispose();
            Assert.Equal(new[] { "33169" }, sent.Sent);   // camera close
        }
    }
}
