/*
 * A time-window slider. A PictureBox shows a span of fixed length, from one minute to six hours as
 * picked by scaleBar, divided into PLOT_COUNT plots, with tick marks, edge times and a draggable
 * cursor drawn into a fresh bitmap on each paint. startTimeDt and endTimeDt hold the window and
 * are always set together by SetTimeLabel from either end, while m_CursolPoint holds the cursor's
 * pixel. DoJump turns a time into that pixel, and GetCursolPlot with GetDateTimeFormPlot turns the
 * pixel back into a time. Dragging, the prev/next buttons and CursolJump move the cursor or shift
 * the window, and completed drags and button clicks raise CursolTimeChanged. Unless futureTimeFlg
 * is set, a drag or forward page that would pass the current clock is pulled back to prevTimeDt,
 * which is ten seconds before the cursor time taken at mouse-down or button click.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace Talsaro.App.Common
{
    /// <summary>
    /// 検索画面で設定する日時を指定するためのスライダー
    /// </summary>
    public partial class SliderControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// インスタンスを作成する
        /// </summary>
        public SliderControl()
        {
            InitializeComponent();
            // This runs before Load, so m_CursolWidth is still 0 here. The window below starts at
            // the current time on the designer's default scale (HR, one hour), and the cursor
            // lands at pixel 0, the window's left edge.
            m_SliderEnabled = true;

            // 現在時刻は画面に出さない。(他の時刻と範囲が重なることがあるので)
            timeNow.Visible = false;

            // スライダの開始位置に現在時刻を指定しておく
            SetStartTime(DateTime.Now);

            // カーソルを開始位置にジャンプする
            CursolJump(startTimeDt);
        }

        #region フィールド定義

        /// <summary>カーソル操作が可能か</summary>
        public bool m_SliderEnabled;

        /// <summary>カーソルの位置</summary>
        private Point m_CursolPoint;

        /// <summary>カーソルの幅</summary>
        private int m_CursolWidth;

        /// <summary>カーソルをクリックしているか</summary>
        private bool m_ClickCursol;

        /// <summary>カーソルを移動したか</summary>
        private bool m_MoveCursol;

        /// <summary>スライダの初期幅</summary>
        private int m_SliderWidthDefault;

        /// <summary>スライダの開始時刻</summary>
        private DateTime startTimeDt;

        /// <summary>スライダの終了時刻</summary>
        private DateTime endTimeDt;

        /// <summary>カーソルの時刻</summary>
        private DateTime nowTimeDt;

        /// <summary>将来時刻の選択を許可するか</summary>
        public bool futureTimeFlg;

        /// <summary>カーソルを戻すときの時刻</summary>
        private DateTime prevTimeDt;

        /// <summary>目盛りのラベル一覧</summary>
        private ArrayList labelList = new ArrayList();

        #endregion

        #region プロパティ定義

        /// <summary>
        /// カーソルが移動されたときに発生する。
        /// </summary>
        public event CursolTimeChangeEventHandler CursolTimeChanged;

        #endregion

        #region 定数定義

        /// <summary>
        /// スライダ全体を何プロットに分割するか
        /// </summary>
        public static int PLOT_COUNT = 1200;

        /// <summary>1分表示時の1プロット分のミリ秒数</summary>
        public static int PLOT_MIN = (60 * 1000) / PLOT_COUNT;

        /// <summary>30分表示時の1プロット分のミリ秒数</summary>
        public static int PLOT_30MIN = (30 * 60 * 1000) / PLOT_COUNT;

        /// <summary>1時間表示時の1プロット分のミリ秒数</summary>
        public static int PLOT_HOUR = (60 * 60 * 1000) / PLOT_COUNT;

        /// <summary>3時間表示時の1プロット分のミリ秒数</summary>
        public static int PLOT_3HOUR = (3 * 60 * 60 * 1000) / PLOT_COUNT;

        /// <summary>6時間表示時の1プロット分のミリ秒数</summary>
        public static int PLOT_6HOUR = (6 * 60 * 60 * 1000) / PLOT_COUNT;

        /// <summary>カーソルの時刻表示フォーマット</summary>
        public static string cursorLabelFormat = "MM/dd HH:mm:ss.fff";

        /// <summary>表示のスケールタイプ</summary>
        private enum SCALE_TYPE
        {
            /// <summary>
            /// Declaration order gives values 0 to 4, matching scaleBar's 0..4 range so its Value
            /// casts directly; the designer's starting value 2 is HR. m_ScaleInfo lists its rows in
            /// the same order.
            /// </summary>
            MIN,
            TH_MIN,
            HR,
            TH_HR,
            SI_HR
        }

        /// <summary>
        /// 目盛り情報構造体
        /// </summary>
        private struct SCALE_INFO
        {
            /// <summary>目盛り情報構造体の作成</summary>
            /// <param name="sType">対象のスケールタイプ</param>
            /// <param name="cLongLine">長い目盛を出す間隔</param>
            /// <param name="cShortLine">短い目盛を出す間隔</param>
            /// <param name="isLineSec">目盛の単位を秒とするか(falseは分)</param>
            /// <param name="interval">スライダの時間(秒)</param>
            /// <param name="timeFormat">実行時間のフォーマット</param>
            /// <param name="plotTime">スライダへの１ピクセルの移動を時間に換算したもの(ミリ秒)</param>
            public SCALE_INFO(SCALE_TYPE sType, int cLongLine, int cShortLine, bool isLineSec, int interval, string timeFormat, int plotTime)
            {
                // In every row plotTime equals interval * 1000 / PLOT_COUNT. For example, HR has
                // 3600 s * 1000 / 1200 = 3000 ms per plot, and MIN has 50 ms.
                this.scaleType = sType;
                this.cycleLongLine = cLongLine;
                this.cycleShortLine = cShortLine;
                this.islineSecond = isLineSec;
                this.interval = interval;
                this.timeFormat = timeFormat;
                this.plotTime = plotTime;
            }

            /// <summary>対象のスケールタイプ</summary>
            public SCALE_TYPE scaleType;
            /// <summary>長い目盛を出す間隔</summary>
            public int cycleLongLine;
            /// <summary>短い目盛を出す間隔</summary>
            public int cycleShortLine;
            /// <summary>目盛の単位を秒とするか(falseは分)</summary>
            public bool islineSecond;
            /// <summary>スライダの時間(秒)</summary>
            public int interval;
            /// <summary>実行時間のフォーマット</summary>
            public string timeFormat;
            /// <summary>スライダへの１ピクセルの移動を時間に換算したもの(ミリ秒)</summary>
            public int plotTime;
        }

        /// <summary>カーソル移動時の時間変更を伝えるために作成したデリゲート</summary>
        public delegate void CursolTimeChangeEventHandler(object sender, EventArgs e);

        /// <summary>カーソルをジャンプするために作成したデリゲート</summary>
        private delegate void DoCursolJumpDelegate(DateTime dt);
        /// <summary>時間のラベルを設定するために作成したデリゲート</summary>
        private delegate void DoSetTimerDelegate(DateTime dt, bool isStart);

        /// <summary>目盛りの情報</summary>
        private SCALE_INFO[] m_ScaleInfo =
        {
            new SCALE_INFO(SCALE_TYPE.MIN, 10, 1, true, 60, "MM/dd HH:mm:ss", PLOT_MIN),
            new SCALE_INFO(SCALE_TYPE.TH_MIN, 300, 30, true, 30*60, "MM/dd HH:mm:ss", PLOT_30MIN),
            new SCALE_INFO(SCALE_TYPE.HR, 10,  1, false, 60*60, "MM/dd HH:mm:ss", PLOT_HOUR),
            new SCALE_INFO(SCALE_TYPE.TH_HR, 30,  3, false, 3*60*60, "MM/dd HH:mm:ss", PLOT_3HOUR),
            new SCALE_INFO(SCALE_TYPE.SI_HR, 60,  6, false, 6*60*60, "MM/dd HH:mm:ss", PLOT_6HOUR),
        };

        #endregion

        #region プライベートメソッド

        /// <summary>目盛り情報の取得</summary>
        /// <remarks>
        /// m_ScaleInfo配列のどの要素かを調べ直してreturnする
        /// </remarks>
        /// <returns>現在のスケールの目盛り情報</returns>
        private SCALE_INFO GetScaleInfo()
        {
            // Linear search for the row whose scaleType matches scaleBar.Value; if none matches,
            // index stays 0 and the MIN row is returned.
            int index = 0;

            SCALE_TYPE setType = (SCALE_TYPE)scaleBar.Value;

            for (int i = 0; i < m_ScaleInfo.GetLength(0); i++)
            {
                if (setType == m_ScaleInfo[i].scaleType)
                {
                    index = i;
                    break;
                }
            }

            return m_ScaleInfo[index];
        }

        /// <summary>カーソルジャンプ</summary>
        private void DoJump(DateTime dt)
        {
            // Snaps a copy of dt to the scale's resolution before placing the cursor, but timeNow,
            // the text box and nowTimeDt keep the unsnapped dt. It only sets m_CursolPoint, so
            // callers repaint with Refresh.
            SCALE_TYPE type = (SCALE_TYPE)scaleBar.Value;
            DateTime nowTime = dt;

            switch (type)
            {
                case SCALE_TYPE.MIN:
                    // Rounds down to a 50 ms step, one MIN plot: 123 ms gives 50*(123/50) - 123 =
                    // -23, so 100 ms.
                    nowTime = nowTime.AddMilliseconds((50 * (nowTime.Millisecond / 50) - nowTime.Millisecond));
                    break;
                case SCALE_TYPE.TH_MIN:
                case SCALE_TYPE.HR:
                case SCALE_TYPE.TH_HR:
                case SCALE_TYPE.SI_HR:
                    // Coarser scales drop the milliseconds entirely.
                    nowTime = nowTime.AddMilliseconds(-1 * nowTime.Millisecond);
                    break;
                default:
                    break;
            }

            TimeSpan setTimeSpan = endTimeDt.Subtract(startTimeDt);

            TimeSpan subTime = nowTime.Subtract(startTimeDt);

            // The offset from startTimeDt is scaled to 0..PLOT_COUNT and floored; a time before
            // the window gives a negative plot, and one past it gives more than 1200. Example: in
            // a one-hour window, 30 minutes in gives 1,800,000 * 1200 / 3,600,000 = 600.
            double plot = subTime.TotalMilliseconds * PLOT_COUNT / setTimeSpan.TotalMilliseconds;
            plot = Math.Floor(plot);

            // カーソルの位置を表示
            int width = this.sliderArea.Width - m_CursolWidth * 2;
            // Plots map onto the slider width less two cursor widths, rounding up: with that width
            // at 600, plotWidth is 0.5 and plot 600 lands at pixel 300.
            double plotWidth = (double)(width) / (double)PLOT_COUNT;
            double ramWidth = plotWidth * plot;
            int nowWidth = (int)Math.Ceiling(ramWidth);

            // Only the Point type is reused here; both coordinates are overwritten, so after a
            // jump the cursor's Y is 0.
            Point point = prevDataButton.Location;
            point.X = nowWidth;
            point.Y = 0;
            m_CursolPoint = point;

            timeNow.Text = dt.ToString(cursorLabelFormat);
            nowTimeDt = dt;

            // カーソルの時刻を、テキスト表示ビューに表示
            this.textBox_CursorTime.Text = timeNow.Text;
        }

        /// <summary>時間のラベルの設定</summary>
        private void SetTimeLabel(DateTime dt, bool isStart)
        {
            // Marshals to the UI thread with a blocking Invoke, since the method writes control
            // text and repaints; the re-entered call then does the work.
            if (this.InvokeRequired)
            {
                this.Invoke(new DoSetTimerDelegate(SetTimeLabel), new object[] { dt, isStart });
                return;
            }

            // Rebuilds the whole window from one end: isStart true anchors dt as the left edge,
            // false as the right edge, and the other edges follow from the scale's interval.
            SCALE_TYPE type = (SCALE_TYPE)scaleBar.Value;
            DateTime time = dt;
            DateTime time2 = dt;


            DateTime time3 = dt;

            switch (type)
            {
                // The anchored edge is snapped as in DoJump: 50 ms steps on MIN, whole seconds
                // otherwise. The end branch reads time.Millisecond, which equals time3's because
                // both start as dt.
                case SCALE_TYPE.MIN:
                    if (isStart)
                    {
                        time = time.AddMilliseconds((50 * (time.Millisecond / 50) - time.Millisecond));
                    }
                    else
                    {
                        time3 = time3.AddMilliseconds((50 * (time.Millisecond / 50) - time.Millisecond));
                    }
                    break;
                case SCALE_TYPE.TH_MIN:
                case SCALE_TYPE.HR:
                case SCALE_TYPE.TH_HR:
                case SCALE_TYPE.SI_HR:
                    if (isStart)
                    {
                        time = time.AddMilliseconds(-1 * time.Millisecond);
                    }
                    else
                    {
                        time3 = time3.AddMilliseconds(-1 * time.Millisecond);
                    }
                    break;
                default:
                    break;
            }

            SCALE_INFO info = GetScaleInfo();

            if (isStart)
            {
                // Example on HR (interval 3600 s): a start of 10:15:30.250 becomes 10:15:30.000,
                // with center 10:45:30 and end 11:15:30. Every interval is even, so interval / 2
                // is exact.
                time2 = time.AddSeconds(info.interval / 2);
                time3 = time.AddSeconds(info.interval);
            }
            else
            {
                // Anchoring the end runs backwards: an end of 11:15:30 on HR gives center 10:45:30
                // and start 10:15:30.
                time2 = time3.AddSeconds(-1 * ( info.interval / 2 ));
                time = time3.AddSeconds(-1 * info.interval);
            }

            this.timeStart.Text = time.ToString(info.timeFormat);
            this.timeCenter.Text = time2.ToString(info.timeFormat);
            this.timeEnd.Text = time3.ToString(info.timeFormat);

            // After this the span always equals the scale interval; DoJump, WriteLine and
            // GetDateTimeFormPlot all divide by it.
            startTimeDt = time;
            endTimeDt = time3;

            // Repaints only splitContainer1, whose Panel1 Paint handler redraws the slider bitmap
            // with the new window.
            this.splitContainer1.Refresh();
        }

        #endregion

        /// <summary>始点時刻のセット</summary>
        public void SetStartTime(DateTime dt)
        {
            SetTimeLabel(dt, true);
        }

        /// <summary>終点時刻のセット</summary>
        public void SetEndTime(DateTime dt)
        {
            SetTimeLabel(dt, false);
        }

        /// <summary>カーソル移動不可設定</summary>
        public void SliderEnabled(bool enableVal)
        {
            // The mouse and button handlers check m_SliderEnabled themselves, and disabling the
            // buttons also greys them out. scaleBar_Scroll and the context menu do not check the
            // flag.
            m_SliderEnabled = enableVal;

            this.prevDataButton.Enabled = m_SliderEnabled;
            this.nextDataButton.Enabled = m_SliderEnabled;
        }

        /// <summary>指定しているカーソルの位置の時間を取得する</summary>
        public DateTime GetCursolTime()
        {
            // Reads the time from the cursor's pixel rather than nowTimeDt, so the result carries
            // plot rounding: on a one-hour window each plot is 3 s.
            return GetDateTimeFormPlot(m_CursolPoint);
        }

        /// <summary>カーソル ジャンプ</summary>
        /// <param name="dt">対象の時刻</param>
        public void CursolJump(DateTime dt)
        {
            // Same blocking Invoke to the UI thread as SetTimeLabel.
            if (this.InvokeRequired)
            {
                this.Invoke(new DoCursolJumpDelegate(CursolJump), new object[] { dt });

                return;
            }

            // There are three cases against endTimeDt. An earlier time keeps the window or rewinds
            // it, a later time moves the window forward, and a time exactly equal to endTimeDt
            // changes nothing.
            int cursolJump = dt.CompareTo(this.endTimeDt);

            if (cursolJump == -1)
            {
                // カーソルが表示されている
                if (dt.CompareTo(this.startTimeDt) == -1)
                {
                    // A time before the window becomes its new right edge, so the window is the
                    // interval ending at dt and the cursor sits at the right end.
                    SetTimeLabel(dt, false);
                }

                // For a time already inside the window, only the cursor moves.
                DoJump(dt);
                this.Refresh();
            }
            else if (cursolJump == 1)
            {
                // ジャンプ
                SetTimeLabel(dt, false);
                // For a time past the window, the window is rebuilt to end at dt, putting the
                // cursor at the right edge.
                DoJump(dt);
                this.Refresh();
            }
        }

        /// <summary>スライダの時間の取得</summary>
        /// <param name="setPlot">カーソルの位置（座標）</param>
        /// <returns>カーソルの時刻</returns>
        private DateTime GetDateTimeFormPlot(Point setPlot)
        {
            // Inverse of DoJump: the plot index times one plot's share of the window. On HR, plot
            // 600 gives 3,600,000 / 1200 * 600 = 1,800,000 ms, which is 30 minutes after
            // startTimeDt.
            int plot = GetCursolPlot(setPlot);
            TimeSpan setTimeSpan = endTimeDt.Subtract(startTimeDt);

            double period = setTimeSpan.TotalMilliseconds / PLOT_COUNT * plot;

            DateTime dt = startTimeDt.AddMilliseconds(period);

            return dt;
        }


        /// <summary>カーソルの位置の取得</summary>
        /// <param name="setPlot">カーソルの位置</param>
        /// <returns>カーソルの位置をプロット数で返す</returns>
        private int GetCursolPlot(Point setPlot)
        {
            int width = this.sliderArea.Width- m_CursolWidth * 2;
            double plotWidth = (double)(width) / (double)PLOT_COUNT;
            double ramWidth = setPlot.X / plotWidth;
            // Rounds up, so a pixel between plot boundaries counts as the next plot: with
            // plotWidth 0.5, pixel 300 gives plot 600 and pixel 301 gives 602.
            int plot = (int)Math.Ceiling(ramWidth);

            return plot;
        }

        private void CameraSlider_Paint(object sender, PaintEventArgs e)
        {
            // Paint on the whole control rebuilds the slider bitmap, as does Paint on
            // splitContainer1.Panel1.
            DrawSlider();
        }

        /// <summary>
        /// スライダの描画
        /// </summary>
        private void DrawSlider()
        {

            //全体の再描画
            Bitmap canvas = new System.Drawing.Bitmap(this.sliderArea.Width, this.sliderArea.Height);
            // Renders into a new bitmap the size of sliderArea and then swaps it in as the
            // PictureBox image, so each paint replaces the previous frame rather than drawing on
            // screen directly.
            Graphics g = Graphics.FromImage(canvas);
            // The gradient band is inset by one cursor width on each side and by 2 px at top and
            // bottom.
            Rectangle gradientRect = new Rectangle(
                m_CursolWidth,
                2,
                this.sliderArea.Width - m_CursolWidth * 2,
                this.sliderArea.Height - 4);

            System.Drawing.Drawing2D.LinearGradientBrush lgb = new System.Drawing.Drawing2D.LinearGradientBrush(
                gradientRect, Color.Black, Color.Gray, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            lgb.GammaCorrection = true;
            g.FillRectangle(lgb, gradientRect);
            lgb.Dispose();

            //ベース線
            this.WriteBaseLine(g);

            //カーソル
            Pen canPen = new Pen(Color.Silver, 1F);
            // The cursor is a box m_CursolWidth wide and the full height, drawn at m_CursolPoint,
            // filled silver-to-black from its center and outlined in red.
            Rectangle rect = new Rectangle(
                m_CursolPoint.X,
                m_CursolPoint.Y,
                m_CursolWidth,
                this.sliderArea.Height - 1);
            System.Drawing.Drawing2D.GraphicsPath drawPath = new System.Drawing.Drawing2D.GraphicsPath();
            drawPath.AddRectangle(rect);
            System.Drawing.Drawing2D.PathGradientBrush dwBrush = new System.Drawing.Drawing2D.PathGradientBrush(drawPath);
            dwBrush.CenterColor = Color.Silver;  //中心点の色
            dwBrush.SurroundColors = new Color[] { Color.Black };//周辺の色
            canPen.Color = Color.Red;
            canPen.Width = 1;
            g.FillRectangle(dwBrush, rect);
            g.DrawRectangle(canPen, rect);

            //カーソルの右側に時刻を表示
            Point setP = m_CursolPoint;

            // The timeNow label goes to the right of the cursor unless it would pass the slider's
            // right edge, in which case it moves to the cursor's left; its Y is fixed at 20.
            if ((setP.X + m_CursolWidth + this.timeNow.Width) > this.sliderArea.Width)
            {
                setP.X -= this.timeNow.Width;
            }
            else
            {
                setP.X += m_CursolWidth;
            }

            setP.Y = 20;
            this.timeNow.Location = setP;

            // Edge times are painted at the top corners from the timeStart and timeEnd label text;
            // the end time is right-aligned using timeEnd's width.
            g.DrawString(this.timeStart.Text, this.timeStart.Font, Brushes.White, 0, 4);
            g.DrawString(this.timeEnd.Text, this.timeEnd.Font, Brushes.White, this.sliderArea.Width - this.timeEnd.Width, 4);


            g.Dispose();
            canPen.Dispose();
            lgb.Dispose();
            dwBrush.Dispose();

            // The old image is disposed only after the new one is assigned, so the PictureBox does
            // not keep a disposed image.
            Image oldImage = this.sliderArea.Image;
            this.sliderArea.Image = canvas;
            if (oldImage != null)
            {
                oldImage.Dispose();
            }
        }

        /// <summary>補助線の描画</summary>
        private void WriteBaseLine(System.Drawing.Graphics g)
        {
            // While the cursor is held, labels in labelList stay in place; otherwise they are
            // removed from Panel2 and the list is emptied.
            if (!m_ClickCursol)
            {
                for (int i = 0; i < labelList.Count; i++)
                {
                    this.splitContainer1.Panel2.Controls.Remove((Label)labelList[i]);
                }
                labelList.Clear();
            }

            SCALE_INFO setInfo = GetScaleInfo();
            int setLongCycle = setInfo.cycleLongLine;
            int setShortCycle = setInfo.cycleShortLine;
            bool setIsLineSec = setInfo.islineSecond;

            // If sliderArea is wider than it was at Load, tick cycles shrink by the width ratio,
            // giving denser ticks. The short cycle is then lowered until it divides the long one.
            // Example on SI_HR (60, 6) at four times the width: ceil(15) = 15 and ceil(1.5) = 2;
            // since 15 % 2 = 1, short becomes 1.
            if (m_SliderWidthDefault < this.sliderArea.Width)
            {
                double plotDouble = (double)sliderArea.Width / m_SliderWidthDefault;
                setLongCycle = Convert.ToInt32(Math.Ceiling(setLongCycle / plotDouble));
                setShortCycle = Convert.ToInt32(Math.Ceiling(setShortCycle / plotDouble));
                while (setLongCycle % setShortCycle > 0)
                {
                    setShortCycle--;
                }
            }

            // Long ticks at half the height carry time labels.
            WriteLine(g, this.sliderArea.Height / 2, setLongCycle, setIsLineSec, true);

            // A middle tick every half long cycle is added when long/short is even. On HR, 10/1
            // gives 9 % 2 = 1, so there is a tick every 5 minutes; the scaled 15/1 above gives 14
            // % 2 = 0 and no middle ticks.
            if ((setLongCycle / setShortCycle - 1) % 2 == 1)
            {
                WriteLine(g, this.sliderArea.Height / 3, setLongCycle / 2, setIsLineSec, false);
            }
            // Short ticks at a quarter of the height.
            WriteLine(g, this.sliderArea.Height / 4, setShortCycle, setIsLineSec, false);
        }

        /// <summary>補助線の描画</summary>
        private void WriteLine(
            System.Drawing.Graphics g,
            int writeLineHeight,
            int setScale,
            bool isSecond,
            bool doSetLabel)
        {
            // Each call first redraws the same horizontal baseline one timeEnd height above the
            // bottom. It then draws ticks every setScale seconds or minutes, from the first
            // aligned time after startTimeDt until endTimeDt.
            TimeSpan setTimeSpan = endTimeDt.Subtract(startTimeDt);
            int width = this.sliderArea.Width - m_CursolWidth * 2;

            double plotWidth = (double)(width) / (double)PLOT_COUNT;

            Pen drawPen = new Pen(Color.Silver, 1);

            Point startPoint = new Point(0, this.sliderArea.Height - this.timeEnd.Height);
            Point downPoint = new Point(this.sliderArea.Width, this.sliderArea.Height - this.timeEnd.Height);
            g.DrawLine(drawPen, startPoint, downPoint);

            DateTime dt = startTimeDt;
            if (isSecond)
            {
                // The first tick is the next multiple of setScale past the start's second, with
                // milliseconds cleared: 10:15:27.300 with 10 s gives 10:15:30.000. A start already
                // on a multiple advances a whole step, so no tick sits on startTimeDt.
                dt = dt.AddSeconds(setScale - dt.Second % setScale);
                dt = dt.AddMilliseconds(-1 * dt.Millisecond);
            }
            else
            {
                // The minute branch clears seconds but not milliseconds; on the minute scales
                // SetTimeLabel has already cleared those.
                dt = dt.AddMinutes(setScale - dt.Minute % setScale);
                dt = dt.AddSeconds(-1 * dt.Second);
            }

            while (dt.CompareTo(endTimeDt) == -1)
            {
                DateTime dt2 = dt;
                TimeSpan subTime = dt2.Subtract(startTimeDt);

                // Same time-to-pixel mapping as DoJump, except that the plot is not floored.
                double plot = subTime.TotalMilliseconds * PLOT_COUNT / setTimeSpan.TotalMilliseconds;

                double ramWidth = plotWidth * plot;
                int nowWidth = (int)Math.Ceiling(ramWidth);

                startPoint.X = nowWidth;
                downPoint.X = nowWidth;
                startPoint.Y = this.sliderArea.Height - (writeLineHeight + this.timeEnd.Height);
                downPoint.Y = this.sliderArea.Height;

                // Labelled ticks run to the bottom edge and get their time ("HH:mm:ss" on second
                // scales, "HH:mm" otherwise) drawn at their x from the baseline down. Unlabelled
                // ticks stop at the baseline.
                if (doSetLabel)
                {
                    Label reallyCameraTime = new Label();
                    string setFormat = "HH:mm";
                    if (isSecond)
                    {
                        setFormat = "HH:mm:ss";
                    }

                    reallyCameraTime.Name = dt2.ToString(setFormat);
                    reallyCameraTime.AutoSize = true;
                    reallyCameraTime.Text = dt2.ToString(setFormat);
                    Font drawFont = this.timeStart.Font;

                    g.DrawString(
                        reallyCameraTime.Text,
                        drawFont,
                        Brushes.White,
                        startPoint.X,
                        this.sliderArea.Height - this.timeEnd.Height);
                }
                else
                {
                    downPoint.Y -= this.timeEnd.Height;
                }

                // 実処理
                g.DrawLine(drawPen, startPoint, downPoint);

                if (isSecond)
                {
                    dt = dt.AddSeconds(setScale);
                }
                else
                {
                    dt = dt.AddMinutes(setScale);
                }
            }

            drawPen.Dispose();
        }

        private void CameraSlider_Load(object sender, EventArgs e)
        {
            // Reserves 3 px on each side for the cursor: sliderArea moves right by 3 and shrinks
            // by 6. The resulting width is the baseline WriteBaseLine compares against when
            // sliderArea later grows.
            m_CursolWidth = 3;

            Point point = this.sliderArea.Location;
            point.X += 3;
            this.sliderArea.Location = point;

            this.sliderArea.Width = this.sliderArea.Width - 6;

            m_ClickCursol = false;
            m_MoveCursol = false;

            m_SliderWidthDefault = this.sliderArea.Width;
        }

        private void sliderArea_MouseDown(object sender, MouseEventArgs e)
        {
            // 入力不可ならば、ドラッグ開始しない
            if (!m_SliderEnabled)
            {
                return;
            }

            // Only a press within the cursor's x span starts a drag.
            if (e.X >= m_CursolPoint.X && e.X <= m_CursolPoint.X + m_CursolWidth)
            {
                m_ClickCursol = true;
            }
            // Every enabled press sets prevTimeDt, even one off the cursor: it is the cursor's
            // time minus 10 s, the place a drag into the future is sent back to.
            TimeSpan setSpan = new TimeSpan(0, 0, 10);
            prevTimeDt = GetDateTimeFormPlot(m_CursolPoint) - setSpan;
        }

        private void sliderArea_MouseMove(object sender, MouseEventArgs e)
        {
            // 入力不可ならば、ドラッグによるカーソル変更を行わない
            if (!m_SliderEnabled)
            {
                return;
            }

            // Dragging only acts within 0..width-2*cursorWidth; moves outside that range are
            // ignored, and the cursor stays at its last position.
            if (m_ClickCursol)
            {
                if ((e.X >= 0) && e.X <= (this.sliderArea.Width - m_CursolWidth * 2))
                {
                    m_CursolPoint.X = e.X;
                    m_MoveCursol = true;

                    DateTime dt = GetDateTimeFormPlot(m_CursolPoint);

                    DateTime nowDt = DateTime.Now;
                    //将来時刻の選択不可オプション
                    if (!(this.futureTimeFlg) && dt.CompareTo(nowDt) > 0)
                    {
                        //カーソル戻すだけ
                        dt = prevTimeDt;
                        // The time is past the clock and future times are disallowed: DoJump moves
                        // m_CursolPoint back to prevTimeDt, undoing the X just set, and shows that
                        // time.
                        DoJump(prevTimeDt);
                    }
                    else
                    {
                        // Otherwise the labels show the unrounded time read from the pixel.
                        timeNow.Text = dt.ToString(cursorLabelFormat);
                        nowTimeDt = dt;

                        // カーソルの時刻を、テキスト表示ビューに表示
                        this.textBox_CursorTime.Text = timeNow.Text;
                    }

                    this.Refresh();
                }
            }
            else
            {
                // 入力可能ならば、カーソルの表示判定
                if ((e.X >= m_CursolPoint.X) && e.X <= (m_CursolPoint.X + m_CursolWidth))
                {
                    // When not dragging, the hand pointer marks hovering over the cursor.
                    this.Cursor = Cursors.Hand;
                }
                else
                {
                    this.Cursor = Cursors.Default;
                }
            }

        }

        private void sliderArea_MouseUp(object sender, MouseEventArgs e)
        {
            // 入力不可ならば、カーソルの移動などのイベント発生をさせない
            if (!m_SliderEnabled)
            {
                return;
            }

            // The time is read again from the final pixel with the same future check.
            // CursolTimeChanged fires after any moved drag, including one sent back to prevTimeDt;
            // a click without movement raises nothing.
            if (m_MoveCursol)
            {
                DateTime setTime = GetDateTimeFormPlot(m_CursolPoint);

                DateTime nowDt = DateTime.Now;
                //将来時刻の選択不可オプション
                if (!(this.futureTimeFlg) && setTime.CompareTo(nowDt) > 0)
                {
                    //カーソルもどすだけ
                    setTime = prevTimeDt;
                    DoJump(prevTimeDt);
                }
                else
                {
                    timeNow.Text = setTime.ToString(cursorLabelFormat);
                    nowTimeDt = setTime;

                    // カーソルの時刻を、テキスト表示ビューに表示
                    this.textBox_CursorTime.Text = timeNow.Text;
                }

                if (this.CursolTimeChanged != null)
                {
                    this.CursolTimeChanged(this, new EventArgs());
                }
            }

            // Drag state is always cleared here, whether or not the cursor was grabbed.
            m_ClickCursol = false;
            m_MoveCursol = false;

            this.Cursor = Cursors.Default;
        }

        private void sliderArea_MouseLeave(object sender, EventArgs e)
        {
            // 入力不可ならば、マウスのカーソルを変更するだけ
            if (!m_SliderEnabled)
            {
                // While the slider is enabled, leaving the area keeps the current pointer.
                this.Cursor = Cursors.Default;
                return;
            }
        }

        private void prevDataButton_Click(object sender, EventArgs e)
        {
            // 入力不可ならば、ボタンのクリック時のイベントを発生させない
            if (!m_SliderEnabled)
            {
                return;
            }

            // Pages back one interval: the old start becomes the new end, and the cursor goes to
            // that end, at the right edge.
            SetEndTime(this.startTimeDt);

            DoJump(endTimeDt);
            this.Refresh();

            // Every enabled click raises the event.
            if (this.CursolTimeChanged != null)
            {
                this.CursolTimeChanged(this, new EventArgs());
            }
        }

        private void nextDataButton_Click(object sender, EventArgs e)
        {
            // 入力不可ならば、ボタンのクリック時のイベントを発生させない
            if (!m_SliderEnabled)
            {
                return;
            }

            // prevTimeDt is refreshed here too, to 10 s before the cursor time.
            TimeSpan setSpan = new TimeSpan(0, 0, 10);
            prevTimeDt = GetDateTimeFormPlot(m_CursolPoint) - setSpan;

            // If futureTimeFlg is false and the current window already ends after now, the window
            // stays and the cursor moves 10 s back instead. Otherwise the old end becomes the new
            // start and the cursor goes to the left edge. The event fires in both cases.
            DateTime nowDt = DateTime.Now;
            //将来時刻の選択不可オプション
            if (!(this.futureTimeFlg) && endTimeDt.CompareTo(nowDt) > 0)
            {
                //カーソルもどすだけ
                DoJump(prevTimeDt);
            }
            else
            {
                SetStartTime(this.endTimeDt);

                DoJump(startTimeDt);
            }
            this.Refresh();

            if (this.CursolTimeChanged != null)
            {
                this.CursolTimeChanged(this, new EventArgs());
            }
        }

        private void scaleBar_Scroll(object sender, EventArgs e)
        {
            // Keeps the cursor's pixel and time fixed while the scale changes. The plot and time
            // are read with the old window, then the new window starts plotTime * plot earlier.
            // Example: with the cursor at plot 600 at 10:30:00, switching to MIN (50 ms per plot)
            // gives 10:29:30 to 10:30:30, and plot 600 still reads 10:30:00.
            int plot = GetCursolPlot(m_CursolPoint);
            DateTime nowTime = GetDateTimeFormPlot(m_CursolPoint);

            DateTime startTime = nowTime;

            SCALE_INFO setInfo = GetScaleInfo();

            SetTimeLabel(startTime.AddMilliseconds(-1 * setInfo.plotTime * plot), true);
        }

        private void CameraSlider_Resize(object sender, System.EventArgs e)
        {
            // Recomputes the cursor pixel for the new width from nowTimeDt, so the cursor keeps
            // its time rather than its pixel.
            DoJump(nowTimeDt);
        }

        private void splitContainer1_Panel1_Paint(object sender, PaintEventArgs e)
        {
            DrawSlider();
        }

        private void contextMenu_slider_Opened(object sender, EventArgs e)
        {
            // The menu item's text follows timeNow's current visibility and is looked up by
            // resource key each time the menu opens.
            if (this.timeNow.Visible)
            {
                this.ToolStripMenuItem_ShowLabel.Text = CommonMessageUtil.GetCommonResString("CAM_SLIDER_HIDE_LBL");
            }
            else
            {
                this.ToolStripMenuItem_ShowLabel.Text = CommonMessageUtil.GetCommonResString("CAM_SLIDER_SHOW_LBL");
            }
        }

        private void ToolStripMenuItem_ShowLabel_Click(object sender, EventArgs e)
        {
            // Toggles the cursor time label, which the constructor hides.
            this.timeNow.Visible = !(this.timeNow.Visible);
        }
    }
}
