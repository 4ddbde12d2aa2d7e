/*
 * Models a mailing list: an integer id, a description, the kind of registry record it targets and
 * the RigheMailingList rows listing its members. The constructor presets the target kind to
 * Cliente. OnIsValid rejects Nessuno as the kind and an empty row list, adding error messages
 * rather than throwing. CanDelete is a serialized value with no column mapping.
 */
using Pellarex.EstroAF;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class MailingListEntity : AbstractCardEntity
    {
        #region Member

        int mIdMailingList;
        string mDescrizione;
        Pellarex.Enum.TipoAnagrafica mTipoAnagrafica;
        #endregion

        #region Proprietà calcolate
        [DataMember]
        public bool CanDelete { get; set; }
        #endregion

        #region Costruttori

        /// <summary>
        /// Assigns through the property, so the change events fire unless Cliente equals the
        /// field's default enum value.
        /// </summary>
        public MailingListEntity() => TipoAnagrafica = Enum.TipoAnagrafica.Cliente;

        #endregion

        #region Colonne del Database

        /// <summary>
        /// OnIsValid does not check it, so a value of 0 passes.
        /// </summary>
        [DataMember]
        [Column(Name = "IdMailingList")]
        public int IdMailingList
        {
            get { return this.mIdMailingList; }
            set
            {
                if (this.mIdMailingList != value)
                {
                    RaiseNotifyPropertyChanging("IdMailingList");
                    this.mIdMailingList = value;
                    RaiseNotifyPropertyChanged("IdMailingList");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
        public String Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public Pellarex.Enum.TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return this.mTipoAnagrafica;
            }
            set
            {
                if (this.mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }
        #endregion

        [DataMember]
        public ObservableSlave1N<RigaMailingList> RigheMailingList { get; set; }

        #region IsValid

        protected override void OnIsValid(MessageList messageList)
        {

            // Nessuno is rejected even though the constructor never sets it, since the property
            // can still be assigned that value later.
            if (this.TipoAnagrafica == Enum.TipoAnagrafica.Nessuno)
                messageList.Add(new MessageItem("Per salvare è necessario impostare una tipologia anagrafica.", -1, MessageType.Error, "TipoAnagrafica"));

            // Uses LINQ Count() to require at least one member row; an empty collection fails.
            if (RigheMailingList.Count() == 0)
                messageList.Add(new MessageItem("Per definire una mailing list è necessario specificare almeno una anagrafica.", -1, MessageType.Error));
        }
        #endregion
    }
}
