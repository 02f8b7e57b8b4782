// Stand-in for the obfuscator's string table, which is not part of this source. It decodes
// nothing: each call returns the number it is given, as text.

/// <summary>Tabla de cadenas del ofuscador (no incluida).</summary>
public static class StringResources
{
    public static string a(int id)
    {
        return id.ToString();
    }

    public static string GetString(int id)
    {
        return id.ToString();
    }
}

/// <summary>Tabla de cadenas del ofuscador (no incluida).</summary>
public static class p
{
    public static string jm(int id)
    {
        return id.ToString();
    }
}
