namespace CalWidget.Tests;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ELLADOR;
using Xunit;

// Each test builds a Form with a Calendar as a host does; one test sets the process's time zone,
// so the tests share one class and run one after another.
public class CalendarTests : IDisposable
{
    private readonly Form form = new Form { ClientSize = new Size(800, 600) };
    /// <summary>
    /// December 2026 begins on a Tuesday, so the 16th is a Wednesday and falls in column 3 when
    /// weeks start on day 0.
    /// </summary>
    private static readonly DateTime Wednesday = new DateTime(2026, 12, 16);
    /// <summary>
    /// Alpha 255 keeps task panels opaque, so IsPanel can match their exact colour.
    /// </summary>
    private readonly Calendar calendar = new Calendar { Dock = DockStyle.Fill, Alpha = 255, Date = Wednesday };
    private readonly List<string> events = new List<string>();
    private readonly CalData data;
    private readonly CalTask meeting = new CalTask(Wednesday.AddHours(9), Wednesday.AddHours(11), "Meeting");

    public CalendarTests()
    {
        form.Controls.Add(calendar);
        form.Show();
        calendar.CalendarChanged += (s, e) => events.Add("CalendarChanged");
        calendar.DateChanged += (s, e) => events.Add("DateChanged");
        calendar.StyleChanged += (s, e) => events.Add("StyleChanged");
        data = calendar.NewCalData();
        data.DataList.Add(meeting);
        calendar.UpdateCalendar();
    }

    public void Dispose() => form.Dispose();

    private CalContent Content => calendar.Controls.OfType<CalContent>().Single();
    private VScrollBar ScrollBar => calendar.Controls.OfType<VScrollBar>().Single();

    private static Bitmap Draw(Control control)
    {
        var bitmap = new Bitmap(control.Width, control.Height);
        control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
        return bitmap;
    }

    // The middle of a day column of the hour grid, at the given hour.
    private Point GridPoint(int column, int days, double hour)
    {
        int width = Content.Width - 40;
        // The first 40 pixels hold the hour labels. For 7 days and column 3, x = 40 + 7 * width /
        // 14, the middle of the grid. Hour 10 with ScrollMax 2000 gives y = 833 before scrolling.
        return new Point(40 + (2 * column + 1) * width / days / 2, (int)(hour * Content.ScrollMax / 24) - Content.ScrollValue);
    }

    private Color At(Point point) => Draw(Content).GetPixel(point.X, point.Y);

    private static bool IsPanel(Color color) => color.ToArgb() == Color.CornflowerBlue.ToArgb();

