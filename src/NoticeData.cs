/// <summary>
/// Immutable pair of a template id and count for one notice.
/// </summary>
public class NoticeData
{
    public NoticeData(long tempId, int num)
    {
        templeteId = tempId;
        this.num = num;
    }

    public long templeteId { get; private set; }

    public int num { get; private set; }
}
