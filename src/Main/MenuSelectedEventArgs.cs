using System;

namespace Lorvolin.RapidConfiguration.Main
{
    /// <summary>
    /// Asks the main window to show a menu's view; FileName is the profile to open, or null.
    /// </summary>
    internal class MenuSelectedEventArgs : EventArgs
    {
        internal MenuType Menu { get; private set; }

        internal string FileName { get; private set; }

        internal MenuSelectedEventArgs(MenuType menu, string fileName = null)
        {
            Menu = menu;
            FileName = fileName;
        }
    }
}
