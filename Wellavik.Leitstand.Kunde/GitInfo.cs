/*
 * Asks git in a given folder for a project name, derived by Projektname.AusRemote from the origin
 * remote URL, and for the checked-out branch. Two case-insensitive per-folder caches sit in front
 * of the git calls. A project result, null included, is kept for the object's lifetime. A branch
 * result is reused for 30 seconds and then measured again.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using Wellavik.Leitstand.Modell;

namespace Wellavik.Leitstand.Kunde;

/// <summary>
/// Git-Messungen je Ordner. Was eine Projektsitzung <i>in Wahrheit</i> am Strang ist,
/// steht im Arbeitsbaum — nicht in ihrem ersten Begrüssungswort. Der Zweig dreht sich
/// im Gesprächsverlauf.
/// </summary>
public sealed class GitInfo
{
    private readonly ConcurrentDictionary<string, string?> _projekte =
        new(StringComparer.OrdinalIgnoreCase);

    private readonly ConcurrentDictionary<string, (string? Wert, DateTime Von)> _zweige =
        new(StringComparer.OrdinalIgnoreCase);

    private static readonly TimeSpan ZweigGilt = TimeSpan.FromSeconds(30);

    public async Task<string?> ProjektAsync(string ordner)
    {
        if (string.IsNullOrWhiteSpace(ordner)) return null;
        // A cached null also returns here, so a folder without origin is not asked again.
        if (_projekte.TryGetValue(ordner, out var vorhanden)) return vorhanden;

        var remote = await GitAsync(ordner, "remote", "get-url", "origin");
        var projekt = Projektname.AusRemote(remote);
        _projekte[ordner] = projekt;
        return projekt;
    }

    /// <summary>
    /// Der Zweig steht im Arbeitsbaum und dreht sich. Die Git-Auflösung kostet,
    /// darum gilt ein gemessener Zweig für eine befristete Zeit, danach wird neu gemessen.
    /// </summary>
    public async Task<string?> ZweigAsync(string ordner)
    {
        if (string.IsNullOrWhiteSpace(ordner)) return null;
        // Example: measured at second 0, a call at second 20 reuses the value, while one at second
        // 31 runs git again.
        if (_zweige.TryGetValue(ordner, out var vorher) && DateTime.UtcNow - vorher.Von < ZweigGilt)
            return vorher.Wert;

        var zweig = await GitAsync(ordner, "branch", "--show-current");
        // Empty output, as with a detached HEAD, is stored as null, with a timestamp so it is
        // cached too.
        _zweige[ordner] = (string.IsNullOrWhiteSpace(zweig) ? null : zweig, DateTime.UtcNow);
        return _zweige[ordner].Wert;
    }

    public static async Task<string?> GitAsync(string ordner, params string[] argumente)
    {
        if (!Directory.Exists(ordner)) return null;

        var info = new ProcessStartInfo("git")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            CreateNoWindow = true
        };
        // ArgumentList passes each argument separately, so a folder path with spaces needs no
        // quoting.
        info.ArgumentList.Add("-C");
        info.ArgumentList.Add(ordner);
        foreach (var a in argumente) info.ArgumentList.Add(a);

        try
        {
            using var pr = Process.Start(info);
            if (pr is null) return null;
            // One five-second token bounds both reading and waiting, and on timeout the catch
            // below yields null.
            using var zeit = new CancellationTokenSource(TimeSpan.FromSeconds(5));
            var aus = await pr.StandardOutput.ReadToEndAsync(zeit.Token);
            await pr.WaitForExitAsync(zeit.Token);
            return pr.ExitCode == 0 ? aus.Split('\n', StringSplitOptions.None)[0].Trim() : null;
        }
        catch (Exception ex) when (ex is System.ComponentModel.Win32Exception
                                      or OperationCanceledException
                                      or InvalidOperationException)
        {
            return null;
        }
    }
}
