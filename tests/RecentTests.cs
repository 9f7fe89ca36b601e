/*
 * Drives the recent-profiles list through its panel and row controls: deleting with a
 * confirmation, opening a file that has vanished, rebuilding after a profile leaves the list, and
 * reading the profile folder. The tests rely on a save through Saved putting the file into the
 * shared RecentManager.Me list. Row then reloads the panel and picks the row whose Text is the
 * file's path. Answer is called before each handler with the button that a message box should
 * report.
 */
using System.IO;
using System.Linq;
using Lorvolin.RapidConfiguration.Common;
using Lorvolin.RapidConfiguration.Recent;
using Xunit;
using static Lorvolin.RapidConfiguration.Tests.TestSupport;

namespace Lorvolin.RapidConfiguration.Tests
{
    public class RecentTests
    {
        private readonly RecentPanel panel = new RecentPanel();

        private RecentControl Row(string file)
        {
            // The flag is set before each load so that the panel picks up the profile saved just
            // before.
            RecentManager.Me.ProfilesListChanged = true;
            panel.LoadRecentProfiles();
            return All<RecentControl>(panel).First(r => r.Text == file);
        }

        private static string Saved(string name)
        {
            string file = Path.Combine(NewFolder(), name);
            Assert.Equal(SaveProfileResult.Succeeded, FileManager.SaveInputData(ProfileTests.FilledProfile(), file, null));
            return file;
        }

        private static bool Listed(RecentManager manager, string file)
        {
            return manager.MakeManagedProfilesList().Any(p => p.Key.FullName == file);
        }

        [Fact]
        public void DeleteAsksFirstThenRemovesTheProfile()
        {
            string file = Saved("delete.json");
            RecentControl row = Row(file);
            // The id is kept to show that answering No leaves the row attached to its profile.
            string id = row.ProfileId;

            Answer("No");
            Call(row, "linkDelete_LinkClicked", null, null);
            Assert.True(File.Exists(file));
            Assert.Equal(id, row.ProfileId);

            Answer("Yes");
            Call(row, "linkDelete_LinkClicked", null, null);
            Assert.False(File.Exists(file));
            // Yes deletes the file, clears the row's id and drops the profile from the shared
            // list.
            Assert.Equal("", row.ProfileId);
            Assert.False(Listed(RecentManager.Me, file));
        }

        [Fact]
        public void MissingProfileIsReportedAndDropped()
        {
            string file = Saved("missing.db3");
            RecentControl row = Row(file);
            File.Delete(file);
            string title = null;

            // The callback records the title of the notice shown for the missing file.
            Answer("OK", d => title = d.Text);
            Call(row, "linkFileName_LinkClicked", null, null);

            Assert.Equal(new System.ComponentModel.ComponentResourceManager(typeof(RecentControl)).GetString("NoticeTitle"), title);
            Assert.Equal("", row.ProfileId);
            Assert.False(Listed(RecentManager.Me, file));
        }

        [Fact]
        public void RebuiltListKeepsNoRowOfAProfileNoLongerListed()
        {
            string file = Saved("dropped.json");
            RecentControl row = Row(file);
            // Dropped with no notice yet, as the trim to 60 profiles does for a second.
            RecentManager.Me.DelRecentProfile(row.ProfileId);

            // A rebuild after the drop must not keep the row.
            RecentManager.Me.ProfilesListChanged = true;
            panel.LoadRecentProfiles();

            Assert.DoesNotContain(All<RecentControl>(panel), r => r.Text == file);
        }

        [Fact]
        public void ListReadsTheProfileFolderAndDropsFilesThatAreGone()
        {
            // Once copied into the profile folder, the file must be found by a new manager that
            // reads that folder.
            string managed = Path.Combine(FileManager.ProfileDir, "managed.json");
            File.Copy(Saved("managed.json"), managed, true);
            string gone = Saved("gone.json");
            File.Delete(gone);

            // A fresh manager builds its own list instead of using the shared one.
            var manager = new RecentManager();

            Assert.True(Listed(manager, managed));
            Assert.False(Listed(manager, gone));
            File.Delete(managed);
        }
    }
}
