using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Wellavik.Global.Mcp;

public sealed record Werkzeug(
    string Name,
    string Beschreibung,
    JsonObject Schema,
    Func<JsonObject, CancellationToken, Task<string>> Lauf);

/// <summary>
/// Ein sehr schmaler MCP-Server (Protokoll-Stand 2025-06-18) ueber stdio.
///
/// Bewusst ohne Bibliothek.
///
/// Transport: ein JSON-RPC-Satz je Zeile, auf Standardeingabe, Antworten je Zeile
/// auf Standardausgabe. Alles andere darf NICHT nach Standardausgabe, weil der Kanal
/// dort EIN Satz je Zeile sein muss.
///
/// Aufrufe kommen hier FORTLAUFEND an und werden nacheinander beantwortet.
/// </summary>
public sealed class McpServer(
    IReadOnlyList<Werkzeug> werkzeuge,
    string name,
    string version,
    string? anweisungen = null)
{
    public const string Protokollversion = "2025-06-18";

    /// <summary>Protokollstaende, zu denen dieser Verteiler spricht.</summary>
    private static readonly string[] Bekannt = [Protokollversion, "2025-03-26", "2024-11-05"];

    public async Task LaufeAsync(Stream ein, Stream aus, CancellationToken ct = default)
    {
        // The encoding is built without a byte order mark, so none is written ahead of the first
        // reply.
        using var leser = new StreamReader(ein, new UTF8Encoding(false));
        // AutoFlush sends each reply at once, so the client is not left waiting on a buffer.
        // NewLine "\n" keeps the line framing free of CR on every platform.
        using var schreiber = new StreamWriter(aus, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };

        string? zeile;
        while ((zeile = await leser.ReadLineAsync(ct)) is not null)
        {
            // Blank lines are skipped without any reply.
            if (string.IsNullOrWhiteSpace(zeile))
                continue;

            if (await VerarbeiteAsync(zeile, ct) is { } antwort)
                await schreiber.WriteLineAsync(antwort.AsMemory(), ct);
        }
    }

    /// <summary>Verarbeitet eine Satzzeile; null, wenn gar nicht geantwortet wird.</summary>
    public async Task<string?> VerarbeiteAsync(string zeile, CancellationToken ct = default)
    {
        JsonNode? knoten;
        try
        {
            knoten = JsonNode.Parse(zeile);
        }
        catch (JsonException)
        {
            // The id cannot be read from invalid JSON, so the error reply carries a null id.
            return Fehler(null, -32700, "Ungueltiges JSON.");
        }

        if (knoten is not JsonObject satz)
            return Fehler(null, -32600, "Erwartet wird ein JSON-Objekt (Stapel sind seit 2025-06-18 nicht mehr vorgesehen).");

        // Presence of the key is checked, not its value. A request with "id": null still counts as
        // a request and gets a reply carrying a null id.
        var hatId = satz.ContainsKey("id");
        // The id must be cloned because a JsonNode can belong to only one parent. Putting the
        // original into the reply object would throw, since it already belongs to the request.
        var id = satz["id"]?.DeepClone();

        // A message with a missing or non-string method gets no reply when it has no id, because
        // notifications are never answered.
        if (satz["method"] is not { } methodeNode || methodeNode.GetValueKind() != JsonValueKind.String)
            return hatId ? Fehler(id, -32600, "Feld 'method' fehlt.") : null;

        var methode = methodeNode.GetValue<string>();

        // Ohne id ist es eine Mitteilung: darauf wird nicht geantwortet.
        if (!hatId)
            return null;

        var param = satz["params"] as JsonObject;

        try
        {
            return methode switch
            {
                "initialize" => Ergebnis(id, Initialisiere(param)),
                "ping" => Ergebnis(id, new JsonObject()),
                "tools/list" => Ergebnis(id, new JsonObject
                {
                    ["tools"] = new JsonArray(werkzeuge.Select(Beschreibe).ToArray())
                }),
                "tools/call" => await RufeAsync(id, param, ct),
                _ => Fehler(id, -32601, $"Unbekannte Methode '{methode}'.")
            };
        }
        catch (Exception ex) when (ex is not OperationCanceledException and not OutOfMemoryException)
        {
            return Fehler(id, -32603, $"Interner Fehler: {ex.Message}");
        }
    }

    private JsonObject Initialisiere(JsonObject? param)
    {
        // Das vorgeschlagene Protokoll wird gespiegelt, wenn es bekannt ist – sonst das
        // eigene.
        var vorschlag = param?["protocolVersion"]?.GetValueKind() == JsonValueKind.String
            ? param["protocolVersion"]!.GetValue<string>() : null;

        var ergebnis = new JsonObject
        {
            ["protocolVersion"] = Array.IndexOf(Bekannt, vorschlag) >= 0 ? vorschlag : Protokollversion,
            ["capabilities"] = new JsonObject { ["tools"] = new JsonObject() },
            ["serverInfo"] = new JsonObject { ["name"] = name, ["version"] = version }
        };
        if (anweisungen is not null)
            ergebnis["instructions"] = anweisungen;

        return ergebnis;
    }

    private async Task<string> RufeAsync(JsonNode? id, JsonObject? param, CancellationToken ct)
    {
        var name = param?["name"]?.GetValueKind() == JsonValueKind.String ? param["name"]!.GetValue<string>() : null;
        // If two tools share a name, only the first one in the list is ever called.
        var werkzeug = werkzeuge.FirstOrDefault(x => x.Name == name);
        if (werkzeug is null)
            return Fehler(id, -32602, $"Unbekanntes Werkzeug '{name}'.");

        // Missing or non-object arguments become an empty object, so tools never receive null.
        var arg = param?["arguments"] as JsonObject ?? new JsonObject();
        string text;
        var fehler = false;
        try
        {
            text = await werkzeug.Lauf(arg, ct);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            // Cancellation of the server token is rethrown rather than reported as a failed tool
            // result. The outer catch also lets it through, so it ends LaufeAsync. A tool's own
            // timeout counts as a failed call below.
            throw;
        }
        catch (Exception ex) when (ex is not OutOfMemoryException)
        {
            // Ein Fehler im Werkzeug ist KEIN JSON-RPC-Fehler, sondern ein misslungener Aufruf.
            text = $"Fehler: {ex.Message}";
            fehler = true;
        }

        return Ergebnis(id, new JsonObject
        {
            ["content"] = new JsonArray(new JsonObject { ["type"] = "text", ["text"] = text }),
            ["isError"] = fehler
        });
    }

    /// <summary>
    /// Relaxed escaping leaves non-ASCII text readable. ToJsonString writes without indentation, so
    /// each reply stays on one line.
    /// </summary>
    private static readonly JsonSerializerOptions Ausgabe = new()
    {
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
    };

    private static JsonObject Beschreibe(Werkzeug w) => new()
    {
        ["name"] = w.Name,
        ["description"] = w.Beschreibung,
        ["inputSchema"] = w.Schema.DeepClone()
    };

    private static string Ergebnis(JsonNode? id, JsonNode ergebnis) => new JsonObject
    {
        ["jsonrpc"] = "2.0",
        ["id"] = id,
        ["result"] = ergebnis
    }.ToJsonString(Ausgabe);

    private static string Fehler(JsonNode? id, int code, string meldung) => new JsonObject
    {
        ["jsonrpc"] = "2.0",
        ["id"] = id,
        ["error"] = new JsonObject { ["code"] = code, ["message"] = meldung }
    }.ToJsonString(Ausgabe);
}
