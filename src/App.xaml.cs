/*
 * Application class with an empty constructor; startup opens the view named by StartupUri in
 * App.xaml.
 */
using System.Windows;

namespace RoboforkApp
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
        }
    }
}
