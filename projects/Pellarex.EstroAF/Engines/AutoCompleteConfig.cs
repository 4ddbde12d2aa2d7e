using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.EstroAF.Engines
{
    public class AutoCompleteConfig
    {
        private string mSql;
        /// <summary>
        /// Sql eseguito per trattare l'autocompilazione
        /// </summary>
        [Column("Sql")]
        public string Sql
        {
            get { return mSql; }
            set { mSql = value; }
        }

        private string mSearchField;
        /// <summary>
        /// Campo di ricerca, eseguita su contains su se stesso
        /// </summary>
        [Column("SearchField")]
        public string SearchField
        {
            get { return mSearchField; }
            set { mSearchField = value; }
        }

        private bool mIsConfigDB;
        /// <summary>
        /// Indica se la configurazione è all'interno del DB di configurazione
        /// </summary>
        [Column("IsConfigDB")]
        public bool IsConfigDB
        {
            get { return mIsConfigDB; }
            set { mIsConfigDB = value; }
        }

        private string mAdditionTextField;
        [Column("AdditionTextField")]
        public string AdditionTextField
        {
            get { return mAdditionTextField; }
            set { mAdditionTextField = value; }
        }

        public bool IsStoredProcedure
        {
            get
            {
                // True only if the trimmed text starts with "exec " (case-insensitive). "EXEC sp"
                // and " exec sp" are true; "execute sp", "exec\tsp", null and empty are false.
                return !String.IsNullOrEmpty(mSql) && mSql.Trim().StartsWith("exec ", StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
