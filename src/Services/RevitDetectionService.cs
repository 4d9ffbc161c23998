using System;
using System.Collections.Generic;
using System.IO;
using Ralvirix.Bootstrapper.Models;

namespace Ralvirix.Bootstrapper.Services;

public class RevitDetectionService
{
    /// <summary>
    /// One item for each version from 2022 to 2026, installed or not. Only Revit.exe is looked
    /// for, under the ProgramFiles environment variable.
    /// </summary>
    public List<RevitInstallInfo> GetInstalledRevitVersions()
    {
        var programFiles = Environment.GetEnvironmentVariable("ProgramFiles") ?? string.Empty;
        var versions = new List<RevitInstallInfo>();

        for (var year = 2022; year <= 2026; year++)
        {
            var version = year.ToString();

            versions.Add(new RevitInstallInfo
            {
                Version = version,
                IsInstalled = File.Exists(
                    Path.Combine(programFiles, "Autodesk", $"Revit {version}", "Revit.exe"))
            });
        }

        return versions;
    }
}
