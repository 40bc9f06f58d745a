/// <summary>
/// An empty type with only a public parameterless constructor.
/// </summary>
public class BuffProperty
{
    public BuffProperty()
    {
    }
}
