/*
 * Tree node with a name, a full name and a directory flag; its children are held in Folders, an
 * observable collection of Folder that starts out null.
 */
using Pellarex.EstroAF;
using System;

namespace Pellarex.EstroAF.Core
{
    public class Folder
    {
        public Folders Folders { get; set; }

        public String FullName { get; set; }

        public String Name { get; set; }

        public bool IsDirectory { get; set; }
    }

    public class Folders : System.Collections.ObjectModel.ObservableCollection<Folder>
    {
    }
}
