/*
 * Describes a string column filled by auto-completion from a named query, and requires that query
 * name when it is validated.
 */
using System;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class AutoCompleteDefinition : EstroAF.Core.AbstractDefinition
    {
        private string mQueryName;

        public string QueryName
        {
            get
            {
                return mQueryName;
            }
            set
            {
                if (mQueryName != value)
                {
                    mQueryName = value;
                    RaiseNotifyPropertyChanged(nameof(QueryName));
                }
            }
        }

        public override bool IsSupported(Type columnType)
        {
            return DBHelper.GetDbColumnType(columnType) == DataType.String;
        }

        public override bool IsValid()
        {
            this.CheckCommonProperty();

            // After the shared checks, a blank or whitespace QueryName throws with the column type
            // name; otherwise validation returns true.
            if (String.IsNullOrWhiteSpace(this.QueryName))
            {
                throw new Exception(new TextItem(
               "E' obbligatorio definire l'attributo 'QueryName', controllare la definizione della colonna '{0}'", -1
               , new string[] { this.Type.Name }).Text);
            }
            return true;
        }
    }
}
