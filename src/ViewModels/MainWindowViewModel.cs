/*
 * Backs the installer window. The constructor loads the manifest, copies its product fields into
 * bindable properties, and fills RevitVersions from a scan of installed Revit versions. It writes
 * each step to a timestamped log bound through LogText. The install command runs RunInstallAsync,
 * which validates the manifest and logs each package's source path. It then runs InstallService on
 * a thread-pool thread and reports the outcome through StatusText, the log and message boxes.
 * _isInstalling links the running install to the command's enabled state.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Ralvirix.Bootstrapper.Models;
using Ralvirix.Bootstrapper.Services;

namespace Ralvirix.Bootstrapper.ViewModels;

public class MainWindowViewModel : INotifyPropertyChanged
{
    private readonly InstallerManifest _manifest;
    /// <summary>
    /// Holds every line since construction; LogText is rebuilt from all of it on each Log call, so
    /// the text only grows.
    /// </summary>
    private readonly StringBuilder _log = new();
    /// <summary>
    /// Set at the start of RunInstallAsync and cleared in its finally block, so it is reset on
    /// success, validation failure or exception.
    /// </summary>
    private bool _isInstalling;
    public string Title { get; } = "Ralvirix Installer";
    private string _productName = string.Empty;
    public string ProductName
    {
        get => _productName;
        private set
        {
            _productName = value;
            OnPropertyChanged();
        }
    }

    private string _productVersion = string.Empty;
    public string ProductVersion
    {
        get => _productVersion;
        private set
        {
            _productVersion = value;
            OnPropertyChanged();
        }
    }

    private string _installRoot = string.Empty;
    public string InstallRoot
    {
        get => _installRoot;
        private set
        {
            _installRoot = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<RevitInstallInfo> RevitVersions { get; } =
        new ObservableCollection<RevitInstallInfo>();

    private string _statusText = "Status: Ready";
    public string StatusText
    {
        get => _statusText;
        private set
        {
            _statusText = value;
            OnPropertyChanged();
        }
    }

    private string _logText = string.Empty;
    public string LogText
    {
        get => _logText;
        private set
        {
            _logText = value;
            OnPropertyChanged();
        }
    }

    public ICommand InstallCommand { get; }

    public MainWindowViewModel()
    {
        // Log is usable this early because _log is a field initializer, which runs before the
        // constructor body.
        Log("Creating ViewModel...");

        var manifestService = new ManifestService();

        _manifest = manifestService.LoadManifest();

        // Must follow the manifest load, since it reads _manifest directly.
        LoadManifestInfo();

        // RunInstallAsync catches its own exceptions, so install errors end in the log and a
        // dialog. The command is off while an install runs, so a second click cannot start another.
        InstallCommand = new RelayCommand(async _ => await RunInstallAsync(), _ => !_isInstalling);

        LoadRevitVersions();

        Log("ViewModel initialization complete.");
    }

    private void LoadManifestInfo()
    {
        ProductName = _manifest.ProductName;
        ProductVersion = _manifest.ProductVersion;
        InstallRoot = _manifest.InstallRoot;

        Log($"Manifest loaded: {_manifest.ProductName}");
        Log($"Manifest version: {_manifest.ProductVersion}");
        Log($"Manifest packages: {_manifest.Packages.Count}");
    }

    private void LoadRevitVersions()
    {
        Log("Scanning for installed Revit versions...");

        var detectionService = new RevitDetectionService();

        var versions = detectionService.GetInstalledRevitVersions();

        Log($"Checked {versions.Count} Revit version(s).");

        foreach (var version in versions)
        {
            RevitVersions.Add(version);

            // Versions that were checked but not found are still added to the collection; only the
            // log message differs.
            Log(version.IsInstalled
                ? $"Detected Revit {version.Version}"
                : $"Revit {version.Version} not installed.");
        }
    }

    private async Task RunInstallAsync()
    {
        _isInstalling = true;

        try
        {
            StatusText = "Status: Loading installer manifest...";

            Log("Loading installer manifest...");

            Log($"Product: {_manifest.ProductName}");
            Log($"Version: {_manifest.ProductVersion}");
            Log($"Package count: {_manifest.Packages.Count}");

            StatusText = "Status: Validating packages...";

            Log("Validating packages...");

            var validationService = new PackageValidationService();

            var validation = validationService.Validate(_manifest);

            if (!validation.IsValid)
            {
                foreach (var message in validation.Messages)
                {
                    Log(message);
                }

                StatusText = "Status: Package validation failed.";

                MessageBox.Show(
                    "Package validation failed. Check the installer log.",
                    "Install",
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                // Returning here still runs the finally block, which re-enables the command.
                return;
            }

            Log($"InstallRoot = {_manifest.InstallRoot}");

            foreach (var package in _manifest.Packages)
            {
                Log($"Package: {package.RevitVersion}");
                // Source folders are resolved against the executable's directory; the path is only
                // logged here, not checked.
                Log($"Source: {Path.Combine(AppDomain.CurrentDomain.BaseDirectory, package.SourceFolder)}");
            }

            StatusText = "Status: Installing packages...";

            Log("Installing packages...");

            // Hands control back to the UI dispatcher so the new status and log text can render
            // before the install begins.
            await Task.Yield();

            var installService = new InstallService();

            // The install runs on a thread-pool thread so the window stays responsive; the await
            // resumes on the UI thread, so the status and dialog updates after it stay there.
            await Task.Run(() =>
            {
                installService.Install(
                    _manifest,
                    RevitVersions.ToList());
            });

            StatusText = "Status: Installation complete.";

            Log("Installation complete.");

            MessageBox.Show(
                "Ralvirix View Reference Manager installation completed.",
                "Install",
                MessageBoxButton.OK,
                MessageBoxImage.Information);
        }
        catch (Exception ex)
        {
            StatusText = "Status: Install error.";

            // The log keeps the full exception text with its stack trace, while the dialog shows
            // only the message.
            Log(ex.ToString());

            MessageBox.Show(
                ex.Message,
                "Install Error",
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
        finally
        {
            _isInstalling = false;
            // Asks WPF to re-evaluate CanExecute so the Install button re-enables now rather than
            // on the next input event.
            CommandManager.InvalidateRequerySuggested();
        }
    }

    private void Log(string message)
    {
        // Only the 24-hour clock time is kept, giving lines such as "[14:05:09] Installing
        // packages...".
        var timestamp = DateTime.Now.ToString("HH:mm:ss");

        _log.AppendLine($"[{timestamp}] {message}");

        LogText = _log.ToString();
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// CallerMemberName supplies the calling setter's property name, e.g. "StatusText", so the
    /// setters pass no argument.
    /// </summary>
    private void OnPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(
            this,
            new PropertyChangedEventArgs(propertyName));
    }
}
