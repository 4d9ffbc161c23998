/*
 * One Revit version year and whether its Revit.exe was found.
 */
namespace Ralvirix.Bootstrapper.Models;

public class RevitInstallInfo
{
    public string Version { get; set; } = string.Empty;
    public bool IsInstalled { get; set; }
}
