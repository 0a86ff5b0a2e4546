namespace Talsaro.App.Common
{
    partial class SliderControl
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SliderControl));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.timeStart = new System.Windows.Forms.Label();
            this.timeNow = new System.Windows.Forms.Label();
            this.contextMenu_slider = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItem_ShowLabel = new System.Windows.Forms.ToolStripMenuItem();
            this.nextDataButton = new System.Windows.Forms.Button();
            this.buttonImageList = new System.Windows.Forms.ImageList(this.components);
            this.prevDataButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.timeEnd = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.scaleBar = new System.Windows.Forms.TrackBar();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.textBox_CursorTime = new System.Windows.Forms.TextBox();
            this.label_CursorTime = new System.Windows.Forms.Label();
            this.timeCenter = new System.Windows.Forms.Label();
            this.sliderArea = new System.Windows.Forms.PictureBox();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.contextMenu_slider.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scaleBar)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sliderArea)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.timeStart);
            this.splitContainer1.Panel1.Controls.Add(this.timeNow);
            this.splitContainer1.Panel1.Controls.Add(this.sliderArea);
            this.splitContainer1.Panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.splitContainer1_Panel1_Paint);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.nextDataButton);
            this.splitContainer1.Panel2.Controls.Add(this.prevDataButton);
            this.splitContainer1.Panel2.Controls.Add(this.label2);
            this.splitContainer1.Panel2.Controls.Add(this.label1);
            this.splitContainer1.Panel2.Controls.Add(this.label5);
            this.splitContainer1.Panel2.Controls.Add(this.timeEnd);
            this.splitContainer1.Panel2.Controls.Add(this.label3);
            this.splitContainer1.Panel2.Controls.Add(this.label4);
            this.splitContainer1.Panel2.Controls.Add(this.scaleBar);
            this.splitContainer1.TabStop = false;
            // 
            // timeStart
            // 
            resources.ApplyResources(this.timeStart, "timeStart");
            this.timeStart.BackColor = System.Drawing.Color.Transparent;
            this.timeStart.Name = "timeStart";
            // 
            // timeNow
            // 
            resources.ApplyResources(this.timeNow, "timeNow");
            this.timeNow.Name = "timeNow";
            // 
            // contextMenu_slider
            // 
            this.contextMenu_slider.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem_ShowLabel});
            this.contextMenu_slider.Name = "contextMenu_slider";
            resources.ApplyResources(this.contextMenu_slider, "contextMenu_slider");
            this.contextMenu_slider.Opened += new System.EventHandler(this.contextMenu_slider_Opened);
            // 
            // ToolStripMenuItem_ShowLabel
            // 
            this.ToolStripMenuItem_ShowLabel.Name = "ToolStripMenuItem_ShowLabel";
            resources.ApplyResources(this.ToolStripMenuItem_ShowLabel, "ToolStripMenuItem_ShowLabel");
            this.ToolStripMenuItem_ShowLabel.Click += new System.EventHandler(this.ToolStripMenuItem_ShowLabel_Click);
            // 
            // nextDataButton
            // 
            resources.ApplyResources(this.nextDataButton, "nextDataButton");
            this.nextDataButton.ImageList = this.buttonImageList;
            this.nextDataButton.Name = "nextDataButton";
            this.nextDataButton.UseVisualStyleBackColor = true;
            this.nextDataButton.Click += new System.EventHandler(this.nextDataButton_Click);
            // 
            // buttonImageList
            // 
            this.buttonImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("buttonImageList.ImageStream")));
            this.buttonImageList.TransparentColor = System.Drawing.Color.Red;
            this.buttonImageList.Images.SetKeyName(0, "prev.bmp");
            this.buttonImageList.Images.SetKeyName(1, "next.bmp");
            // 
            // prevDataButton
            // 
            resources.ApplyResources(this.prevDataButton, "prevDataButton");
            this.prevDataButton.ImageList = this.buttonImageList;
            this.prevDataButton.Name = "prevDataButton";
            this.prevDataButton.UseVisualStyleBackColor = true;
            this.prevDataButton.Click += new System.EventHandler(this.prevDataButton_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // timeEnd
            // 
            resources.ApplyResources(this.timeEnd, "timeEnd");
            this.timeEnd.Name = "timeEnd";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // scaleBar
            // 
            resources.ApplyResources(this.scaleBar, "scaleBar");
            this.scaleBar.BackColor = System.Drawing.SystemColors.Control;
            this.scaleBar.LargeChange = 1;
            this.scaleBar.Maximum = 4;
            this.scaleBar.Name = "scaleBar";
            this.scaleBar.Value = 2;
            this.scaleBar.Scroll += new System.EventHandler(this.scaleBar_Scroll);
            // 
            // splitContainer2
            // 
            this.splitContainer2.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer2.Panel1.Controls.Add(this.textBox_CursorTime);
            this.splitContainer2.Panel1.Controls.Add(this.label_CursorTime);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.splitContainer1);
            this.splitContainer2.TabStop = false;
            // 
            // textBox_CursorTime
            // 
            resources.ApplyResources(this.textBox_CursorTime, "textBox_CursorTime");
            this.textBox_CursorTime.BackColor = System.Drawing.SystemColors.Control;
            this.textBox_CursorTime.Name = "textBox_CursorTime";
            this.textBox_CursorTime.ReadOnly = true;
            this.textBox_CursorTime.TabStop = false;
            // 
            // label_CursorTime
            // 
            resources.ApplyResources(this.label_CursorTime, "label_CursorTime");
            this.label_CursorTime.Name = "label_CursorTime";
            // 
            // timeCenter
            // 
            resources.ApplyResources(this.timeCenter, "timeCenter");
            this.timeCenter.Name = "timeCenter";
            // 
            // sliderArea
            // 
            this.sliderArea.ContextMenuStrip = this.contextMenu_slider;
            resources.ApplyResources(this.sliderArea, "sliderArea");
            this.sliderArea.Name = "sliderArea";
            this.sliderArea.TabStop = false;
            this.sliderArea.MouseLeave += new System.EventHandler(this.sliderArea_MouseLeave);
            this.sliderArea.MouseMove += new System.Windows.Forms.MouseEventHandler(this.sliderArea_MouseMove);
            this.sliderArea.MouseDown += new System.Windows.Forms.MouseEventHandler(this.sliderArea_MouseDown);
            this.sliderArea.MouseUp += new System.Windows.Forms.MouseEventHandler(this.sliderArea_MouseUp);
            // 
            // SliderControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer2);
            this.Controls.Add(this.timeCenter);
            this.Name = "SliderControl";
            this.Load += new System.EventHandler(this.CameraSlider_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.CameraSlider_Paint);
            this.Resize += new System.EventHandler(this.CameraSlider_Resize);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.contextMenu_slider.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scaleBar)).EndInit();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sliderArea)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ImageList buttonImageList;
        private System.Windows.Forms.Label timeCenter;
        private System.Windows.Forms.Label timeEnd;
        private System.Windows.Forms.TrackBar scaleBar;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label timeNow;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label timeStart;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.ContextMenuStrip contextMenu_slider;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_ShowLabel;
        private System.Windows.Forms.TextBox textBox_CursorTime;
        private System.Windows.Forms.Label label_CursorTime;
        private System.Windows.Forms.Button nextDataButton;
        private System.Windows.Forms.Button prevDataButton;
        private System.Windows.Forms.PictureBox sliderArea;
    }
}
