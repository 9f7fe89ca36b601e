using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Lorvolin.RapidConfiguration.Profile
{
    /// <summary>
    /// Profile category
    /// </summary>
    internal enum Category
    {
        /// <summary>
        /// Value category of a profile entry.
        /// </summary>
        String, List, File, Integer, IP
    }
    /// <summary>
    /// Json parser
    /// </summary>
    internal enum JsonType
    {
        /// <summary>
        /// Output target for the JSON parser.
        /// </summary>
        Save, Barcode, Database
    }
}
