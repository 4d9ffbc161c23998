/*
 * Creates and shows the main window at startup and sends startup failures and unhandled exceptions
 * to one error reporter. The handlers are attached before the window is built, so later failures
 * are reported too. An exception thrown while building the window is caught, reported, and ends
 * the app with exit code -1. The reporter writes the exception text to startup-error.txt beside
 * the executable, then shows it in a dialog.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;

namespace Ralvirix.Bootstrapper;

public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        DispatcherUnhandledException += App_DispatcherUnhandledException;
        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

        try
        {
            base.OnStartup(e);

            var window = new MainWindow();
            MainWindow = window;
            window.Show();
        }
        catch (Exception ex)
        {
            ShowStartupError(ex);
            Shutdown(-1);
        }
    }

    private void App_DispatcherUnhandledException(
        object sender,
        DispatcherUnhandledExceptionEventArgs e)
    {
        ShowStartupError(e.Exception);
        // Marking the exception handled keeps the app running after a UI-thread error instead of
        // terminating.
        e.Handled = true;
    }

    private static void CurrentDomain_UnhandledException(
        object sender,
        UnhandledExceptionEventArgs e)
    {
        // ExceptionObject is typed as object, so anything that is not an Exception is silently
        // skipped.
        if (e.ExceptionObject is Exception ex)
        {
            ShowStartupError(ex);
        }
    }

    private static void ShowStartupError(Exception ex)
    {
        try
        {
            var errorPath = Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory,
                "startup-error.txt");

            // The file is overwritten on every report, so it holds only the latest error.
            File.WriteAllText(errorPath, ex.ToString());

            MessageBox.Show(
                ex.ToString(),
                "Ralvirix Installer Startup Error",
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
        catch
        {
            // Reached if the file write or the first dialog throws, so the error is still shown at
            // least once more.
            MessageBox.Show(
                ex.ToString(),
                "Ralvirix Installer Startup Error",
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
    }
}
