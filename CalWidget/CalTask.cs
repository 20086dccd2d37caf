namespace CalWidget;
using System;

/// <summary>
/// One entry of a calendar source, drawn as a panel from Start to End.
/// </summary>
public class CalTask
{
    private DateTime start;
    private DateTime end;
    private string text;

    /// <summary>
    /// An entry with local start and end times.
    /// </summary>
    public CalTask(DateTime start, DateTime end, string text)
    {
        this.start = start;
        this.end = end;
        this.text = text;
    }

    /// <summary>
    /// An entry with times as "yyyyMMddHHmmss" text; a trailing Z means UTC, turned to local time.
    /// </summary>
    public CalTask(string start, string end, string text)
        : this(DateTimeMC.Parse(start), DateTimeMC.Parse(end), text)
    {
    }

    /// <summary>
    /// When the entry begins.
    /// </summary>
    public DateTime Start { get { return start; } }

    /// <summary>
    /// When the entry ends.
    /// </summary>
    public DateTime End { get { return end; } }

    /// <summary>
    /// The text drawn on the entry's panel.
    /// </summary>
    public string Text { get { return text; } }
}
