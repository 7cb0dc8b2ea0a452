/// <summary>
/// The server's table of hidden strings. It decodes nothing: Get gives the id as text.
/// </summary>
internal static class StringTable
{
    public static string Get(int id)
    {
        return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
