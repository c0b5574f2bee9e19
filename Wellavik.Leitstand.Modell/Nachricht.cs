/*
 * Immutable numbered message record with sender, recipient, text and timestamp within a project.
 */
namespace Wellavik.Leitstand.Modell;

public sealed record Nachricht(
    long Nr,
    string Projekt,
    string Von,
    string An,
    string Text,
    DateTimeOffset Zeit);
