using System.Text.Json;
using System.Text.Json.Serialization;

namespace Wellavik.Leitstand.Kunde;

/// <summary>
/// Was der WORKER/HELFER-Betrieb am Rechner braucht (<c>docs/betrieb.md</c>).
/// Von Hand anzulegen.
/// </summary>
/// <param name="Dienst">Adresse des Dienstes (http oder https).</param>
/// <param name="Schluessel">Gemeinsames Maschinen-Kennwort.</param>
/// <param name="Rechner">Name dieses Rechners; ohne Angabe der Maschinenname.</param>
/// <param name="Repos">Rechner → Quell-Ablage (für den Helfer).</param>
/// <param name="Claude">Pfad der Claude-Code-Befehlszeile (sonst im Pfad).</param>
/// <param name="Port">Port des Erfüllungsstellen-Dienstes.</param>
/// <param name="RechteModus">Wie der Mensch die Rechte trägt: <c>auto</c>
/// (Vorgabe) oder ein anderer Modus.</param>
public sealed record HelferEinstellungen(
    [property: JsonPropertyName("dienst")] string Dienst,
    [property: JsonPropertyName("schluessel")] string Schluessel,
    [property: JsonPropertyName("rechner")] string? Rechner = null,
    [property: JsonPropertyName("repos")] IReadOnlyDictionary<string, string>? Repos = null,
    [property: JsonPropertyName("claude")] string? Claude = null,
    [property: JsonPropertyName("port")] int Port = HelferEinstellungen.Vorgabeport,
    [property: JsonPropertyName("rechte_modus")] string RechteModus = "auto",
    [property: JsonPropertyName("bauen")] JsonElement? Bauen = null)  // Bauten darf der Dienst dieses Rechners erfüllen: Namensliste oder "alle"
{
    /// <summary>Vorgabe-Port des Erfüllungsstellen-Dienstes.</summary>
    public const int Vorgabeport = 47811;

    /// <summary>Darf diese Erfüllungsstelle die Vorschrift erfüllen?</summary>
    public bool DarfBauen(string vorschrift) => Bauen is { } b
        && b.ValueKind switch
        {
            JsonValueKind.Array => b.EnumerateArray().Any(x => x.ValueKind == JsonValueKind.String && x.GetString() == vorschrift),
            JsonValueKind.String => b.GetString() == "alle",
            _ => false,
        };

    /// <summary>Der Name unter dem der Rechner im Leitstand steht.</summary>
    public string RechnerName => !string.IsNullOrWhiteSpace(Rechner) ? Rechner : Environment.MachineName;

    /// <summary>Der Ordner der Einstellungen auf diesem System
    /// (<c>%APPDATA%\Wellavik\Leitstand</c>, <c>~/Library/Application
    /// Support/Wellavik/Leitstand</c>, <c>~/.config/wellavik/leitstand</c>).</summary>
    public static string Ordner()
    {
        // Windows keeps the settings under the roaming application data folder; every other system
        // builds the path from the user profile below.
        if (OperatingSystem.IsWindows())
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Wellavik", "Leitstand");
        }
        // The profile folder serves macOS and the XDG fallback alike.
        var zuhause = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        if (OperatingSystem.IsMacOS())
        {
            return Path.Combine(zuhause, "Library", "Application Support", "Wellavik", "Leitstand");
        }
        // An empty XDG_CONFIG_HOME counts as unset, so the fallback becomes ~/.config; on this
        // path the folder names are lower case.
        var xdg = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        return Path.Combine(xdg is { Length: > 0 } ? xdg : Path.Combine(zuhause, ".config"), "wellavik", "leitstand");
    }

    /// <summary>Liest die Datei; fehlt sie, sagt die Fehlermeldung wo sie
    /// liegen soll.</summary>
    public static HelferEinstellungen Lies(string pfad)
    {
        // Checked first so the error names the exact path where the file is expected, rather than
        // failing inside the read.
        if (!File.Exists(pfad))
        {
            throw new FileNotFoundException($"Einstellungen fehlen: {pfad} (siehe Leitstand/docs/betrieb.md)", pfad);
        }
        // A file holding only the JSON literal null deserializes to null and is reported as empty
        // here.
        var e = JsonSerializer.Deserialize<HelferEinstellungen>(File.ReadAllText(pfad))
            ?? throw new InvalidDataException($"{pfad} ist leer.");
        // The address is checked before the key. Only absolute http or https addresses pass, so a
        // bare host name fails. A key of only whitespace counts as missing.
        return !Uri.TryCreate(e.Dienst, UriKind.Absolute, out var uri) || uri.Scheme is not ("https" or "http")
            ? throw new InvalidDataException($"{pfad}: \"dienst\" muss eine http(s)-Adresse sein.")
            : string.IsNullOrWhiteSpace(e.Schluessel)
            ? throw new InvalidDataException($"{pfad}: \"schluessel\" fehlt.")
            : e;
    }
}
