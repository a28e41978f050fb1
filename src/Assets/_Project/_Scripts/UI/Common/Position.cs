/// <summary>
/// Plain pair of floats carrying a pager's normalized scroll position.
/// </summary>
public class Position
{
    public float x;
    public float y;

    public Position(float x, float y)
    {
        this.x = x;
        this.y = y;
    }
}
