using Wellavik.Leitstand.Modell;

namespace Wellavik.Leitstand.Kunde;

/// <summary>Der Ausgang der Zustellung einer Nachricht am Leitstand:
/// angenommen, verworfen oder <b>später</b> (der Dienst war nicht
/// erreichbar).</summary>
public enum Sendung
{
    /// <summary>
    /// Angenommen is the first member, so it is also the default value of an uninitialised Sendung.
    /// </summary>
    Angenommen,
    /// <summary>
    /// The service was reached and refused the batch, so sending it again unchanged is not expected
    /// to help.
    /// </summary>
    Verworfen,
    /// <summary>
    /// The service could not be reached, so the batch was not delivered. Unlike Verworfen, this
    /// outcome is the one meant for delivering again later.
    /// </summary>
    Spaeter,
}

/// <summary>Der Zugangspunkt des Leitstand-Dienstes.</summary>
public interface IDienst
{
    /// <summary>Stellt einen Stapel Nachrichten am Leitstand zu.</summary>
    Task<Sendung> SendeAsync(StapelAus stapel, CancellationToken ct);

    /// <summary>Die Lage der Leitung.</summary>
    Task<string> LageAsync(string projekt, string sitzung, CancellationToken ct);

    /// <summary>Nachrichten der Leitung hinter einer Sortierstelle.</summary>
    Task<IReadOnlyList<Nachricht>> NachrichtenAsync(string projekt, string sitzung, long nach, CancellationToken ct);

    /// <summary>Was für diesen Rechner aussteht.</summary>
    Task<IReadOnlyList<Befehl>> BefehleAsync(string rechner, CancellationToken ct);

    /// <summary>Sagt dem Leitstand wie weit ein Befehl gekommen ist;
    /// <c>meldung</c> trägt die Protokollzeile.</summary>
    Task BefehlsStandAsync(long nr, BefehlsStand stand, string meldung, CancellationToken ct);

    /// <summary>Lädt ein Bündel als Übergabe hoch; liefert die Nummer der
    /// Übergabe oder <see langword="null"/>.</summary>
    Task<long?> UebergabeHochladenAsync(string projekt, string ziel, string zweig,
        string aufgabe, string notiz, byte[] buendel, CancellationToken ct);

    /// <summary>Das Bündel der Übergabe mit Ziel und Aufgabe; liegt sie nicht
    /// mehr vor, ist das Ergebnis <see langword="null"/>.</summary>
    Task<(string Ziel, string Aufgabe, byte[] Buendel)?> UebergabeHolenAsync(long nr, CancellationToken ct);
}
