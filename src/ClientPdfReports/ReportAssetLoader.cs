namespace ClientPdfReports;

public static class ReportAssetLoader
{
    private static readonly HttpClient Http = new();

    /// <summary>An image shipped in the library's Assets folder, or null when it is not there.</summary>
    public static byte[]? LoadImage(string fileName)
    {
        var path = Path.Combine(AppContext.BaseDirectory, "Assets", fileName);
        return File.Exists(path) ? File.ReadAllBytes(path) : null;
    }

    /// <summary>An http(s) URL fetched, any other a path in the client's own folder; null when it can't be had.</summary>
    public static byte[]? LoadImageFromUrl(string url, int clientId)
    {
        if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
        {
            try
            {
                // Blocks until done; a failed request, non-success status or timeout gives null.
                return Http.GetByteArrayAsync(uri).GetAwaiter().GetResult();
            }
            catch (Exception e) when (e is HttpRequestException or TaskCanceledException)
            {
                return null;
            }
        }

        // Trailing separator: "ClientFiles/420" starts with "ClientFiles/42" but not
        // "ClientFiles/42/", so sibling clients are refused.
        var folder = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "ClientFiles", clientId.ToString())) + Path.DirectorySeparatorChar;
        // Trimmed so a rooted URL cannot replace the folder in Combine.
        var path = Path.GetFullPath(Path.Combine(folder, url.TrimStart('/', '\\')));
        return path.StartsWith(folder, StringComparison.Ordinal) && File.Exists(path) ? File.ReadAllBytes(path) : null;
    }
}
