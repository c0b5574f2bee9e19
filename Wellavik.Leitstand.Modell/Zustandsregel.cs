namespace Wellavik.Leitstand.Modell;

/// <summary>Die einzige Stelle, die den Chatzustand ableitet. Rein — Quelle: Modell §3.</summary>
public static class Zustandsregel
{
    public static readonly TimeSpan VerstummtNach = TimeSpan.FromMinutes(15);

    public static ChatZustand Bestimme(Chat c, DateTimeOffset jetzt,
        TimeSpan verstummtNach)
    {
        ArgumentNullException.ThrowIfNull(c);

        // Order sets precedence: ended beats an open question, which beats a running Lauf, then a
        // resting turn, then silence. Reordering changes results.
        if (c.Beendet) return ChatZustand.Beendet;
        if (c.OffeneFrage is not null) return ChatZustand.WartetAufBradatro;
        // A Lauf counts only before Seit plus Hoechstens; at exactly that instant it has lapsed.
        if (c.Lauf is { } l && jetzt < l.Seit + l.Hoechstens)
            return ChatZustand.Lauf;
        if (c.ZugBeendet) return ChatZustand.Ruht;
        // Equality already counts as silent, so exactly fifteen minutes yields Verstummt with the
        // default.
        if (jetzt - c.LetztesZeichen >= verstummtNach)
            return ChatZustand.Verstummt;
        return ChatZustand.Arbeitet;
    }

    /// <summary>Ob eine Sitzung in diesem Zustand läuft.</summary>
    public static bool Laeuft(ChatZustand z) => z is ChatZustand.Arbeitet or ChatZustand.Lauf;
}
