/*
 * Immutable record tying a project's task to a session ID and a start timestamp.
 */
namespace Wellavik.Leitstand.Modell;

public sealed record Belegung(
    string Projekt,
    string Aufgabe,
    string SitzungsId,
    DateTimeOffset Seit);
