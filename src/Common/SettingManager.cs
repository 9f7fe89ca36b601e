/*
 * Keeps the application's saved settings in one shared instance. It reads every value once from a
 * subkey of the current user's registry and writes each value back as soon as its property is set.
 * Values are stored as byte arrays that CryptoUtils builds from the value's ToString text, so
 * booleans are stored as "True"/"False" and enums by member name. The Load helpers turn that text
 * back into values. LoadRegistry and SaveRegistry log and swallow their own failures: a failed
 * read yields null and the setting falls back to its default, while a failed write leaves the
 * value changed in memory but not saved.
 */
using System;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Json;
using Lorvolin.RapidConfiguration.Main;

namespace Lorvolin.RapidConfiguration.Common
{
    class SettingManager
    {
        static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(SettingManager).Name);

        /// <summary>
        /// Every value lives under this subkey of HKEY_CURRENT_USER. The names below are the stored
        /// value names, so changing one leaves any value already saved under the old name unread.
        /// </summary>
        private const string AppRegPath = @"Software\Lorvolin\PARC\";
        private const string RegBarcodePasswordUserInput = "bpUserInput";
        private const string RegBarcodePasswordUseDefault = "bpUseDefault";
        private const string RegBarcodePasswordDefault = "bpDefault";

        /// <summary>
        /// An alternate value name that LoadBarcodeCapacity reads only as a fallback; saves always
        /// go to bcCapacity.
        /// </summary>
        private const string RegBarcodeCapacityOld = "qvVersionLevel";

        private const string RegBarcodeCapacity = "bcCapacity";
        private const string RegBarcodeSymbolType = "bsSymbolType";
        private const string RegAuthPassword = "apAuthPassword";
        private const string RegLoggingEnabled = "logEnabled";
        private const string RegLoggingViewer = "logViewer";
        private const string RegDeviceReboot = "mbKittingReboot";

        private const string RegStagingOrder = "mbStagingOrder";
        private const string RegLanguage = "DisplayLanguage";
        internal const string LanguageAuto = "auto";
        internal const string LanguageEn = "en";
        internal const string LanguageJa = "ja";

        /// <summary>
        /// Member names are what gets stored, so renaming a member stops saved values from loading.
        /// The first member of each enum is the default when loading.
        /// </summary>
        internal enum BarcodeSymbolType
        {
            QRCode, PDF417, CODE128
        }
        internal enum BarcodeCapacity
        {
            Large, Middle, Small
        }
        internal enum DeviceRebootType
        {
            None, Auto, Always
        }

        internal static SettingManager Me
        {
            get { return myInstance; }
        }

        /// <summary>
        /// Created by the static initializer, so the constructor's registry reads run once, before
        /// Me first returns.
        /// </summary>
        private static readonly SettingManager myInstance = new SettingManager();


        private bool bpUserInput;
        internal bool NeedInputBarcodePassword
        {
            get { return bpUserInput; }
            // Each setter updates the field first and then writes. If the write fails it is only
            // logged, so the getter returns the new value for the rest of the run anyway.
            set
            {
                bpUserInput = value;
                SaveRegistry(RegBarcodePasswordUserInput, value);
            }
        }

        private bool bpUseDefault;
        internal bool CanUseDefaultBarcodePassword
        {
            get { return bpUseDefault; }
            set
            {
                bpUseDefault = value;
                SaveRegistry(RegBarcodePasswordUseDefault, value);
            }
        }

        private string bpDefault;
        internal string DefaultBarcodePassword
        {
            get { return bpDefault; }
            set
            {
                bpDefault = value;
                SaveRegistry(RegBarcodePasswordDefault, value);
            }
        }

        private bool logEnabled;
        internal bool IsLoggingEnabled
        {
            get { return logEnabled; }
            set
            {
                logEnabled = value;
                SaveRegistry(RegLoggingEnabled, value);
            }
        }
        private string logViewer;
        internal string LoggingViewerProgram
        {
            get { return logViewer; }
            set
            {
                logViewer = value;
                SaveRegistry(RegLoggingViewer, value);
            }
        }

        private BarcodeSymbolType barcodeSymbolType;
        internal BarcodeSymbolType BarcodeSymbol
        {
            get { return barcodeSymbolType; }
            set
            {
                barcodeSymbolType = value;
                SaveRegistry(RegBarcodeSymbolType, value);
            }
        }

        private BarcodeCapacity barcodeCapacity;
        internal BarcodeCapacity BarcodeLevel
        {
            get { return barcodeCapacity; }
            set
            {
                barcodeCapacity = value;
                SaveRegistry(RegBarcodeCapacity, value);
            }
        }

        private string apAuthPassword;
        internal string AuthPassword
        {
            // Returns null rather than the stored text when AuthForm.IsValidAuthPassword rejects
            // it. The setter stores any value, and setting null deletes the registry value.
            get { return AuthForm.IsValidAuthPassword(apAuthPassword) ? apAuthPassword : null; }
            set
            {
                apAuthPassword = value;
                SaveRegistry(RegAuthPassword, value);
            }
        }

        private string mbStagingOrder;
        internal string StagingOrder
        {
            get { return mbStagingOrder; }
            set
            {
                mbStagingOrder = value;
                SaveRegistry(RegStagingOrder, value);
            }
        }

