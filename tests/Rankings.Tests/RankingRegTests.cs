/*
 * Tests RankingReg's reading of settings kept under a key in HKEY_CURRENT_USER. The constructor
 * and Dispose delete the whole key subtree, with false so that an absent key raises nothing, so
 * each test starts and ends without it. The one test writes a document path and a 16-byte binary
 * value, then checks what LoadRegistry exposes.
 */
using System;
using Microsoft.Win32;
using Xunit;

namespace Rankings.Tests
{
    /// <summary>
    /// The older version's registry settings, read when Setting.xml is missing.
    /// </summary>
    public class RankingRegTests : IDisposable
    {
        const string Key = "Software\\MelvoLia\\Rankings\\1.00";

        public RankingRegTests() => Registry.CurrentUser.DeleteSubKeyTree(Key, false);

        public void Dispose() => Registry.CurrentUser.DeleteSubKeyTree(Key, false);

        [Fact]
        public void SettingsAreReadWithoutARecentFileList()
        {
            using (var settings = Registry.CurrentUser.CreateSubKey(Key + "\\Settings"))
            {
                settings.SetValue("Document", "C:\\rank\\R20250101.rank");
                // Four 32-bit integers, 10, 20, 800 and 600, are packed at offsets 0, 4, 8 and 12.
                var place = new byte[16];
                BitConverter.GetBytes(10).CopyTo(place, 0);
                BitConverter.GetBytes(20).CopyTo(place, 4);
                BitConverter.GetBytes(800).CopyTo(place, 8);
                BitConverter.GetBytes(600).CopyTo(place, 12);
                settings.SetValue("RankDlg", place, RegistryValueKind.Binary);
            }
            var reg = new RankingReg();

            Assert.True(reg.LoadRegistry());
            Assert.Empty(reg.vMRUList);
            // Those four values are expected at the end of WindowPlacement, after seven fixed
            // leading numbers; no recent-file values were written, so vMRUList must be empty.
            Assert.Equal(("C:\\rank\\R20250101.rank", "44,0,1,-1,-1,-1,-1,10,20,800,600"), (reg.Document, reg.WindowPlacement));
        }
    }
}
