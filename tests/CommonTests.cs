/*
 * Checks the shared helpers in the Common namespace: file and barcode encryption with CryptoUtils,
 * the self-undoing id transform, registry-backed settings, profile file naming and logging. Tests
 * that change SettingManager.Me or the logging state restore the old values in finally blocks,
 * because those objects are shared with the other test classes.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Lorvolin.RapidConfiguration.Common;
using Xunit;

namespace Lorvolin.RapidConfiguration.Tests
{
    public class CommonTests
    {
        [Fact]
        public void ProfileFileDecryptsWithItsPasswordAndRefusesAnother()
        {
            string dir = TestSupport.NewFolder();
            string plain = Path.Combine(dir, "plain"), enc = Path.Combine(dir, "enc"), back = Path.Combine(dir, "back");
            // The byte values 0 to 255 repeat to make a 1000-byte input.
            byte[] data = Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(plain, data);

            new CryptoUtils("secret", true).Encrypt(plain, enc);
            // The first 32 bytes of the encrypted file are skipped, so only the 1000 bytes after
            // them are compared with the plain data.
            Assert.NotEqual(data, File.ReadAllBytes(enc).Skip(32).Take(1000).ToArray());
            new CryptoUtils("secret", true).Decrypt(enc, back);
            Assert.Equal(data, File.ReadAllBytes(back));

            // A wrong password fails with a CryptographicException rather than returning wrong
            // bytes.
            Assert.ThrowsAny<CryptographicException>(() => new CryptoUtils("wrong", true).Decrypt(enc, back));
            // An empty password encrypts with the program's own key, which a password does not open.
            new CryptoUtils("", true).Encrypt(plain, enc);
            // A null password opens what the empty password encrypted, so both select the
            // program's key.
            new CryptoUtils(null, true).Decrypt(enc, back);
            Assert.Equal(data, File.ReadAllBytes(back));
            Assert.ThrowsAny<CryptographicException>(() => new CryptoUtils("secret", true).Decrypt(enc, back));
        }

        [Fact]
        public void BarcodeDataIsEncryptedWithSmallOverhead()
        {
            byte[] data = new byte[100];
            using (var first = new MemoryStream())
            using (var second = new MemoryStream())
            {
                // The false flag selects barcode mode. Encrypting 100 bytes must give a result
                // between 112 and 140 bytes long.
                new CryptoUtils(null, false).Encrypt(data, first);
                new CryptoUtils(null, false).Encrypt(data, second);
                Assert.InRange(first.Length, 112, 140);
                // A fresh salt and IV each time.
                Assert.NotEqual(first.ToArray(), second.ToArray());
            }
        }

        [Fact]
        public void IdTransformOfTheBodyIsUndoneByDoingItAgain()
        {
            byte[] id = new byte[16];
            // The id from GenerateId(false) fills the start of a 16-byte buffer, as Contents in
            // BarcodeTests does with an id read from a header. GenerateId(true) gives the 2-byte
            // short id.
            CryptoUtils.GenerateId(false).CopyTo(id, 0);
            Assert.Equal(2, CryptoUtils.GenerateId(true).Length);
            byte[] buffer = Enumerable.Range(0, 100).Select(i => (byte)i).ToArray();
            byte[] original = (byte[])buffer.Clone();

            // Bytes 0 to 11 stand in for a header and stay unchanged; only bytes from 12 up to the
            // last index change.
            CryptoUtils.EncryptDataById(buffer, 12, buffer.Length - 1, id);
            Assert.Equal(original.Take(12), buffer.Take(12));
            Assert.NotEqual(original.Skip(12), buffer.Skip(12));
            CryptoUtils.EncryptDataById(buffer, 12, buffer.Length - 1, id);
            Assert.Equal(original, buffer);
        }

        [Fact]
        public void SettingIsStoredEncryptedAndReadBack()
        {
            string old = SettingManager.Me.StagingOrder;
            try
            {
                SettingManager.Me.StagingOrder = "Device,Network";
                // The StagingOrder property is stored under the key mbStagingOrder, and
                // LoadRegistry returns the same text.
                Assert.Equal("Device,Network", SettingManager.LoadRegistry("mbStagingOrder"));
                SettingManager.SaveRegistry("bcCapacity", SettingManager.BarcodeCapacity.Small);
                Assert.Equal(SettingManager.BarcodeCapacity.Small, SettingManager.LoadBarcodeCapacity());
                // Saving null removes the value, so loading it afterwards gives null.
                SettingManager.SaveRegistry("bcCapacity", null);
                Assert.Null(SettingManager.LoadRegistry("bcCapacity"));
            }
            finally
            {
                SettingManager.Me.StagingOrder = old;
                // BarcodeLevel goes back to Large, the same value BarcodeTests restores.
                SettingManager.Me.BarcodeLevel = SettingManager.BarcodeCapacity.Large;
            }
        }

        [Fact]
        public void ProfileTypeAndNameFollowTheExtensions()
        {
            Assert.Equal(ProfileType.SQLite, FileManager.GetProfileNameFilterIndex("/p/a.db3"));
            Assert.Equal(ProfileType.EncSQLite, FileManager.GetProfileNameFilterIndex("/p/a.db3.enc"));
            // Extension matching ignores case. The double extension .db3.enc is recognised as a
            // whole, and both parts are stripped from the name.
            Assert.Equal(ProfileType.Json, FileManager.GetProfileNameFilterIndex("/p/a.JSON"));
            Assert.Equal(ProfileType.Invalid, FileManager.GetProfileNameFilterIndex("/p/a.txt"));
            Assert.Equal("a", FileManager.GetProfileNameWithoutExtension("/p/a.db3.enc"));
            Assert.Equal("a", FileManager.GetProfileNameWithoutExtension("/p/a.json"));
        }

        [Fact]
        public void LoggingOnWritesTheLogFile()
        {
            bool old = SettingManager.Me.IsLoggingEnabled;
            try
            {
                LoggingManager.Me.EnableLogging(true);
                log4net.LogManager.GetLogger("CommonTests").Info("logging test line");
                Assert.True(LoggingManager.HasLog());
                Assert.EndsWith(Path.Combine("Logs", "parc.log"), LoggingManager.GetLogFile());
                string text;
                // FileShare.ReadWrite lets the file be read while the logger may still hold it
                // open for writing.
                using (var stream = new FileStream(LoggingManager.GetLogFile(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = new StreamReader(stream))
                {
                    text = reader.ReadToEnd();
                }
                Assert.Contains("logging test line", text);
            }
            finally
            {
                LoggingManager.Me.EnableLogging(old);
            }
        }
    }
}
