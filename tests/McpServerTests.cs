/*
 * Feeds a whole session as newline-separated JSON-RPC lines into McpServer.LaufeAsync through
 * memory streams and checks the answer lines. The expected results are one line per request in
 * input order, no line for the notification, a JSON-RPC error for broken JSON, unknown methods and
 * unknown tools, and a result flagged with isError when a tool throws.
 */
using System.Text;
using System.Text.Json.Nodes;
using Wellavik.Global.Mcp;

namespace Wellavik.Tests;

public class McpServerTests
{
    [Fact]
    public async Task Sitzung_ueber_Stroeme_beantwortet_jeden_Aufruf_in_seiner_Zeile()
    {
        var schema = new JsonObject { ["type"] = "object" };
        // Three tools: one succeeds, one throws InvalidOperationException and one throws
        // TaskCanceledException, so both kinds of failure are covered.
        var server = new McpServer(
        [
            new("gruss", "Grüßt", schema, (arg, _) => Task.FromResult($"Hallo {arg["wer"]}")),
            new("kaputt", "Wirft", schema, (_, _) => throw new InvalidOperationException("geht nicht")),
            new("zeit", "Eigene Zeitgrenze", schema, (_, _) => throw new TaskCanceledException("Zeit um")),
        ], "test", "1.0");
        string[] eingabe =
        [
            """{"jsonrpc":"2.0","id":1,"method":"initialize","params":{"protocolVersion":"2025-03-26"}}""",
            """{"jsonrpc":"2.0","id":2,"method":"initialize","params":{"protocolVersion":"1999-01-01"}}""",
            """{"jsonrpc":"2.0","method":"notifications/initialized"}""",
            """{"jsonrpc":"2.0","id":3,"method":"tools/list"}""",
            """{"jsonrpc":"2.0","id":4,"method":"tools/call","params":{"name":"gruss","arguments":{"wer":"Welt"}}}""",
            """{"jsonrpc":"2.0","id":5,"method":"tools/call","params":{"name":"kaputt"}}""",
            """{"jsonrpc":"2.0","id":8,"method":"tools/call","params":{"name":"zeit"}}""",
            "{kaputt",
            """{"jsonrpc":"2.0","id":6,"method":"gibts/nicht"}""",
            """{"jsonrpc":"2.0","id":7,"method":"tools/call","params":{"name":"fehlt"}}""",
        ];
        using var aus = new MemoryStream();

        // The call returns once the input stream is used up, so all answers are then in aus.
        await server.LaufeAsync(new MemoryStream(Encoding.UTF8.GetBytes(string.Join('\n', eingabe))), aus);

        var a = Encoding.UTF8.GetString(aus.ToArray()).Split('\n', StringSplitOptions.RemoveEmptyEntries)
            .Select(z => JsonNode.Parse(z)!).ToList();
        // Id 8 follows 5 because answers keep the input order rather than id order. The
        // notification gets no line, and the answer to "{kaputt" has no id, which is read here as
        // -1.
        Assert.Equal([1, 2, 3, 4, 5, 8, -1, 6, 7], a.Select(x => x["id"]?.GetValue<int>() ?? -1));
        // A known protocol version is echoed back, while the unknown "1999-01-01" is answered with
        // "2025-06-18".
        Assert.Equal("2025-03-26", (string?)a[0]["result"]!["protocolVersion"]);
        Assert.Equal("2025-06-18", (string?)a[1]["result"]!["protocolVersion"]);
        Assert.Equal(["gruss", "kaputt", "zeit"], a[2]["result"]!["tools"]!.AsArray().Select(w => (string?)w!["name"]));
        Assert.Equal("Hallo Welt", (string?)a[3]["result"]!["content"]![0]!["text"]);
        Assert.False((bool)a[3]["result"]!["isError"]!);
        // Both thrown exceptions, including the cancellation, become results with isError true
        // rather than JSON-RPC errors.
        Assert.True((bool)a[4]["result"]!["isError"]!);
        Assert.True((bool)a[5]["result"]!["isError"]!);
        // The codes are -32700 for the unparseable line, -32601 for the unknown method and -32602
        // for the unknown tool name.
        Assert.Equal([-32700, -32601, -32602], a[6..].Select(x => (int)x["error"]!["code"]!));
    }
}
