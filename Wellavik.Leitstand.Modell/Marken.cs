using System.Text.Json.Serialization;

namespace Wellavik.Leitstand.Modell;

/// <summary>Was mit einem Befehl geschehen soll. Quelle: Wire §4.</summary>
[JsonConverter(typeof(JsonStringEnumConverter<BefehlsArt>))]
public enum BefehlsArt { Starten, Fortsetzen, Antworten, Abgeben, Uebernehmen }

/// <summary>Befehlsstand. Quelle: Wire §4.</summary>
[JsonConverter(typeof(JsonStringEnumConverter<BefehlsStand>))]
public enum BefehlsStand { Neu, Abgeholt, Erledigt, Fehlgeschlagen }

/// <summary>Abhol-Zustand eines Bauauftrags.</summary>
[JsonConverter(typeof(JsonStringEnumConverter<BauZustand>))]
public enum BauZustand { Neu, Abgeholt, Laeuft, Fertig, Fehlgeschlagen, Abgebrochen, Zugestellt }

/// <summary>Recht eines Schlüssels je Bereich. Quelle: Sicherheit §6.</summary>
[JsonConverter(typeof(JsonStringEnumConverter<Recht>))]
public enum Recht { Lesen = 1, Schreiben = 2, Steuern = 3 }

/// <summary>Vom Modellträger berechneter Zustand. Quelle: Modell §3.</summary>
[JsonConverter(typeof(JsonStringEnumConverter<ChatZustand>))]
public enum ChatZustand { Arbeitet, Lauf, WartetAufBradatro, Ruht, Verstummt, Beendet }

/// <summary>Aufgaben-Zustand. Quelle: Modell §3.</summary>
[JsonConverter(typeof(JsonStringEnumConverter<AufgabenStand>))]
public enum AufgabenStand { Offen, InArbeit, Fertig, Blockiert }
