using System.Globalization;
using System.Threading;
using System.Windows;
using TordeZo.RoomAcoustics.Properties;

namespace TordeZo.RoomAcoustics
{
    public partial class App : Application
    {
        /// <summary>
        /// The first command-line argument: a project to open at start.
        /// </summary>
        public string FirstArgument { get; private set; }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // An empty setting keeps the system culture. A name CultureInfo does not know makes it
            // throw at startup.
            if (!string.IsNullOrEmpty(Settings.Default.Culture))
            {
                var culture = new CultureInfo(Settings.Default.Culture);
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
            }

            // Only the first argument is kept; any others are ignored.
            if (e.Args.Length > 0)
                FirstArgument = e.Args[0];
        }
    }
}
