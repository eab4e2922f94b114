namespace DravoDex.Bootstrapper
{
    using System.Windows;

    /// <summary>
    /// The program's entry: once WPF has created the application, the bootstrapper sets up
    /// logging and the containers and hands over to the orchestrator, which opens the main window.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            var bootstrapper = new ApplicationBootstrapper();
            bootstrapper.Run();
        }
    }
}
