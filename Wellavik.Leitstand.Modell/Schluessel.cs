namespace Wellavik.Leitstand.Modell;

/// <summary>Ein Schlüssel mit seinen Rechten. Personenbezogen.</summary>
public sealed record Schluessel(
    string Id,
    string Besitzer,
    string Hash,
    IReadOnlyDictionary<string, Recht> Rechte,
    bool Gesperrt,
    bool Admin);
