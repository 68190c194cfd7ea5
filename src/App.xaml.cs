using System.Windows;

namespace Internetradioluisteren_3._0;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{

}
