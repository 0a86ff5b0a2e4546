/*
 * Lets the user pick a folder in a cloud storage container from a tree and, in one mode, also
 * create, rename and delete folders there. On Load the adapter connects and the folder hierarchy
 * is read recursively into a flat list of records linked by Id and ParentId, which is bound to the
 * tree. Shown then reports any load error and cancels the dialog. Context-menu edits change remote
 * storage first and, only on success, the shared list, followed by a refresh of the bound tree. On
 * closing with OK, the validator chosen in the constructor decides whether the focused folder is
 * accepted and copied into SelectFolder.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Talsaro.App.Common;
using Talsaro.Utility.Log;
using static Talsaro.App.DaldaVik.CloudDefine;

namespace Talsaro.App.DaldaVik
{
    public partial class SelectCloudFolderForm : XtraForm
    {
        string toolTitle = string.Empty;
        /// <summary>
        /// The adapter is created here but is not connected until InitAdpter runs in the Load
        /// handler, so no call to it may come earlier.
        /// </summary>
        AbsCloudStorageAdapter client = CloudStorageAdpterFactory.CreateInstance(EnumAdpterType.Azure);
        Func<bool> isValidationFunc;
        /// <summary>
        /// Holds the same list object that is bound as the tree's DataSource, so adding or removing
        /// records here shows in the tree after RefreshDataSource.
        /// </summary>
        List<FolderTreeNode> treeNodes;
        /// <summary>
        /// Counter for the next node Id, shared by the initial load and by folder creation so that
        /// Ids stay unique. It starts at 1, so no node ever has Id 0 and the root, whose ParentId
        /// is 0, is the only top-level node.
        /// </summary>
        int CurrentId = 1;
        public string SelectFolder { get; private set; } = string.Empty;
        public string CurrentFolder { get; set; } = string.Empty;

        CloudConfig cloudConfig;

        /// <summary>
        /// Set during Load and read in Shown, so that the warning appears only once the form is on
        /// screen; empty means the load succeeded.
        /// </summary>
        string loadErr = string.Empty;

        public SelectCloudFolderForm(EnumSelectCloudFolderType type, CloudConfig config, string toolTitle)
        {
            InitializeComponent();
            // Runs after InitializeComponent because it sets the caption label and hooks events on
            // controls that must already exist.
            SetFunctionType(type);
            cloudConfig = config;
            this.toolTitle = toolTitle;
        }


        private void SetFunctionType(EnumSelectCloudFolderType type)
        {
            if (type == EnumSelectCloudFolderType.Regist)
            {
                Text = CloudMessageUtil.GetResString("TITLE_SELECT_CLOUD_FOLDER_REGIST");
                captionLabelCtrl.Text = CloudMessageUtil.GetResString("MSG_SELECT_CLOUD_FOLDER_REGIST");
                // The MouseDown hook that opens the create, rename and delete menu is attached
                // only in this branch, so folders can be edited only in Regist mode.
                isValidationFunc = IsValiadtionRegist;

                folderTreeList.MouseDown += folderTreeList_MouseDown;
            }
            else if (EnumSelectCloudFolderType.Reference == type)
            {
                Text = CloudMessageUtil.GetResString("TITLE_SELECT_CLOUD_FOLDER_REF");
                captionLabelCtrl.Text = CloudMessageUtil.GetResString("MSG_SELECT_CLOUD_FOLDER_REF");
                isValidationFunc = IsValidationRef;
            }
        }

        private void CloudStorageFolderSelectForm_Load(object sender, EventArgs e)
        {
            // A local wait form is used because Load runs before the form is shown; the form's own
            // splashScreenManager1 is used later for menu actions.
            using (SplashScreenManager splash = new SplashScreenManager(typeof(CloudWaitForm), new SplashFormProperties { AllowGlowEffect = true }))
            {
                splash.ShowWaitForm();

                // On a failed connection the tree is left without a data source and the error is
                // only recorded here; Shown then displays it and cancels.
                if (!client.InitAdpter(cloudConfig.StorageConnectString, cloudConfig.StorageContainerName))
                {
                    loadErr = CloudMessageUtil.GetResString("ERR_CLOUD_NOT_CONNECT_STORAGE");
                    splash.CloseWaitForm();
                    return;
                }

                InitFolderTreeList();

                splash.CloseWaitForm();                
            }
        }

        private void SelectCloudFolderForm_Shown(object sender, EventArgs e)
        {
            // loadErr can also come from a listing failure inside CreateFolderTreeNodes, in which
            // case the tree holds only the records built before the failure.
            if (!string.IsNullOrEmpty(loadErr))
            {
                MessageBox.Show(loadErr, toolTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                // Because this is not OK, the FormClosing handler skips validation when the dialog
                // closes.
                DialogResult = DialogResult.Cancel;

                Hide();
            }
        }
        private void CloudStorageFolderSelectForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult.OK == this.DialogResult)
            {
                // The validator shows its own warning. Setting e.Cancel keeps the dialog open so
                // the user can pick another folder.
                if (!isValidationFunc())
                {
                    e.Cancel = true;

                    return;
                }

                // The focused row is the bound FolderTreeNode record. For the root record dirPath
                // is whatever the root was created with, since only child records get a path.
                FolderTreeNode selectNode = (FolderTreeNode)folderTreeList.GetFocusedRow();
                SelectFolder = selectNode.dirPath;
            }
        }

        private void InitFolderTreeList()
        {
            List<FolderTreeNode> filterNodes = CreateFolderTreeNodes();

            // The field names must match FolderTreeNode property names, because the tree builds
            // the hierarchy from Id and ParentId and takes each row's icon from ImageIndex.
            folderTreeList.KeyFieldName = "Id";
            folderTreeList.ParentFieldName = "ParentId";
            folderTreeList.ImageIndexFieldName = "ImageIndex";
            folderTreeList.DataSource = filterNodes;

            // Columns are generated from the record's properties, so the path column is hidden to
            // leave the folder name visible.
            folderTreeList.Columns["dirPath"].Visible = false;

            folderTreeList.ExpandAll();

            // Kept so that later edits change the bound list in place instead of rebinding.
            treeNodes = filterNodes;

            if (!string.IsNullOrEmpty(CurrentFolder))
            {
                // Pre-selects the previously chosen folder by an exact match on its full path; if
                // no node matches, focus stays where the tree put it.
                TreeListNode currentNode = folderTreeList.GetNodeList().Find(n => ((string)n.GetValue("dirPath")) == CurrentFolder);
                if (null != currentNode)
                {
                    folderTreeList.FocusedNode = currentNode;
                }
            }
        }

        private List<FolderTreeNode> CreateFolderTreeNodes()
        {
            List<FolderTreeNode> ret = new List<FolderTreeNode>();

            try
            {
                FolderTreeNode rootNode = new FolderTreeNode { Id = CurrentId++, ParentId = 0, ImageIndex = 0, Name = client.ContainerName };
                ret.Add(rootNode);
                // An empty path lists the top-level folders of the container. Any exception while
                // listing at any depth is caught below.
                string[] firstChildren = client.GetDirectories(string.Empty);
                ret.AddRange(CreateChildrenNodes(firstChildren, rootNode.Id));
            }
            catch
            {
                // Because AddRange runs only after the whole recursion returns, a failure anywhere
                // leaves ret holding just the root record.
                loadErr = CloudMessageUtil.GetResString("ERR_CLOUD_GET_CLOUD_FOLDER");
            }

            return ret;
        }

        /// <summary>
        /// Builds records depth first, so each parent is added before its own descendants. The
        /// adapter is queried once per folder, including folders that are then flagged.
        /// </summary>
        private List<FolderTreeNode> CreateChildrenNodes(string[] searchChildren, int parentId)
        {
            List<FolderTreeNode> ret = new List<FolderTreeNode>();

            foreach (var item in searchChildren)
            {
                string[] children = client.GetDirectories(item);
                // The subfolder listing both decides the flag and feeds the recursion below. A
                // flagged folder gets ImageIndex 1 and is not descended into, so its contents
                // never appear in the tree.
                bool isTalsaroHome = IsTalsaroHome(children);

                // The display name is the last path segment. For example, a path whose segments
                // are a, b and c is shown as c.
                string[] temp = item.Split(SegmentDelimiter);
                if (isTalsaroHome)
                {
                    ret.Add(new FolderTreeNode { Id = CurrentId++, ParentId = parentId, ImageIndex = 1, Name = temp[temp.Length - 1], dirPath = item });
                }
                else
                {
                    FolderTreeNode tmp = new FolderTreeNode { Id = CurrentId++, ParentId = parentId, ImageIndex = 0, Name = temp[temp.Length - 1], dirPath = item };
                    ret.Add(tmp);

                    if (children.Length > 0)
                    {
                        ret.AddRange(CreateChildrenNodes(children, tmp.Id));
                    }
                }
            }

            return ret;
        }

        private void folderTreeList_MouseDown(object sender, MouseEventArgs e)
        {
            TreeListHitInfo hi = folderTreeList.CalcHitInfo(new System.Drawing.Point(e.X, e.Y));
            // Reacts only to right clicks on a cell, so clicks on empty space or headers show no
            // menu. Focus is moved first because the menu handlers act on the focused row.
            if (e.Button == MouseButtons.Right && HitInfoType.Cell == hi.HitInfoType)
            {
                folderTreeList.FocusedNode = hi.Node;
                SetPopupMenuEnable((FolderTreeNode)folderTreeList.GetDataRecordByNode(hi.Node));
                this.popupMenu1.ShowPopup(Cursor.Position);
            }
        }

        private void SetPopupMenuEnable(FolderTreeNode node)
        {
            // Creating a folder is blocked inside a flagged folder, since its contents are not
            // listed in this tree.
            if (1 == node.ImageIndex)
            {
                createMenuBItem.Enabled = false;
            }
            else
            {
                createMenuBItem.Enabled = true;
            }

            // The root record has no path, so it can be neither renamed nor deleted.
            if (string.IsNullOrEmpty(node.dirPath))
            {
                renameMenuBItem.Enabled = false;
                deleteMenuBItem.Enabled = false;
            }
            else
            {
                renameMenuBItem.Enabled = true;
                deleteMenuBItem.Enabled = true;
            }
        }

        private bool IsValiadtionRegist()
        {
            FolderTreeNode selectNode = (FolderTreeNode)folderTreeList.GetFocusedRow();

            //変更なしの場合は、存在チェックは不要
            if (!string.IsNullOrEmpty(selectNode.dirPath) && (selectNode.dirPath == CurrentFolder))
            {
                return true;
            }

            string msg = string.Empty;
            // The checks run in order and keep only the first match: the container root, then a
            // flagged folder, then the direct parent of a flagged folder.
            if (string.IsNullOrEmpty(selectNode.dirPath))
            {
                msg = string.Format(CloudMessageUtil.GetResString("ERR_CANNOT_SELECTED"), CloudMessageUtil.GetResString("MSG_STORAGE_CONTAINER"));
            }
            else if (1 == selectNode.ImageIndex)
            {
                msg = string.Format(CloudMessageUtil.GetResString("ERR_CANNOT_SELECTED"), CloudMessageUtil.GetResString("MSG_TALSARO_HOME"));
            }
            else if (IsTalsaroHomeParent(selectNode))
            {
                msg = string.Format(CloudMessageUtil.GetResString("ERR_CANNOT_SELECTED"), CloudMessageUtil.GetResString("MSG_TALSARO_HOME_PARENT"));
            }


            if (!string.IsNullOrEmpty(msg))
            {
                MessageBox.Show(msg, toolTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Despite the variable name, the node found is the target's own tree node. Only its direct
        /// children are scanned, so a flagged grandchild does not count.
        /// </summary>
        private bool IsTalsaroHomeParent(FolderTreeNode targetNode)
        {
            TreeListNode parent = GetTreeNodeFromData(targetNode.Id);

            bool ret = false;
            foreach (TreeListNode item in parent.Nodes)
            {
                FolderTreeNode child = (FolderTreeNode)folderTreeList.GetDataRecordByNode(item);
                if (1 == child.ImageIndex)
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        private bool IsValidationRef()
        {
            FolderTreeNode selectNode = (FolderTreeNode)folderTreeList.GetFocusedRow();
            
            string msg = string.Empty;
            // Reference mode accepts only a flagged folder. Any other folder, the root included,
            // is refused.
            if (1 != selectNode.ImageIndex)
            {
                msg = CloudMessageUtil.GetResString("ERR_SELECT_TALSARO_HOME");
            }

            if (!string.IsNullOrEmpty(msg))
            {
                MessageBox.Show(msg, toolTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        private void createMenuBItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (EditNodeNameDialog p = new EditNodeNameDialog(EditNodeNameDialog.EnumEditType.New, string.Empty, toolTitle))
            {
                p.ShowDialog(this);
                if (DialogResult.OK == p.DialogResult)
                {
                    FolderTreeNode selectNode = (FolderTreeNode)folderTreeList.GetFocusedRow();
                    string newNode = p.EditData;
                    // The new folder's path is the selected path, the delimiter and the entered
                    // name. When the selected record has a null path, the new folder goes at the
                    // top level.
                    string newPath = (null == selectNode.dirPath) ? newNode : (selectNode.dirPath + SegmentDelimiter + newNode);

                    splashScreenManager1.ShowWaitForm();

                    bool ret = client.CreateDirectory(newPath);

                    splashScreenManager1.CloseWaitForm();

                    if (ret)
                    {
                        FolderTreeNode tmp = new FolderTreeNode { Id = CurrentId++, ParentId = selectNode.Id, ImageIndex = 0, Name = newNode, dirPath = newPath };
                        // The record is appended to the list last, and the focus step below relies
                        // on it appearing as its parent's last child after the refresh.
                        treeNodes.Add(tmp);
                        folderTreeList.RefreshDataSource();

                        TreeListNode parentNode = GetTreeNodeFromData(selectNode.Id);
                        folderTreeList.SetFocusedNode(parentNode.LastNode);
                    }
                    else
                    {
                        MessageBox.Show(string.Format(CloudMessageUtil.GetResString("ERR_ACTION_FAILED"), CloudMessageUtil.GetResString("MSG_CREATE_FOLDER")),
                                        toolTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        private void renameMenuBItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            FolderTreeNode selectNode = (FolderTreeNode)folderTreeList.GetFocusedRow();
            using (EditNodeNameDialog p = new EditNodeNameDialog(EditNodeNameDialog.EnumEditType.Modify, selectNode.Name, toolTitle))
            {
                p.ShowDialog(this);
                if (DialogResult.OK == p.DialogResult)
                {
                    string newName = p.EditData;
                    // An unchanged name ends here without any storage call.
                    if (selectNode.Name == newName)
                    {
                        return;
                    }

                    // Only the last segment is replaced. For example, renaming b at segments a, b
                    // gives a, c, and 1 is passed on as the index of the changed segment.
                    string[] temp = selectNode.dirPath.Split(SegmentDelimiter);
                    temp[temp.Length - 1] = newName;
                    string newPath = string.Join(SegmentDelimiter.ToString(), temp);

                    splashScreenManager1.ShowWaitForm();

                    bool ret = client.RenameDirectory(selectNode.dirPath, newPath);
                    
                    splashScreenManager1.CloseWaitForm();

                    if (ret)
                    {
                        selectNode.Name = newName;
                        selectNode.dirPath = newPath;

                        // Descendant records store full paths that still contain the old segment,
                        // so these must be rewritten in memory to match storage.
                        UpdateChildrenDirPath(selectNode, temp.Length - 1, newName);

                        folderTreeList.RefreshDataSource();
                    }
                    else
                    {
                        MessageBox.Show(string.Format(CloudMessageUtil.GetResString("ERR_ACTION_FAILED"), CloudMessageUtil.GetResString("MSG_CHANGE_NAME")), toolTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        private void deleteMenuBItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            FolderTreeNode selectNode = (FolderTreeNode)folderTreeList.GetFocusedRow();

            // Two confirmations are needed, each defaulting to No, so pressing Enter twice deletes
            // nothing.
            DialogResult result = MessageBox.Show(string.Format(CloudMessageUtil.GetResString("MSG_DELETE_FOLDER_CONFIM"), selectNode.dirPath), toolTitle,
                                                 MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (DialogResult.Yes != result)
            {
                return;

            }

            result = MessageBox.Show(string.Format(CloudMessageUtil.GetResString("MSG_REALLY_DELETE_FOLDER_CONFIM"), selectNode.dirPath), toolTitle,
                                                 MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (DialogResult.Yes != result)
            {
                return;

            }

            splashScreenManager1.ShowWaitForm();

            string deviceId = string.Empty;
            // The device id is read before DeleteDirectory, while the folder still exists. Table
            // data is removed only when the folder was flagged and its deletion succeeded.
            if (1 == selectNode.ImageIndex)
            {
                deviceId = TalsaroRegistInfo.GetMirandHomeDeviceId(client, selectNode.dirPath);
            }

            bool ret = client.DeleteDirectory(selectNode.dirPath);
            if (ret && 1 == selectNode.ImageIndex)
            {
                DeleteCloudTableData(selectNode.dirPath, deviceId);
            }

            splashScreenManager1.CloseWaitForm();

            if (ret)
            {
                // Removes the record and all its descendants from the bound list only after the
                // storage call succeeded.
                RemoveNodes(selectNode);

                folderTreeList.RefreshDataSource();
            }
            else
            {
                MessageBox.Show(string.Format(CloudMessageUtil.GetResString("ERR_ACTION_FAILED"), CloudMessageUtil.GetResString("MSG_DELETE_FOLDER")),
                                toolTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Searches every tree node linearly and returns null when no record has the Id.
        /// </summary>
        private TreeListNode GetTreeNodeFromData(int id)
        {
            return (folderTreeList.GetNodeList().Find(n => ((FolderTreeNode)folderTreeList.GetDataRecordByNode(n)).Id == id));
        }

        private void DeleteCloudTableData(string talsaroHome, string svDeviceId)
        {
            const EnumAdpterType type = EnumAdpterType.Azure;

            // Without a device id no partition key can be built, so table cleanup is skipped
            // without any message.
            if (string.IsNullOrEmpty(svDeviceId))
            {
                return;
            }

            AbsCloudTableAdapter? adpter = CloudStorageAdpterFactory.CreateTableInstance(type);
            if (!adpter.InitAdapter(cloudConfig.StorageConnectString))
            {
                return;
            }

            // Both tables are keyed by the same partition key built from device id, container name
            // and folder path. Each delete catches its own errors, so a failure in the first does
            // not stop the second.
            string partitionKey = CreatePertitionKey(svDeviceId, cloudConfig.StorageContainerName, talsaroHome);
            DeleteRealtimeTrendData(adpter, partitionKey);
            DeleteAlarmEventData(adpter, partitionKey);
        }

        static void DeleteRealtimeTrendData(AbsCloudTableAdapter adapter, string partitionKey)
        {
            try
            {
                // Single quotes are doubled as a filter string literal requires. For example, a
                // key O'x becomes the literal 'O''x'.
                string query = $"PartitionKey eq '{partitionKey?.Replace("'", "''")}'";

                // Every row in the partition is queried and then deleted in one batch call. Any
                // error is only logged, so the folder delete still counts as a success.
                List<RealtimeTrendData> queryData = adapter.QueryData<RealtimeTrendData>(query);
                adapter.ManipulateBatchData<RealtimeTrendData>(AbsCloudTableAdapter.EnumBatchType.Delete, queryData);
                LogWriter.Log($" DeleteRealtimeTrend Success.");
            }
            catch (Exception ex)
            {
                LogWriter.Error("DeleteRealtimeTrendDataEntity():" + ex.Message);
            }
        }

        static void DeleteAlarmEventData(AbsCloudTableAdapter adapter, string partitionKey)
        {
            try
            {
                string query = $"PartitionKey eq '{partitionKey?.Replace("'", "''")}'";

                List<AlarmEventData> queryData = adapter.QueryData<AlarmEventData>(query);
                adapter.ManipulateBatchData<AlarmEventData>(AbsCloudTableAdapter.EnumBatchType.Delete, queryData);
                LogWriter.Log($" DeleteAlarmEvent Success.");
            }
            catch (Exception ex)
            {
                LogWriter.Error("DeleteAlarmEventDataEntity():" + ex.Message);
            }
        }
        /// <summary>
        /// pos is the index of the renamed segment. The renamed node itself has pos equal to its
        /// last index and is left alone, while a descendant with segments a, b, x and pos 1 becomes
        /// a, c, x.
        /// </summary>
        private void UpdateChildrenDirPath(FolderTreeNode parentNode, int pos, string newName)
        {
            string[] temp = parentNode.dirPath.Split(SegmentDelimiter);
            if (pos < temp.Length - 1)
            {
                temp[pos] = newName;
                string newPath = string.Join(SegmentDelimiter.ToString(), temp);
                parentNode.dirPath = newPath;
            }

            var list = treeNodes.FindAll(x => x.ParentId == parentNode.Id);
            foreach (FolderTreeNode item in list)
            {
                UpdateChildrenDirPath(item, pos, newName);
            }
        }
        /// <summary>
        /// Removes descendants before the node itself, using the ParentId links. It changes only
        /// the in-memory list, so the caller must refresh the tree.
        /// </summary>
        private void RemoveNodes(FolderTreeNode removeNode)
        {
            var list = treeNodes.FindAll(x => x.ParentId == removeNode.Id);
            foreach (FolderTreeNode item in list)
            {
                RemoveNodes(item);
            }

            treeNodes.Remove(removeNode);
        }
    }
}
