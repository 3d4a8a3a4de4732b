/*
 * Walks a file or directory tree lazily, pairing each item with its path relative to the starting
 * point. The path-based entry point wraps the root in an entry with an empty relative path and
 * hands it to the recursive overload, which yields each entry either before or after everything
 * beneath it.
 */
using System.Collections.Generic;
using System.IO;

namespace dormeTix.Core.IO
{
    public class FileSystemEntry
    {
        public FileSystemInfo Info { get; }
        public string RelativePath { get; }

        public FileSystemEntry(FileSystemInfo info, string relativePath)
        {
            Info = info;
            RelativePath = relativePath;
        }

        public static IEnumerable<FileSystemEntry> EnumerateFileSystemEntries(string dirName, bool parentFirst = false)
        {
            FileSystemInfo info;
            // A path without the directory bit becomes a FileInfo, so enumerating a plain file
            // yields just that one entry.
            if ((FileSystem.GetFileAttributes(dirName) & FileAttributes.Directory) == 0)
                info = new FileInfo(dirName);
            else
                info = new DirectoryInfo(dirName);
            return EnumerateFileSystemEntries(new FileSystemEntry(info, string.Empty), parentFirst);
        }

        public static IEnumerable<FileSystemEntry> EnumerateFileSystemEntries(FileSystemEntry e, bool parentFirst = false)
        {
            // With parentFirst a directory comes before its contents; otherwise it comes after
            // them, so every child is yielded first.
            if (parentFirst)
                yield return e;

            // A directory that is also a reparse point is yielded but never entered.
            if (e.Info is DirectoryInfo d && (e.Info.Attributes & (FileAttributes.Directory|FileAttributes.ReparsePoint)) == FileAttributes.Directory)
            {
                foreach (var fi in d.GetFileSystemInfos())
                {
                    if (fi.Name == "." || fi.Name == "..")
                        continue;

                    // Recursive!
                    var rp = Path.Combine(e.RelativePath, fi.Name);
                    // Relative paths grow from the empty root, e.g. "" then "a" then "a\b.txt".
                    foreach (var fse in EnumerateFileSystemEntries(new FileSystemEntry(fi, rp), parentFirst))
                        yield return fse;
                }
            }

            if (!parentFirst)
                yield return e;
        }
    }
}
