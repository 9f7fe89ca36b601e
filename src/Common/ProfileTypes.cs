/*
 * Enumerations naming password uses, profile storage kinds and save outcomes; Invalid and NoData
 * take the zero default value.
 */
using System.Data.SQLite;

namespace Lorvolin.RapidConfiguration.Common
{
    internal enum PasswordType
    {
        EncryptSqlDb,
        DecryptSqlDb,
        EncryptBarcode

    }

    internal enum ProfileType
    {
        Invalid,
        SQLite,
        EncSQLite,
        Json
    }

    internal enum SaveProfileResult
    {
        NoData,
        Failed,
        Succeeded
        
    }
}
