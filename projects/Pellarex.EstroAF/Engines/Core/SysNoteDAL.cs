/*
 * Reads and writes user notes attached to a record, where the record is identified by an item name
 * plus a key value. Notes are numbered by IdRiga within each record. GetNotes returns the newest
 * notes first and marks the ones the current user owns. UpdateNote stamps the times, numbers new
 * notes, keeps the stored insertion time on edits and deletes on request. It always reports the
 * note's IdRiga back.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Engines.Core
{
    public class SysNoteDAL : ISysNoteDAL
    {
        /// <summary>
        /// At most 100 notes come back, newest first: with 150 notes, IdRiga 150 down to 51.
        /// Ownership is a case-insensitive match of UserName against the current user.
        /// </summary>
        public List<SysNoteEntity> GetNotes(string itemName, string pkValue)
        {
            const int maxNotes = 100;

            DataDB DB = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters
            {
                new DataParameter("ItemName", DataType.String, itemName),
                new DataParameter("PkValue", DataType.String, pkValue),
            };

            var listNote = DB.ExecuteRead<List<SysNoteEntity>>($@"
                select top {maxNotes} ItemName, PkValue, IdRiga, UserName, HtmlContent, DataInserimento, UltimaModifica
                from SysNotes
                where ItemName = @ItemName and PkValue = @PkValue
                order by IdRiga desc ", parameters);

            var currentUser = UserContext.Current.User;
            listNote.ForEach(n => n.CurrentUserIsOwner = string.Equals(n.UserName, currentUser, StringComparison.OrdinalIgnoreCase));

            return listNote;
        }

        public ResultEntity UpdateNote(SysNoteEntity note)
        {
            var result = new ResultEntity();
            var db = DataDBFactory.DBCreate();
            // Stamped for every state, including Deleted.
            note.UltimaModifica = DateTime.UtcNow.ToIt();

            switch (note.State)
            {
                case EntityState.Added:
                    var prevNote = GetPreviousNote(db, note);
                    // The new number is the highest existing IdRiga plus one. The first note of a
                    // record gets 1.
                    note.IdRiga = (prevNote?.IdRiga ?? 0) + 1;
                    note.DataInserimento = note.UltimaModifica; 

                    db.ExecuteUpdate(note, "select * from SysNotes");
                    break;
                case EntityState.Modified:
                    var noteOnDB = GetNoteOnDB(db, note);
                    if (noteOnDB!=null)
                    { 
                        // The insertion time is taken from the stored row, so an edit cannot
                        // change it.
                        note.DataInserimento = noteOnDB.DataInserimento;
                        db.ExecuteUpdate(note, "SELECT * FROM SysNotes");
                    }
                    else
                    {
                        // Nothing is written, but IdRiga is still returned.
                        result.MessageList.Add(new MessageItem("Non esiste una nota con l'ID riga richiesto", -1));
                    }
                    
                    break;
                case EntityState.Deleted:
                    // States the switch does not list write nothing and only return IdRiga.
                    db.ExecuteUpdate(note, "SELECT * FROM SysNotes");
                    break;
            }

            result.Data.Add("IdRiga", note.IdRiga);
            return result;
        }

        /// <summary>
        /// Returns the row with the highest IdRiga for the record, or null when the record has no
        /// notes.
        /// </summary>
        private SysNoteEntity GetPreviousNote(DataDB db, SysNoteEntity entity)
        {
            DataParameters parameters = new DataParameters
            {
                new DataParameter("ItemName", DataType.String, entity.ItemName),
                new DataParameter("PkValue", DataType.String, entity.PkValue),
            };

            return db.ExecuteRead<SysNoteEntity>($@"
                select top 1 ItemName, PkValue, IdRiga
                from SysNotes 
                where @ItemName = ItemName and PkValue = @PkValue
                order by IdRiga desc", parameters);
        }

        /// <summary>
        /// Matches exactly one row by item, key and IdRiga. Returns null when that row does not
        /// exist.
        /// </summary>
        private SysNoteEntity GetNoteOnDB(DataDB db, SysNoteEntity entity)
        {
            DataParameters parameters = new DataParameters
            {
                new DataParameter("ItemName", DataType.String, entity.ItemName),
                new DataParameter("PkValue", DataType.String, entity.PkValue),
                new DataParameter("IdRiga", DataType.Int, entity.IdRiga),
            };

            return db.ExecuteRead<SysNoteEntity>($@"
                select *
                from SysNotes
                where @ItemName = ItemName and PkValue = @PkValue and IdRiga = @IdRiga", parameters);
        }
    }
}
