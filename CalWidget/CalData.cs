namespace CalWidget;
using System.Collections;

/// <summary>
/// One calendar source: the tasks that the calendar shows after UpdateCalendar.
/// </summary>
public class CalData
{
    private ArrayList dataList = new ArrayList();

    /// <summary>
    /// The CalTask entries of this source.
    /// </summary>
    public ArrayList DataList { get { return dataList; } }
}
