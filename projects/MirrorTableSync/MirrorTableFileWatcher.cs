/*
 * Turns writes in a MirrorTableSync folder under the server file path into forced
 * synchronizations. The constructor makes sure the folder and an empty MirrorTableFileWatcher.txt
 * exist, CreateFileWatcher watches that folder for last-write changes, and each Changed event
 * calls ForcedSync on the given engine.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.IO;

namespace MirrorTableSync
{
    public class MirrorTableFileWatcher
    {
        #region Membri di classe

        SyncThreadEngine mSyncThreadEngine;
        string mFilePath = String.Empty;

        #endregion

        #region Costruttore

        public MirrorTableFileWatcher(SyncThreadEngine syncThreadEngine, string filePath)
        {
            mSyncThreadEngine = syncThreadEngine;
            mFilePath = filePath;

            ///Creo la directory se non esiste
            SetupHelper.FolderCreate(Path.Combine(this.mFilePath, "MirrorTableSync"), FolderCreateEnum.SkipIfExists);

            ///Creo il file se non esiste
            string filePathToWatch = Path.Combine(this.mFilePath, "MirrorTableSync", "MirrorTableFileWatcher.txt");
            // An existing file is left as it is; only a missing one is created empty.
            if (!File.Exists(filePathToWatch))
            {
                File.WriteAllText(filePathToWatch, string.Empty);
            }
        }

        #endregion

        #region Funzioni

        public FileSystemWatcher CreateFileWatcher()
        {
            // No file filter is set, so last-write changes to any file in the folder raise
            // Changed, not only the text file.
            FileSystemWatcher watcher = new FileSystemWatcher(Path.Combine(this.mFilePath, "MirrorTableSync"));

            watcher.Changed += Watcher_FileChanged;
            watcher.EnableRaisingEvents = true;

            watcher.NotifyFilter = NotifyFilters.LastWrite;

            return watcher;
        }

        #endregion

        #region Gestione eventi

        private void Watcher_FileChanged(object sender, FileSystemEventArgs e)
        {
            mSyncThreadEngine.ForcedSync();
        }

        #endregion
    }
}
