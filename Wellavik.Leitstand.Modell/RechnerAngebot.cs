namespace Wellavik.Leitstand.Modell;

/// <summary>Was ein Rechner anzubieten behauptet — System, Architektur und die festgestellten Werkzeuge.</summary>
public sealed record RechnerAngebot(string Rechner, string System, string Architektur,
    IReadOnlyList<string> Vorschriften);
