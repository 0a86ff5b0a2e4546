// Stand-in for DevExpress.XtraTreeList (DevExpress WinForms, not served): the data-bound TreeList that
// SelectCloudFolderForm uses, on a WinForms TreeView. The rows of DataSource (a list) become nodes:
// KeyFieldName is a row's key, ParentFieldName its parent's key (a row whose parent is not in the list
// is a root), ImageIndexFieldName the index into SelectImageList. Columns are made from the rows'
// properties, leaving out those three fields; a node shows the value of the first visible column.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// Each node shows only the first visible column's value as its text, with no grid of cells,
    /// whereas DevExpress' TreeList draws a cell for every visible column.
    /// </summary>
    public class TreeList : TreeView, ISupportInitialize
    {
        private object dataSource;
        private PropertyDescriptorCollection fields;

        public TreeList()
        {
            HideSelection = false;
            Columns = new TreeListColumnCollection(this);
        }

        // Options the TreeView has no counterpart for are kept as set.
        public bool ActiveFilterEnabled { get; set; } = true;
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsCustomization OptionsCustomization { get; } = new TreeListOptionsCustomization();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListOptionsNavigation OptionsNavigation { get; } = new TreeListOptionsNavigation();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListViewStyle ViewStyle { get; set; } = TreeListViewStyle.TreeList;

        public string KeyFieldName { get; set; } = "ID";
        public string ParentFieldName { get; set; } = "ParentID";
        public string ImageIndexFieldName { get; set; } = "ImageIndex";

        // An ImageCollection (or an ImageList).
        public object SelectImageList { get; set; }

        public int TreeLevelWidth
        {
            get => Indent;
            set => Indent = value;
        }

        public TreeListColumnCollection Columns { get; }

        public object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                fields = value == null ? null : ListBindingHelper.GetListItemProperties(value);
                Columns.Populate(fields, KeyFieldName, ParentFieldName, ImageIndexFieldName);
                BuildNodes(false);
            }
        }

        public TreeListNode FocusedNode
        {
            get => SelectedNode as TreeListNode;
            set => SelectedNode = value;
        }

        public void SetFocusedNode(TreeListNode node)
        {
            FocusedNode = node;
        }

        public object GetFocusedRow()
        {
            return FocusedNode?.Record;
        }

        public object GetDataRecordByNode(TreeListNode node)
        {
            return node?.Record;
        }

        // Every node, depth first in display order.
        public List<TreeListNode> GetNodeList()
        {
            List<TreeListNode> ret = new List<TreeListNode>();
            AddNodes(Nodes, ret);
            return ret;
        }

        // Reads the rows again, keeping the focused and expanded nodes (by key).
        public void RefreshDataSource()
        {
            BuildNodes(true);
        }

        /// <summary>
        /// Only None, Row or Cell come back, judged from the row under pt.Y and whether pt.X
        /// reaches the node's left edge. DevExpress' CalcHitInfo also tells apart the expand
        /// button, images, column headers and other parts.
        /// </summary>
        public TreeListHitInfo CalcHitInfo(Point pt)
        {
            TreeListNode node = NodeAtRow(pt.Y);
            if (node == null)
            {
                return new TreeListHitInfo(HitInfoType.None, null);
            }
            return new TreeListHitInfo(pt.X >= node.Bounds.Left ? HitInfoType.Cell : HitInfoType.Row, node);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && OptionsSelection.SelectNodesOnRightClick)
            {
                TreeListNode node = NodeAtRow(e.Y);
                if (node != null)
                {
                    SelectedNode = node;
                }
            }
            base.OnMouseDown(e);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        internal object GetFieldValue(object record, string fieldName)
        {
            PropertyDescriptor prop = fieldName == null ? null : fields?.Find(fieldName, true);
            return prop == null || record == null ? null : prop.GetValue(record);
        }

        internal void UpdateNodeTexts()
        {
            foreach (TreeListNode node in GetNodeList())
            {
                node.Text = NodeText(node.Record);
            }
        }

        private string NodeText(object record)
        {
            foreach (TreeListColumn column in Columns)
            {
                if (column.Visible)
                {
                    return Convert.ToString(GetFieldValue(record, column.FieldName));
                }
            }
            return string.Empty;
        }

        private void BuildNodes(bool keepState)
        {
            HashSet<object> expanded = new HashSet<object>();
            object focusedKey = null;
            if (keepState)
            {
                foreach (TreeListNode node in GetNodeList())
                {
                    if (node.IsExpanded && node.Key != null) expanded.Add(node.Key);
                }
                focusedKey = FocusedNode?.Key;
            }

            ImageList images = (SelectImageList as ImageCollection)?.ImageList ?? SelectImageList as ImageList;
            int imageCount = images?.Images.Count ?? 0;

            BeginUpdate();
            try
            {
                Nodes.Clear();
                ImageList = imageCount > 0 ? images : null;

                IList rows = dataSource == null ? null : ListBindingHelper.GetList(dataSource) as IList;
                if (rows == null)
                {
                    return;
                }

                List<TreeListNode> made = new List<TreeListNode>();
                Dictionary<object, TreeListNode> byKey = new Dictionary<object, TreeListNode>();
                foreach (object row in rows)
                {
                    object image = GetFieldValue(row, ImageIndexFieldName);
                    int imageIndex = image == null ? -1 : Convert.ToInt32(image);
                    if (imageIndex >= imageCount) imageIndex = -1;

                    TreeListNode node = new TreeListNode(this, row, GetFieldValue(row, KeyFieldName))
                    {
                        Text = NodeText(row),
                        ImageIndex = imageIndex,
                        SelectedImageIndex = imageIndex,
                    };
                    made.Add(node);
                    if (node.Key != null && !byKey.ContainsKey(node.Key)) byKey.Add(node.Key, node);
                }

                foreach (TreeListNode node in made)
                {
                    object parentKey = GetFieldValue(node.Record, ParentFieldName);
                    if (parentKey != null && byKey.TryGetValue(parentKey, out TreeListNode parent) && parent != node)
                    {
                        parent.Nodes.Add(node);
                    }
                    else
                    {
                        Nodes.Add(node);
                    }
                }

                TreeListNode focus = null;
                foreach (TreeListNode node in GetNodeList())
                {
                    if (node.Key != null && expanded.Contains(node.Key)) node.Expand();
                    if (focusedKey != null && focusedKey.Equals(node.Key)) focus = node;
                }
                SelectedNode = focus ?? (Nodes.Count > 0 ? Nodes[0] : null);
            }
            finally
            {
                EndUpdate();
            }
        }

        // The node on the row at y (a row spans the whole width, as in DevExpress' TreeList).
        private TreeListNode NodeAtRow(int y)
        {
            foreach (TreeListNode node in GetNodeList())
            {
                if (IsShown(node) && y >= node.Bounds.Top && y < node.Bounds.Bottom)
                {
                    return node;
                }
            }
            return null;
        }

        private static bool IsShown(TreeNode node)
        {
            for (TreeNode p = node.Parent; p != null; p = p.Parent)
            {
                if (!p.IsExpanded) return false;
            }
            return true;
        }

        private static void AddNodes(TreeNodeCollection nodes, List<TreeListNode> list)
        {
            foreach (TreeNode node in nodes)
            {
                list.Add((TreeListNode)node);
                AddNodes(node.Nodes, list);
            }
        }
    }

    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
    }

    public class TreeListOptionsCustomization
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowSort { get; set; } = true;
    }

    public class TreeListOptionsMenu
    {
        public bool EnableNodeMenu { get; set; } = true;
    }

    public class TreeListOptionsNavigation
    {
        public bool UseTabKey { get; set; }
    }

    public class TreeListOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool SelectNodesOnRightClick { get; set; }
    }

    public class TreeListOptionsView
    {
        public DrawFocusRectStyle FocusRectStyle { get; set; } = DrawFocusRectStyle.CellFocus;
        public bool ShowIndentAsRowStyle { get; set; }
    }

    public enum DrawFocusRectStyle
    {
        None,
        CellFocus,
    }

    public enum TreeListViewStyle
    {
        TreeList,
    }

    public enum HitInfoType
    {
        None,
        // On a node's row left of its text (indent, expand button, image).
        Row,
        Cell,
    }

    public class TreeListHitInfo
    {
        internal TreeListHitInfo(HitInfoType hitInfoType, TreeListNode node)
        {
            HitInfoType = hitInfoType;
            Node = node;
        }

        public HitInfoType HitInfoType { get; }

        public TreeListNode Node { get; }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode : TreeNode
    {
        private readonly TreeList owner;

        internal TreeListNode(TreeList owner, object record, object key)
        {
            this.owner = owner;
            Record = record;
            Key = key;
        }

        internal object Record { get; }

        internal object Key { get; }

        public new TreeListNode LastNode => (TreeListNode)base.LastNode;

        // columnID: a field name or a TreeListColumn.
        public object GetValue(object columnID)
        {
            // Only a TreeListColumn or a field name is understood here. Any other columnID, such
            // as an int column index that DevExpress accepts, leaves the field null and so gives a
            // null value.
            string field = columnID is TreeListColumn column ? column.FieldName : columnID as string;
            return owner.GetFieldValue(Record, field);
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumn
    {
        private readonly TreeList owner;
        private bool visible = true;

        internal TreeListColumn(TreeList owner, string fieldName)
        {
            this.owner = owner;
            FieldName = fieldName;
        }

        public string FieldName { get; }

        public bool Visible
        {
            get => visible;
            set
            {
                visible = value;
                owner.UpdateNodeTexts();
            }
        }
    }

    public class TreeListColumnCollection : IEnumerable
    {
        private readonly TreeList owner;
        private readonly List<TreeListColumn> columns = new List<TreeListColumn>();

        internal TreeListColumnCollection(TreeList owner)
        {
            this.owner = owner;
        }

        // The column of a field, or null.
        public TreeListColumn this[string fieldName] => columns.Find(c => c.FieldName == fieldName);

        public IEnumerator GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        // Columns are made from the data's fields when none exist yet.
        internal void Populate(PropertyDescriptorCollection fields, params string[] leaveOut)
        {
            if (columns.Count > 0 || fields == null)
            {
                return;
            }
            foreach (PropertyDescriptor field in fields)
            {
                if (Array.IndexOf(leaveOut, field.Name) < 0)
                {
                    columns.Add(new TreeListColumn(owner, field.Name));
                }
            }
        }
    }
}
