using System.Text;

namespace Wellavik.Leitstand.Modell;

/// <summary>
/// Schreibt das Blatt der Aufgaben eines Bereichs aus dem, was der Leitstand zu ihm hat: je Etappe eine
/// Überschrift „Plan … im Einzelnen“, die Zahl der fertigen Aufgaben und eine Tabelle mit Aufgabe, Inhalt und Stand.
/// </summary>
public static class RoadmapSchreiber
{
    /// <param name="bereich">Der Bereich, dessen Blatt es ist.</param>
    /// <param name="aufgaben">Alles, was der Leitstand zu diesem Bereich hat — gleich in welcher Folge: geordnet wird nach der Reihenfolge.</param>
    /// <param name="stand">Wann es aus dem Leitstand gezogen ist, für die Kopfzeile.</param>
    public static string Schreibe(string bereich, IReadOnlyList<Aufgabe> aufgaben, DateTimeOffset stand)
    {
        ArgumentNullException.ThrowIfNull(aufgaben);
        var text = new StringBuilder();
        text.Append("# ").Append(bereich).Append(" – Stand der Aufgaben im Leitstand\n\n");
        text.Append("Erzeugt aus dem Leitstand am ").Append(stand.ToUniversalTime().ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture)).Append(" UTC. Nicht von Hand ändern; die Erzählung und die Pläne stehen in `roadmap.md`.\n");

        // Die Überschrift ist die, die RoadmapLeser als Plan einer Etappe erkennt.
        foreach (var etappe in aufgaben.OrderBy(a => a.Reihenfolge).GroupBy(a => a.Etappe))
        {
            var fertig = etappe.Count(a => a.Stand is AufgabenStand.Fertig);
            // This heading matches the reader's plan pattern, so reading the written sheet back
            // assigns the same stage.
            text.Append("\n## Plan ").Append(etappe.Key).Append(" im Einzelnen\n\n");
            text.Append(fertig).Append(" von ").Append(etappe.Count()).Append(" fertig.\n\n");
            // The column names "Aufgabe" and "Stand" are among the reader's id and status names,
            // which lets the table be read back.
            text.Append("| Aufgabe | Inhalt | Stand |\n|---|---|---|\n");
            foreach (var aufgabe in etappe)
                text.Append("| ").Append(Zelle(aufgabe.Kennung)).Append(" | ").Append(Zelle(aufgabe.Titel))
                    .Append(" | ").Append(Wort(aufgabe.Stand)).Append(" |\n");
        }
        return text.ToString();
    }

    /// <summary>Wie ein <see cref="AufgabenStand"/> in der Tabelle steht.</summary>
    public static string Wort(AufgabenStand s) => s switch
    {
        AufgabenStand.Fertig => "fertig",
        AufgabenStand.InArbeit => "in Arbeit",
        AufgabenStand.Blockiert => "blockiert",
        _ => "offen",
    };

    /// <summary>
    /// Pipes are escaped the way the reader unescapes them, and line breaks become spaces because a
    /// table row must stay on one line.
    /// </summary>
    private static string Zelle(string s) => s.Replace("|", @"\|", StringComparison.Ordinal).ReplaceLineEndings(" ");
}
