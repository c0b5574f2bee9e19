namespace Wellavik.Leitstand.Modell;

public sealed record Befehl(
    long Nr,
    string Projekt,
    string Rechner,
    BefehlsArt Art,
    string SitzungsId,
    string Aufgabe,
    string Text,
    string ZielRechner,
    BefehlsStand Stand,
    DateTimeOffset Zeit,
    long? Uebergabe = null)
{
    /// <summary>
    /// Redeclared explicitly, still init-only and seeded from the parameter, which defaults to null
    /// when omitted.
    /// </summary>
    public long? Uebergabe { get; init; } = Uebergabe;
}
