using Wellavik.Leitstand.Modell;

namespace Wellavik.Leitstand.Kunde;

/// <summary>Der ausgehende Stapel von Zeichen, der dem Leitstand zugestellt wird.</summary>
public sealed record StapelAus(IReadOnlyList<Zeichen> Zeichen);
