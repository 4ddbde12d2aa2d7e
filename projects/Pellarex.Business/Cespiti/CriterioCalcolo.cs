/*
 * Defines data-contract entities for asset movement rows, asset master data, assets under
 * depreciation and per-year historical figures, plus extension methods that load the last three.
 * RigaMovimento is the only change-tracking type: each setter compares the new value with its
 * backing field and, only when they differ, raises a changing notification, stores the value, then
 * raises a changed notification, passing the property name as a string literal. The other three
 * classes are plain auto-property containers whose Column attributes tie each property to a column
 * name. AlbeTorCespiti builds typed, named DataParameters and hands them, with an entity name, to
 * the factory's GetEntityDataInfo<T>.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// One movement row, serialized under the same contract namespace as the other entities. Change
    /// notification comes from AbstractUpdatableEntity through RaiseNotifyPropertyChanging and
    /// RaiseNotifyPropertyChanged. Where a Column attribute is present, its Name can differ from
    /// the property name, for example Quantita maps to Qta.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaMovimento : AbstractUpdatableEntity
    {
        /// <summary>
        /// Within this class, each backing field is written only by its own property setter, so
        /// every write made through a property passes through the equality check and the
        /// notification pair.
        /// </summary>
        int mIdMovCespite;
        int mIdRiga;
        int mNrRiga;
        string mCausale;
        string mCodCespite;
        string mCodCespiteTemporaneo;        
        int mQuantita;
        bool mRigaDismissione;
        bool mRigaAcquisto;
        /// <summary>
        /// The old values sit beside the current ones, and nothing in this class copies one into
        /// the other, so whoever loads or edits a row sets both pairs explicitly.
        /// </summary>
        decimal mOldValoreFiscale;
        decimal mOldValoreCivilistico;
        decimal mValoreFiscale;
        decimal mValoreCivilistico;
        string mCommento;
        /// <summary>
        /// Kept apart from mRigaDismissione: the two flags have separate fields and properties, and
        /// only RigaDismissione carries a Column attribute.
        /// </summary>
        bool mEsisteDismissione;

        CategorieCespiti mCategoriaEDI;

        int mIdRigaDocAcquisto;
        string mDescrizioneCespite;
        string mDescrizioneCausale;
        bool mAbilitaAmmortamentoCivilistico;
        string mCodiceAnagrafica;
        // take info from anagrafica
        string mClasse;
        string mSottoClasse;
        /// <summary>
        /// The qualified name Pellarex.Enum.TipologiaCespite is spelled out in full, as it is
        /// elsewhere in the file.
        /// </summary>
        Pellarex.Enum.TipologiaCespite mTipoCespite;

        #region Database Properties
        /// <summary>
        /// Setter pattern shared by every property of this class: with IdMovCespite at 7, assigning
        /// 7 raises nothing, while assigning 9 raises IdMovCespite changing, stores 9, then raises
        /// IdMovCespite changed. The string passed must match the property name, or listeners will
        /// see the wrong property.
        /// </summary>
        [DataMember]
        [Column(Name = "IdMovCespite")]
        public int IdMovCespite
        {
            get { return mIdMovCespite; }
            set
            {
                if (mIdMovCespite != value)
                {
                    RaiseNotifyPropertyChanging("IdMovCespite");
                    mIdMovCespite = value;
                    RaiseNotifyPropertyChanged("IdMovCespite");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        } 
        
        /// <summary>
        /// String != compares content, so assigning an equal string raises no notification, but
        /// null and an empty string count as different and do notify. The property is Causale while
        /// the mapped column is CodCausale.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        public string Causale
        {
            get { return mCausale; }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCespite")]
        public string CodCespite
        {
            get { return mCodCespite; }
            set
            {
                if (mCodCespite != value)
                {
                    RaiseNotifyPropertyChanging("CodCespite");
                    mCodCespite = value;
                    RaiseNotifyPropertyChanged("CodCespite");
                }
            }
        }

        /// <summary>
        /// Has DataMember but no Column attribute, so the value is serialized but carries no column
        /// mapping here.
        /// </summary>
        [DataMember]
        public string CodCespiteTemporaneo
        {
            get { return mCodCespiteTemporaneo; }
            set
            {
                if (mCodCespiteTemporaneo != value)
                {
                    RaiseNotifyPropertyChanging("CodCespiteTemporaneo");
                    mCodCespiteTemporaneo = value;
                    RaiseNotifyPropertyChanged("CodCespiteTemporaneo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Qta")]
        public int Quantita
        {
            get { return mQuantita; }
            set
            {
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }

        /// <summary>
        /// Maps to column Valore. Decimal != compares numeric value, not scale: with 1.0 stored,
        /// assigning 1.00 is treated as unchanged, so no notification fires and 1.0 is kept.
        /// </summary>
        [DataMember]
        [Column(Name = "Valore")]
        public decimal ValoreFiscale
        {
            get { return mValoreFiscale; }
            set
            {
                if (mValoreFiscale != value)
                {
                    RaiseNotifyPropertyChanging("ValoreFiscale");
                    mValoreFiscale = value;
                    RaiseNotifyPropertyChanged("ValoreFiscale");
                }
            }
        }

        /// <summary>
        /// Maps to column ValoreBil, paired with ValoreFiscale; the two values are set
        /// independently.
        /// </summary>
        [DataMember]
        [Column(Name = "ValoreBil")]
        public decimal ValoreCivilistico
        {
            get { return mValoreCivilistico; }
            set
            {
                if (mValoreCivilistico != value)
                {
                    RaiseNotifyPropertyChanging("ValoreCivilistico");
                    mValoreCivilistico = value;
                    RaiseNotifyPropertyChanged("ValoreCivilistico");
                }
            }
        }        

        [DataMember]
        [Column(Name = "Commento")]
        public string Commento
        {
            get { return mCommento; }
            set
            {
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        [DataMember]
        [Column(Name = "RigaDismissione")]
        public bool RigaDismissione
        {
            get { return mRigaDismissione; }
            set
            {
                if (mRigaDismissione != value)
                {
                    RaiseNotifyPropertyChanging("RigaDismissione");
                    mRigaDismissione = value;
                    RaiseNotifyPropertyChanged("RigaDismissione");
                }
            }
        }

        [DataMember]
        [Column(Name = "RigaAcquisto")]
        public bool RigaAcquisto
        {
            get { return mRigaAcquisto; }
            set
            {
                if (mRigaAcquisto != value)
                {
                    RaiseNotifyPropertyChanging("RigaAcquisto");
                    mRigaAcquisto = value;
                    RaiseNotifyPropertyChanged("RigaAcquisto");
                }
            }
        }
        
        /// <summary>
        /// Same equality rule as ValoreFiscale: a value equal to the current one, at any scale, is
        /// ignored.
        /// </summary>
        [DataMember]
        [Column(Name = "OldValoreFiscale")]
        public decimal OldValoreFiscale
        {
            get { return mOldValoreFiscale; }
            set
            {
                if (mOldValoreFiscale != value)
                {
                    RaiseNotifyPropertyChanging("OldValoreFiscale");
                    mOldValoreFiscale = value;
                    RaiseNotifyPropertyChanged("OldValoreFiscale");
                }
            }
        }

        [DataMember]
        [Column(Name = "OldValoreCivilistico")]
        public decimal OldValoreCivilistico
        {
            get { return mOldValoreCivilistico; }
            set
            {
                if (mOldValoreCivilistico != value)
                {
                    RaiseNotifyPropertyChanging("OldValoreCivilistico");
                    mOldValoreCivilistico = value;
                    RaiseNotifyPropertyChanged("OldValoreCivilistico");
                }
            }
        }        

        /// <summary>
        /// No Column attribute, so only the contract carries this flag.
        /// </summary>
        [DataMember]
        public bool EsisteDismissione
        {
            get { return mEsisteDismissione; }
            set
            {
                if (mEsisteDismissione != value)
                {
                    RaiseNotifyPropertyChanging("EsisteDismissione");
                    mEsisteDismissione = value;
                    RaiseNotifyPropertyChanged("EsisteDismissione");
                }
            }
        }

        /// <summary>
        /// No Column attribute. The != check uses whatever equality CategorieCespiti defines.
        /// </summary>
        [DataMember]
        public CategorieCespiti CategoriaEDI
        {
            get { return mCategoriaEDI; }
            set
            {
                if (mCategoriaEDI != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaEDI");
                    mCategoriaEDI = value;
                    RaiseNotifyPropertyChanged("CategoriaEDI");
                }
            }
        }

        /// <summary>
        /// No Column attribute, unlike the other identifier properties above.
        /// </summary>
        [DataMember]
        public int IdRigaDocAcquisto
        {
            get { return mIdRigaDocAcquisto; }
            set
            {
                if (mIdRigaDocAcquisto != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaDocAcquisto");
                    mIdRigaDocAcquisto = value;
                    RaiseNotifyPropertyChanged("IdRigaDocAcquisto");
                }
            }
        }
        #endregion

        #region NoDatabase

        /// <summary>
        /// Maps to a column of the same name, so it carries a Column attribute like the properties
        /// above.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneCespite")]
        public string DescrizioneCespite
        {
            get { return mDescrizioneCespite; }
            set
            {
                if (mDescrizioneCespite != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCespite");
                    mDescrizioneCespite = value;
                    RaiseNotifyPropertyChanged("DescrizioneCespite");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneCausale")]
        public string DescrizioneCausale
        {
            get { return mDescrizioneCausale; }
            set
            {
                if (mDescrizioneCausale != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCausale");
                    mDescrizioneCausale = value;
                    RaiseNotifyPropertyChanged("DescrizioneCausale");
                }
            }
        }

        /// <summary>
        /// Uses the column name AbilitaAmmCivilistico, the same one
        /// CespitiInAmmortamento.AbilitaAmmortamentoCivilistico uses.
        /// </summary>
        [DataMember]
        [Column(Name = "AbilitaAmmCivilistico")]
        public bool AbilitaAmmortamentoCivilistico
        {
            get { return mAbilitaAmmortamentoCivilistico; }
            set
            {
                if (mAbilitaAmmortamentoCivilistico != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaAmmortamentoCivilistico");
                    mAbilitaAmmortamentoCivilistico = value;
                    RaiseNotifyPropertyChanged("AbilitaAmmortamentoCivilistico");
                }
            }
        }

        /// <summary>
        /// Mapped to CodArt, the same column behind AnagraficaCespiti.CodiceCespite and
        /// CespitiInAmmortamento.CodiceAnagrafica.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string CodiceAnagrafica
        {
            get { return mCodiceAnagrafica; }
            set
            {
                if (mCodiceAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("CodiceAnagrafica");
                    mCodiceAnagrafica = value;
                    RaiseNotifyPropertyChanged("CodiceAnagrafica");
                }
            }
        }

        /// <summary>
        /// CodClasseCespite and CodSottoClasseCespite are also the columns behind
        /// AnagraficaCespiti.ClasseCespite and SottoClasseCespite, so a row can take these values
        /// from an AnagraficaCespiti record.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasseCespite")]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodSottoClasseCespite")]
        public string SottoClasse
        {
            get { return mSottoClasse; }
            set
            {
                if (mSottoClasse != value)
                {
                    RaiseNotifyPropertyChanging("SottoClasse");
                    mSottoClasse = value;
                    RaiseNotifyPropertyChanged("SottoClasse");
                }
            }
        }

        /// <summary>
        /// Enum comparison with != compares underlying values, so reassigning the same member
        /// raises no notification.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoCespite")]
        public Pellarex.Enum.TipologiaCespite TipoCespite
        {
            get { return mTipoCespite; }
            set
            {
                if (mTipoCespite != value)
                {
                    RaiseNotifyPropertyChanging("TipoCespite");
                    mTipoCespite = value;
                    RaiseNotifyPropertyChanged("TipoCespite");
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Master record for one asset code, returned by GetAnagraficaCespiti. Plain auto-properties
    /// raise no change notifications.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnagraficaCespiti : EntityDataInfoBase
    {
        [DataMember]
        [Column(Name = "CodArt")]
        public string CodiceCespite { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name = "CodCategoria")]
        public string Categoria { get; set; }

        [DataMember]
        [Column(Name = "CodClasseCespite")]
        public string ClasseCespite { get; set; }

        [DataMember]
        [Column(Name = "CodSottoClasseCespite")]
        public string SottoClasseCespite { get; set; }

        [DataMember]
        [Column(Name = "ManutenzioneOrdinaria")]
        public bool ManutenzioneOrdinaria { get; set; }

        [DataMember]
        [Column(Name = "UbicazioneCespiti")]
        public string Ubicazione { get; set; }

        [DataMember]
        [Column(Name = "CodIva")]
        public string Iva { get; set; }

        /// <summary>
        /// Declared short, so it holds at most 32767.
        /// </summary>
        [DataMember]
        [Column(Name = "ProgressivoCespite")]
        public short ProgressivoCespite { get; set; }

        [DataMember]
        [Column(Name = "UltimoNrSerie")]
        public int UltimoNrSerieMatricole { get; set; }

        /// <summary>
        /// Property and column names differ: TipoAmmortamento maps to TipoAcquisizione, as in
        /// CespitiInAmmortamento.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoAcquisizione")]
        public Pellarex.Enum.TipoAmmortamentoFiscaleFinanziario TipoAmmortamento { get; set; }
    }

    /// <summary>
    /// One asset under depreciation, returned by either GetCespitiInAmmortamento overload. It
    /// carries dates, percentages, life length and cost-centre codes next to master-data columns
    /// shared with AnagraficaCespiti.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CespitiInAmmortamento : EntityDataInfoBase
    {
        [DataMember]
        [Column(Name = "CodCespite")]
        public string CodCespite { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name = "CodCategoria")]
        public string Categoria { get; set; }

        /// <summary>
        /// The DateTime properties are non-nullable, so a value that is never set reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        [DataMember]
        [Column(Name = "DataInizioVitaUtile")]
        public DateTime DataInizioVitaUtile { get; set; }

        [DataMember]
        [Column(Name = "DataAcquisto")]
        public DateTime DataAcquisto { get; set; }

        [DataMember]
        [Column(Name = "DataFineVitaUtile")]
        public DateTime DataFineVitaUtile { get; set; }

        [DataMember]
        [Column(Name = "AbilitaAmmCivilistico")]
        public bool AbilitaAmmortamentoCivilistico { get; set; }

        [DataMember]
        [Column(Name = "ManutenzioneOrdinaria")]
        public bool ManutenzioneOrdinaria { get; set; }

        [DataMember]
        [Column(Name = "CodArt")]
        public string CodiceAnagrafica { get; set; }

        [DataMember]
        [Column(Name = "CodClasseCespite")]
        public string Classe { get; set; }

        [DataMember]
        [Column(Name = "CodSottoClasseCespite")]
        public string SottoClasse { get; set; }

        [DataMember]
        [Column(Name = "CostoStoricoAcquisto")]
        public decimal CostoStoricoAcquisto { get; set; }

        [DataMember]
        [Column(Name = "PercCivilistica")]
        public decimal PercCivilistica { get; set; }

        [DataMember]
        [Column(Name = "PercFiscale")]
        public decimal PercFiscale { get; set; }

        [DataMember]
        [Column(Name = "PercDeducibile")]
        public decimal PercDeducibile { get; set; }

        /// <summary>
        /// DurataVitaUtile and DurataConcessione are short, like ProgressivoCespite.
        /// </summary>
        [DataMember]
        [Column(Name = "DurataVitaUtile")]
        public short DurataVitaUtile { get; set; }

        [DataMember]
        [Column(Name = "QtaAcquisto")]
        public int QuantitaAcquisto { get; set; }

        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota { get; set; }

        /// <summary>
        /// No Column attribute, matching RigaMovimento.CategoriaEDI.
        /// </summary>
        [DataMember]
        public CategorieCespiti CategoriaEDI { get; set; }

        /// <summary>
        /// Reads the ContributoConcedenteIniz column, while DatiStoriciCespite.ContributoConcedente
        /// reads ContributoConcedente; the same goes for DurataConcessione and
        /// DurataConcessioneIniz.
        /// </summary>
        [DataMember]
        [Column(Name = "ContributoConcedenteIniz")]
        public decimal ContributoConcedente { get; set; }

        [DataMember]
        [Column(Name = "DurataConcessioneIniz")]
        public short DurataConcessione { get; set; }

        [DataMember]
        [Column(Name = "TipoAcquisizione")]
        public Pellarex.Enum.TipoAmmortamentoFiscaleFinanziario TipoAmmortamento { get; set; }

        [DataMember]
        [Column(Name = "CodCDC")]
        public string CentroDiCosto { get; set; }

        [DataMember]
        [Column(Name = "CodSottoCDC")]
        public string Sottocentro { get; set; }
    }           
    
    /// <summary>
    /// Figures for one asset code and one esercizio, loaded by GetDatiStoriciCespite. Several
    /// amounts come in pairs, such as FondoDismesso/FondoDismessoBil and
    /// Plusvalenza/PlusvalenzaBil, each half with its own column.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiStoriciCespite : EntityDataInfoBase
    {
        [DataMember]
        [Column(Name = "Quantita")]
        public int Quantita { get; set; }

        /// <summary>
        /// Three separate depreciation amounts, AmmBilancio, AmmOrdinario and AmmFinanziario, are
        /// read from distinct columns.
        /// </summary>
        [DataMember]
        [Column(Name = "AmmBilancio")]
        public decimal AmmortamentoBilancio { get; set; }

        [DataMember]
        [Column(Name = "AmmOrdinario")]
        public decimal AmmortamentoOrdinario { get; set; }

        [DataMember]
        [Column(Name = "AmmFinanziario")]
        public decimal AmmortamentoFinanziario { get; set; }

        [DataMember]
        [Column(Name = "ContributoConcedente")]
        public decimal ContributoConcedente { get; set; }

        [DataMember]
        [Column(Name = "DurataConcessione")]
        public short DurataConcessione { get; set; }

        [DataMember]
        [Column(Name = "Rivalutaz")]
        public decimal Rivalutazioni { get; set; }

        [DataMember]
        [Column(Name = "Svalutaz")]
        public decimal Svalutazioni { get; set; }

        [DataMember]
        [Column(Name = "ManStra")]
        public decimal ManutenzioniStraordinarie { get; set; }

        [DataMember]
        [Column(Name = "AmmTrasf")]
        public decimal AmmodernamentoTrasformazione { get; set; }

        /// <summary>
        /// ValoreDismesso maps to Dismissioni and FondoDismesso to FdoDismesso.
        /// </summary>
        [DataMember]
        [Column(Name = "Dismissioni")]
        public decimal ValoreDismesso { get; set; }

        [DataMember]
        [Column(Name = "FdoDismesso")]
        public decimal FondoDismesso { get; set; }

        [DataMember]
        [Column(Name = "FdoDismessoBil")]
        public decimal FondoDismessoBil { get; set; }

        [DataMember]
        [Column(Name = "RicVendita")]
        public decimal RicavoVendita { get; set; }

        [DataMember]
        [Column(Name = "Plusv")]
        public decimal Plusvalenza { get; set; }

        [DataMember]
        [Column(Name = "Minusv")]
        public decimal Minusvalenza { get; set; }

        [DataMember]
        [Column(Name = "Insuss")]
        public decimal Insussistenza { get; set; }

        [DataMember]
        [Column(Name = "VariazioneFondo")]
        public decimal VariazioneFondo { get; set; }

        [DataMember]
        [Column(Name = "PlusvBil")]
        public decimal PlusvalenzaBil { get; set; }

        [DataMember]
        [Column(Name = "MinusvBil")]
        public decimal MinusvalenzaBil { get; set; }

        [DataMember]
        [Column(Name = "InsussBil")]
        public decimal InsussistenzaBil { get; set; }

        [DataMember][Column(Name = "VariazioneFondoBil")]
        public decimal VariazioneFondoBil { get; set; }

        /// <summary>
        /// Costo storico cespite ammortizzabile e non ammortizzabile, sommatoria di entrambi
        /// </summary>
        [DataMember]
        [Column(Name = "CostoSt")]
        public decimal CostoStorico { get; set; }

        /// <summary>
        /// Costo storico non ammortizzabile
        /// </summary>
        [DataMember]
        [Column(Name = "CSNonAmm")]
        public decimal CostoStoricoNonAmmortizzabile { get; set; }

        /// <summary>
        /// Esercizi ammortizzati
        /// </summary>
        [DataMember]
        [Column(Name = "NumEsercizi")]
        public decimal EserciziAmmortizzati { get; set; }
    }

    /// <summary>
    /// Extension methods on EDIAbstractFactoryBase. Each one pairs an entity name with a parameter
    /// set and returns whatever GetEntityDataInfo&lt;T&gt; yields for it.
    /// </summary>
    public static class AlbeTorCespiti
    {
        /// <summary>
        /// Restituisce i dati dell'anagrafica cespiti
        /// </summary>
        public static AnagraficaCespiti GetAnagraficaCespiti(this Pellarex.EstroAF.Factories.EDIAbstractFactoryBase instance, string codCespite)
        {
            // Two parameters, both declared DataType.String. The second passes the
            // TipoArticolo.Cespite member itself, so its conversion to text is left to
            // DataParameter.
            var parameters = new Pellarex.EstroAF.DataParameters
            {
                new EstroAF.DataParameter("codCespite", EstroAF.DataType.String, codCespite),
                new EstroAF.DataParameter("tipoArticoloCespite", EstroAF.DataType.String, Enum.TipoArticolo.Cespite)
            };

            // The entity name AnagraficaCespiti is the key the factory resolves. A typo here or in
            // a parameter name changes what is loaded.
            return instance.GetEntityDataInfo<AnagraficaCespiti>("AnagraficaCespiti", parameters);
        }

        public static DatiStoriciCespite GetDatiStoriciCespite(this Pellarex.EstroAF.Factories.EDIAbstractFactoryBase instance, string codCespite, short esercizio)
        {
            // Parameter names here begin with a capital (CodCespite) while the other methods use
            // codCespite, so each name must stay exactly as written for its entity.
            var parameters = new Pellarex.EstroAF.DataParameters();

            parameters.Add(new EstroAF.DataParameter("CodCespite", EstroAF.DataType.String, codCespite));
            // The short esercizio widens to int and is sent as DataType.Int. For example, 2 stays
            // 2.
            parameters.Add(new EstroAF.DataParameter("Esercizio", EstroAF.DataType.Int, esercizio));

            return instance.GetEntityDataInfo<DatiStoriciCespite>("DatiStoriciCespite", parameters);
        }

        public static CespitiInAmmortamento GetCespitiInAmmortamento(this Pellarex.EstroAF.Factories.EDIAbstractFactoryBase instance, string codCespite)
        {
            // Single-parameter lookup by asset code, using the same entity name as the overload
            // below. Only the parameters passed decide which record is returned.
            return instance.GetEntityDataInfo<CespitiInAmmortamento>("CespitiInAmmortamento", new DataParameter("codCespite", EstroAF.DataType.String, codCespite));
        }

        /// <summary>
        /// Alternative lookup of the same entity, keyed by a prima nota id and its row.
        /// </summary>
        public static CespitiInAmmortamento GetCespitiInAmmortamento(this Pellarex.EstroAF.Factories.EDIAbstractFactoryBase instance, 
                                                                    int idPrimaNota, 
                                                                    int idRiga)
        {
            var parameters = new EstroAF.DataParameters();
            // The method parameter idRiga is sent under the name idRigaPrimaNota, so the call
            // site's name and the name the entity expects differ.
            parameters.Add(new EstroAF.DataParameter("idPrimaNota", EstroAF.DataType.Int, idPrimaNota));
            parameters.Add(new EstroAF.DataParameter("idRigaPrimaNota", EstroAF.DataType.Int, idRiga));
            return instance.GetEntityDataInfo<CespitiInAmmortamento>("CespitiInAmmortamento", parameters);
        }
    }
}
