namespace CalWidget;
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using ELLADOR;

#region Calendar
/// <summary>
/// Calendar 控件的摘要说明。
/// </summary>
public class Calendar : System.Windows.Forms.Control
{
    private System.Windows.Forms.VScrollBar vScrollBar1;
    private CalContent cc;
    private CalTitle ct;
    /// <summary>
    /// The calendar sources of this Calendar; each instance has its own list.
    /// </summary>
    public ArrayList cd;
    private uint hoursViewed;

    /// <summary>
    /// 为 CalendarChanged 事件定义了事件处理程序委托。
    /// </summary>
    [Category("ELLADOR"), Description("日历控件改变时引发")]
    public event System.EventHandler CalendarChanged;

    /// <summary>
    /// 为 StyleChanged 事件定义了事件处理程序委托。
    /// </summary>
    [Category("ELLADOR"), Description("日历类型改变时引发")]
    public event System.EventHandler StyleChanged;

    /// <summary>
    /// 为 DateChanged 事件定义了事件处理程序委托。
    /// </summary>
    [Category("ELLADOR"), Description("日历事件改变时引发")]
    public event System.EventHandler DateChanged;

    public Calendar()
    {
        cd = new ArrayList();
        hoursViewed = 12;

        vScrollBar1 = new VScrollBar();
        vScrollBar1.ValueChanged += new System.EventHandler(VScrollBar1ValueChanged);
        Controls.Add(vScrollBar1);
        cc = new CalContent();
        ct = new CalTitle();
        Controls.Add(cc);
        Controls.Add(ct);
        Resize += new System.EventHandler(CalendarResize);
        cc.KeyDown += new System.Windows.Forms.KeyEventHandler(CcKeyDown);
        cc.DateChanged += new System.EventHandler(CCDateChanged);
        cc.CalendarChanged += new System.EventHandler(CCCalendarChanged);
        ct.StyleChanged += new System.EventHandler(CTStyleChanged);
        // Title and content keep references to each other. Both links are set after the child
        // controls are created.
        ct.DefineContent(cc);
        cc.DefineTitle(ct);
    }
    /// <summary>
    /// 添加1个日程表类型
    /// </summary>
    /// <returns></returns>
    public CalData NewCalData()
    {
        CalData data = new CalData();
        // The new source is already in this Calendar's list when it is returned. Entries added to
        // it show after UpdateCalendar is called.
        cd.Add(data);
        return data;
    }
    /// <summary>
    /// 删除1个日程表类型
    /// </summary>
    /// <param name="data"></param>
    public void RemoveCalendar(CalData data)
    {
        cd.Remove(data);
        UpdateCalendar();
    }

