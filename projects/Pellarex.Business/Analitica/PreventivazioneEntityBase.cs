/*
 * Base entity that stamps, fills and validates RigaMovimentoAnaliticoPreventivo rows passed to it.
 * It keeps the registration date, the cost and revenue causal codes and the GeneraAnalitica flag
 * as column-mapped, change-notifying properties. Exchange and analytic parameter objects are
 * injected only through the Set methods. SetParametriAziendaAnaliticaEDI must run before
 * SetRigaRicavoGenericoImpostaDati, which reads the default analytic account from those parameters
 * while building a revenue row from a labour row and linking the two by id. The SetRighe methods
 * only assign a movement type and a cost or revenue allocation, and OnIsValid demands both causal
 * codes whenever analytic generation is on.
 */
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{     
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class PreventivazioneEntityBase : AbstractCardEntity
    {
        #region PROPRIETY 
        /// <summary>
        /// Written only through SetCambioEDI; no code in this class reads it.
        /// </summary>
        [DataMember]
        public Cambio CambioEDI { get; protected set; }
        /// <summary>
        /// Read by SetRigaRicavoGenericoImpostaDati for the default analytic account and its
        /// description, so it must be set before that method runs or the property access throws on
        /// null.
        /// </summary>
        [DataMember]
        public ParametriAziendaAnalitica ParametriAnaliticaEDI { get; protected set; }
        /// <summary>
        /// Auto-property, unlike the column-backed ones below: no change notification and no Column
        /// mapping.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }
        /// <summary>
        /// Changes go through a guarded setter: PropertyChanging is raised before the write,
        /// PropertyChanged after it, and nothing at all when the new value equals the current one;
        /// every column-backed property in this class follows the same pattern.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    base.RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    base.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        /// <summary>
        /// The property maps to column CodCausaleCosto, not to a column with its own name;
        /// OnIsValid requires it only while GeneraAnalitica is true.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleCosto")]
        public string CodCausaleCommessaCosto
        {
            get { return mCodCausaleCommessaCosto; }
            set
            {
                if (mCodCausaleCommessaCosto != value)
                {
                    base.RaiseNotifyPropertyChanging("CodCausaleCommessaCosto");
                    mCodCausaleCommessaCosto = value;
                    base.RaiseNotifyPropertyChanged("CodCausaleCommessaCosto");
                }
            }
        }
        /// <summary>
        /// Maps to column CodCausaleRicavo; like the cost code, it is filled from defaults and
        /// required only while GeneraAnalitica is true.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleRicavo")]
        public string CodCausaleCommessaRicavo
        {
            get { return mCodCausaleCommessaRicavo; }
            set
            {
                if (mCodCausaleCommessaRicavo != value)
                {
                    base.RaiseNotifyPropertyChanging("CodCausaleCommessaRicavo");
                    mCodCausaleCommessaRicavo = value;
                    base.RaiseNotifyPropertyChanged("CodCausaleCommessaRicavo");
                }
            }
        }
        /// <summary>
        /// When true, SetParametriAziendaAnaliticaEDI overwrites both causal codes with the
        /// defaults and OnIsValid rejects a blank code.
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraAnalitica")]
        public bool GeneraAnalitica
        {
            get { return mGeneraAnalitica; }
            set
            {
                if (mGeneraAnalitica != value)
                {
                    base.RaiseNotifyPropertyChanging("GeneraAnalitica");
                    mGeneraAnalitica = value;
                    base.RaiseNotifyPropertyChanged("GeneraAnalitica");
                }
            }
        }
        [DataMember]
        [Column(Name = "GestioneDettagliataRicavi")]
        public bool GestioneDettagliataRicavi
        {
            get { return mGestioneDettagliataRicavi; }
            set
            {
                if (mGestioneDettagliataRicavi != value)
                {
                    base.RaiseNotifyPropertyChanging("GestioneDettagliataRicavi");
                    mGestioneDettagliataRicavi = value;
                    base.RaiseNotifyPropertyChanged("GestioneDettagliataRicavi");
                }
            }
        }

        /// <summary>
        /// Auto-property without notification or column mapping; nothing in this class reads it.
        /// </summary>
        [DataMember]
        public bool GeneraRigaRicavoAutoDaManodopera { get; set; }
        #endregion

        #region FIELDS
        /// <summary>
        /// Divisor applied to a row's Ore before multiplying by RicavoOrario: Ore 5400 becomes 5400
        /// / 3600 = 1.5. Being a public const, its value is compiled into any code that references
        /// it.
        /// </summary>
        public const decimal DIVISORE = 3600M;
        private DateTime mDataRegistrazione;
        private string mCodCausaleCommessaCosto;
        private string mCodCausaleCommessaRicavo;
        private bool mGeneraAnalitica;
        private bool mGestioneDettagliataRicavi;
        #endregion

        #region METHODS
        /// <summary>
        /// Empty in the base class, so calling it on a type that does not override it changes
        /// nothing.
        /// </summary>
        public virtual void CalcolaTotali()
        {

        }
        #endregion

        #region METHOD SET

        /// <summary>
        /// Plain assignment; CambioEDI has no change-tracking setter, so no notification is raised.
        /// </summary>
        public void SetCambioEDI(Cambio cambio)
        {
            this.CambioEDI = cambio;
        }

        /// <summary>
        /// The parameters are stored even when applicaDefault is false. With applicaDefault,
        /// GeneraAnalitica is copied only if the Analitica module is licensed; otherwise the flag
        /// keeps its current value. parametriAnalitica must be non-null whenever either branch
        /// reads it.
        /// </summary>
        public virtual void SetParametriAziendaAnaliticaEDI(ParametriAziendaAnalitica parametriAnalitica, bool applicaDefault)
        {
            this.ParametriAnaliticaEDI = parametriAnalitica;
            if (applicaDefault)
            {
                if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                {
                    this.GeneraAnalitica = parametriAnalitica.GeneraAnalitica;
                }
                // This tests the flag after the licensed copy, so an unlicensed entity whose flag
                // was already true still has both codes overwritten with the defaults.
                if (this.GeneraAnalitica)
                {
                    this.CodCausaleCommessaCosto = parametriAnalitica.CodCausaleComCostoDefault;
                    this.CodCausaleCommessaRicavo = parametriAnalitica.CodCausaleComRicavoDefault;
                }
            }
        }
        /// <summary>
        /// Does nothing in the base class; personale defaults to null.
        /// </summary>
        public virtual void SetRigaRicavoGenerico(RigaMovimentoAnaliticoPreventivo currentRow, Personale personale = null)
        {

        }
        /// <summary>
        /// Fills the second row from the labour row currentRow and cross-links them: afterwards
        /// each row's IdRigaManodoperaLink holds the other's IdRiga.
        /// </summary>
        protected virtual void SetRigaRicavoGenericoImpostaDati(RigaMovimentoAnaliticoPreventivo currentRow, RigaMovimentoAnaliticoPreventivo rigaMovimentoAnaliticoPreventivoGenericoRicavo)
        {
            // Apart from State and IdRiga, every name in the list passed to EntityMapper.Copy is
            // assigned explicitly below, so the new row's values for those properties come from
            // this method.
            EntityMapper.Copy(currentRow, rigaMovimentoAnaliticoPreventivoGenericoRicavo, new List<string> { "State", "IdRiga", "RicavoVB", "TipologiaMovimento", "TipoRipartizione", "CodContoAnalitico", "DescrizioneContoAnalitico" });
            rigaMovimentoAnaliticoPreventivoGenericoRicavo.IdRigaManodoperaLink = currentRow.IdRiga;
            rigaMovimentoAnaliticoPreventivoGenericoRicavo.TipologiaMovimento = currentRow.TipologiaMovimento;
            // The movement type is carried over from currentRow, but the allocation is forced to
            // Ricavo whatever currentRow had.
            rigaMovimentoAnaliticoPreventivoGenericoRicavo.TipoRipartizione = TipoRipartoAnalitico.Ricavo;

            rigaMovimentoAnaliticoPreventivoGenericoRicavo.CodContoAnalitico = ParametriAnaliticaEDI.ContoAnaliticaDefault;
            rigaMovimentoAnaliticoPreventivoGenericoRicavo.DescrizioneContoAnalitico = ParametriAnaliticaEDI.DescrizioneContoAnaliticaDefault;

            // The comment embeds the source row number: NrRiga 3 gives "Riga automatica da riga
            // Manodopera num: 3".
            rigaMovimentoAnaliticoPreventivoGenericoRicavo.Commento = new TextItem(String.Format("Riga automatica da riga Manodopera num: {0}", currentRow.NrRiga), -1).Text;
            // Revenue is RicavoOrario × Ore / DIVISORE, and the cast makes the division run in
            // decimal. For example, RicavoOrario 40 and Ore 5400 give 40 × 1.5 = 60; Ore 0 gives
            // 0.
            rigaMovimentoAnaliticoPreventivoGenericoRicavo.RicavoVB = currentRow.RicavoOrario * ((decimal)currentRow.Ore / DIVISORE);
            // Marks the row as generated; it persists as column RigaRicavoAutomatica.
            rigaMovimentoAnaliticoPreventivoGenericoRicavo.RigaAutomatica = true;

            // The back-link is written last and takes the generated row's IdRiga as it stands at
            // this moment, so a value assigned to that id later is not reflected in currentRow.
            currentRow.IdRigaManodoperaLink = rigaMovimentoAnaliticoPreventivoGenericoRicavo.IdRiga;
        }
        /// <summary>
        /// Each SetRighe method below changes only two properties on currentRow: one movement type
        /// and the Costo or Ricavo allocation. They are virtual so derived entities can extend
        /// them.
        /// </summary>
        public virtual void SetRighePreventivoGenericoCosto(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            currentRow.TipologiaMovimento = TipoMovimentoAnalitico.Generico;
            currentRow.TipoRipartizione = TipoRipartoAnalitico.Costo;
        }
        public virtual void SetRighePreventivoGenericoRicavo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            currentRow.TipologiaMovimento = TipoMovimentoAnalitico.Generico;
            currentRow.TipoRipartizione = TipoRipartoAnalitico.Ricavo;
        }
        /// <summary>
        /// SetRigaRicavoGenericoImpostaDati copies TipologiaMovimento from its source row, so a
        /// revenue row generated from a row set here is also Manodopera.
        /// </summary>
        public virtual void SetRighePreventivoManodopera(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            currentRow.TipologiaMovimento = TipoMovimentoAnalitico.Manodopera;
            currentRow.TipoRipartizione = TipoRipartoAnalitico.Costo;
        }
        public virtual void SetRighePreventivoManodoperaRicavo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            currentRow.TipologiaMovimento = TipoMovimentoAnalitico.Manodopera;
            currentRow.TipoRipartizione = TipoRipartoAnalitico.Ricavo;
        }
        public virtual void SetRighePreventivoManodoperaEsterna(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            currentRow.TipologiaMovimento = TipoMovimentoAnalitico.ManodoperaEsterna;
            currentRow.TipoRipartizione = TipoRipartoAnalitico.Costo;
        }
        public virtual void SetRighePreventivoManodoperaEsternaRicavo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            currentRow.TipologiaMovimento = TipoMovimentoAnalitico.ManodoperaEsterna;
            currentRow.TipoRipartizione = TipoRipartoAnalitico.Ricavo;
        }
        public virtual void SetRighePreventivoMaterialiCosto(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            currentRow.TipologiaMovimento = TipoMovimentoAnalitico.Materiale;
            currentRow.TipoRipartizione = TipoRipartoAnalitico.Costo;
        }
        public virtual void SetRighePreventivoMaterialiRicavo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            currentRow.TipologiaMovimento = TipoMovimentoAnalitico.Materiale;
            currentRow.TipoRipartizione = TipoRipartoAnalitico.Ricavo;
        }
        /// <summary>
        /// MaterialiRilevatiCommessa is a separate movement type from Materiale, so these rows are
        /// classified apart from those set by SetRighePreventivoMaterialiCosto.
        /// </summary>
        public virtual void SetRighePreventivoMaterialiRilevatiCosto(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            currentRow.TipologiaMovimento = TipoMovimentoAnalitico.MaterialiRilevatiCommessa;
            currentRow.TipoRipartizione = TipoRipartoAnalitico.Costo;
        }
        public virtual void SetRighePreventivoMaterialiRilevatiRicavo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            currentRow.TipologiaMovimento = TipoMovimentoAnalitico.MaterialiRilevatiCommessa;
            currentRow.TipoRipartizione = TipoRipartoAnalitico.Ricavo;
        }
        public virtual void SetRighePreventivoServiziCosto(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            currentRow.TipologiaMovimento = TipoMovimentoAnalitico.Servizio;
            currentRow.TipoRipartizione = TipoRipartoAnalitico.Costo;
        }
        public virtual void SetRighePreventivoServiziRicavo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            currentRow.TipologiaMovimento = TipoMovimentoAnalitico.Servizio;
            currentRow.TipoRipartizione = TipoRipartoAnalitico.Ricavo;
        }
        /// <summary>
        /// Internal work (LavorazioneInterna) and external work (LavorazioneEsterna) each get a
        /// cost variant and a revenue variant, like the pairs above.
        /// </summary>
        public virtual void SetRigheRighePreventivoLavIntCosto(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            currentRow.TipologiaMovimento = TipoMovimentoAnalitico.LavorazioneInterna;
            currentRow.TipoRipartizione = TipoRipartoAnalitico.Costo;
        }
        public virtual void SetRigheRighePreventivoLavIntRicavo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            currentRow.TipologiaMovimento = TipoMovimentoAnalitico.LavorazioneInterna;
            currentRow.TipoRipartizione = TipoRipartoAnalitico.Ricavo;
        }
        public virtual void SetRigheRighePreventivoLavEstCosto(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            currentRow.TipologiaMovimento = TipoMovimentoAnalitico.LavorazioneEsterna;
            currentRow.TipoRipartizione = TipoRipartoAnalitico.Costo;
        }
        public virtual void SetRigheRighePreventivoLavEstRicavo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            currentRow.TipologiaMovimento = TipoMovimentoAnalitico.LavorazioneEsterna;
            currentRow.TipoRipartizione = TipoRipartoAnalitico.Ricavo;
        }
        #endregion

        #region Method
        /// <summary>
        /// Checks only entities in the Added or Modified state; any other state adds no messages
        /// here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            switch (base.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    if (this.GeneraAnalitica)
                    {
                        // IsNullOrWhiteSpace treats null, empty and blank codes alike, so "  "
                        // fails. Each missing code adds its own Error tagged with the property
                        // name, so both errors can be reported at once.
                        if (String.IsNullOrWhiteSpace(this.CodCausaleCommessaCosto))
                        {
                            messageList.Add(new MessageItem("La Causale Costo è un dato obbligatorio", -1, "CodCausaleCommessaCosto", MessageType.Error));
                        }

                        if (String.IsNullOrWhiteSpace(this.CodCausaleCommessaRicavo))
                        {
                            messageList.Add(new MessageItem("La Causale Ricavo è un dato obbligatorio", -1, "CodCausaleCommessaRicavo", MessageType.Error));
                        }
                    }
                    break;
            }
        }
        #endregion

    }
}
