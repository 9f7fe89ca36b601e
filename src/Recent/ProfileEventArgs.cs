/*
 * Carries one change to the recent-profile list: the event type, the file with its key, and the
 * entry's earlier sorted index, or -1 when it has none.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Lorvolin.RapidConfiguration.Recent
{
    internal class ProfileEventArgs : EventArgs
    {
        internal KeyValuePair<FileInfo, string> FileDetail
        {
            get;
            set;
        }

        internal int RecentIndex
        {
            get;
            set;
        }

        internal RecentEventType RecentType
        {
            get;
            set;
        }

        internal ProfileEventArgs(RecentEventType type)
        {
            RecentType = type;
        }
    }
}