    /// <summary>
    /// 日历事件源
    /// </summary>
    [Category("ELLADOR"), Description("日历事件控件的内容")]
    public ArrayList CalendarData
    {
        get
        {
            return cd;
        }
    }
    /// <summary>
    /// 日历当前所在的日期
    /// </summary>
    [Category("ELLADOR"), Description("当前显示的日期")]
    public DateTime Date
    {
        get
        {
            return cc.Date;
        }
        set
        {
            cc.Date = value;
            // The title is refreshed because its day labels depend on the date.
            ct.UpdateCalendar(true);
        }
    }
    /// <summary>
    /// 周的首天日期,0-6
    /// </summary>
    [Category("ELLADOR"), Description("周的首天日期")]
    public uint FirstDayOfWeek
    {
        get
        {
            return cc.FirstDayOfWeek;
        }
        set
        {
            // The content and the title must agree on the week start, so both are set.
            cc.FirstDayOfWeek = value;
            ct.FirstDayOfWeek = value;
        }
    }
    /// <summary>
    /// 1星期为5天还是7天
    /// 只在HalfDay有效
    /// </summary>
    [Category("ELLADOR"), Description("1星期为5天还是7天")]
    public int DaysByWeek
    {
        get
        {
            return cc.DaysByWeek;
        }
        set
        {
            int days = value;
            // Any value other than 5 becomes 7, so only five- or seven-day weeks are used.
            if (days != 5) days = 7;
            cc.DaysByWeek = days;
            ct.DaysByWeek = days;
        }
    }
    /// <summary>
    /// 日开始时间,0-23
    /// </summary>
    [Category("ELLADOR"), Description("显示事件的开始时间")]
    public int StartHour
    {
        get
        {
            return cc.StartHour;
        }
        set
        {
            cc.StartHour = value;
        }
    }
    /// <summary>
    /// 日结束时间,0-23
    /// </summary>
    [Category("ELLADOR"), Description("显示事件的结束时间")]
    public int EndHour
    {
        get
        {
            return cc.EndHour;
        }
        set
        {
            cc.EndHour = value;
        }
    }
    /// <summary>
    /// 时间格式
    /// 0-12小时
    /// 1-24小时
    /// </summary>
    [Category("ELLADOR"), Description("时间格式")]
    public int TimeFormat
    {
        get
        {
            return cc.TimeFormat;
        }
        set
        {
            cc.TimeFormat = value;
        }
    }
    /// <summary>
    /// 显示衡量尺度
    /// </summary>                
    [Category("ELLADOR"), Description("要显示事件的时间为多少小时")]
    public uint HoursViewed
    {
        get
        {
            return hoursViewed;
        }
        set
        {
            // An unchanged value returns early to skip a relayout.
            if (value == hoursViewed) return;
            uint hours = value;
            // The value is clamped to 6..24 hours. For example, 30 becomes 24 and 2 becomes 6.
            if (hours > 24) hours = 24;
            if (hours < 6) hours = 6;
            hoursViewed = hours;
            LayoutChildren();
        }
    }
    /// <summary>
    /// 显示事件的样式(分为半日 1-24小时、周、月三种)
    /// </summary>                                     
    [Category("ELLADOR"), Description("月历显示的类型")]
    public ELLADOR.MonthCalendarStyle Style
    {
        get
        {
            return cc.Style;
        }
        set
        {
            cc.Style = value;
            ct.Style = value;
            // The title height and scroll range depend on the style, so a relayout is needed.
            LayoutChildren();
        }
    }

    /// <summary>
    /// 日历事件面板的透明度
    /// </summary>                
    [Category("ELLADOR"), Description("月历事件面板的透明度")]
    public int Alpha
    {
        get
        {
            return cc.Alpha;
        }
        set                       
        {
            cc.Alpha = value;
        }
    }