        private DeviceRebootType mbKittingReboot;
        internal DeviceRebootType DeviceReboot
        {
            get { return mbKittingReboot; }
            set
            {
                mbKittingReboot = value;
                SaveRegistry(RegDeviceReboot, value);
            }
        }

        /// <summary>
        /// Missing values load as false, null or the enum's first member. Enum values go through
        /// their own loaders because they need name matching.
        /// </summary>
        private SettingManager()
        {
            bpUserInput = LoadRegistryBool(RegBarcodePasswordUserInput);
            bpUseDefault = LoadRegistryBool(RegBarcodePasswordUseDefault);
            bpDefault    = LoadRegistry(RegBarcodePasswordDefault);

            logEnabled = LoadRegistryBool(RegLoggingEnabled);
            logViewer  = LoadRegistry(RegLoggingViewer);

            mbKittingReboot = LoadDeviceBootType();
            mbStagingOrder  = LoadRegistry(RegStagingOrder);
            barcodeCapacity    = LoadBarcodeCapacity();
            barcodeSymbolType  = LoadBarcodeSymbolType();

            apAuthPassword = LoadRegistry(RegAuthPassword);
        }
        /// <summary>
        /// Writes only the barcode password, logging and reboot settings to the log, and the
        /// constructor does not call it.
        /// </summary>
        internal void Logging()
        {
            LOG.InfoFormat("Loaded barcode settings: Show input password form={0}, Use default password={1}",
                        bpUserInput, bpUseDefault);
            LOG.InfoFormat("Loaded logging settings: Enable log output={0}, Log viewer={1}",
                        logEnabled, logViewer);
            LOG.InfoFormat("Loaded device reboot settings: {0}", mbKittingReboot);
        }

        internal static bool LoadRegistryBool(string key)
        {
            string bl = LoadRegistry(key);
            // Null or empty text means false. Any other text goes to Boolean.Parse, which accepts
            // "True"/"False" in any case and throws FormatException for anything else, and nothing
            // here catches that.
            return bl == null || bl.Length == 0 ? false : Boolean.Parse(bl);
        }
        internal static DeviceRebootType LoadDeviceBootType()
        {
            string rebootType = LoadRegistry(RegDeviceReboot);
            if (rebootType != null && rebootType.Length > 0)
            {
                // The name match is case-sensitive: "Auto" maps to Auto, while "auto" or any
                // unknown text falls through to None.
                if (DeviceRebootType.Auto.ToString().Equals(rebootType)) return DeviceRebootType.Auto;
                if (DeviceRebootType.Always.ToString().Equals(rebootType)) return DeviceRebootType.Always;
            }
            return DeviceRebootType.None;
        }
        internal static BarcodeCapacity LoadBarcodeCapacity()
        {
            string capacity = LoadRegistry(RegBarcodeCapacity);

            // Example: when bcCapacity is absent, a stored qvVersionLevel of "Middle" still loads
            // as Middle. If both are absent, the result is Large.
            if (CryptoUtils.IsEmpty(capacity)) capacity = LoadRegistry(RegBarcodeCapacityOld);

            if (capacity != null && capacity.Length > 0)
            {
                if (BarcodeCapacity.Small.ToString().Equals(capacity)) return BarcodeCapacity.Small;
                if (BarcodeCapacity.Middle.ToString().Equals(capacity)) return BarcodeCapacity.Middle;
            }
            return BarcodeCapacity.Large;
        }
        internal static BarcodeSymbolType LoadBarcodeSymbolType()
        {
            string type = LoadRegistry(RegBarcodeSymbolType);
            if (type != null && type.Length > 0)
            {
                // Unknown or missing names load as QRCode.
                if (BarcodeSymbolType.PDF417.ToString().Equals(type)) return BarcodeSymbolType.PDF417;
                if (BarcodeSymbolType.CODE128.ToString().Equals(type)) return BarcodeSymbolType.CODE128;
            }
            return BarcodeSymbolType.QRCode;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal static string LoadRegistry(string key)
        {
            try
            {
                // CreateSubKey opens the key and creates it if it is absent, so a first run reads
                // from an empty key and gets null instead of failing.
                using (RegistryKey applicationKey = Registry.CurrentUser.CreateSubKey(AppRegPath))
                {
                    // Only byte[] values are accepted: a missing value, or one stored as any other
                    // registry type, reads as null.
                    byte[] bytes = applicationKey.GetValue(key) as byte[];
                    if (bytes != null) return CryptoUtils.DecryptPrivateData(bytes);
                }
            }
            catch (Exception e) { LOG.Error("Faild to load regitry: " + key, e); }
            return null;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal static void SaveRegistry(string key, object val)
        {
            try
            {
                // Null means remove: the value is deleted rather than stored, with no error if it
                // was absent, so a later load sees null.
                byte[] encodeBytes = (val == null) ? null :
                    CryptoUtils.EncryptPrivateData(val.ToString());

                using (RegistryKey applicationKey = Registry.CurrentUser.CreateSubKey(AppRegPath))
                {
                    if (encodeBytes == null) applicationKey.DeleteValue(key, false);
                    else applicationKey.SetValue(key, encodeBytes);
                }
            }
            catch (Exception e) { LOG.Error("Faild to save regitry: " + key, e); }
        }
    }
}
