using Wellavik.Leitstand.Modell;

namespace Wellavik.Leitstand.Kunde;

/// <summary>Die Erfüllungsstelle am Leitstand: Bauaufträge, ihre Ergebnisse
/// und die Angebote der Rechner.</summary>
public interface IBauDienst
{
    /// <summary>Die Bauaufträge einer Erfüllungsstelle.</summary>
    Task<IReadOnlyList<Bauauftrag>> BauauftraegeAsync(string rechner, CancellationToken ct);

    /// <summary>Die Bauaufträge eines <b>Antragstellers</b>.</summary>
    Task<IReadOnlyList<Bauauftrag>> MeineBauauftraegeAsync(string vonRechner, CancellationToken ct);

    /// <summary>Ein Bauauftrag bei seiner Nummer.</summary>
    Task<Bauauftrag?> BauauftragAsync(long nr, CancellationToken ct);

    /// <summary>Meldet den Stand eines Auftrags mit Protokoll und optionalem
    /// Zeitlimit.</summary>
    Task BauStandAsync(long nr, BauZustand z, string protokoll, int? zeitlimitMinuten, CancellationToken ct);

    /// <summary>Das fertige Ergebnis <i>abholen</i> und in <c>zieldatei</c>
    /// ablegen.</summary>
    Task<string?> ErgebnisHolenAsync(long nr, string name, string zieldatei, CancellationToken ct);

    /// <summary>Das Ergebnis <i>hinlegen</i>, mit seiner SHA-256-Prüfsumme.</summary>
    Task<(bool Geprueft, string Meldung)> ErgebnisHochladenAsync(long nr, string name, string datei, string sha256, CancellationToken ct);

    /// <summary>Ein abgelegtes Ergebnis löschen.</summary>
    Task<bool> ErgebnisLoeschenAsync(long nr, string name, CancellationToken ct);

    /// <summary>Das Angebot eines Rechners melden.</summary>
    Task AngebotAsync(RechnerAngebot a, CancellationToken ct);

    /// <summary>Alle Angebote.</summary>
    Task<IReadOnlyList<RechnerAngebot>> AngeboteAsync(CancellationToken ct);

    /// <summary>Legt einen Bauauftrag an; <see langword="null"/> als Nummer
    /// wenn er nicht angelegt wurde, die Meldung sagt warum.</summary>
    Task<(long? Nr, string Meldung)> BauauftragAnlegenAsync(string projekt, string anRechner,
        string vorschrift, string stand, string vonRechner, byte[] buendel, CancellationToken ct);
}
