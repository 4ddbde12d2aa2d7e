/*
 * Models a shipping service as a data-contract entity: code, description, validity window,
 * calculation type, calculation base, cost, minimum cost, percentage, a mergeable flag and a child
 * collection of quantity bands. OnIsValid first checks every band for overlaps, inverted or empty
 * bounds, missing cost and percentage, and a minimum cost below the unit cost. Only after that
 * does it check the header dates and the fixed-amount costs, so band messages always come before
 * header messages in the list. Scalar properties raise changing and changed notifications only
 * when the value differs.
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
    /// Classe di tipo Entity e di tabella ServiziSpedizione
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ServiziSpedizioneEntity : AbstractCardEntity
    {
        #region Class Variables
        /// <summary>
        /// Backing fields. Int32 and Decimal fields start at 0, strings at null, dates at
        /// default(DateTime) and mAccorpabile at false.
        /// </summary>
        private Int32 mIdServizio;
        private String mCodServizio;
        private String mDescrizione;
        private DateTime mInizioValidita;
        private DateTime mFineValidita;
        private TipoCalcoloServiziTrasporto mTipoCalcolo;
        private TipoCalcolatoSuServiziTrasporto mCalcolatoSu;
        private Decimal mCosto;
        private Decimal mCostoMinimo;
        private Decimal mPercentuale;
        private Boolean mAccorpabile;
        #endregion

        #region Validation Logic
        /// <summary>
        /// Every failed check adds its own MessageItem tagged "ServiziSpedizione" with -1. No check
        /// stops the others, so a single band can produce several messages.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            StringBuilder message = new StringBuilder();

            // Each band is checked against all the others and then on its own. The collection must
            // be non-null or the foreach throws; if it is empty, execution goes straight to the
            // header checks.
            foreach (var riga in ServiziSpedizioneRighe)
            {
                // Eccezione di Intervalli Doppi
                var intervalliDoppi = from p in ServiziSpedizioneRighe
                                      where p.NrRiga != riga.NrRiga &&
                                      ((p.QtaDa <= riga.QtaDa && p.QtaA >= riga.QtaDa) || (p.QtaDa <= riga.QtaA && p.QtaA >= riga.QtaDa))
                                      select p;

                // Inclusive bounds make touching bands overlap. Bands 1-10 and 10-20 are flagged
                // because 10 <= 10 and 20 >= 1 when the second is tested against the first, and
                // each overlapping pair is reported once from each side. Rows that share an NrRiga
                // are never compared.
                foreach (var item in intervalliDoppi.ToList())
                {
                    message.Clear();
                    message.AppendFormat("Riga {0}: Lo scaglione è sovrapposto con lo scaglione della riga {1}", riga.NrRiga, item.NrRiga);
                    messageList.Add(new MessageItem(message.ToString(), -1, "ServiziSpedizione"));
                }

                // Rejects inverted bands such as 20-5, while equal bounds such as 5-5 pass.
                if (riga.QtaDa > riga.QtaA)
                {
                    message.Clear();
                    message.AppendFormat("Riga {0}: La Qta Da è maggiore della Qta A", riga.NrRiga);
                    messageList.Add(new MessageItem(message.ToString(), -1, "ServiziSpedizione"));
                }

                // A 0-0 band counts as unfilled, while a band with only one bound at zero passes.
                if (riga.QtaDa == 0 && riga.QtaA == 0)
                {
                    message.Clear();
                    message.AppendFormat("Riga {0}: Definire le Qta dello scaglione", riga.NrRiga);
                    messageList.Add(new MessageItem(message.ToString(), -1, "ServiziSpedizione"));
                }

                // A band must carry at least one of Costo and Percentuale. A band with 0 cost and
                // 0 percent fails, while 0 cost with 3 percent, or 2 cost with 0 percent, passes.
                if (riga.Percentuale == 0 && riga.Costo == 0)
                {
                    message.Clear();
                    message.AppendFormat("Riga {0}: Definire un costo o una percentuale", riga.NrRiga);
                    messageList.Add(new MessageItem(message.ToString(), -1, "ServiziSpedizione"));
                }

                // Only bands of type CostoMinimoAutomatico need CostoMinimo >= Costo. With Costo
                // 10, a CostoMinimo of 8 fails while 10 or 12 passes; bands of other types skip
                // this test.
                if (riga.TipoCalcoloRiga == TipoCalcoloCostiTrasporto.CostoMinimoAutomatico && riga.CostoMinimo < riga.Costo)
                {
                    message.Clear();
                    message.AppendFormat("Riga {0}: Il Costo Minimo non può essere inferiore al Costo Unitario", riga.NrRiga);
                    messageList.Add(new MessageItem(message.ToString(), -1, "ServiziSpedizione"));
                }
            }

            // For the header dates, only an end strictly before the start fails, so equal dates
            // and two unset dates pass.
            if (FineValidita < InizioValidita)
            {
                messageList.Add(new MessageItem("Fine Validità deve essere maggiore a Inizio Validità", -1, "ServiziSpedizione"));
            }

            // The same minimum-cost rule at header level, but applied only when TipoCalcolo is
            // ImportoFisso. For any other calculation type, a CostoMinimo below Costo is not
            // reported.
            if (TipoCalcolo == TipoCalcoloServiziTrasporto.ImportoFisso && CostoMinimo < Costo)
            {
                messageList.Add(new MessageItem("Il Costo Minimo non può essere inferiore al Costo Unitario", -1, "ServiziSpedizione"));
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Serialized with the entity but has no Column attribute. OnIsValid reads NrRiga, QtaDa,
        /// QtaA, Costo, Percentuale, CostoMinimo and TipoCalcoloRiga from its items.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<ServiziSpedizioneRighe> ServiziSpedizioneRighe { get; set; }

        /// <summary>
        /// Il nuovo campo IdServizio
        /// </summary>
        [DataMember()]
        [Column(Name = "IdServizio")]
        public Int32 IdServizio
        {
            get { return mIdServizio; }
            set
            {
                if (mIdServizio != value)
                {
                    RaiseNotifyPropertyChanging("IdServizio");
                    mIdServizio = value;
                    RaiseNotifyPropertyChanged("IdServizio");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo CodServizio
        /// </summary>
        [DataMember()]
        [Column(Name = "CodServizio")]
        public String CodServizio
        {
            get { return mCodServizio; }
            set
            {
                if (mCodServizio != value)
                {
                    RaiseNotifyPropertyChanging("CodServizio");
                    mCodServizio = value;
                    RaiseNotifyPropertyChanged("CodServizio");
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
        [Required()]
        public TipoCalcoloServiziTrasporto TipoCalcolo
        {
            // This property carries the Required attribute. OnIsValid reads TipoCalcolo only to
            // decide whether the header minimum-cost check applies.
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
        /// Il nuovo campo CalcolatoSu
        /// </summary>
        [DataMember()]
        [Column(Name = "CalcolatoSu")]
        public TipoCalcolatoSuServiziTrasporto CalcolatoSu
        {
            // Uses the same enum type, TipoCalcolatoSuServiziTrasporto, as ModalitaCalcolo on the
            // cost category entity, and nothing here limits its value.
            get { return mCalcolatoSu; }
            set
            {
                if (mCalcolatoSu != value)
                {
                    RaiseNotifyPropertyChanging("CalcolatoSu");
                    mCalcolatoSu = value;
                    RaiseNotifyPropertyChanged("CalcolatoSu");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo Costo
        /// </summary>
        [DataMember()]
        [Column(Name = "Costo")]
        public Decimal Costo
        {
            get { return mCosto; }
            set
            {
                if (mCosto != value)
                {
                    RaiseNotifyPropertyChanging("Costo");
                    mCosto = value;
                    RaiseNotifyPropertyChanged("Costo");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo CostoMinimo
        /// </summary>
        [DataMember()]
        [Column(Name = "CostoMinimo")]
        public Decimal CostoMinimo
        {
            // Compared against Costo in OnIsValid only for ImportoFisso services; the setter
            // itself never runs that check.
            get { return mCostoMinimo; }
            set
            {
                if (mCostoMinimo != value)
                {
                    RaiseNotifyPropertyChanging("CostoMinimo");
                    mCostoMinimo = value;
                    RaiseNotifyPropertyChanged("CostoMinimo");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo Percentuale
        /// </summary>
        [DataMember()]
        [Column(Name = "Percentuale")]
        public Decimal Percentuale
        {
            // Stored as given. Nothing here limits it to 0-100 or combines it with Costo.
            get { return mPercentuale; }
            set
            {
                if (mPercentuale != value)
                {
                    RaiseNotifyPropertyChanging("Percentuale");
                    mPercentuale = value;
                    RaiseNotifyPropertyChanged("Percentuale");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo Accorpabile
        /// </summary>
        [DataMember()]
        [Column(Name = "Accorpabile")]
        public Boolean Accorpabile
        {
            // Because this is a Boolean, the != guard raises notifications only when the value
            // actually flips between false and true.
            get { return mAccorpabile; }
            set
            {
                if (mAccorpabile != value)
                {
                    RaiseNotifyPropertyChanging("Accorpabile");
                    mAccorpabile = value;
                    RaiseNotifyPropertyChanged("Accorpabile");
                }
            }
        }
        #endregion
    }
}
