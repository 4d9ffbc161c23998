using System.Windows;
using Ralvirix.Bootstrapper.ViewModels;

namespace Ralvirix.Bootstrapper;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();

        // Created here so that an error in the view model reaches the catch in App.OnStartup.
        DataContext = new MainWindowViewModel();
    }
}
