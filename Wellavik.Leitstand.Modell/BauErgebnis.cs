/*
 * Immutable record pairing a named item's long size and Sha256 string with a deletion flag.
 */
namespace Wellavik.Leitstand.Modell;

public sealed record BauErgebnis(
    string Name,
    long Groesse,
    string Sha256,
    bool Geloescht);
