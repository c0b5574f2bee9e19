/*
 * Tests the model: RoadmapLeser turning Markdown tables into tasks grouped by stage, a round trip
 * through RoadmapSchreiber, and the order of precedence in Zustandsregel.Bestimme.
 */
using Wellavik.Leitstand.Modell;

namespace Wellavik.Tests;

public class ModellTests
{
    [Fact]
    public void Lies_ordnet_Etappen_zu_und_sammelt_Unerkanntes()
    {
        // A table before any heading gets the bereich as its stage, "Meilenstein 2a" becomes M2a
        // and "Plan P7" becomes P7. The Name/Wert table yields neither tasks nor unreadable lines,
        // and the last table is read even without a separator row.
        const string roadmap = """
            | Aufgabe | Stand |
            |---|---|
            | 1 | offen |

            # Meilenstein 2a – Aufbau

            | Nr | Titel | Status |
            |:--|---|---|
            | 3 | Bau **fest** | fertig |
            | 3 | Doppelt | offen |
            | 4 | Unklar | vielleicht |

            | Name | Wert |
            |---|---|
            | x | y |

            ## Plan P7 im Einzelnen

            | ID | Inhalt | Stand |
            | 1 | Erstes | in Arbeit |
            """;

        var r = RoadmapLeser.Lies(roadmap, "proj", "kern");

        // Kennung joins stage and number, as in "M2a.3", bold markers are stripped from titles,
        // and a table without a title column uses the Kennung "kern.1" as its title.
        Assert.Equal(
            [("kern", "kern.1", "kern.1", AufgabenStand.Offen), ("M2a", "M2a.3", "Bau fest", AufgabenStand.Fertig),
             ("M2a", "M2a.4", "Unklar", AufgabenStand.Offen), ("P7", "P7.1", "Erstes", AufgabenStand.InArbeit)],
            r.Aufgaben.Select(a => (a.Etappe, a.Kennung, a.Titel, a.Stand)));
        // The repeated number 3 keeps only its first row. "vielleicht" is listed as unreadable,
        // yet its task is still kept with the status Offen.
        Assert.Equal(["| 3 | Doppelt | offen |", "| 4 | Unklar | vielleicht |"], r.Unerkannt);
        // Verweis joins the bereich, "/docs/roadmap.md" and the heading text.
        Assert.Equal("kern/docs/roadmap.md – Meilenstein 2a – Aufbau", r.Aufgaben[1].Verweis);
    }

    [Fact]
    public void Schreibe_laesst_sich_zuruecklesen()
    {
        // "Eins | Zwei" checks that a '|' inside a title survives writing into a table cell and
        // reading back.
        List<Aufgabe> aufgaben =
        [
            new("proj", "kern", "M1", "M1.1", "Eins | Zwei", AufgabenStand.Fertig, 1, ""),
            new("proj", "kern", "M1", "M1.2", "Drei", AufgabenStand.InArbeit, 2, ""),
            new("proj", "kern", "M2", "M2.1", "Vier", AufgabenStand.Blockiert, 3, ""),
            new("proj", "kern", "M2", "M2.2", "Fünf", AufgabenStand.Offen, 4, ""),
        ];

        var r = RoadmapLeser.Lies(RoadmapSchreiber.Schreibe("kern", aufgaben, DateTimeOffset.UnixEpoch), "proj", "kern");

        Assert.Empty(r.Unerkannt);
        // Only Kennung, Titel, Etappe and Stand are compared, and the Verweis is not.
        Assert.Equal(aufgaben.Select(a => (a.Kennung, a.Titel, a.Etappe, a.Stand)),
            r.Aufgaben.Select(a => (a.Kennung, a.Titel, a.Etappe, a.Stand)));
    }

    [Fact]
    public void Bestimme_folgt_der_Rangfolge()
    {
        var jetzt = DateTimeOffset.UnixEpoch.AddDays(1);
        // The run started 10 minutes ago with a 10-minute limit, so at jetzt it has just reached
        // that limit.
        var lauf = new LaufVermerk("bauen", jetzt.AddMinutes(-10), TimeSpan.FromMinutes(10));
        var c = new Chat("s", "r", "p", "o", "z", jetzt, jetzt, null!, null!, false, false, "");
        ChatZustand Z(Chat x) => Zustandsregel.Bestimme(x, jetzt, Zustandsregel.VerstummtNach);

        Assert.Equal(ChatZustand.Beendet, Z(c with { Beendet = true, OffeneFrage = "?" }));
        // An open question outranks a run that is still within its one-hour limit.
        Assert.Equal(ChatZustand.WartetAufBradatro, Z(c with { OffeneFrage = "?", Lauf = lauf with { Hoechstens = TimeSpan.FromHours(1) } }));
        Assert.Equal(ChatZustand.Lauf, Z(c with { Lauf = lauf with { Hoechstens = TimeSpan.FromHours(1) }, ZugBeendet = true }));
        // The same run at exactly its 10-minute limit no longer counts, so the chat Ruht.
        Assert.Equal(ChatZustand.Ruht, Z(c with { Lauf = lauf, ZugBeendet = true }));
        // A last sign exactly VerstummtNach ago already counts as Verstummt, so that bound is
        // inclusive.
        Assert.Equal(ChatZustand.Verstummt, Z(c with { LetztesZeichen = jetzt - Zustandsregel.VerstummtNach }));
        // A last sign 14 minutes ago is still Arbeitet, which requires VerstummtNach to be longer
        // than 14 minutes.
        Assert.Equal(ChatZustand.Arbeitet, Z(c with { LetztesZeichen = jetzt.AddMinutes(-14) }));
    }
}
