// Stand-in for DevExpress.XtraEditors (DevExpress WinForms, not served): the form, label, panel and
// button that SelectCloudFolderForm uses, as Form, Label, Panel and Button with DevExpress' Appearance.
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
        public XtraForm()
        {
            Appearance = new AppearanceObject(AppearanceObject.FontOf(this));
            IconOptions = new FormIconOptions(this);
        }

        public AppearanceObject Appearance { get; }

        public FormIconOptions IconOptions { get; }
    }

    public class FormIconOptions
    {
        private readonly Form form;

        internal FormIconOptions(Form form)
        {
            this.form = form;
        }

        public bool ShowIcon
        {
            get => form.ShowIcon;
            set => form.ShowIcon = value;
        }
    }

    public class LabelControl : Label
    {
        public LabelControl()
        {
            AutoSize = true;
            Appearance = new AppearanceObject(AppearanceObject.FontOf(this));
        }

        public AppearanceObject Appearance { get; }
    }

    public class SimpleButton : Button
    {
        public SimpleButton()
        {
            Appearance = new AppearanceObject(AppearanceObject.FontOf(this));
        }

        public AppearanceObject Appearance { get; }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        private BorderStyles borderStyle;

        public PanelControl()
        {
            BorderStyle = BorderStyles.Default;
        }

        /// <summary>
        /// Any style except NoBorder becomes a plain FixedSingle WinForms border here, whereas
        /// DevExpress draws Default with the current skin's border.
        /// </summary>
        public new BorderStyles BorderStyle
        {
            get => borderStyle;
            set
            {
                borderStyle = value;
                base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles
    {
        Default,
        NoBorder,
    }
}
