using System.IO;
using System.Text.Json;

namespace RalraVex.BL.Services;

public class License
{
    public string? Key { get; set; }
    public DateTime? MainExpiry { get; set; }
}

public class LicenseService
{
    private static readonly string LicensePath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RalraVex", "license.json");

    /// <summary>
    /// Gives the licence that activation saved for this user, or null when none is saved.
    /// </summary>
    public bool GetLicenseData(out License? license)
    {
        license = File.Exists(LicensePath) ? JsonSerializer.Deserialize<License>(File.ReadAllText(LicensePath)) : null;
        return license != null;
    }
}
