using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvirix.Bootstrapper.Models;

namespace Ralvirix.Bootstrapper.Services;

public class InstallService
{
    /// <summary>
    /// Copies each package whose Revit version is installed into InstallRoot\version. File errors
    /// are not caught: they reach the caller.
    /// </summary>
    public void Install(InstallerManifest manifest, List<RevitInstallInfo> revitVersions)
    {
        var installRoot = Environment.ExpandEnvironmentVariables(manifest.InstallRoot);
        var installed = 0;

        foreach (var package in manifest.Packages)
        {
            if (!revitVersions.Any(v => v.IsInstalled && v.Version == package.RevitVersion))
            {
                continue;
            }

            var source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, package.SourceFolder);
            var target = Path.Combine(installRoot, package.RevitVersion);

            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                var destination = Path.Combine(target, Path.GetRelativePath(source, file));

                Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
                File.Copy(file, destination, true);
            }

            installed++;
        }

        // Without this the window would report a finished install with nothing copied.
        if (installed == 0)
        {
            throw new InvalidOperationException(
                "No package matches an installed Revit version; nothing was installed.");
        }
    }
}
