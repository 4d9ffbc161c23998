/*
 * Checks that the manifest beside the test binaries loads with the expected product and packages.
 * It also checks that detection lists each year from 2022 to 2026 and flags only the year whose
 * Revit.exe exists under ProgramFiles.
 */
using System;
using System.IO;
using System.Linq;
using Ralvirix.Bootstrapper.Services;
using Xunit;

namespace Ralvirix.Bootstrapper.Tests;

public class StartupTests
{
    [Fact]
    public void ShippedManifestLoads()
    {
        var manifest = new ManifestService().LoadManifest();

        Assert.Equal("Ralvirix View Reference Manager", manifest.ProductName);
        Assert.Equal(new[] { "2025", "2026" }, manifest.Packages.Select(p => p.RevitVersion));
    }

    [Fact]
    public void DetectionGivesEveryVersionAndFindsRevitExe()
    {
        var programFiles = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(programFiles, "Autodesk", "Revit 2025"));
        File.WriteAllText(Path.Combine(programFiles, "Autodesk", "Revit 2025", "Revit.exe"), "");
        // ProgramFiles points to a temp folder holding only Revit 2025. The finally block restores
        // it so later code sees the real value.
        var saved = Environment.GetEnvironmentVariable("ProgramFiles");
        Environment.SetEnvironmentVariable("ProgramFiles", programFiles);
        try
        {
            var versions = new RevitDetectionService().GetInstalledRevitVersions();

            Assert.Equal(new[] { "2022", "2023", "2024", "2025", "2026" }, versions.Select(v => v.Version));
            Assert.Equal(new[] { "2025" }, versions.Where(v => v.IsInstalled).Select(v => v.Version));
        }
        finally
        {
            Environment.SetEnvironmentVariable("ProgramFiles", saved);
        }
    }
}
