/*
 * Asks the Windows shell, through AssocQueryString in Shlwapi, which executable is registered for
 * a file extension. FindAssociatedExecutable calls it twice: first to learn the buffer size, then
 * to fill the buffer. Any failure gives an empty string rather than an exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Lorvolin.RapidConfiguration.Common
{
	internal static class NativeMethods
	{
		/// <summary>
		/// HRESULT values that AssocQueryString returns for success, and for a size-only query when
		/// no buffer is given.
		/// </summary>
		private const int S_OK = 0x00000000;
		private const int S_FALSE = 0x00000001;

		//http://msdn.microsoft.com/en-us/library/cc144154(VS.85).aspx
		[DllImport("Shlwapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern uint AssocQueryString(AssocF flags, AssocStr str, string pszAssoc, string pszExtra, [Out]StringBuilder pszOut, [In][Out]ref uint pcchOut);

		//http://msdn.microsoft.com/en-us/library/bb773803(VS.85).aspx
		[Flags]
		private enum AssocF
		{
			None                    = 0x00000000,
			Init_NoRemapCLSID       = 0x00000001,
			Init_ByExeName          = 0x00000002,
			/// <summary>
			/// Shares the value 2 with Init_ByExeName, so the two names stand for the same flag.
			/// </summary>
			Open_ByExeName          = 0x00000002,
			Init_DefaultToStar      = 0x00000004,
			Init_DefaultToFolder    = 0x00000008,
			NoUserSettings          = 0x00000010,
			NoTruncate              = 0x00000020,
			Verify                  = 0x00000040,
			RemapRunDll             = 0x00000080,
			NoFixUps                = 0x00000100,
			IgnoreBaseClass         = 0x00000200,
			Init_IgnoreUnknown      = 0x00000400,
			Init_FixedProgId        = 0x00000800,
			IsProtocol              = 0x00001000,
			InitForFile             = 0x00002000,
		}

		//http://msdn.microsoft.com/en-us/library/bb773809(VS.85).aspx
		private enum AssocStr
		{
			/// <summary>
			/// Starts at 1 so that this member and the ones after it line up with the native
			/// ASSOCSTR numbering.
			/// </summary>
			Command = 1,
			Executable,
			FriendlyDocName,
			FriendlyAppName,
			NoOpen,
			ShellNewValue,
			DDECommand,
			DDEIfExec,
			DDEApplication,
			DDETopic,
			InfoTip,
			QuickTip,
			TileInfo,
			ContentType,
			DefaultIcon,
			ShellExtension,
			DropTarget,
			DelegateExecute,
			SupportedUriProtocols,
			Max, 
		}

		internal static string FindAssociatedExecutable(string extName)
		{
			uint pcchOut = 0;
			// With a null buffer, a successful query returns S_FALSE and sets pcchOut to the
			// needed length including the terminating null; any other result, or a zero length,
			// means there is no association.
			if ((AssocQueryString(AssocF.Init_IgnoreUnknown, AssocStr.Executable, extName, null, null, ref pcchOut) != S_FALSE) || (pcchOut == 0))
			{
				return string.Empty;
			}

			var pszOut = new StringBuilder((int)pcchOut);
			// Init_IgnoreUnknown makes an extension with no association fail here instead of
			// resolving to the shell's generic handler for unknown types.
			if (AssocQueryString(AssocF.Init_IgnoreUnknown, AssocStr.Executable, extName, null, pszOut, ref pcchOut) != S_OK)
			{
				return string.Empty;
			}

			return pszOut.ToString();
		}
	}
}