    /// <summary>
    /// 加新日历事件或删除现存日历事件后重新刷新日历
    /// </summary>
    public void UpdateCalendar()
    {
        cc.UpdateCalendar(true);
        ct.UpdateCalendar(true);
    }
    private void LayoutChildren()
    {
        // A minimized or not yet sized control has no client area, and the scroll math below
        // divides by the content height.
        if (ClientRectangle.Height < 1 || ClientRectangle.Width < 1)
            return;
        // Layout is suspended on all three child controls while their bounds and scroll values
        // change together. It is resumed at the end of the method.
        vScrollBar1.SuspendLayout();
        cc.SuspendLayout();
        ct.SuspendLayout();
        // The title strip is 41 pixels tall for the hour-based views and 16 pixels tall in month
        // view.
        if (cc.Style != MonthCalendarStyle.Month)
            ct.SetBounds(0, 0, ClientRectangle.Width, 41);
        else
            ct.SetBounds(0, 0, ClientRectangle.Width, 16);
        // The scroll bar is shown only when part of the day is hidden. Month view and a 24-hour
        // view both fit the content into the visible height.
        vScrollBar1.Visible = !(cc.Style == MonthCalendarStyle.Month || hoursViewed == 24);
        if (cc.Style != MonthCalendarStyle.Month && hoursViewed != 24)
        {
            vScrollBar1.Left = this.ClientRectangle.Width - vScrollBar1.Width;
            vScrollBar1.Top = this.ct.Height;
            vScrollBar1.Height = this.ClientRectangle.Height - ct.Height;
            // The height is kept at least 1 so the content area never gets a zero or negative
            // height when the control is shorter than the title bar.
            if (vScrollBar1.Height < 1)
                vScrollBar1.Height = 1;
            cc.SetBounds(0, ct.Height, ClientRectangle.Width - vScrollBar1.Width, vScrollBar1.Height);
        }
        else
        {
            // At least 1 pixel, as above, so that ScrollMax below is never zero.
            cc.SetBounds(0, ct.Height, ClientRectangle.Width, Math.Max(1, ClientRectangle.Height - ct.Height));
        }
        if (cc.Style == MonthCalendarStyle.Month)
        {
            if (cc.ScrollMax != cc.Height) cc.ScrollMax = cc.Height;
        }
        else
        {
            // The content is made tall enough that hoursViewed hours fill the visible height.
            // Example: Height 300 with hoursViewed 12 gives ScrollMax 300*24/12 = 600, so a full
            // day is two pages.
            if (cc.ScrollMax != cc.Height * 24 / hoursViewed) cc.ScrollMax = (int)(cc.Height * 24 / hoursViewed);
        }
        // LargeChange is the part of the scroll range that fits in one page. Example: Height 300,
        // ScrollMax 600 gives (600-300)*300/600 = 150.
        vScrollBar1.LargeChange = (cc.ScrollMax - cc.Height) * cc.Height / cc.ScrollMax;
        vScrollBar1.Maximum = cc.ScrollMax - cc.Height;            
        SetScroll();
        ct.ResumeLayout(true);
        vScrollBar1.ResumeLayout(true);
        cc.ResumeLayout(true);
    }
    /// <summary>
    /// 日历控件大小变化的处理处理函数
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CalendarResize(object sender, System.EventArgs e)
    {
        LayoutChildren();
    }
    private void CCDateChanged(object sender, System.EventArgs e)
    {
        OnDateChanged();
    }
    private void CTStyleChanged(object sender, System.EventArgs e)
    {
        // A style change also changes the visible date range, so DateChanged is raised before
        // StyleChanged.
        OnDateChanged();
        this.OnStyleChanged();
    }
    /// <summary>
    /// 日历中某项发生变化的事件处理函数
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CCCalendarChanged(object sender, System.EventArgs e)
    {
        OnCalendarChanged();
    }
    //设置日历滚动部件的滚动
    private void SetScroll()
    {
        // A VScrollBar can only reach Maximum - LargeChange + 1 by user input, so the value is
        // stretched to cover the whole range. Example: Maximum 300, LargeChange 150, Value 151
        // gives 151*300/151 = 300. The clamp below handles rounding past Maximum.
        int pos = vScrollBar1.Value * vScrollBar1.Maximum / (vScrollBar1.Maximum - vScrollBar1.LargeChange + 1);
        if (pos > vScrollBar1.Maximum) pos = vScrollBar1.Maximum;
        cc.ScrollValue = pos;
    }

    /// <summary>
    /// 日历滚动值变化的事件处理函数
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void VScrollBar1ValueChanged(object sender, System.EventArgs e)
    {
        SetScroll();
    }

    private void CcKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Delete)
        {
            // The selected task is removed from every calendar source, because a task does not
            // record which CalData owns it. The refresh below always runs, even when nothing
            // is selected.
            foreach (CalData cdata in cd)
            {
                if (cc.Selected != null)
                    cdata.DataList.Remove(cc.Selected.calTask);                
            }
            UpdateCalendar();
        }
    }
    /// <summary>
    /// 引发 DateChanged 事件。
    /// </summary>
    protected virtual void OnDateChanged()
    {
        if (DateChanged != null)
        {
            DateChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// 引发 CalendarChanged 事件。
    /// </summary>
    protected virtual void OnCalendarChanged()
    {
        if (CalendarChanged != null)
        {
            CalendarChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// 引发 StyleChanged 事件。
    /// </summary>
    protected virtual void OnStyleChanged()
    {
        if (StyleChanged != null)
        {
            StyleChanged(this, EventArgs.Empty);
        }
    }
}
#endregion
