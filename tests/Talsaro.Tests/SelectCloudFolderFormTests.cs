/*
 * Drives the cloud folder selection dialog against the storage emulator shared through the
 * collection fixture. Seed makes a new container with plain folders and one Talsaro home
 * registered for a device. Run shows the dialog modally and feeds it a queue of steps from a timer
 * on the UI thread, while a second timer answers message boxes and the folder name dialog. Node,
 * Select and Menu reach the tree and the private menu items. The tests check which folders each
 * mode accepts, the errors shown for the others, and that deleting a home removes its folder and
 * its table rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Azurite")]
    public class SelectCloudFolderFormTests
    {
        private readonly AzuriteFixture az;
        /// <summary>
        /// Text of every message box answered during Run, in order; the tests compare it with
        /// resource strings.
        /// </summary>
        private readonly List<string> messages = new List<string>();
        private string container;
        private SelectCloudFolderForm form;
        /// <summary>
        /// Name the answerer types into the next folder name dialog; steps set it just before
        /// opening a menu that shows one.
        /// </summary>
        private string nextName;

        public SelectCloudFolderFormTests(AzuriteFixture az)
        {
            this.az = az;
        }

        // container: other/, plant/home1/{Talsaro,TalsaroData} (a Talsaro home of device dev-9, with table rows)
        private CloudConfig Seed()
        {
            // A new container per test keeps the two tests' folder trees apart.
            container = az.NewContainer();
            AbsCloudStorageAdapter adapter = az.Open(container);
            foreach (string dir in new[] { "other", "plant/home1/Talsaro", "plant/home1/TalsaroData" })
            {
                Assert.True(adapter.CreateDirectory(dir));
            }
            // Registers plant/home1 as the Talsaro home of device dev-9, which is what the dialog
            // later treats as a home.
            TalsaroRegistInfo.UploadTalsaroRegistInfo(adapter, new ProjectConfig { CloudTargetFolder = "plant/home1", AzureDeviceConnetSetting = "DeviceId=dev-9" }, DateTime.Now);
            return new CloudConfig(new TalsaroConfig { Function = new FuctionConfig { Url = "http://127.0.0.1:1" }, Storage = new StorageConfig { ContainerName = container, ConnectString = az.ConnectionString } });
        }

        /// <summary>
        /// Single requires exactly one TreeList among the form's direct controls.
        /// </summary>
        private TreeList Tree => form.Controls.OfType<TreeList>().Single();

        /// <summary>
        /// Single throws if two nodes share a name, so the seeded folder names must all differ.
        /// </summary>
        private TreeListNode Node(string name) => Tree.GetNodeList().Single(n => n.Text == name);

        private void Select(string name) => Tree.FocusedNode = Node(name);

        private void Menu(string item)
        {
            // item names a private bar item field of the form; its protected OnItemClick is
            // invoked as a click would.
            object barItem = typeof(SelectCloudFolderForm).GetField(item, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            barItem.GetType().GetMethod("OnItemClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(barItem, null);
        }

        // Shows the dialog and runs the steps on its thread; a step is retried until it returns true. Message boxes
        // are answered Yes (their text kept in messages), the folder name dialog with nextName. (Mono does not tick a
        // timer again while its handler runs a nested modal loop: dialogs have a timer of their own.)
        private DialogResult Run(params Func<bool>[] steps)
        {
            // Steps run in order; a step that returns false stays at the head and is polled again
            // on the next tick.
            var queue = new Queue<Func<bool>>(steps);
            var stepper = new Timer { Interval = 50 };
            var answerer = new Timer { Interval = 50 };
            stepper.Tick += (s, e) =>
            {
                // The step is dequeued only after it returns true, so waiting conditions such as
                // messages.Count == 1 simply repeat.
                if (queue.Count > 0 && queue.Peek()()) queue.Dequeue();
            };
            DateTime giveUp = DateTime.Now.AddSeconds(90);
            answerer.Tick += (s, e) =>
            {
                // ToList takes a snapshot, because setting DialogResult closes forms while the
                // loop is still running.
                foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.DialogResult == DialogResult.None).ToList())
                {
                    // After 90 s any dialog still open is aborted; ShowDialog then ends and the
                    // queue or result assertion fails.
                    if (DateTime.Now > giveUp)
                    {
                        open.DialogResult = DialogResult.Abort;       // a step never ended: fail, don't hang
                    }
                    else if (open.GetType().Name == "MessageBoxForm")
                    {
                        // The text is read from the message box form's private msgbox_text field.
                        messages.Add((string)open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(open));
                        open.DialogResult = DialogResult.Yes;
                    }
                    else if (open is EditNodeNameDialog dialog)
                    {
                        dialog.Controls["nameTextBox"].Text = nextName;
                        dialog.DialogResult = DialogResult.OK;
                    }
                }
            };
            // The timers start only once the form is shown, so the first step never runs against a
            // tree that is not yet displayed.
            form.Shown += (s, e) => { stepper.Start(); answerer.Start(); };
            DialogResult result = form.ShowDialog();
            stepper.Dispose();
            answerer.Dispose();
            // A non-empty queue means some step never succeeded, for example after an abort.
            Assert.Empty(queue);
            return result;
        }

        private bool PressOk()
        {
            // The dialog can refuse the choice: an error message appears and the dialog stays open
            // for the next step.
            form.DialogResult = DialogResult.OK;
            return true;
        }

        [Fact]
        public void ReferencePicksATalsaroHome()
        {
            form = new SelectCloudFolderForm(EnumSelectCloudFolderType.Reference, Seed(), "tool");
            // plant is refused with one error because it is not a Talsaro home; home1 is then
            // accepted and closes the dialog with OK.
            Assert.Equal(DialogResult.OK, Run(
                () => { Select("plant"); return PressOk(); },
                () => messages.Count == 1,
                () => { Select("home1"); return PressOk(); }));
            Assert.Equal("plant/home1", form.SelectFolder);
            Assert.Equal(new[] { CloudMessageUtil.GetResString("ERR_SELECT_TALSARO_HOME") }, messages);
        }

        [Fact]
        public void RegistCreatesRenamesDeletesAndChecksTheChoice()
        {
            CloudConfig config = Seed();
            // Rows under this partition key belong to the home; the row under pk + "x" belongs
            // elsewhere and must survive the delete.
            string pk = CloudDefine.CreatePertitionKey("dev-9", container, "plant/home1");
            AbsCloudTableAdapter table = CloudStorageAdpterFactory.CreateTableInstance(CloudDefine.EnumAdpterType.Azure);
            table.InitAdapter(az.ConnectionString);
            table.CreateTableIfNotExists(CloudDefine.REALTIME_TREND_DATA_TABLE);
            table.CreateTableIfNotExists(CloudDefine.ALARM_EVENT_DATA_TABLE);
            table.AddEntity(new RealtimeTrendData { PartitionKey = pk, RowKey = "1", CollectTime = DateTime.UtcNow });
            table.AddEntity(new AlarmEventData { PartitionKey = pk, RowKey = "1" });
            table.AddEntity(new AlarmEventData { PartitionKey = pk + "x", RowKey = "1" });

            form = new SelectCloudFolderForm(EnumSelectCloudFolderType.Regist, config, "tool");
            Assert.Equal(DialogResult.OK, Run(
                () => Node("home1").ImageIndex == 1 && Node("home1").Nodes.Count == 0 && Node("plant").ImageIndex == 0,
                () => { Select(container); return PressOk(); },
                () => messages.Count == 1,
                () => { Select("home1"); return PressOk(); },
                () => messages.Count == 2,
                () => { Select("plant"); return PressOk(); },
                () => messages.Count == 3,
                () => { Select("other"); nextName = "new1"; Menu("createMenuBItem"); return true; },
                () => { nextName = "renamed"; Menu("renameMenuBItem"); return true; },
                () => { Select("home1"); Menu("deleteMenuBItem"); return true; },
                () => { Select("renamed"); return PressOk(); }));

            Assert.Equal("other/renamed", form.SelectFolder);
            // The expected messages are three refusals built from the shared ERR_CANNOT_SELECTED
            // format, then two delete confirmations naming plant/home1.
            Assert.Equal(new[] { "MSG_STORAGE_CONTAINER", "MSG_TALSARO_HOME", "MSG_TALSARO_HOME_PARENT" }
                .Select(k => string.Format(CloudMessageUtil.GetResString("ERR_CANNOT_SELECTED"), CloudMessageUtil.GetResString(k)))
                .Concat(new[] { "MSG_DELETE_FOLDER_CONFIM", "MSG_REALLY_DELETE_FOLDER_CONFIM" }.Select(k => string.Format(CloudMessageUtil.GetResString(k), "plant/home1"))), messages);
            AbsCloudStorageAdapter adapter = az.Open(container);
            // The created folder exists only under its final name.
            Assert.Equal(new[] { "other/renamed" }, adapter.GetDirectories("other"));
            Assert.False(adapter.ExistsPath("plant/home1"));
            // Deleting the home also removed both rows under its partition key, but left the row
            // under the other key.
            Assert.Empty(table.QueryData<RealtimeTrendData>($"PartitionKey eq '{pk}'"));
            Assert.Empty(table.QueryData<AlarmEventData>($"PartitionKey eq '{pk}'"));
            Assert.Single(table.QueryData<AlarmEventData>($"PartitionKey eq '{pk}x'"));
        }
    }
}
