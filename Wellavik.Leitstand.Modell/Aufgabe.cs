/*
 * Immutable record with value equality for one project task, holding its AufgabenStand and integer
 * order.
 */
namespace Wellavik.Leitstand.Modell;

public sealed record Aufgabe(
    string Projekt,
    string Bereich,
    string Etappe,
    string Kennung,
    string Titel,
    AufgabenStand Stand,
    int Reihenfolge,
    string Verweis);
