using System.Text.RegularExpressions;

namespace Wellavik.Leitstand.Modell;

/// <summary>Die gelesenen Aufgaben und die Zeilen, die sich nicht lesen ließen.</summary>
public sealed record RoadmapErgebnis(IReadOnlyList<Aufgabe> Aufgaben, IReadOnlyList<string> Unerkannt);

/// <summary>
/// Entnimmt der Roadmap die Aufgaben aus ihren Tabellen. Die Etappe ergibt sich aus der letzten
/// Überschrift („Plan … im Einzelnen“ oder „Meilenstein …“); eine bloße Nummer wird ihr vorangestellt.
///
/// Was sich nicht lesen lässt, geht nicht als Fehler hoch, sondern unter
/// <see cref="RoadmapErgebnis.Unerkannt"/>.
/// </summary>
public static partial class RoadmapLeser
{
    private static readonly string[] Kennspalten = ["aufgabe", "id", "nr", "ticket", "punkt", "schritt"];
    private static readonly string[] Standspalten = ["stand", "status"];

    /// <param name="bereich">Der Bereich der Roadmap; er gilt als Etappe, bis eine Überschrift eine nennt, und steht im Pfad der Quelle.</param>
    public static RoadmapErgebnis Lies(string markdown, string projekt, string bereich)
    {
        ArgumentNullException.ThrowIfNull(markdown);
        var aufgaben = new List<Aufgabe>();
        var unerkannt = new List<string>();
        // Until a heading names a stage, the area itself serves as the stage, so bare numbers
        // before any heading become "area.number".
        var etappe = bereich;
        string? ueberschrift = null;
        int? spKennung = null, spStand = null, spTitel = null;
        var genutzt = new HashSet<string>(StringComparer.Ordinal);

        foreach (var roh in markdown.ReplaceLineEndings("\n").Split('\n'))
        {
            var zeile = roh.Trim();

            if (zeile.StartsWith('#'))
            {
                ueberschrift = zeile.TrimStart('#').Trim();
                etappe = Etappe(ueberschrift) ?? etappe;
                // A heading ends the current table; the next table row must be a header again
                // before tasks are read.
                spKennung = spStand = spTitel = null;
                continue;
            }
            // Any non-table line, including a blank one, also ends the table, so two tables
            // separated by text are detected separately.
            if (!zeile.StartsWith('|')) { spKennung = spStand = spTitel = null; continue; }

            var zellen = Zellen(zeile);
            // Separator rows like "|---|:--:|" are skipped without consuming the header state, so
            // they never count as the header.
            if (zellen.All(z => z.Length == 0 || z.All(c => c is ' ' or '-' or ':')))
                continue; // Randlinie, nichts anderes

            // The first row after a break is taken as the header; if it lacks both an id column
            // and a status column, spKennung becomes -1 and the rest of that table is ignored.
            if (spKennung is null)
            {
                // Die Kennspalte und die Standspalte erkennt man an ihrer Überschrift in der Kopfzeile.
                var zeileKlein = zellen.Select(z => Klar(z).ToLowerInvariant()).ToList();
                var nKen = zeileKlein.FindIndex(n => Kennspalten.Contains(n));
                var nSta = zeileKlein.FindIndex(n => Standspalten.Contains(n));
                if (nKen >= 0 && nSta >= 0)
                {
                    spKennung = nKen; spStand = nSta;
                    // The title is the first column that is neither id nor status; with only two
                    // columns it is -1 and the title falls back to the id.
                    spTitel = Enumerable.Range(0, zeileKlein.Count)
                        .FirstOrDefault(i => i != nKen && i != nSta, -1);
                }
                else spKennung = -1; // keine kennende Kopfzeile
                continue;
            }
            if (spKennung < 0) continue;

            var kennung = Klar(Zelle(zellen, spKennung.Value));
            var titel = Klar(Zelle(zellen, spTitel ?? -1));
            var stand = Klar(Zelle(zellen, spStand ?? -1));
            if (kennung.Length == 0) { unerkannt.Add(roh); continue; }

            // A bare number like "3" or "3b" is prefixed with the stage, e.g. stage "M2" gives
            // "M2.3", so equal numbers in different stages stay distinct.
            if (NurNummer().IsMatch(kennung)) kennung = $"{etappe}.{kennung}";
            // Duplicate ids are compared after prefixing; the later row is reported as unreadable
            // and dropped.
            if (!genutzt.Add(kennung)) { unerkannt.Add(roh); continue; } // die Kennung steht schon
            var s = Stand(stand);
            // An unknown status still keeps the task as Offen, but the row is also listed as
            // unreadable.
            if (s is null) { unerkannt.Add(roh); } // die Aufgabe bleibt – nur ihr Stand eben nicht

            aufgaben.Add(new Aufgabe(
                projekt, bereich, etappe, kennung,
                titel.Length == 0 ? kennung : Kuerze(titel, 300),
                s ?? AufgabenStand.Offen,
                aufgaben.Count + 1,
                ueberschrift is { } ? $"{bereich}/docs/roadmap.md – {Kuerze(ueberschrift, 120)}" : null));
        }
        return new RoadmapErgebnis(aufgaben, unerkannt);
    }

