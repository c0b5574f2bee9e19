/*
 * Immutable numbered command record; Uebergabe is optional and defaults to null when omitted.
 */
namespace Wellavik.Leitstand.Modell;

public sealed record Befehl(
    long Nr,
    string Projekt,
    string Rechner,
    BefehlsArt Art,
    string SitzungsId,
    string Aufgabe,
    string Text,
    string ZielRechner,
    BefehlsStand Stand,
    DateTimeOffset Zeit,
    long? Uebergabe = null);
