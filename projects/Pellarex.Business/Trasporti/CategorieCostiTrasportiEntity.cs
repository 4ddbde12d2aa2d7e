/*
 * Holds a transport cost category as a data-contract entity: a code, a description, a validity
 * window, two calculation-mode enums and a child collection of quantity bands. Each scalar
 * property raises a changing notification before and a changed notification after storing a new
 * value, and raises nothing when the assigned value equals the stored one. The OnIsValid override
 * appends a message to the given list for a missing calculation type, an inverted validity window
 * or a bad band, and adds nothing when every check passes.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;


namespace Pellarex.Trasporti
{
    /// <summary>
    /// Classe di tipo Entity e di tabella CategorieCostiTrasporti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieCostiTrasportiEntity : AbstractCardEntity
    {
        #region Class Variables
        /// <summary>
        /// Backing fields for the properties below. Until assigned, the strings are null, the dates
        /// are default(DateTime) and each enum holds its zero-valued member.
        /// </summary>
        private String mCodCatCosto;
        private String mDescrizione;
        private DateTime mInizioValidita;
        private DateTime mFineValidita;
        private TipoCalcoloCostiTrasporto mTipoCalcolo;
        private TipoCalcolatoSuServiziTrasporto mModalitaCalcolo;
        #endregion

        #region Validation Logic
        /// <summary>
        /// Collects every problem instead of stopping at the first. Each failed check adds one
        /// MessageItem with -1 and the tag "CategorieCostiTrasporti", so one call can produce
        /// several messages for the same row.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // One builder is shared by all formatted messages, so each use clears it first;
            // without the Clear, the text of earlier messages would prefix the next one.
            StringBuilder message = new StringBuilder();

            if (TipoCalcolo == TipoCalcoloCostiTrasporto.NonDefinito)
            {
                message.Clear();
                message.AppendFormat("Selezionare una tipologia di calcolo");
                messageList.Add(new MessageItem(message.ToString(), -1, "CategorieCostiTrasporti"));
            }

            // Only an end strictly before the start is rejected. Equal start and end dates pass,
            // and so do two unset dates, because both are default(DateTime).
            if (FineValidita < InizioValidita)
            {
                messageList.Add(new MessageItem("Fine Validità deve essere maggiore a Inizio Validità", -1, "CategorieCostiTrasporti"));
            }

            // Every band is compared with every other band, so the work grows with the square of
            // the row count. The collection must be non-null here or the foreach throws. Rows are
            // told apart only by NrRiga, so two rows with the same number are never compared with
            // each other.
            foreach (var riga in CategorieCostiTrasportoRighe)
            {
                // Eccezione di Intervalli Doppi
                var intervalliDoppi = from p in CategorieCostiTrasportoRighe
                                      where p.NrRiga != riga.NrRiga &&
                                      (
                                        (p.QtaDa <= riga.QtaDa && p.QtaA >= riga.QtaDa) || (p.QtaDa <= riga.QtaA && p.QtaA >= riga.QtaDa)
                                      )
                                      select p;

                // Bounds are inclusive, so bands that only touch count as overlapping. With row 1
                // as 0-100 and row 2 as 100-200, testing row 1 finds row 2 because 100 <= 100 and
                // 200 >= 0; testing row 2 finds row 1 again, so each overlapping pair yields two
                // messages.
                foreach (var item in intervalliDoppi.ToList())
                {
                    message.Clear();
                    message.AppendFormat("Riga {0}: Lo scaglione è sovrapposto con lo scaglione della riga {1}", riga.NrRiga, item.NrRiga);
                    messageList.Add(new MessageItem(message.ToString(), -1, "CategorieCostiTrasporti"));
                }

                // An inverted band such as 50-10 is reported here in addition to any overlap
                // messages the same row produced above.
                if (riga.QtaDa > riga.QtaA)
                {
                    message.Clear();
                    message.AppendFormat("Riga {0}: La Qta Da è maggiore della Qta A", riga.NrRiga);
                    messageList.Add(new MessageItem(message.ToString(), -1, "CategorieCostiTrasporti"));
                }

                // A band left at 0-0 is treated as not filled in, while 0-10 or 5-5 pass this
                // check.
                if (riga.QtaDa == 0 && riga.QtaA == 0)
                {
                    message.Clear();
                    message.AppendFormat("Riga {0}: Definire le Qta dello scaglione", riga.NrRiga);
                    messageList.Add(new MessageItem(message.ToString(), -1, "CategorieCostiTrasporti"));
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Serialized with the entity but carries no Column attribute, so it is not mapped to a
        /// column of this table. OnIsValid reads NrRiga, QtaDa and QtaA from its items.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<CategorieCostiTrasportoRighe> CategorieCostiTrasportoRighe { get; set; }

        /// <summary>
        /// Il nuovo campo CodCatCosto
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCatCosto")]
        public String CodCatCosto
        {
            get { return mCodCatCosto; }
            // Same-value assignments return without any notification. Setting the same code twice
            // raises only one changing/changed pair.
            set
            {
                if (mCodCatCosto != value)
                {
                    RaiseNotifyPropertyChanging("CodCatCosto");
                    mCodCatCosto = value;
                    RaiseNotifyPropertyChanged("CodCatCosto");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo Descrizione
        /// </summary>
        [DataMember()]
        [Column(Name = "Descrizione")]
        public String Descrizione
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

        /// <summary>
        /// Il nuovo campo InizioValidita
        /// </summary>
        [DataMember()]
        [Column(Name = "InizioValidita")]
        public DateTime InizioValidita
        {
            get { return mInizioValidita; }
            set
            {
                if (mInizioValidita != value)
                {
                    RaiseNotifyPropertyChanging("InizioValidita");
                    mInizioValidita = value;
                    RaiseNotifyPropertyChanged("InizioValidita");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo FineValidita
        /// </summary>
        [DataMember()]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get { return mFineValidita; }
            set
            {
                if (mFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("FineValidita");
                    mFineValidita = value;
                    RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo TipoCalcolo
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoCalcolo")]
        public TipoCalcoloCostiTrasporto TipoCalcolo
        {
            get { return mTipoCalcolo; }
            set
            {
                if (mTipoCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("TipoCalcolo");
                    mTipoCalcolo = value;
                    RaiseNotifyPropertyChanged("TipoCalcolo");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo ModalitaCalcolo
        /// </summary>
        [DataMember()]
        [Column(Name = "ModalitaCalcolo")]
        public TipoCalcolatoSuServiziTrasporto ModalitaCalcolo
        {
            get { return mModalitaCalcolo; }
            set
            {
                if (mModalitaCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("ModalitaCalcolo");
                    mModalitaCalcolo = value;
                    RaiseNotifyPropertyChanged("ModalitaCalcolo");
                }
            }
        }
        #endregion
    }
}
