/*
 * Plain data holder for a file system entry: its full and short names, whether it is a directory,
 * its parent directory and its last modification time.
 */
using System;
using System.IO;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    public class FolderElement
    {
        public string FullName { get; set; }
        public string Name { get; set; }

        public bool IsDirectory { get; set; }

        public string Directory { get; set; }

        public DateTime LastModified { get; set; }
    }
}
