using System;
using System.IO;
using System.Text.Json;
using Ralvirix.Bootstrapper.Models;

namespace Ralvirix.Bootstrapper.Services;

public class ManifestService
{
    /// <summary>
    /// Errors are not caught here: a missing or empty manifest reaches App as a startup error.
    /// </summary>
    public InstallerManifest LoadManifest()
    {
        var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "installer-manifest.json");

        return JsonSerializer.Deserialize<InstallerManifest>(File.ReadAllText(path))
            ?? throw new InvalidDataException($"{path} holds no manifest.");
    }
}
