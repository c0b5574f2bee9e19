namespace Wellavik.Leitstand.Modell;

/// <summary>
/// Ein Lauf, der noch besteht: der Befehl, seit wann er läuft und wie lange er höchstens dauern darf.
/// </summary>
public sealed record LaufVermerk(string Befehl, DateTimeOffset Seit, TimeSpan Hoechstens);

/// <summary>
/// Eine Sitzung im Leitstand, geführt unter der Kennung, die die Sitzung selbst trägt.
///
/// <para><see cref="Art"/> unterscheidet die Art der Sitzung; ohne Angabe gilt <c>claude</c>.</para>
/// </summary>
public sealed record Chat(
    string SitzungsId,
    string Rechner,
    string Projekt,
    string Ordner,
    string Zweig,
    DateTimeOffset Angemeldet,
    DateTimeOffset LetztesZeichen,
    LaufVermerk Lauf,
    string OffeneFrage,
    bool ZugBeendet,
    bool Beendet,
    string LetzteMeldung,
    string Art = "claude")
{
    /// <summary>Die ersten acht Zeichen der Sitzungskennung.</summary>
    public string Kurz => SitzungsId.Length <= 8 ? SitzungsId : SitzungsId[..8];
}
