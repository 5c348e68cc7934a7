/*
 * Tests DirectorySearch.GetExecutableFileNames on a temporary directory tree that is unique to
 * each test and deleted recursively in Dispose. Touch creates an empty file together with any
 * folders it needs. The tests show that names found in subfolders are lower-cased and added only
 * once, other extensions are ignored, folders past a depth limit are skipped, and a missing folder
 * adds nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace BrateNix.Tests
{
    public class DirectorySearchTests : IDisposable
    {
        private readonly DirectoryInfo root;

        public DirectorySearchTests()
        {
            root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "bnx-ds-" + Guid.NewGuid().ToString("N")));
        }

        public void Dispose()
        {
            root.Delete(true);
        }

        private void Touch(string relative)
        {
            string path = Path.Combine(root.FullName, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "");
        }

        [Fact]
        public void CollectsLowerCasedExeNamesFromSubfoldersWithoutRepeats()
        {
            Touch("Game.EXE");
            Touch("readme.txt");
            Touch(Path.Combine("bin", "game.exe"));
            Touch(Path.Combine("bin", "tools", "Launcher.exe"));
            List<string> exes = new List<string>();

            // The last argument is the starting depth. "Game.EXE" and "bin/game.exe" merge into
            // one "game.exe", and readme.txt is left out; the list is sorted because the search
            // order is not asserted.
            DirectorySearch.GetExecutableFileNames(ref exes, root, 0);

            exes.Sort();
            Assert.Equal(new[] { "game.exe", "launcher.exe" }, exes);
        }

        [Fact]
        public void SkipsLevelsPastTheDepthLimitAndMissingFolders()
        {
            string deep = "";
            // Builds d0/d1/…/d10, so deep.exe lies 11 levels below root, past the limit, while
            // d0/shallow.exe is one level down.
            for (int i = 0; i < 11; i++)
                deep = Path.Combine(deep, "d" + i);
            Touch(Path.Combine(deep, "deep.exe"));
            Touch(Path.Combine("d0", "shallow.exe"));
            List<string> exes = new List<string>();

            DirectorySearch.GetExecutableFileNames(ref exes, root, 0);
            // A folder that does not exist adds nothing to the list and does not throw.
            DirectorySearch.GetExecutableFileNames(ref exes, new DirectoryInfo(Path.Combine(root.FullName, "missing")), 0);

            Assert.Equal(new[] { "shallow.exe" }, exes);
        }
    }
}