    /// <summary>
    /// Was als Stand in einer Zelle steht, als eines der vier Stände; <c>null</c>, wenn es keines ist.
    /// </summary>
    public static AufgabenStand? Stand(string text)
    {
        var t = text.Trim().ToLowerInvariant();
        // Exact matches are checked before prefix matches, so an empty cell or a dash counts as
        // Offen.
        if (t.Length == 0 || t is "offen" or "geplant" or "todo" or "-" or "–" or "☐" or "⬜")
            return AufgabenStand.Offen;
        if (t.StartsWith("fertig", StringComparison.Ordinal) || t.StartsWith("erledigt", StringComparison.Ordinal)
            || t.StartsWith('✅') || t.StartsWith('✔') || t == "done") return AufgabenStand.Fertig;
        if (t.StartsWith("in arbeit", StringComparison.Ordinal) || t.StartsWith("läuft", StringComparison.Ordinal))
            return AufgabenStand.InArbeit;
        // Partly done work ("teilweise", "🟡") and any longer text starting with "offen" still
        // count as Offen.
        if (t.StartsWith("teilweise", StringComparison.Ordinal) || t.StartsWith("🟡", StringComparison.Ordinal)
            || t.StartsWith("offen", StringComparison.Ordinal))
            return AufgabenStand.Offen;
        if (t.StartsWith("blockiert", StringComparison.Ordinal) || t.StartsWith('⛔') || t.StartsWith('❌'))
            return AufgabenStand.Blockiert;
        return null;
    }

    private static string? Etappe(string ueberschrift)
    {
        if (PlanUeberschrift().Match(ueberschrift) is { Success: true } p) return p.Groups[1].Value;
        // Milestone stages get an "M" prefix, e.g. "Meilenstein 4a" gives stage "M4a".
        if (MeilensteinUeberschrift().Match(ueberschrift) is { Success: true } m) return "M" + m.Groups[1].Value;
        return null;
    }

    /// <summary>
    /// The escaped pipe is swapped for a control character before splitting and restored
    /// afterwards, so it stays inside its cell.
    /// </summary>
    private static List<string> Zellen(string zeile) =>
        // Ein `|` innerhalb einer Zelle wird mit einem Rückstrich maskiert.
        [.. zeile.Trim().Trim('|')
            .Replace(@"\|", "\u0001", StringComparison.Ordinal)
            .Split('|')
            .Select(z => z.Replace('\u0001', '|').Trim())];

    private static string Zelle(List<string> zellen, int i) => i < 0 || i >= zellen.Count ? "" : zellen[i];

    /// <summary>Macht aus einem Verweis `[Wort](Ziel)` sein Wort, nimmt Fett- und Code-Zeichen weg und ein „…“ am Ende.</summary>
    private static string Klar(string s)
    {
        // A link whose text is "›" is removed entirely instead of leaving the arrow.
        s = Verweis().Replace(s, m => m.Groups[1].Value == "›" ? "" : m.Groups[1].Value);
        s = s.Replace("**", "", StringComparison.Ordinal).Replace("`", "", StringComparison.Ordinal)
             .Replace("&#124;", "|", StringComparison.Ordinal);
        return s.Trim().TrimEnd('…').Trim();
    }

    /// <summary>
    /// The result is exactly n characters including the ellipsis, e.g. n = 120 keeps 119 characters
    /// plus "…".
    /// </summary>
    private static string Kuerze(string s, int n) => s.Length > n ? s[..(n - 1)] + "…" : s;

    // Die Überschrift „Plan … im Einzelnen“ nennt die Etappe.
    [GeneratedRegex(@"^Plan\s+(\S+)\s+im\s+Einzelnen", RegexOptions.IgnoreCase)]
    private static partial Regex PlanUeberschrift();
    [GeneratedRegex(@"^Meilenstein\s+(\d+[a-z]?)\b", RegexOptions.IgnoreCase)]
    private static partial Regex MeilensteinUeberschrift();
    [GeneratedRegex(@"^\d+[a-z]?$")]
    private static partial Regex NurNummer();
    [GeneratedRegex(@"\[([^\]]*)\]\([^)]*\)")]
    private static partial Regex Verweis();
}
