/*
 * Describes a saved search configuration: a code, a description, a TipoAnagrafica and an ordered
 * set of filter rows held in RigheFiltroConfigurazione. SvuotaFiltri empties those rows, and
 * OnIsValid rejects a configuration in which two rows point at the same IdFiltro.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FiltriConfigurazioneRicercaEntity : AbstractCardEntity
    {
        [DataMember, Column(Name = "CodConfigurazione")]
        [NoTemplate, Required]
        public string Configurazione
        {
            get { return mConfigurazione; }
            set
            {
                if (mConfigurazione != value)
                {
                    RaiseNotifyPropertyChanging("Configurazione");
                    mConfigurazione = value;
                    RaiseNotifyPropertyChanged("Configurazione");
                }
            }
        }
        /// <summary>
        /// The explicit null matches the default for a string field, so it makes no difference.
        /// </summary>
        private string mConfigurazione = null;


        [DataMember, Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        private string mDescrizione;

        [DataMember, Column(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }
        private TipoAnagrafica mTipoAnagrafica;

        /// <summary>
        /// This collection is an auto-property with no initializer; SvuotaFiltri and OnIsValid both
        /// dereference it, so it must be assigned before either runs, or they throw
        /// NullReferenceException.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaFiltroConfigurazioneRicerca> RigheFiltroConfigurazione { get; set; }

        /// <summary>
        /// Being virtual, this can be overridden to do more than clear the rows.
        /// </summary>
        public virtual void SvuotaFiltri()
        {
            RigheFiltroConfigurazione.Clear();
        }

        override protected void OnIsValid(MessageList messageList)
        {
            // Rows are grouped by IdFiltro, and the test passes if any group has more than one
            // row; with IdFiltro values 3, 5, 3 the group for 3 has two rows and the error is
            // added. The anonymous projection does not change the count, and rows left at the
            // default IdFiltro 0 count as duplicates of each other.
            if (RigheFiltroConfigurazione.Cast<RigaFiltroConfigurazioneRicerca>()
                .GroupBy(righe => righe.IdFiltro) //group by property
                .Where(r => r.Count() > 1) //only duplicates
                .Select(r => new { Property = r.Key, Occurance = r.Count() }).Count() > 0)
            {
                // Only one message is added however many duplicated IdFiltro values exist, and it
                // names no row or property.
                messageList.Add(new MessageItem("Non è possibile inserire campi database duplicati", -1, MessageType.Error));
            }
        }
    }
}
