/// <summary>
/// One queued property tip and its text.
/// </summary>
public class tips_property
{
    public string text { get; set; }
}
