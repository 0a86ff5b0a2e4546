namespace Talsaro.App.DaldaVik
{
    partial class SelectCloudFolderForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectCloudFolderForm));
            this.captionLabelCtrl = new DevExpress.XtraEditors.LabelControl();
            this.folderTreeList = new DevExpress.XtraTreeList.TreeList();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.oKButton = new DevExpress.XtraEditors.SimpleButton();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.createMenuBItem = new DevExpress.XtraBars.BarButtonItem();
            this.renameMenuBItem = new DevExpress.XtraBars.BarButtonItem();
            this.deleteMenuBItem = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.splashScreenManager1 = new DevExpress.XtraSplashScreen.SplashScreenManager(this, typeof(CloudWaitForm), true, true, true);
            ((System.ComponentModel.ISupportInitialize)(this.folderTreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            this.SuspendLayout();
            // 
            // captionLabelCtrl
            // 
            resources.ApplyResources(this.captionLabelCtrl, "captionLabelCtrl");
            this.captionLabelCtrl.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("captionLabelCtrl.Appearance.Font")));
            this.captionLabelCtrl.Appearance.Options.UseFont = true;
            this.captionLabelCtrl.Name = "captionLabelCtrl";
            // 
            // folderTreeList
            // 
            resources.ApplyResources(this.folderTreeList, "folderTreeList");
            this.folderTreeList.ActiveFilterEnabled = false;
            this.folderTreeList.ImageIndexFieldName = "ImageIdx";
            this.folderTreeList.Name = "folderTreeList";
            this.folderTreeList.OptionsBehavior.Editable = false;
            this.folderTreeList.OptionsCustomization.AllowFilter = false;
            this.folderTreeList.OptionsCustomization.AllowSort = false;
            this.folderTreeList.OptionsMenu.EnableNodeMenu = false;
            this.folderTreeList.OptionsNavigation.UseTabKey = false;
            this.folderTreeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.folderTreeList.OptionsSelection.SelectNodesOnRightClick = true;
            this.folderTreeList.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            this.folderTreeList.OptionsView.ShowIndentAsRowStyle = true;
            this.folderTreeList.SelectImageList = this.imageCollection1;
            this.folderTreeList.TreeLevelWidth = 12;
            this.folderTreeList.ViewStyle = DevExpress.XtraTreeList.TreeListViewStyle.TreeList;
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.Images.SetKeyName(0, "opendoc_16x16.png");
            this.imageCollection1.Images.SetKeyName(1, "TalsaroEngineer16.png");
            // 
            // panelControl1
            // 
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.cancelButton);
            this.panelControl1.Controls.Add(this.oKButton);
            this.panelControl1.Name = "panelControl1";
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cancelButton.Appearance.Font")));
            this.cancelButton.Appearance.Options.UseFont = true;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            // 
            // oKButton
            // 
            resources.ApplyResources(this.oKButton, "oKButton");
            this.oKButton.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("oKButton.Appearance.Font")));
            this.oKButton.Appearance.Options.UseFont = true;
            this.oKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.oKButton.Name = "oKButton";
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.createMenuBItem,
            this.renameMenuBItem,
            this.deleteMenuBItem});
            this.barManager1.MaxItemId = 3;
            // 
            // barDockControlTop
            // 
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Manager = this.barManager1;
            // 
            // barDockControlBottom
            // 
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Manager = this.barManager1;
            // 
            // barDockControlLeft
            // 
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Manager = this.barManager1;
            // 
            // barDockControlRight
            // 
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Manager = this.barManager1;
            // 
            // createMenuBItem
            // 
            resources.ApplyResources(this.createMenuBItem, "createMenuBItem");
            this.createMenuBItem.Id = 0;
            this.createMenuBItem.ImageOptions.Image = global::Talsaro.App.DaldaVik.Properties.Resources.folder_create_02;
            this.createMenuBItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("createMenuBItem.ImageOptions.LargeImage")));
            this.createMenuBItem.Name = "createMenuBItem";
            this.createMenuBItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.createMenuBItem_ItemClick);
            // 
            // renameMenuBItem
            // 
            resources.ApplyResources(this.renameMenuBItem, "renameMenuBItem");
            this.renameMenuBItem.Id = 1;
            this.renameMenuBItem.ImageOptions.Image = global::Talsaro.App.DaldaVik.Properties.Resources.rename;
            this.renameMenuBItem.Name = "renameMenuBItem";
            this.renameMenuBItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.renameMenuBItem_ItemClick);
            // 
            // deleteMenuBItem
            // 
            resources.ApplyResources(this.deleteMenuBItem, "deleteMenuBItem");
            this.deleteMenuBItem.Id = 2;
            this.deleteMenuBItem.ImageOptions.Image = global::Talsaro.App.DaldaVik.Properties.Resources.folder_delete_02;
            this.deleteMenuBItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("deleteMenuBItem.ImageOptions.LargeImage")));
            this.deleteMenuBItem.Name = "deleteMenuBItem";
            this.deleteMenuBItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.deleteMenuBItem_ItemClick);
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.createMenuBItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.renameMenuBItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.deleteMenuBItem)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // splashScreenManager1
            // 
            this.splashScreenManager1.ClosingDelay = 500;
            // 
            // SelectCloudFolderForm
            // 
            resources.ApplyResources(this, "$this");
            this.Appearance.Options.UseFont = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.folderTreeList);
            this.Controls.Add(this.captionLabelCtrl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectCloudFolderForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CloudStorageFolderSelectForm_FormClosing);
            this.Load += new System.EventHandler(this.CloudStorageFolderSelectForm_Load);
            this.Shown += new System.EventHandler(this.SelectCloudFolderForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.folderTreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.LabelControl captionLabelCtrl;
        private DevExpress.XtraTreeList.TreeList folderTreeList;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private DevExpress.XtraEditors.SimpleButton oKButton;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem createMenuBItem;
        private DevExpress.XtraBars.BarButtonItem renameMenuBItem;
        private DevExpress.XtraBars.BarButtonItem deleteMenuBItem;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager1;
    }
}
