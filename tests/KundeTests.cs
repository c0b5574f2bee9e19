/*
 * Tests HelferEinstellungen: reading a JSON settings file that fills in defaults and rejects bad
 * values, and DarfBauen deciding from the Bauen element whether a given kind of build is allowed.
 */
using System.Text.Json;
using Wellavik.Leitstand.Kunde;

namespace Wellavik.Tests;

public class KundeTests
{
    /// <summary>
    /// Writes the content to a new temp file and returns its path, so each case reads from a real
    /// file.
    /// </summary>
    private static string Datei(string inhalt)
    {
        var pfad = Path.GetTempFileName();
        File.WriteAllText(pfad, inhalt);
        return pfad;
    }

    [Fact]
    public void Lies_gibt_Vorgaben_und_weist_Fehlerhaftes_ab()
    {
        var e = HelferEinstellungen.Lies(Datei("""{"dienst":"https://leitstand.test","schluessel":"geheim"}"""));
        // Only dienst and schluessel are given, so port 47811 and mode "auto" come from defaults.
        Assert.Equal(("https://leitstand.test", 47811, "auto"), (e.Dienst, e.Port, e.RechteModus));

        var fehlt = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        // A missing file raises FileNotFoundException, and its message names the path.
        Assert.Contains(fehlt, Assert.Throws<FileNotFoundException>(() => HelferEinstellungen.Lies(fehlt)).Message);
        // A dienst without a scheme is rejected.
        Assert.Throws<InvalidDataException>(() => HelferEinstellungen.Lies(Datei("""{"dienst":"leitstand.test","schluessel":"geheim"}""")));
        // A schluessel of only whitespace is rejected even though the dienst is valid.
        Assert.Throws<InvalidDataException>(() => HelferEinstellungen.Lies(Datei("""{"dienst":"http://leitstand.test","schluessel":" "}""")));
    }

    [Fact]
    public void DarfBauen_nach_Liste_oder_alle()
    {
        // Builds settings whose Bauen element is parsed from the given JSON text.
        HelferEinstellungen Mit(string bauen) => new("http://x", "k", Bauen: JsonDocument.Parse(bauen).RootElement);
        Assert.True(Mit("""["dotnet","rust"]""").DarfBauen("rust"));
        Assert.False(Mit("""["dotnet"]""").DarfBauen("rust"));
        // The string "alle" allows every kind, while an array allows only the names it lists.
        Assert.True(Mit("\"alle\"").DarfBauen("rust"));
        // Without a Bauen element nothing may be built.
        Assert.False(new HelferEinstellungen("http://x", "k").DarfBauen("rust"));
    }
}
