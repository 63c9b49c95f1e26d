using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using Startup;
using ChineseLunar;

namespace MyControl
{
    public class VistaCalendar:UserControl
    {
        /// <summary>
        /// 皮肤风格
        /// </summary>
        public enum VistaCalendarStyle
        {
            Default,
            Red,
            Purple,
            Green,
            Gray,
            Brown,
            Blue,
        }
       
        #region 公有
        /// <summary>
        /// 新风格
        /// </summary>
        public VistaCalendarStyle Style
        {
            get { return _mStyle; }
            set
            {
               
                _mStyle = value;              
                Invalidate();
            }
        }
        #endregion
        #region 私有
        Timer timertick = new Timer();
        /// <summary>
        /// 触发
        /// </summary>
        bool mbTriggered = true;
        /// <summary>
        /// 今天日期
        /// </summary>
        private DateTime dtNow;
        private string mtextDate;
        private string mtextDay;
        private string mtextWeekday;
        private string mtextLunar;
        /// <summary>
        /// fontSmall is for the date and weekday lines, fontBig for the day digits, and fontInfo
        /// for the lunar line.
        /// </summary>
        private Font fontSmall = new Font(Resources2.StringTable.GetString(6288), 9);
        private Font fontBig = new Font(Resources2.StringTable.GetString(6288), 46);
        private Font fontInfo = new Font(Resources2.StringTable.GetString(6288), 7.5f);
       
       
        private VistaCalendarStyle _mStyle = VistaCalendarStyle.Blue;

        /// <summary>
        /// 绘制区域
        /// </summary>
        private CustomRectangle _RectangleLocation = new CustomRectangle();
        #endregion


        public VistaCalendar()
        {
            InliningProbe.Probe();
           
            InitializeComponent();
            Initial();
        }
        
        /// <summary>
        /// 初始化数据
        /// </summary>
        private void Initial()
        {
            // dtNow must be set before RefreshData, which builds every display string from it.
            dtNow = DateTime.Today;
            RefreshData();

            // 6000 ms. OnTimerTick explains why a coarse poll is enough.
            timertick.Interval = 6000;
            timertick.Enabled = true;
            timertick.Tick += new EventHandler(OnTimerTick);

            this.BackColor = Color.Transparent;
            this.DoubleBuffered = true;//双缓冲，避免闪烁

            this.Paint += new PaintEventHandler(OnPaint);
            this.Resize += new EventHandler(OnResize);
        }

        /// <summary>
        /// 每6秒刷新一次触发器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTimerTick(object sender, EventArgs e)
        {
            // Polls every 6 s instead of firing at midnight, so a new day appears within about 6
            // seconds after the date changes. Ticks within the same day rebuild and repaint
            // nothing.
            if (mbTriggered)
            {

                if (dtNow != DateTime.Today)
                {
                    dtNow = DateTime.Today;
                   
                    RefreshData();

                    Invalidate();//再次触发


                }

            }
        }

        /// <summary>
        /// 刷新显示数据
        /// </summary>
        private void RefreshData()
        {
            //公历
            mtextDate = dtNow.Year.ToString() + Resources2.StringTable.GetString(6300) + dtNow.Month.ToString() + Resources2.StringTable.GetString(6310);
            mtextDay = dtNow.Day.ToString();
            mtextWeekday = WeekDayName(dtNow);

            //农历
            LunarDate lunar = new LunarDate(dtNow);
            // The lunar line reads as year name, zodiac animal, month and day, and reuses the
            // separators from the Gregorian date line.
            this.mtextLunar = lunar.GanzhiYear;
            this.mtextLunar += lunar.ZodiacAnimal + Resources2.StringTable.GetString(6300);
            this.mtextLunar += lunar.ChineseMonth + Resources2.StringTable.GetString(6310);
            this.mtextLunar += lunar.ChineseDay;

        }

