/*
 * Runs an MCP server with two tools: one reads a Markdown roadmap file and lists its tasks with
 * their status word, the other reports the project and branch of a folder through one GitInfo
 * instance that all calls share. Each tool declares its parameters with Schema, which marks every
 * listed string property as required, and reads them through Argument.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Wellavik.Global.Mcp;
using Wellavik.Leitstand.Kunde;
using Wellavik.Leitstand.Modell;

// Startet den MCP-Server über Standardein- und -ausgabe; nichts anderes schreibt nach Standardausgabe.
var git = new GitInfo();

await new McpServer(
[
    new("aufgaben", "Die Aufgaben einer Roadmap in Markdown mit ihrem Stand.", Schema("pfad", "projekt", "bereich"),
        async (arg, ct) =>
        {
            // The whole file is read before parsing, and pfad, projekt and bereich must each be a
            // JSON string, or Argument throws.
            var ergebnis = RoadmapLeser.Lies(await File.ReadAllTextAsync(Argument(arg, "pfad"), ct),
                Argument(arg, "projekt"), Argument(arg, "bereich"));
            // The reply has at most Grenzen.McpZeilen task lines, such as "M1.1 – Titel – word",
            // followed by a count of unreadable lines that is added even when tasks were cut off.
            return string.Join('\n', [
                .. ergebnis.Aufgaben.Take(Grenzen.McpZeilen)
                    .Select(a => $"{a.Kennung} – {a.Titel} – {RoadmapSchreiber.Wort(a.Stand)}"),
                $"Unlesbare Zeilen: {ergebnis.Unerkannt.Count}"]);
        }),
    new("git", "Projekt und Zweig eines Ordners.", Schema("ordner"),
        async (arg, _) =>
        {
            var ordner = Argument(arg, "ordner");
            // The two lookups run one after the other for the same folder, and a null from either
            // is shown as "unbekannt".
            return $"Projekt: {await git.ProjektAsync(ordner) ?? "unbekannt"}\nZweig: {await git.ZweigAsync(ordner) ?? "unbekannt"}";
        }),
], "wellavik-beispiel", "1.0").LaufeAsync(Console.OpenStandardInput(), Console.OpenStandardOutput());

// For example, Schema("ordner") gives
// {"type":"object","properties":{"ordner":{"type":"string"}},"required":["ordner"]}.
static JsonObject Schema(params string[] namen) => new()
{
    ["type"] = "object",
    ["properties"] = new JsonObject(namen.Select(n => KeyValuePair.Create(n, (JsonNode?)new JsonObject { ["type"] = "string" }))),
    ["required"] = new JsonArray([.. namen.Select(n => (JsonNode?)n)]),
};

// An absent key or a value of another JSON kind, such as a number, throws out of the tool handler.
static string Argument(JsonObject arg, string name) =>
    arg[name]?.GetValueKind() == JsonValueKind.String
        ? arg[name]!.GetValue<string>()
        : throw new ArgumentException($"Das Argument '{name}' fehlt.");
