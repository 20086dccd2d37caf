namespace ELLADOR;

/// <summary>
/// The views of the calendar: hour grids of a few days or of a week, or a month of days.
/// </summary>
public enum MonthCalendarStyle
{
    HalfDay,
    Week,
    Month
}
