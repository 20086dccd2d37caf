namespace CalWidget;
using System;
using System.Windows.Forms;

/// <summary>
/// A Form with one Calendar docked in it, showing one source with a few tasks of this week.
/// </summary>
public static class Program
{
    [STAThread]
    public static void Main()
    {
        var form = new Form { Text = "CalWidget", Width = 900, Height = 650 };
        var calendar = new Calendar { Dock = DockStyle.Fill };
        form.Controls.Add(calendar);
        // The week shown starts on Sunday, the default FirstDayOfWeek.
        DateTime sunday = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek);
        CalData data = calendar.NewCalData();
        data.DataList.Add(new CalTask(sunday.AddDays(1).AddHours(9), sunday.AddDays(1).AddHours(10.5), "Team meeting"));
        data.DataList.Add(new CalTask(sunday.AddDays(2).AddHours(2), sunday.AddDays(2).AddHours(4), "Backup"));
        // Times may also come as "yyyyMMddHHmmss" text; a trailing Z would mark UTC.
        string day = sunday.AddDays(4).ToString("yyyyMMdd");
        data.DataList.Add(new CalTask(day + "080000", day + "113000", "Review"));
        calendar.UpdateCalendar();
        Application.Run(form);
    }
}
