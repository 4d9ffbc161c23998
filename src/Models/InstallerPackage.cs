namespace Ralvirix.Bootstrapper.Models;

public class InstallerPackage
{
    public string RevitVersion { get; set; } = string.Empty;

    /// <summary>Relative to the executable's directory.</summary>
    public string SourceFolder { get; set; } = string.Empty;
}