        /// <summary>
        /// 返回周几
        /// </summary>
        /// <param name="Date"></param>
        /// <returns></returns>
        private string WeekDayName(DateTime Date)
        {
            string ret;

            int dayOfWeek = (int)Date.DayOfWeek;
            // Sunday is the only DayOfWeek value not tested, so it takes the final else branch.
            if (dayOfWeek == (int)DayOfWeek.Monday)
                ret = Resources2.StringTable.GetString(6316);
            else if (dayOfWeek == (int)DayOfWeek.Tuesday)
                ret = Resources2.StringTable.GetString(6328);
            else if (dayOfWeek == (int)DayOfWeek.Wednesday)
                ret = Resources2.StringTable.GetString(6340);
            else if (dayOfWeek == (int)DayOfWeek.Thursday)
                ret = Resources2.StringTable.GetString(6352);
            else if (dayOfWeek == (int)DayOfWeek.Friday)
                ret = Resources2.StringTable.GetString(6364);
            else if (dayOfWeek == (int)DayOfWeek.Saturday)
                ret = Resources2.StringTable.GetString(6376);
            else
                ret = Resources2.StringTable.GetString(6388);


            return ret;
        }



        /// <summary>
        /// 控件的位置
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CustomRectangle PositionRect
        {
            get { return _RectangleLocation; }
            set { _RectangleLocation = value; }
        }

        private void OnResize(object sender, EventArgs e)
        {
            // PositionRect has a public setter, so the rectangle can be null here.
            if (_RectangleLocation == null)
                _RectangleLocation = new CustomRectangle();
            // The drawing rectangle takes the background bitmap's size, not the control's. The
            // Invalidate below repaints the whole control so the image moves to its new centre.
            _RectangleLocation.Width = res.Width;
            _RectangleLocation.Height = res.Height;
            // Centres the image in the client area and clamps the offset to 0 when the control is
            // smaller than the image. For example, a client 300 wide with an image 200 wide gives
            // Left = 50, and a client 150 wide gives Left = 0.
            _RectangleLocation.Top = this.ClientSize.Height < res.Height ? 0 : (this.ClientSize.Height - res.Height) / 2;
            _RectangleLocation.Left = this.ClientSize.Width < res.Width ? 0 : (this.ClientSize.Width - res.Width) / 2;

            //根据控件大小绘制背景图像，设定居中

            Invalidate();//不然无法倍放
        }


        /// <summary>
        /// 白色刷
        /// </summary>
        /// <returns></returns>
        internal SolidBrush Whitebrush
        {
            get
            {
                return whiteBrush;
            }
        }
        private SolidBrush whiteBrush = new SolidBrush(Color.White);
        private void OnPaint(object sender, PaintEventArgs e)
        {
            // ClearType is used for the three small lines. The hint stays in force until changed,
            // so they must be drawn before the switch for the large day digits.
            e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            // The background goes first. Every string below is placed by offsets from the same
            // rectangle, so the text follows the image wherever it is centred.
            e.Graphics.DrawImage(res, _RectangleLocation.ToRectangle());

          


            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;


            //------画字体   时间
            //年，月份
            e.Graphics.DrawString(mtextDate, fontSmall, Whitebrush, new Rectangle(_RectangleLocation.X + 10, _RectangleLocation.Y + 20, _RectangleLocation.Width - 20, 15), sf);


            //星期几
            e.Graphics.DrawString(mtextWeekday, fontSmall, Whitebrush, new Rectangle(_RectangleLocation.X + 10, _RectangleLocation.Y + 90, _RectangleLocation.Width - 20, 15), sf);


            //农历
            e.Graphics.DrawString(mtextLunar, fontInfo, Whitebrush, new Rectangle(_RectangleLocation.X + 3, _RectangleLocation.Y + 97, _RectangleLocation.Width, 30), sf);


            //今日  号，以抗据齿的消除
            e.Graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
            e.Graphics.DrawString(mtextDay, fontBig, Whitebrush, new Rectangle(_RectangleLocation.X + 10, _RectangleLocation.Y + 39, _RectangleLocation.Width - 20, 52), sf);
            sf.Dispose();
        }

        /// <summary>
        /// 获取资源图像
        /// </summary>
        internal Bitmap res
        {
            get
            {
                return resBitmap;
            }
        }
        private Bitmap resBitmap = MyControl.Properties.Resources.GetBitmap();

        #region Component Designer generated code
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                timertick.Dispose();
                fontSmall.Dispose();
                fontBig.Dispose();
                fontInfo.Dispose();
                whiteBrush.Dispose();
                resBitmap.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            // 
            // VistaCalendar
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
