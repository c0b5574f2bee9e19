/*
 * Checks GitInfo against a real repository built with git in a fresh temp folder, and checks how
 * Projektname.AusRemote cuts a name out of remote addresses of several forms.
 */
using Wellavik.Leitstand.Kunde;
using Wellavik.Leitstand.Modell;

namespace Wellavik.Tests;

public class GitInfoTests
{
    [Fact]
    public async Task Projekt_und_Zweig_eines_Ordners()
    {
        var ordner = Directory.CreateTempSubdirectory().FullName;
        // The order matters: the repository must exist before a remote is added, and switch -c
        // creates and checks out "arbeit" even though there is no commit yet.
        await GitInfo.GitAsync(ordner, "init", "-q");
        await GitInfo.GitAsync(ordner, "remote", "add", "origin", "https://git.test/team/Leitwerk.git");
        await GitInfo.GitAsync(ordner, "switch", "-q", "-c", "arbeit");
        var git = new GitInfo();

        Assert.Equal(("Leitwerk", "arbeit"), (await git.ProjektAsync(ordner), await git.ZweigAsync(ordner)));
        var fehlt = Path.Combine(ordner, "fehlt");
        // A path that does not exist gives null for both values instead of an exception.
        Assert.Equal((null, null), (await git.ProjektAsync(fehlt), await git.ZweigAsync(fehlt)));
    }

    [Fact]
    public void AusRemote_nimmt_den_letzten_Abschnitt()
    {
        Assert.Equal("Name", Projektname.AusRemote("https://host/owner/Name.git"));
        Assert.Equal("Name", Projektname.AusRemote("git@host:owner/Name.git"));
        // The trailing '/' is trimmed first, so the last section is "Name".
        Assert.Equal("Name", Projektname.AusRemote("ssh://git@host/owner/Name/"));
        Assert.Equal("Name", Projektname.AusRemote("/srv/repos/Name"));
        Assert.Null(Projektname.AusRemote(null));
        Assert.Null(Projektname.AusRemote("  "));
        // Nothing follows the final ':', which leaves an empty name and so null.
        Assert.Null(Projektname.AusRemote("git@host:"));
    }
}
