/*
 * Starts the Windows Forms program. Logging is set up first and shut down last. In between, the UI
 * culture is chosen and the main window runs until it closes.
 */
using log4net;

using Lorvolin.RapidConfiguration.Common;
using Lorvolin.RapidConfiguration.Main;

using System;

using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace Lorvolin.RapidConfiguration
{
    internal static class Application
    {
        private static readonly ILog LOG = LogManager.GetLogger(typeof(Application).Name);

        [STAThread]
        private static void Main()
        {
            LoggingManager.Me.Init();
            try
            {
                System.Windows.Forms.Application.EnableVisualStyles();
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
                SetLanguage();
                System.Windows.Forms.Application.Run(new MainFrame());
            }
            catch (Exception x)
            {
                LOG.Fatal("Error occurred!", x);
            }

            // This runs after a normal exit and after a logged failure, because the catch handles
            // the exception. An exception thrown by Init itself occurs before the try block.
            LoggingManager.Me.Term();
        }

        private static void SetLanguage()
        {
            CultureInfo en = new CultureInfo("en");
            CultureInfo ja = new CultureInfo("ja");
            // Any culture whose name begins with "ja", such as ja-JP, selects Japanese, and every
            // other culture selects English. Only the UI culture changes, so formatting keeps the
            // system culture.
            CultureInfo curent = Thread.CurrentThread.CurrentCulture.Name.StartsWith(ja.Name, StringComparison.CurrentCultureIgnoreCase) ? ja : en;
            Thread.CurrentThread.CurrentUICulture = curent;
        }
    }
}
