/*
 * Temporary-table row for a listino mail simulation, linking a registry id to a description and an
 * entity text. It uses the same notifying setter pattern as the mail row: the changing
 * notification is raised, then the field is written, then the changed notification is raised, only
 * when the value actually differs. Each property maps to the column of the same name.
 */
#region Using Directives

using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

#endregion

namespace Pellarex.Listini
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class InvioMailListiniSimulazione : AbstractTempTableItem
    {
        private Int32 mIdAnagrafica;
        [DataMember]
        [ColumnAttribute(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    // The old value is still readable during this notification.
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        private String mDescrizione;
        [DataMember]
        [ColumnAttribute(Name = "Descrizione")]
        public String Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // A null compared with null is equal, so clearing an already empty value raises no
                // notifications.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        private String mEntita;
        [DataMember]
        [ColumnAttribute(Name = "Entita")]
        public String Entita
        {
            get { return mEntita; }
            set
            {
                // The stored text has no length attribute, unlike the string columns of the mail
                // row.
                if (mEntita != value)
                {
                    RaiseNotifyPropertyChanging("Entita");
                    mEntita = value;
                    RaiseNotifyPropertyChanged("Entita");
                }
            }
        }

    }
}
