/*
 * Holds a company department record with code, description and manager, each mapped to a column
 * and serialized. Setters assign only on a real change, wrapped in RaiseNotifyPropertyChanging and
 * RaiseNotifyPropertyChanged with the property name. OnIsValid adds no messages and no property
 * carries Required, so this class imposes no checks of its own.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RepartiAziendaliEntity : AbstractCardEntity
    {
        #region Entity
        /// <summary>
        /// Campo : CodReparto
        /// </summary>
        private string mReparto;
        /// <summary>
        /// The property is Reparto while the column is CodReparto, so mappings and queries must use
        /// the column name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodReparto")]
        public string Reparto
        {
            get { return mReparto; }
            set
            {
                if (this.mReparto != value)
                {
                    RaiseNotifyPropertyChanging("Reparto");
                    mReparto = value;
                    RaiseNotifyPropertyChanged("Reparto");
                }
            }
        }

        /// <summary>
        /// Campo : Descrizione
        /// </summary>
        private string mDescrizione;
        /// <summary>
        /// Not marked Required and not checked in OnIsValid, so a null or blank description is
        /// accepted here.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Campo : Responsabile
        /// </summary>
        private string mResponsabile;
        /// <summary>
        /// Responsabile is free text with no checks in this class.
        /// </summary>
        [DataMember]
        [Column(Name = "Responsabile")]
        public string Responsabile
        {
            get { return mResponsabile; }
            set
            {
                if (this.mResponsabile != value)
                {
                    RaiseNotifyPropertyChanging("Responsabile");
                    mResponsabile = value;
                    RaiseNotifyPropertyChanged("Responsabile");
                }
            }
        }

        #endregion



        /// <summary>
        /// Gestisce la validazione specifica dell'entity
        /// </summary>
        /// <param name="messageList">Lista degli eventuali errori</param>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
