/*
 * Collects the lower-cased names of executable files by walking a directory tree depth first. Each
 * new name is added to the caller's list, and directories that cannot be read are skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BrateNix
{
    public static class DirectorySearch
    {
        private const string ApplicationExtension = "*.exe";
        private const int MaxDepth = 10;

        /// <summary>
        /// depth is the level of path below the starting folder. A call with depth 0 visits the
        /// root plus ten nested levels before MaxDepth stops it.
        /// </summary>
        public static void GetExecutableFileNames(ref List<string> exes, DirectoryInfo path, int depth)
        {

            if (!path.Exists || depth > MaxDepth)
                return;

            FileInfo[] files;
            try
            {
                files = path.GetFiles(ApplicationExtension, SearchOption.TopDirectoryOnly);
            }
            catch (UnauthorizedAccessException)
            {
                return;
            }
            string exeName;
            foreach (FileInfo file in files)
            { 
                // Names are lower-cased and trimmed before the duplicate check, so App.EXE and
                // app.exe found in different folders are listed once. Each Contains check scans
                // the whole list.
                exeName = file.Name.ToLower().Trim();
                if (!exes.Contains(exeName))
                {
                    exes.Add(exeName);
                }
            }

            DirectoryInfo[] subdirs;
            try
            {
                subdirs = path.GetDirectories("*", SearchOption.TopDirectoryOnly);
            }
            catch (UnauthorizedAccessException)
            {
                // When the subfolder list cannot be read, only this branch ends; the executables
                // found in this folder have already been added.
                return;
            }

            foreach (DirectoryInfo subdir in subdirs)
            {
                GetExecutableFileNames(ref exes, subdir, depth + 1);
            }
        }
    }
}
