/// <summary>
/// Holds a pixel width and height that only the constructor can set; it chains to this() so the
/// auto-properties can be assigned inside a struct constructor.
/// </summary>
public struct Resolution
{
    public Resolution(int w, int h) : this()
    {
        height = h;
        width = w;
    }

    public int height { get; private set; }

    public int width { get; private set; }
}
