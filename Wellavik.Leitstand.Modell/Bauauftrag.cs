namespace Wellavik.Leitstand.Modell;

/// <summary>
/// Überstellung eines austauschbaren Bündels gegen Empfangsbestätigung.
/// Der Leitstand legt ab, der Rechner holt ab.
/// </summary>
public sealed record Bauauftrag(
    long Nr,
    string Projekt,
    string VonRechner,
    string AnRechner,
    string Vorschrift,
    string Stand,
    long? Buendel,
    BauZustand Zustand,
    DateTimeOffset Angelegt,
    DateTimeOffset? Begonnen,
    DateTimeOffset? Beendet,
    string Protokoll,
    int? ZeitlimitMinuten,
    IReadOnlyList<BauErgebnis> Ergebnisse)
{
    /// <summary>Ob der Auftrag zu Ende ist.</summary>
    public bool IstZuEnde => Zustand is BauZustand.Fertig or BauZustand.Fehlgeschlagen
        or BauZustand.Abgebrochen or BauZustand.Zugestellt;
}
