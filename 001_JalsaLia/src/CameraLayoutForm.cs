/*
 * A modal dialog for choosing how many cameras of a group to show (up to four slots), which camera
 * fills each slot, where the video sits and which layout mode it uses; results come back through
 * DisplayPosition, LayoutMode and CameraId. The constructor fills the combo boxes from the
 * GroupConfig, and Load then applies the incoming values. Camera IDs travel as a comma-separated
 * string of hex numbers: the CameraId setter splits it, and OK rebuilds it from the slot combos,
 * using "-1" for zero cameras. The chosen position and camera count together decide which layout
 * radio buttons are enabled. The preview image is chosen again after each change.
 */
using Talsaro.App.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Talsaro.App.Common
{
    public class CameraLayoutForm : Form
    {
        /// <summary>
        /// Property names of KeyValuePair, used as ValueMember and DisplayMember so
        /// cmbPosition.SelectedValue yields the enum key while the localized text is shown.
        /// </summary>
        private const string cmbKeyString = "Key";
        private const string cmbValString = "Value";
        private Define.VideoDisplayPosition _dispPosition;
        private Define.VideoViewerLayoutMode _layoutMode;
        /// <summary>
        /// Camera count of the group, read once in the constructor; it caps the items in cmbCamNum
        /// and decides whether the layout choices are shown.
        /// </summary>
        private int _cameraCount;
        private string _cameraId;
        /// <summary>
        /// The IDs from CameraId split on commas, still as hex strings; element i belongs to slot
        /// combo i. A null CameraId leaves this array as it was.
        /// </summary>
        private string[] _cameraIdArray;
        private GroupConfig _groupConfig;
        /// <summary>
        /// Must be set before the form loads; Load reads it to hide the layout group and shrink the
        /// dialog.
        /// </summary>
        public bool IsVideoCtrl;
        /// <summary>
        /// Last position that passed IsValid, used to undo a position choice that leaves a checked
        /// layout radio button disabled.
        /// </summary>
        private Define.VideoDisplayPosition _lastSelectedPosition;

        private System.ComponentModel.IContainer components;
        private GroupBox grpLayout;
        private Button btnOk;
        private Button btnCancel;
        private PictureBox imgSquare;
        private RadioButton rbSquare;
        private PictureBox imgHorizontal;
        private RadioButton rbHorizontal;
        private RadioButton rbVertical;
        private PictureBox imgVertical;
        private PictureBox imgExample;
        private ComboBox cmbPosition;
        private Label label1;
        private GroupBox grpCamera;
        private ComboBox cmbCam4;
        private ComboBox cmbCam3;
        private ComboBox cmbCam2;
        private ComboBox cmbCam1;
        private ComboBox cmbCamNum;
        private Label label5;
        private Label label4;
        private Label label3;
        private Label label2;
        private Label label7;
        private Label label6;
        private ImageList imgListLayout;

        public Define.VideoDisplayPosition DisplayPosition
        {
            get => _dispPosition;
            set => _dispPosition = value;
        }

        public Define.VideoViewerLayoutMode LayoutMode
        {
            get => _layoutMode;
            set => _layoutMode = value;
        }

        /// <summary>
        /// Example: "1a,2b" gives the array ["1a","2b"], so Load selects a count of 2 and
        /// preselects the cameras with IDs 26 and 43 in the first two slots.
        /// </summary>
        public string CameraId
        {
            get => _cameraId;
            set
            {
                _cameraId = value;
                if (_cameraId != null)
                {
                    _cameraIdArray = _cameraId.Split(',');
                }
            }
        }

        /// <summary>
        /// The four slot combos in order cmbCam1 to cmbCam4; index i here matches canChoice[i] in
        /// the count handler and _cameraIdArray[i].
        /// </summary>
        private ArrayList comboList = new ArrayList();

        /// <summary>
        /// Each constant is its own member name through nameof, so it equals the key set on
        /// imgListLayout in InitializeComponent; the private constructor keeps the class from being
        /// instantiated.
        /// </summary>
        private class ImageKeys
        {
            public const string UpperLeftVertical = nameof(UpperLeftVertical);
            public const string UpperLeftHorizontal = nameof(UpperLeftHorizontal);
            public const string UpperLeftSquare = nameof(UpperLeftSquare);
            public const string LeftVertical = nameof(LeftVertical);
            public const string LeftSquare = nameof(LeftSquare);
            public const string TopHorizontal = nameof(TopHorizontal);
            public const string TopSquare = nameof(TopSquare);
            public const string BottomHorizontal = nameof(BottomHorizontal);
            public const string BottomSquare = nameof(BottomSquare);
            public const string RightVertical = nameof(RightVertical);
            public const string RightSquare = nameof(RightSquare);
            public const string NoImage = nameof(NoImage);

            private ImageKeys()
            {
                // 処理なし
            }
        }

        public CameraLayoutForm(GroupConfig groupConfig)
        {
            InitializeComponent();

            // Preset to Cancel so that closing the dialog any way other than a valid OK reports
            // Cancel.
            DialogResult = DialogResult.Cancel;

            _cameraCount = groupConfig.CameraCount;
            _groupConfig = groupConfig;
            // comboList must be filled before InitCamCombo, which fills the combos through it.
            CreateComboList();
            InitPositionCombo();
            InitCamNumCombo();
            InitCamCombo();
            SetCameraLayoutVisibled();
        }

        private void CameraLayoutForm_Load(object sender, EventArgs e)
        {
            // ビデオコントロールのレイアウト設定の場合
            if (IsVideoCtrl)
            {
                grpLayout.Visible = false;
                btnOk.Location = new Point(19, 237);
                btnCancel.Location = new Point(142, 237);
                Size = new Size(280, 316);
            }

            // The enum value is used directly as the list index, so VideoDisplayPosition values
            // must match the order built in InitPositionCombo (UpperLeft, Left, Top, Bottom, Right
            // as 0 to 4).
            cmbPosition.SelectedIndex = (int)_dispPosition;
            _lastSelectedPosition = _dispPosition;

            SetCameraLayoutEnabled(_dispPosition);

            switch (_layoutMode)
            {
                case Define.VideoViewerLayoutMode.Square:
                    rbSquare.Checked = true;
                    break;
                case Define.VideoViewerLayoutMode.Vertical:
                    rbVertical.Checked = true;
                    break;
                case Define.VideoViewerLayoutMode.Horizontal:
                    rbHorizontal.Checked = true;
                    break;
            }

            // Order matters: setting the count fires cmbCamNum_SelectedIndexChanged, which enables
            // the slot combos, and SetCamCombo then fills only enabled combos.
            SetCamNumCombo();
            SetCamCombo();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // check camera select
            if (!CanSetValue())
            {
                var message = CommonMessageUtil.GetCommonResString("CAMERA_SELECT_INVALID_MSG");
                var dlgResult = MessageBox.Show(message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Safe to read SelectedItem here because CanSetValue has just confirmed each enabled
            // slot has a selection.
            GetSettingCameraId();

            this._dispPosition = (Define.VideoDisplayPosition)cmbPosition.SelectedValue;
            this._layoutMode = GetSelectedLayoutMode();
            // Setting DialogResult on a modal form closes it with OK.
            DialogResult = DialogResult.OK;

        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Do Nothing
        }

        private void cmbPosition_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Enabling is updated and the preview redrawn first, so IsValid sees the radio button
            // states for the new position.
            SetCameraLayoutEnabled((Define.VideoDisplayPosition)cmbPosition.SelectedValue);
            SetExsampleImage();
            if (!IsValid())
            {
                // Setting SelectedIndex fires this handler again with the old position, which
                // restores its enabling and preview and passes IsValid. Example: Vertical checked
                // and Top chosen disables Vertical, so a warning is shown and the previous
                // position comes back.
                cmbPosition.SelectedIndex = (int)_lastSelectedPosition;
                return;
            }

            _lastSelectedPosition = (Define.VideoDisplayPosition)cmbPosition.SelectedValue;
        }

        private void imgVertical_Click(object sender, EventArgs e)
        {
            rbVertical.Checked = true;
        }

        private void imgHorizontal_Click(object sender, EventArgs e)
        {
            rbHorizontal.Checked = true;
        }

        private void imgSquare_Click(object sender, EventArgs e)
        {
            rbSquare.Checked = true;
        }

        private void CreateComboList()
        {
            comboList.Add(cmbCam1);
            comboList.Add(cmbCam2);
            comboList.Add(cmbCam3);
            comboList.Add(cmbCam4);
        }

        /// <summary>
        /// Builds the position list as key/value pairs so the combo binds to the enum; assigning
        /// DataSource selects the first item and fires cmbPosition_SelectedIndexChanged.
        /// </summary>
        private void InitPositionCombo()
        {
            cmbPosition.Items.Clear();

            List<KeyValuePair<Define.VideoDisplayPosition, string>> dataSource = new List<KeyValuePair<Define.VideoDisplayPosition, string>>();
            dataSource.Add(new KeyValuePair<Define.VideoDisplayPosition, string>(Define.VideoDisplayPosition.UpperLeft, CommonMessageUtil.GetCommonResString("CAMERA_LAYOUT_UPPERLEFT")));
            dataSource.Add(new KeyValuePair<Define.VideoDisplayPosition, string>(Define.VideoDisplayPosition.Left, CommonMessageUtil.GetCommonResString("CAMERA_LAYOUT_LEFT")));
            dataSource.Add(new KeyValuePair<Define.VideoDisplayPosition, string>(Define.VideoDisplayPosition.Top, CommonMessageUtil.GetCommonResString("CAMERA_LAYOUT_TOP")));
            dataSource.Add(new KeyValuePair<Define.VideoDisplayPosition, string>(Define.VideoDisplayPosition.Bottom, CommonMessageUtil.GetCommonResString("CAMERA_LAYOUT_BOTTOM")));
            dataSource.Add(new KeyValuePair<Define.VideoDisplayPosition, string>(Define.VideoDisplayPosition.Right, CommonMessageUtil.GetCommonResString("CAMERA_LAYOUT_RIGHT")));

            cmbPosition.ValueMember = cmbKeyString;
            cmbPosition.DisplayMember = cmbValString;
            cmbPosition.DataSource = dataSource;
        }

        /// <summary>
        /// All layout choices are hidden first and shown again only for a camera count from 1 to
        /// GROUP_USE_CAMERA_MAX; any other count leaves them hidden.
        /// </summary>
        private void SetCameraLayoutVisibled()
        {
            rbVertical.Visible = false;
            imgVertical.Visible = false;
            rbHorizontal.Visible = false;
            imgHorizontal.Visible = false;
            rbSquare.Visible = false;
            imgSquare.Visible = false;

            if (_cameraCount <= 0 || Define.GROUP_USE_CAMERA_MAX < _cameraCount)
            {
                return;
            }

            rbVertical.Visible = true;
            imgVertical.Visible = true;

            rbHorizontal.Visible = true;
            imgHorizontal.Visible = true;

            rbSquare.Visible = true;
            imgSquare.Visible = true;
        }

        /// <summary>
        /// Left and Right rule out Horizontal, and Top and Bottom rule out Vertical; UpperLeft
        /// allows both. Square is never re-enabled here, only disabled when the count is zero;
        /// cmbCamNum_SelectedIndexChanged turns it back on.
        /// </summary>
        private void SetCameraLayoutEnabled(Define.VideoDisplayPosition position)
        {
            // Init
            rbVertical.Enabled = true;
            imgVertical.Enabled = true;
            rbHorizontal.Enabled = true;
            imgHorizontal.Enabled = true;

            switch (position)
            {
                case Define.VideoDisplayPosition.Left:
                case Define.VideoDisplayPosition.Right:

                    rbHorizontal.Enabled = false;
                    imgHorizontal.Enabled = false;
                    break;

                case Define.VideoDisplayPosition.Top:
                case Define.VideoDisplayPosition.Bottom:

                    rbVertical.Enabled = false;
                    imgVertical.Enabled = false;
                    break;

                default:
                    break;
            }

            // A count of zero (index 0) disables every layout choice whatever the position.
            if (cmbCamNum.SelectedIndex == 0)
            {
                rbVertical.Enabled = false;
                imgVertical.Enabled = false;
                rbHorizontal.Enabled = false;
                imgHorizontal.Enabled = false;
                rbSquare.Enabled = false;
                imgSquare.Enabled = false;
            }
        }

        /// <summary>
        /// Picks the preview by position and selected mode. Pairs that SetCameraLayoutEnabled rules
        /// out, such as Left with Horizontal, leave the key unmatched, so the preview gets null; a
        /// zero count forces NoImage.
        /// </summary>
        private void SetExsampleImage()
        {
            string key = string.Empty;

            Define.VideoViewerLayoutMode selectedMode = GetSelectedLayoutMode();

            switch ((Define.VideoDisplayPosition)cmbPosition.SelectedValue)
            {
                case Define.VideoDisplayPosition.UpperLeft:
                    switch (selectedMode)
                    {
                        case Define.VideoViewerLayoutMode.Square:
                            key = ImageKeys.UpperLeftSquare;
                            break;

                        case Define.VideoViewerLayoutMode.Vertical:
                            key = ImageKeys.UpperLeftVertical;
                            break;

                        case Define.VideoViewerLayoutMode.Horizontal:
                            key = ImageKeys.UpperLeftHorizontal;
                            break;

                        default:
                            break;
                    }
                    break;

                case Define.VideoDisplayPosition.Left:
                    switch (selectedMode)
                    {
                        case Define.VideoViewerLayoutMode.Square:
                            key = ImageKeys.LeftSquare;
                            break;

                        case Define.VideoViewerLayoutMode.Vertical:
                            key = ImageKeys.LeftVertical;
                            break;

                        default:
                            break;
                    }
                    break;

                case Define.VideoDisplayPosition.Top:
                    switch (selectedMode)
                    {
                        case Define.VideoViewerLayoutMode.Square:
                            key = ImageKeys.TopSquare;
                            break;

                        case Define.VideoViewerLayoutMode.Horizontal:
                            key = ImageKeys.TopHorizontal;
                            break;

                        default:
                            break;
                    }
                    break;

                case Define.VideoDisplayPosition.Bottom:
                    switch (selectedMode)
                    {
                        case Define.VideoViewerLayoutMode.Square:
                            key = ImageKeys.BottomSquare;
                            break;

                        case Define.VideoViewerLayoutMode.Horizontal:
                            key = ImageKeys.BottomHorizontal;
                            break;

                        default:
                            break;
                    }
                    break;

                case Define.VideoDisplayPosition.Right:
                    switch (selectedMode)
                    {
                        case Define.VideoViewerLayoutMode.Square:
                            key = ImageKeys.RightSquare;
                            break;

                        case Define.VideoViewerLayoutMode.Vertical:
                            key = ImageKeys.RightVertical;
                            break;

                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }

            if (cmbCamNum.SelectedIndex == 0)
            {
                key = ImageKeys.NoImage;
            }

            // The old preview image is disposed before the new one is assigned.
            if (imgExample.Image != null)
            {
                imgExample.Image.Dispose();
            }

            Image newImage = null;

            if (imgListLayout.Images.ContainsKey(key))
            {
                newImage = imgListLayout.Images[key];
            }

            imgExample.Image = newImage;
        }

        /// <summary>
        /// A layout is invalid when a radio button in grpLayout is still checked but has been
        /// disabled by the current position; a warning is shown in that case.
        /// </summary>
        private bool IsValid()
        {
            for (int i = 0; i < grpLayout.Controls.Count; i++)
            {
                RadioButton rb = grpLayout.Controls[i] as RadioButton;
                if (rb != null && rb.Checked == true && rb.Enabled == false)
                {
                    MessageBox.Show(CommonMessageUtil.GetCommonResString("CAMERA_LAYOUT_INVALID_MSG"), Define.VIEWER_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return true;
        }

        private void rbLayoutCheckedChanged(object sender, EventArgs e)
        {
            SetExsampleImage();
        }

        /// <summary>
        /// Falls back to Square when no radio button is checked, for example before Load checks
        /// one.
        /// </summary>
        private Define.VideoViewerLayoutMode GetSelectedLayoutMode()
        {
            Define.VideoViewerLayoutMode selectedMode = Define.VideoViewerLayoutMode.Square;

            if (rbVertical.Checked == true)
            {
                selectedMode = Define.VideoViewerLayoutMode.Vertical;
            }
            else if (rbHorizontal.Checked == true)
            {
                selectedMode = Define.VideoViewerLayoutMode.Horizontal;
            }
            else if (rbSquare.Checked == true)
            {
                selectedMode = Define.VideoViewerLayoutMode.Square;
            }

            return selectedMode;
        }

        /// <summary>
        /// Items are "0" up to the camera count, capped at AssignCameraLimit. Example: a count of 2
        /// gives "0", "1", "2", so each item's index equals the number it shows.
        /// </summary>
        private void InitCamNumCombo()
        {
            cmbCamNum.Items.Clear();
            if (_cameraCount < Define.AssignCameraLimit)
            {
                for (int i = 0; i <= _cameraCount; i++)
                {
                    cmbCamNum.Items.Add(i.ToString());
                }
            }
            else
            {
                for (int i = 0; i <= Define.AssignCameraLimit; i++)
                {
                    cmbCamNum.Items.Add(i.ToString());
                }
            }
        }

        /// <summary>
        /// Null, empty or "-1" means no cameras (index 0); otherwise the number of IDs picks the
        /// index, so it must not be larger than the highest item built by InitCamNumCombo.
        /// </summary>
        private void SetCamNumCombo()
        {
            // init
            if (string.IsNullOrEmpty(_cameraId) || _cameraId == "-1")
            {
                cmbCamNum.SelectedIndex = 0;
            }
            else
            {
                cmbCamNum.SelectedIndex = _cameraIdArray.Length;
            }
        }

        /// <summary>
        /// Re-enables the layout choices allowed by the current position, then applies the count. A
        /// count of zero disables the position and all layout choices and every slot; counts 1 to 4
        /// enable that many slots from the first. Example: 2 enables cmbCam1 and cmbCam2 and clears
        /// cmbCam3 and cmbCam4.
        /// </summary>
        private void cmbCamNum_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Layout init
            cmbPosition.Enabled = true;

            switch ((Define.VideoDisplayPosition)cmbPosition.SelectedValue)
            {
                case Define.VideoDisplayPosition.UpperLeft:
                    rbHorizontal.Enabled = true;
                    imgHorizontal.Enabled = true;
                    rbVertical.Enabled = true;
                    imgVertical.Enabled = true;
                    break;

                case Define.VideoDisplayPosition.Left:
                case Define.VideoDisplayPosition.Right:
                    rbVertical.Enabled = true;
                    imgVertical.Enabled = true;
                    break;

                case Define.VideoDisplayPosition.Top:
                case Define.VideoDisplayPosition.Bottom:
                    rbHorizontal.Enabled = true;
                    imgHorizontal.Enabled = true;
                    break;

                default:
                    break;
            }

            rbSquare.Enabled = true;
            imgSquare.Enabled = true;
            // layout init end

            bool[] canChoice = new bool[Define.AssignCameraLimit];
            int selectedItem = cmbCamNum.SelectedIndex;
            switch (selectedItem)
            {
                case 0:
                    cmbPosition.Enabled = false;
                    rbVertical.Enabled = false;
                    imgVertical.Enabled = false;
                    rbHorizontal.Enabled = false;
                    imgHorizontal.Enabled = false;
                    rbSquare.Enabled = false;
                    imgSquare.Enabled = false;
                    for (int i = 0; i < Define.AssignCameraLimit; i++)
                    {
                        canChoice[i] = false;
                    }
                    SetCameraComboEnabled(canChoice);
                    break;
                case 1:
                    canChoice[0] = true;
                    canChoice[1] = false;
                    canChoice[2] = false;
                    canChoice[3] = false;
                    SetCameraComboEnabled(canChoice);
                    break;
                case 2:
                    canChoice[0] = true;
                    canChoice[1] = true;
                    canChoice[2] = false;
                    canChoice[3] = false;
                    SetCameraComboEnabled(canChoice);
                    break;
                case 3:
                    canChoice[0] = true;
                    canChoice[1] = true;
                    canChoice[2] = true;
                    canChoice[3] = false;
                    SetCameraComboEnabled(canChoice);
                    break;
                case 4:
                    for (int i = 0; i < Define.AssignCameraLimit; i++)
                    {
                        canChoice[i] = true;
                    }
                    SetCameraComboEnabled(canChoice);
                    break;
                default:
                    break;
            }

            SetExsampleImage();
        }

        /// <summary>
        /// Flag i enables slot combo i. A disabled combo gets its selection cleared to -1, so
        /// CanSetValue and GetSettingCameraId skip it and an old choice does not come back.
        /// </summary>
        private void SetCameraComboEnabled(bool[] cmbCam)
        {
            int noSelectedValue = -1;
            for (int i = 0; i < comboList.Count; i++)
            {
                if (comboList[i] is ComboBox)
                {
                    ComboBox combo = (ComboBox)comboList[i];
                    combo.Enabled = cmbCam[i];
                    if (combo.Enabled == false)
                    {
                        combo.SelectedIndex = noSelectedValue;
                    }
                }
            }
        }

        /// <summary>
        /// Each slot combo receives the same list: the names of cameras in GetCameraIdList order
        /// for which TryGetProjectCameraSetting succeeds; IDs without a setting are left out.
        /// </summary>
        private void InitCamCombo()
        {
            Camera camera = new Camera();
            ComboBox cmbCamera = new ComboBox();

            for (int i = 0; i < comboList.Count; i++)
            {
                if (comboList[i] is ComboBox)
                {
                    cmbCamera = (ComboBox)comboList[i];
                    cmbCamera.Items.Clear();
                }
            }

            List<int> camIdList = _groupConfig.GetCameraIdList();

            foreach (int id in camIdList)
            {
                if (_groupConfig.TryGetProjectCameraSetting(id, out camera))
                {
                    for (int i = 0; i < comboList.Count; i++)
                    {
                        if (comboList[i] is ComboBox)
                        {
                            cmbCamera = (ComboBox)comboList[i];
                            cmbCamera.Items.Add(camera.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Preselects enabled slot i with the camera named by ID i. A slot whose ID has no setting,
        /// or whose name is not in the list, stays unselected, and CanSetValue then blocks OK until
        /// the user picks one.
        /// </summary>
        private void SetCamCombo()
        {
            for (int i = 0; i < comboList.Count; i++)
            {
                if (comboList[i] is ComboBox)
                {
                    ComboBox cmbCamera = (ComboBox)comboList[i];
                    if (cmbCamera.Enabled)
                    {
                        string cameraName = GetCameraName(i);
                        if (string.IsNullOrEmpty(cameraName) == false && cmbCamera.Items.Contains(cameraName))
                        {
                            cmbCamera.SelectedIndex = cmbCamera.Items.IndexOf(cameraName);
                        }
                    }
                }
            }
        }

        private bool CanSetValue()
        {
            for (int i = 0; i < comboList.Count; i++)
            {
                if (comboList[i] is ComboBox)
                {
                    ComboBox cmbCamera = (ComboBox)comboList[i];
                    if (cmbCamera.Enabled)
                    {
                        // スロットが未選択('-1')
                        if (cmbCamera.SelectedIndex == -1)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Rebuilds _cameraId from the enabled slots in order. Example: slots holding the cameras
        /// with IDs 10 and 255 give "a,ff"; a count of zero replaces the result with "-1".
        /// </summary>
        private void GetSettingCameraId()
        {
            _cameraId = string.Empty;
            for (int i = 0; i < comboList.Count; i++)
            {
                if (comboList[i] is ComboBox)
                {
                    ComboBox cmbCamera = (ComboBox)comboList[i];
                    if (cmbCamera.Enabled)
                    {
                        SetCameraId(cmbCamera.SelectedItem.ToString());
                    }
                }
            }

            if (cmbCamNum.SelectedIndex == 0)
            {
                _cameraId = "-1";
            }
        }

        /// <summary>
        /// Names that map to no ID add nothing, and a comma is added only after the first ID.
        /// </summary>
        private void SetCameraId(string cmbName)
        {
            string id = GetCameraId(cmbName);
            if (string.IsNullOrEmpty(id) == false)
            {
                if (string.IsNullOrEmpty(_cameraId) == false)
                {
                    _cameraId += ",";
                }

                _cameraId += id;
            }
        }

        /// <summary>
        /// Looks up the camera by name and returns its ID in hexadecimal, as CameraId expects (26
        /// becomes "1a"). If two cameras share a name, the first in GetCameraIdList order wins; no
        /// match returns null.
        /// </summary>
        private string GetCameraId(string cameraName)
        {
            Camera camera = new Camera();

            List<int> camIdList = _groupConfig.GetCameraIdList();

            foreach (int id in camIdList)
            {
                if (_groupConfig.TryGetProjectCameraSetting(id, out camera))
                {
                    if (camera.Name == cameraName)
                    {
                        return Convert.ToString(id, 16);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Parses entry arrayNo of the ID array as hexadecimal and returns that camera's name; an
        /// index past the array or an ID with no setting returns null.
        /// </summary>
        private string GetCameraName(int arrayNo)
        {
            Camera camera = new Camera();
            if (_cameraIdArray.Length > arrayNo)
            {
                if (_groupConfig.TryGetProjectCameraSetting(Convert.ToInt32(_cameraIdArray[arrayNo], 16), out camera))
                {
                    return camera.Name;
                }
            }
            return null;
        }

        /// <summary>
        /// Disposes the designer container, which owns imgListLayout, along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and applies their localized resources. It wires the handlers: each
        /// layout radio button to rbLayoutCheckedChanged, each picture to its radio button, and
        /// both combo handlers and Load. It names the imgListLayout entries to match ImageKeys, and
        /// makes btnCancel the CancelButton with a Cancel result.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraLayoutForm));
            this.grpLayout = new GroupBox();
            this.imgExample = new PictureBox();
            this.label6 = new Label();
            this.cmbPosition = new ComboBox();
            this.label1 = new Label();
            this.imgHorizontal = new PictureBox();
            this.rbHorizontal = new RadioButton();
            this.imgSquare = new PictureBox();
            this.rbSquare = new RadioButton();
            this.rbVertical = new RadioButton();
            this.imgVertical = new PictureBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.grpCamera = new GroupBox();
            this.cmbCam4 = new ComboBox();
            this.cmbCam3 = new ComboBox();
            this.cmbCam2 = new ComboBox();
            this.cmbCam1 = new ComboBox();
            this.cmbCamNum = new ComboBox();
            this.label5 = new Label();
            this.label4 = new Label();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label7 = new Label();
            this.imgListLayout = new ImageList(this.components);
            this.grpLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgExample)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgHorizontal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgSquare)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgVertical)).BeginInit();
            this.grpCamera.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpLayout
            // 
            resources.ApplyResources(this.grpLayout, "grpLayout");
            this.grpLayout.Controls.Add(this.imgExample);
            this.grpLayout.Controls.Add(this.label6);
            this.grpLayout.Controls.Add(this.cmbPosition);
            this.grpLayout.Controls.Add(this.label1);
            this.grpLayout.Controls.Add(this.imgHorizontal);
            this.grpLayout.Controls.Add(this.rbHorizontal);
            this.grpLayout.Controls.Add(this.imgSquare);
            this.grpLayout.Controls.Add(this.rbSquare);
            this.grpLayout.Controls.Add(this.rbVertical);
            this.grpLayout.Controls.Add(this.imgVertical);
            this.grpLayout.Name = "grpLayout";
            this.grpLayout.TabStop = false;
            // 
            // imgExample
            // 
            resources.ApplyResources(this.imgExample, "imgExample");
            this.imgExample.Name = "imgExample";
            this.imgExample.TabStop = false;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // cmbPosition
            // 
            resources.ApplyResources(this.cmbPosition, "cmbPosition");
            this.cmbPosition.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbPosition.FormattingEnabled = true;
            this.cmbPosition.Name = "cmbPosition";
            this.cmbPosition.SelectedIndexChanged += new EventHandler(this.cmbPosition_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // imgHorizontal
            // 
            resources.ApplyResources(this.imgHorizontal, "imgHorizontal");
            this.imgHorizontal.Name = "imgHorizontal";
            this.imgHorizontal.TabStop = false;
            this.imgHorizontal.Click += new EventHandler(this.imgHorizontal_Click);
            // 
            // rbHorizontal
            // 
            resources.ApplyResources(this.rbHorizontal, "rbHorizontal");
            this.rbHorizontal.Name = "rbHorizontal";
            this.rbHorizontal.TabStop = true;
            this.rbHorizontal.UseVisualStyleBackColor = true;
            this.rbHorizontal.CheckedChanged += new EventHandler(this.rbLayoutCheckedChanged);
            // 
            // imgSquare
            // 
            resources.ApplyResources(this.imgSquare, "imgSquare");
            this.imgSquare.Name = "imgSquare";
            this.imgSquare.TabStop = false;
            this.imgSquare.Click += new EventHandler(this.imgSquare_Click);
            // 
            // rbSquare
            // 
            resources.ApplyResources(this.rbSquare, "rbSquare");
            this.rbSquare.Name = "rbSquare";
            this.rbSquare.TabStop = true;
            this.rbSquare.UseVisualStyleBackColor = true;
            this.rbSquare.CheckedChanged += new EventHandler(this.rbLayoutCheckedChanged);
            // 
            // rbVertical
            // 
            resources.ApplyResources(this.rbVertical, "rbVertical");
            this.rbVertical.Name = "rbVertical";
            this.rbVertical.TabStop = true;
            this.rbVertical.UseVisualStyleBackColor = true;
            this.rbVertical.CheckedChanged += new EventHandler(this.rbLayoutCheckedChanged);
            // 
            // imgVertical
            // 
            resources.ApplyResources(this.imgVertical, "imgVertical");
            this.imgVertical.Name = "imgVertical";
            this.imgVertical.TabStop = false;
            this.imgVertical.Click += new EventHandler(this.imgVertical_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // grpCamera
            // 
            resources.ApplyResources(this.grpCamera, "grpCamera");
            this.grpCamera.Controls.Add(this.cmbCam4);
            this.grpCamera.Controls.Add(this.cmbCam3);
            this.grpCamera.Controls.Add(this.cmbCam2);
            this.grpCamera.Controls.Add(this.cmbCam1);
            this.grpCamera.Controls.Add(this.cmbCamNum);
            this.grpCamera.Controls.Add(this.label5);
            this.grpCamera.Controls.Add(this.label4);
            this.grpCamera.Controls.Add(this.label3);
            this.grpCamera.Controls.Add(this.label2);
            this.grpCamera.Controls.Add(this.label7);
            this.grpCamera.Name = "grpCamera";
            this.grpCamera.TabStop = false;
            // 
            // cmbCam4
            // 
            resources.ApplyResources(this.cmbCam4, "cmbCam4");
            this.cmbCam4.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCam4.FormattingEnabled = true;
            this.cmbCam4.Name = "cmbCam4";
            // 
            // cmbCam3
            // 
            resources.ApplyResources(this.cmbCam3, "cmbCam3");
            this.cmbCam3.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCam3.FormattingEnabled = true;
            this.cmbCam3.Name = "cmbCam3";
            // 
            // cmbCam2
            // 
            resources.ApplyResources(this.cmbCam2, "cmbCam2");
            this.cmbCam2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCam2.FormattingEnabled = true;
            this.cmbCam2.Name = "cmbCam2";
            // 
            // cmbCam1
            // 
            resources.ApplyResources(this.cmbCam1, "cmbCam1");
            this.cmbCam1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCam1.FormattingEnabled = true;
            this.cmbCam1.Name = "cmbCam1";
            // 
            // cmbCamNum
            // 
            resources.ApplyResources(this.cmbCamNum, "cmbCamNum");
            this.cmbCamNum.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCamNum.FormattingEnabled = true;
            this.cmbCamNum.Name = "cmbCamNum";
            this.cmbCamNum.SelectedIndexChanged += new EventHandler(this.cmbCamNum_SelectedIndexChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // imgListLayout
            // 
            this.imgListLayout.ImageStream = ((ImageListStreamer)(resources.GetObject("imgListLayout.ImageStream")));
            this.imgListLayout.TransparentColor = Color.Transparent;
            this.imgListLayout.Images.SetKeyName(0, "UpperLeftVertical");
            this.imgListLayout.Images.SetKeyName(1, "UpperLeftHorizontal");
            this.imgListLayout.Images.SetKeyName(2, "UpperLeftSquare");
            this.imgListLayout.Images.SetKeyName(3, "LeftVertical");
            this.imgListLayout.Images.SetKeyName(4, "LeftSquare");
            this.imgListLayout.Images.SetKeyName(5, "TopHorizontal");
            this.imgListLayout.Images.SetKeyName(6, "TopSquare");
            this.imgListLayout.Images.SetKeyName(7, "BottomHorizontal");
            this.imgListLayout.Images.SetKeyName(8, "BottomSquare");
            this.imgListLayout.Images.SetKeyName(9, "RightVertical");
            this.imgListLayout.Images.SetKeyName(10, "RightSquare");
            this.imgListLayout.Images.SetKeyName(11, "NoImage");
            // 
            // CameraLayoutForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.grpCamera);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpLayout);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CameraLayoutForm";
            this.Load += new EventHandler(this.CameraLayoutForm_Load);
            this.grpLayout.ResumeLayout(false);
            this.grpLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgExample)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgHorizontal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgSquare)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgVertical)).EndInit();
            this.grpCamera.ResumeLayout(false);
            this.grpCamera.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
