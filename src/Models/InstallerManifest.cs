/*
 * Deserialized manifest data: product name and version, an install root expanded for environment
 * variables, and per-version packages.
 */
using System.Collections.Generic;

namespace Ralvirix.Bootstrapper.Models;

public class InstallerManifest
{
    public string ProductName { get; set; } = string.Empty;
    public string ProductVersion { get; set; } = string.Empty;
    public string InstallRoot { get; set; } = string.Empty;
    public List<InstallerPackage> Packages { get; set; } = new();
}