    /// <summary>
    /// OnMouseDown and OnKeyDown are protected, so reflection is the only way to raise them from
    /// outside.
    /// </summary>
    private static void Raise(Control control, string method, EventArgs e) =>
        typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });

    private void Click(Point point) => Raise(Content, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));

    [Fact]
    public void TasksOfSourcesAreDrawnWhereTheirDaysAndHoursAre()
    {
        // Date is set before the handlers are attached, so only the constructor's UpdateCalendar
        // has been seen.
        Assert.Equal(new[] { "CalendarChanged" }, events);
        new Calendar().NewCalData(); // a second Calendar has sources of its own
        CalData other = calendar.NewCalData();
        other.DataList.Add(new CalTask("20261217100000", "20261217120000", "Review"));
        // A task added to a source is not drawn until UpdateCalendar runs.
        Assert.False(IsPanel(At(GridPoint(4, 7, 11))));
        calendar.UpdateCalendar();
        Assert.True(IsPanel(At(GridPoint(3, 7, 10))));
        Assert.True(IsPanel(At(GridPoint(4, 7, 11))));
        Assert.False(IsPanel(At(GridPoint(3, 7, 11.5))));
    }

    [Fact]
    public void RemovedSourceLeavesTheView()
    {
        calendar.RemoveCalendar(data);
        Assert.Empty(calendar.CalendarData);
        Assert.False(IsPanel(At(GridPoint(3, 7, 10))));
    }

    [Fact]
    public void StyleSwitchesLayoutAndRaisesDateThenStyleChanged()
    {
        calendar.Style = MonthCalendarStyle.Month;
        Assert.Equal(new[] { "CalendarChanged", "DateChanged", "StyleChanged" }, events);
        Assert.Equal(16, calendar.Controls.OfType<CalTitle>().Single().Height);
        Assert.False(ScrollBar.Visible);
        // December 2026 begins on a Tuesday: the grid starts on Sunday 29 November, so the 16th
        // is in row 2, column 3, its task one line under the day number.
        int right = 4 * Content.Width / 7 - 4, top = 2 * Content.ScrollMax / 6;
        // The point sits 4 pixels inside the column's right edge, half a line into the task line.
        Assert.True(IsPanel(At(new Point(right, top + Content.Font.Height * 3 / 2))));
        calendar.Style = MonthCalendarStyle.Month;
        // Setting the same style again raises nothing.
        Assert.Equal(3, events.Count);
        calendar.Style = MonthCalendarStyle.Week;
        Assert.Equal(41, calendar.Controls.OfType<CalTitle>().Single().Height);
        Assert.True(ScrollBar.Visible);
        Assert.True(IsPanel(At(GridPoint(3, 7, 10))));
    }

    [Fact]
    public void DateShowsAnotherWeek()
    {
        calendar.Date = Wednesday.AddDays(7);
        Assert.Equal(new[] { "CalendarChanged", "DateChanged" }, events);
        Assert.False(IsPanel(At(GridPoint(3, 7, 10))));
        calendar.Date = Wednesday.AddDays(-3);
        Assert.True(IsPanel(At(GridPoint(3, 7, 10))));
    }

    [Fact]
    public void ShapeFollowsWeekStartDaysHoursAndAlpha()
    {
        // A week starting on day 3 puts the Wednesday in column 0. Starting on day 4 makes it the
        // last column.
        calendar.FirstDayOfWeek = 3;
        Assert.True(IsPanel(At(GridPoint(0, 7, 10))));
        calendar.FirstDayOfWeek = 4;
        Assert.True(IsPanel(At(GridPoint(6, 7, 10))));
        calendar.FirstDayOfWeek = 0;
        calendar.DaysByWeek = 5;
        Assert.True(IsPanel(At(GridPoint(3, 5, 10))));
        // The title's column lines stand over the content's five columns.
        Assert.Equal(Color.Gray.ToArgb(), Draw(calendar.Controls.OfType<CalTitle>().Single()).GetPixel(40 + (Content.Width - 40) / 5, 35).ToArgb());
        Assert.NotEqual(At(GridPoint(0, 5, 7.5)), At(GridPoint(0, 5, 8.5)));
        calendar.StartHour = 7;
        Assert.Equal(At(GridPoint(0, 5, 7.5)), At(GridPoint(0, 5, 8.5)));
        Bitmap twelveHour = Draw(Content);
        calendar.TimeFormat = 1;
        Bitmap twentyFourHour = Draw(Content);
        // Changing the time format redraws some of the hour labels in the left 40-pixel strip.
        Assert.Contains(Enumerable.Range(0, 40 * 40), i => twelveHour.GetPixel(i % 40, 40 + i / 40) != twentyFourHour.GetPixel(i % 40, 40 + i / 40));
        calendar.Alpha = 100;
        // A partly transparent panel is blended, so its colour no longer matches exactly.
        Assert.False(IsPanel(At(GridPoint(3, 5, 10))));
    }

    [Fact]
    public void DaysByWeekOtherThanFiveIsSeven()
    {
        calendar.DaysByWeek = 6;
        Assert.Equal(7, calendar.DaysByWeek);
    }

    [Fact]
    public void HoursViewedZoomsAndScrollBarMovesTheGrid()
    {
        calendar.HoursViewed = 6;
        // With 6 of 24 hours in view, the grid is 24 / 6 = 4 content heights tall.
        Assert.Equal(Content.Height * 4, Content.ScrollMax);
        // At 10 o'clock the task lies below the unscrolled view.
        Assert.False(IsPanel(At(new Point(GridPoint(3, 7, 10).X, 200))));
        ScrollBar.Value = ScrollBar.Maximum / 3;
        Assert.True(Content.ScrollValue > 0);
        Assert.True(IsPanel(At(GridPoint(3, 7, 10))));
        Assert.InRange(GridPoint(3, 7, 10).Y, 0, Content.Height);
    }

    [Fact]
    public void HoursViewedStaysWithinSixAndTwentyFour()
    {
        calendar.HoursViewed = 2;
        Assert.Equal(6u, calendar.HoursViewed);
        calendar.HoursViewed = 30;
        Assert.Equal(24u, calendar.HoursViewed);
        Assert.False(ScrollBar.Visible);
        // With the whole day in view, the grid is no taller than the content.
        Assert.Equal(Content.Height, Content.ScrollMax);
        calendar.Dock = DockStyle.Top;
        calendar.Height = 10; // shorter than the title
        // ScrollMax never drops below 1, even when the content has no height left.
        Assert.Equal(1, Content.ScrollMax);
    }

    [Fact]
    public void DeleteRemovesTheSelectedTask()
    {
        Click(GridPoint(3, 7, 10));
        Assert.Same(meeting, Content.Selected.calTask);
        Raise(Content, "OnKeyDown", new KeyEventArgs(Keys.Delete));
        Assert.Empty(data.DataList);
        Assert.Null(Content.Selected);
        // Deleting a task raises CalendarChanged once more.
        Assert.Equal(2, events.Count(e => e == "CalendarChanged"));
        Assert.False(IsPanel(At(GridPoint(3, 7, 10))));
    }

    [Fact]
    public void DeleteWithNothingSelectedKeepsTasks()
    {
        Click(GridPoint(3, 7, 10));
        // A click on an empty day clears the selection.
        Click(GridPoint(2, 7, 10));
        Assert.Null(Content.Selected);
        Raise(Content, "OnKeyDown", new KeyEventArgs(Keys.Delete));
        Assert.Single(data.DataList);
        Assert.Equal(2, events.Count(e => e == "CalendarChanged"));
    }

    [Fact]
    public void TaskTimesAsTextMayBeUtcOrBad()
    {
        Environment.SetEnvironmentVariable("TZ", "Europe/Paris");
        // TimeZoneInfo.Local is cached, so the cache is cleared for the new TZ to take effect.
        TimeZoneInfo.ClearCachedData();
        var task = new CalTask("20261216090000Z", "20261216100000", "x");
        // A trailing Z marks UTC, shown in local time: 09:00Z is 10:00 in Paris in winter.
        Assert.Equal(Wednesday.AddHours(10), task.Start);
        // Summer time, on the other side of a change from the date above.
        Assert.Equal(new DateTime(2026, 7, 1, 11, 0, 0), new CalTask("20260701090000Z", "20260701100000", "x").Start);
        // Without Z, the time is taken as local as written.
        Assert.Equal(Wednesday.AddHours(10), task.End);
        Assert.Throws<FormatException>(() => new CalTask("2026-12-16", "20261216100000", "x"));
    }
}
