/*
 * Fixed input limits: text characters, line counts, and byte ceilings for bundles, results and
 * build orders.
 */
namespace Wellavik.Leitstand.Modell;

/// <summary>Die festen Obergrenzen am Eingang.</summary>
public static class Grenzen
{
    public const int TextZeichen = 8_000;
    public const int LageZeilen = 10;
    public const int McpZeilen = 15;
    public const long BuendelBytes = 50L * 1024 * 1024;
    public const long ErgebnisBytes = 500L * 1024 * 1024;
    /// <summary>
    /// 2 × 1024³ = 2,147,483,648 exceeds int.MaxValue, so the 2L suffix keeps the arithmetic in
    /// long.
    /// </summary>
    public const long AuftragBytes = 2L * 1024 * 1024 * 1024;
}
