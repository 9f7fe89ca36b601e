/*
 * Menu kinds, with None as the zero default value.
 */
using System.Windows.Forms;

namespace Lorvolin.RapidConfiguration.Main
{
    internal enum MenuType
    {
        None, Recent, Profile, LoadProfile, Option, About
    }
}
