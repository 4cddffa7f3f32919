namespace ClientPdfReports;

public static class ReportPdfExporter
{
    /// <summary>A new file path in the folder of that client's user and report kind, created if missing.</summary>
    public static string GetReportPath(int clientId, string clientUserId, string reportFolderName, string extension)
    {
        var folder = Path.Combine(AppContext.BaseDirectory, "ClientFiles", clientId.ToString(), clientUserId, reportFolderName);
        Directory.CreateDirectory(folder);
        // Time to the second plus a fresh GUID, so two calls in the same second still differ.
        return Path.Combine(folder, $"{DateTime.Now:yyyyMMdd-HHmmss}-{Guid.NewGuid():N}.{extension}");
    }
}
