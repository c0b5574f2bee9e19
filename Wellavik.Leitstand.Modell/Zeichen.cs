using System.Text.Json.Nodes;

namespace Wellavik.Leitstand.Modell;

/// <summary>Nachweisbefund im Wire-Sinn — Art und Form frei, Folge vom Leitstand vergeben.</summary>
public sealed record Zeichen(
    string SitzungsId,
    long Folge,
    string Art,
    JsonObject Daten);
