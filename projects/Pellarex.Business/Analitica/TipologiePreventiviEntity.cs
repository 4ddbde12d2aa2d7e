using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Entity che rappresenta le tipologie di preventivo
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class TipologiePreventiviEntity : PreventivazioneEntityBase
    {
        #region Variabili

        /// <summary>
        /// conservet il valore della proprietà <seealso cref="IdTipologia"/>
        /// </summary>
        private int mIdTipologia;
        /// <summary>
        /// conservet il valore della proprietà <seealso cref="CodTipologiaPreventivo"/>
        /// </summary>
        private String mCodTipologiaPreventivo;
        /// <summary>
        /// conservet il valore della proprietà <seealso cref="Descrizione"/>
        /// </summary>
        private String mDescrizione;
        /// <summary>
        /// conservet il valore della proprietà <seealso cref="ProdottoFinito"/>
        /// </summary>
        private String mProdottoFinito;

     
        #endregion

        #region Proprietà

        /// <summary>
        /// Proprietà Getter, Setter, ed Elements associata alla colonna IdTipologia
        /// </summary>
        [DataMember]
        [NoTemplate()]
        [Column(Name = "IdTipologia")]
        public int IdTipologia
        {
            // IdTipologia is the key, stored in column IdTipologia; it is not Required, so a new
            // card can have it at its default of zero.
            get { return mIdTipologia; }
            set
            {
                // Setting the same value returns early, so no Changing/Changed pair is raised for
                // a no-op assignment.
                if (mIdTipologia != value)
                {
                    // Changing must precede the write and Changed follow it, so listeners see the
                    // old value first and the new one after.
                    RaiseNotifyPropertyChanging("IdTipologia");
                    this.mIdTipologia = value;
                    RaiseNotifyPropertyChanged("IdTipologia");
                }
            }
        }

        /// <summary>
        /// Proprietà Getter, Setter, ed Elements associata alla colonna CodTipologiaPreventivo
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "CodTipologiaPreventivo")]
        public String CodTipologiaPreventivo
        {
            get { return mCodTipologiaPreventivo; }
            set
            {
                // String != compares by value, so assigning an equal string does not notify; null
                // and an empty string still count as different.
                if (mCodTipologiaPreventivo != value)
                {
                    RaiseNotifyPropertyChanging("CodTipologiaPreventivo");
                    this.mCodTipologiaPreventivo = value;
                    RaiseNotifyPropertyChanged("CodTipologiaPreventivo");
                }
            }
        }

        /// <summary>
        /// Proprietà Getter, Setter, ed Elements associata alla colonna Descrizione
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "Descrizione")]
        public String Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Proprietà Getter, Setter, ed Elements associata alla colonna ProdottoFinito
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public String ProdottoFinito
        {
            // Stored in column CodArt, not in a column named ProdottoFinito; unlike code and
            // description it is not Required, so it may stay null.
            get { return mProdottoFinito; }
            set
            {
                if (mProdottoFinito != value)
                {
                    RaiseNotifyPropertyChanging("ProdottoFinito");
                    this.mProdottoFinito = value;
                    RaiseNotifyPropertyChanged("ProdottoFinito");
                }
            }
        }

        #region Righe Movimento Analitico

        /// <summary>
        /// Righe Preventivo Generico Costo
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoTipologiaPreventivoGenericoCosto> RighePreventivoGenericoCosto { get; set; }

        /// <summary>
        /// Righe Preventivo Generico Ricavo
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoTipologiaPreventivoGenericoRicavo> RighePreventivoGenericoRicavo { get; set; }

        /// <summary>
        /// Righe Preventivo Manodopera
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoTipologiaPreventivoManodopera> RighePreventivoManodopera { get; set; }

        /// <summary>
        /// Righe Preventivo Manodopera Ricavo
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoTipologiaPreventivoManodoperaRicavo> RighePreventivoManodoperaRic { get; set; }

        /// <summary>
        /// Righe Preventivo Manodopera Esterna
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsterna> RighePreventivoManodEsterna { get; set; }

        /// <summary>
        /// Righe Preventivo Manodopera Esterna Ricavo
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsternaRicavo> RighePreventivoManodEsternaRic { get; set; }

        /// <summary>
        /// Righe Preventivo Materiali Costo
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoTipologiaPreventivoMaterialiCosto> RighePreventivoMaterialiCosto { get; set; }

        /// <summary>
        /// Righe Preventivo Materiali Ricavo
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRicavo> RighePreventivoMaterialiRicavo { get; set; }

        /// <summary>
        /// Righe Preventivo Lavorazioni Interne Costo
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoTipologiaPreventivoLavInterneCosto> RighePreventivoLavIntCosto { get; set; }

        /// <summary>
        /// Righe Preventivo Lavorazioni Interne Ricavo
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoTipologiaPreventivoLavInterneRicavo> RighePreventivoLavIntRicavo { get; set; }

        /// <summary>
        /// Righe Preventivo Lavorazioni Esterne Costo
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneCosto> RighePreventivoLavEstCosto { get; set; }

        /// <summary>
        /// Righe Preventivo Lavorazioni Esterne Ricavo
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneRicavo> RighePreventivoLavEstRicavo { get; set; }

        /// <summary>
        /// Righe Preventivo Servizi Costo
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoTipologiaPreventivoMaterialiCosto> RighePreventivoServiziCosto { get; set; }

        /// <summary>
        /// Righe Preventivo Servizi Ricavo
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRicavo> RighePreventivoServiziRicavo { get; set; }

        /// <summary>
        /// Righe Preventivo Materiali Rilevati Costo
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiCosto> RighePreventivoMatRilevCosto { get; set; }

        /// <summary>
        /// Righe Preventivo Materiali Rilevati Ricavo
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiRicavo> RighePreventivoMatRilevRicavo { get; set; }

        #endregion Righe Movimento Analitico

        #endregion

        #region Metodi

        /// <summary>
        /// Valida i dati della Card
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Only added or modified cards are checked; a card in any other state passes with no
            // messages.
            switch (EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    // Every one of the sixteen collections must be non-null here, since Count is
                    // read on each. The error is raised only when all are empty; a single row in
                    // any of them, cost or revenue, is enough. A collection left out of this test
                    // would not count toward the one-row rule.
                    if (RighePreventivoGenericoCosto.Count == 0 && RighePreventivoGenericoRicavo.Count == 0
                        && RighePreventivoManodopera.Count == 0 && RighePreventivoManodoperaRic.Count == 0
                        && RighePreventivoManodEsterna.Count == 0 && RighePreventivoManodEsternaRic.Count == 0
                        && RighePreventivoMaterialiCosto.Count == 0 && RighePreventivoMaterialiRicavo.Count == 0
                        && RighePreventivoMatRilevCosto.Count == 0 && RighePreventivoMatRilevRicavo.Count == 0
                        && RighePreventivoServiziCosto.Count == 0 && RighePreventivoServiziRicavo.Count == 0
                        && RighePreventivoLavIntCosto.Count == 0 && RighePreventivoLavIntRicavo.Count == 0
                        && RighePreventivoLavEstCosto.Count == 0 && RighePreventivoLavEstRicavo.Count == 0)
                        messageList.Add(new MessageItem("Non è possibile salvare una Tipologia Preventivo senza aver inserito almeno una riga di movimentazione", -1, "", MessageType.Error));
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Valorizza la riga ricavo da generare collegata ad una riga costo
        /// </summary>
        /// <param name="currentRow"></param>
        /// <param name="personale">Per la generica non c'è mai il dipendente</param>
        public override void SetRigaRicavoGenerico(RigaMovimentoAnaliticoPreventivo currentRow, Personale personale = null)
        {
            // The base fill runs first, so the labour revenue rows below are set after whatever
            // the base method does with the same row.
            base.SetRigaRicavoGenerico(currentRow, personale);

            // With this flag off, no revenue row is created or updated here, whatever the movement
            // type.
            if (GeneraRigaRicavoAutoDaManodopera)
            {
                // Only internal direct labour and external labour get a linked revenue row; every
                // other movement type leaves the revenue collections as they are.
                if (currentRow.TipologiaMovimento == TipoMovimentoAnalitico.Manodopera)
                {
                    //Se non esiste una riga con questa tipologia la creo altrimenti setto
                    //i dati utilizzando la riga esistente.
                    RigaMovimentoAnaliticoTipologiaPreventivoManodoperaRicavo rigaManodoperaRicavo = null;
                    // A revenue row is reused when its IdRigaManodoperaLink equals the cost row's
                    // IdRiga; with no match a new row is added.
                    if (RighePreventivoManodoperaRic.Any(p => p.IdRigaManodoperaLink == currentRow.IdRiga))
                    {
                        // If several revenue rows carry the same link, only the first in
                        // collection order is updated.
                        rigaManodoperaRicavo = RighePreventivoManodoperaRic.First(p => p.IdRigaManodoperaLink == currentRow.IdRiga);
                    }
                    else
                    {
                        // The new row is added to the collection before its data is set, so it is
                        // already a member when it is filled.
                        rigaManodoperaRicavo = RighePreventivoManodoperaRic.CreateRow();
                        RighePreventivoManodoperaRic.Add(rigaManodoperaRicavo);
                    }

                    // Filled from currentRow in both cases, whether the revenue row is new or
                    // reused.
                    SetRigaRicavoGenericoImpostaDati(currentRow, rigaManodoperaRicavo);
                }
                else if (currentRow.TipologiaMovimento == TipoMovimentoAnalitico.ManodoperaEsterna)
                {
                    //Se non esiste una riga con questa tipologia la creo altrimenti setto
                    //i dati utilizzando la riga esistente.
                    RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsternaRicavo rigaManodoperaEsternaRicavo = null;
                    // Same lookup as for internal labour, but against the external labour revenue
                    // collection and its own link field.
                    if (RighePreventivoManodEsternaRic.Any(p => p.IdRigaManodoperaLink == currentRow.IdRiga))
                    {
                        rigaManodoperaEsternaRicavo = RighePreventivoManodEsternaRic.First(p => p.IdRigaManodoperaLink == currentRow.IdRiga);
                    }
                    else
                    {
                        // As above, the row joins the collection before
                        // SetRigaRicavoGenericoImpostaDati fills it.
                        rigaManodoperaEsternaRicavo = RighePreventivoManodEsternaRic.CreateRow();
                        RighePreventivoManodEsternaRic.Add(rigaManodoperaEsternaRicavo);
                    }
                    SetRigaRicavoGenericoImpostaDati(currentRow, rigaManodoperaEsternaRicavo);
                }
            }
        }

        #endregion
    }
}
