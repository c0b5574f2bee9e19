namespace Wellavik.Leitstand.Modell;

/// <summary>Der Name eines Projekts, wie ihn die Adresse seines Git-Remotes trägt.</summary>
public static class Projektname
{
    /// <summary>
    /// Der letzte Abschnitt der Adresse hinter <c>/</c> oder <c>:</c>, ohne abschließende Schrägstriche
    /// und ohne <c>.git</c>; <see langword="null"/>, wenn keine Adresse da ist oder nichts übrig bleibt.
    /// </summary>
    public static string? AusRemote(string? remote)
    {
        var adresse = remote?.Trim().TrimEnd('/');
        if (string.IsNullOrEmpty(adresse)) return null;
        var name = adresse[(adresse.LastIndexOfAny(['/', ':']) + 1)..];
        if (name.EndsWith(".git", StringComparison.OrdinalIgnoreCase)) name = name[..^4];
        return name.Length == 0 ? null : name;
    }
}
