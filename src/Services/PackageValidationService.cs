using System;
using System.IO;
using Ralvirix.Bootstrapper.Models;

namespace Ralvirix.Bootstrapper.Services;

public class PackageValidationService
{
    /// <summary>
    /// Checks every package and gives one message for each fault found.
    /// </summary>
    public PackageValidationResult Validate(InstallerManifest manifest)
    {
        var result = new PackageValidationResult();

        if (manifest.Packages.Count == 0)
        {
            result.Messages.Add("The manifest lists no packages.");
        }

        foreach (var package in manifest.Packages)
        {
            var source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, package.SourceFolder);

            if (!Directory.Exists(source))
            {
                result.Messages.Add($"Revit {package.RevitVersion}: source folder not found: {source}");
            }
            // Revit loads an add-in through the .addin file at the folder's top.
            else if (Directory.GetFiles(source, "*.addin").Length == 0)
            {
                result.Messages.Add($"Revit {package.RevitVersion}: no .addin file in {source}");
            }
        }

        return result;
    }
}
