/*
 * Tests validation and install against folders built under a fresh temp directory. xUnit makes a
 * new instance for each fact, so each test gets its own root. Manifest points the packages into
 * that root, and Package fills a version folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ralvirix.Bootstrapper.Models;
using Ralvirix.Bootstrapper.Services;
using Xunit;

namespace Ralvirix.Bootstrapper.Tests;

public class InstallTests
{
    private readonly string _root = Directory.CreateTempSubdirectory().FullName;

    // Absolute source folders stand as they are when resolved against the executable's folder.
    private InstallerManifest Manifest(params string[] versions)
    {
        var manifest = new InstallerManifest { InstallRoot = Path.Combine(_root, "addins") };
        foreach (var version in versions)
        {
            manifest.Packages.Add(new InstallerPackage
            {
                RevitVersion = version,
                SourceFolder = Path.Combine(_root, version)
            });
        }
        return manifest;
    }

    /// <summary>
    /// Builds what validation needs, an .addin at the top, plus a nested dll that install must copy
    /// along with its bin subfolder.
    /// </summary>
    private void Package(string version)
    {
        var folder = Path.Combine(_root, version);
        Directory.CreateDirectory(Path.Combine(folder, "bin"));
        File.WriteAllText(Path.Combine(folder, "Ralvirix.addin"), "<RevitAddIns />");
        File.WriteAllText(Path.Combine(folder, "bin", "Ralvirix.dll"), "dll");
    }

    [Fact]
    public void ValidationReportsEachFault()
    {
        var validation = new PackageValidationService();
        Package("2024");
        Directory.CreateDirectory(Path.Combine(_root, "2025"));

        Assert.True(validation.Validate(Manifest("2024")).IsValid);
        // An empty manifest gives only the no-packages message, since the loop adds nothing.
        Assert.Equal(new[] { "The manifest lists no packages." }, validation.Validate(Manifest()).Messages);

        // 2024 passes, 2025 exists without an .addin, and 2026 has no folder; messages follow
        // package order, so 2025's comes first.
        var messages = validation.Validate(Manifest("2024", "2025", "2026")).Messages;
        Assert.Equal(2, messages.Count);
        Assert.Contains("2025", messages[0]);
        Assert.Contains(".addin", messages[0]);
        Assert.Contains("not found: " + Path.Combine(_root, "2026"), messages[1]);
    }

    [Fact]
    public void InstallCopiesOnlyInstalledVersions()
    {
        Package("2024");
        Package("2025");
        var revit = new List<RevitInstallInfo>
        {
            new() { Version = "2024", IsInstalled = true },
            new() { Version = "2025", IsInstalled = false }
        };

        // The shipped manifest's root names %APPDATA%, so variables must be expanded.
        var manifest = Manifest("2024", "2025");
        // The test variable expands this root to _root\addins.
        manifest.InstallRoot = Path.Combine("%RALVIRIX_TEST_ROOT%", "addins");
        Environment.SetEnvironmentVariable("RALVIRIX_TEST_ROOT", _root);

        new InstallService().Install(manifest, revit);

        Assert.True(File.Exists(Path.Combine(_root, "addins", "2024", "Ralvirix.addin")));
        Assert.True(File.Exists(Path.Combine(_root, "addins", "2024", "bin", "Ralvirix.dll")));
        // 2025 has a package, but its Revit is marked not installed, so it is skipped and no
        // target folder is made.
        Assert.False(Directory.Exists(Path.Combine(_root, "addins", "2025")));

        // With no installed version left, nothing is copied and Install throws.
        revit[0].IsInstalled = false;
        Assert.Throws<InvalidOperationException>(() => new InstallService().Install(Manifest("2024"), revit));
    }
}
