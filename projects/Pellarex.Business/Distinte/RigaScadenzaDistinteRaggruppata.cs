/*
 * Holds one grouped row of due-item figures for a single counterpart, as a data-contract entity
 * built on a temporary-table item base, with each stored property bound to a table column through
 * its Column attribute. Every stored property keeps its value in a private field. It changes that
 * field only when the incoming value differs, calling RaiseNotifyPropertyChanging before the write
 * and RaiseNotifyPropertyChanged after it, both with the property's own name.
 * TipoContabilizzazioneRiga is the one property with no backing field, column or data-member
 * mapping. It recomputes its value on every read from TipoScadenzaContabilizzata.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
    /// <summary>
    /// The namespace given here is part of the serialized contract, so changing it changes the
    /// element names other serializing peers must match.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaScadenzaDistinteRaggruppata : AbstractTempTableItem
    {
        #region Members

        /// <summary>
        /// Assigning these fields directly skips both the equality check and the two notifications,
        /// so code that must notify listeners has to go through the properties. Value-type fields
        /// start at their defaults: 0 for numbers, false, and the zero value for the enums.
        /// </summary>
        int mIdAnagrafica;
        TipoAnagrafica mTipoAnagrafica;
        string mRagioneSociale;
        /// <summary>
        /// Five amounts (ImportoDare, ImportoAvere, Arrotondamento, ImportoChiusura,
        /// ImportoIncassatoPagato) each have a VB-suffixed twin; SaldoNetto has none. Nothing in
        /// this class computes one amount from another, so callers must set every amount, and keep
        /// any pair consistent, themselves.
        /// </summary>
        decimal mImportoDare;
        decimal mImportoAvere;
        decimal mArrotondamento;
        decimal mImportoDareVB;
        decimal mImportoAvereVB;
        decimal mArrotondamentoVB;
        decimal mImportoChiusura;
        decimal mImportoIncassatoPagato;
        decimal mImportoIncassatoPagatoVB;
        decimal mImportoChiusuraVB;
        decimal mSaldoNetto;
        string mContoContabile;
        string mOrdinamento;
        /// <summary>
        /// This is the only field read by the computed TipoContabilizzazioneRiga, so any change
        /// here changes that derived value.
        /// </summary>
        TipologiaDocumento mTipoScadenzaContabilizzata;
        int mIdDistinta;
        bool mSoggettoInfragruppo;
        string mDivisa;
        StatoAutorizzazioneScadenze mStatoAutorizzScad;

        #endregion

        #region Public Properties

        /// <summary>
        /// For most properties the column name equals the property name; ContoContabile and Divisa
        /// are the exceptions, mapping to CodConto and CodDivisa.
        /// </summary>
        [DataMember, Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // On a fresh instance the stored value is 0, so assigning 0 fails this check and
                // raises no events; only a non-zero id is stored and notified.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember, Column(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                // Enum values compare by their underlying number, so re-assigning the member
                // already stored, including the default zero member, fires nothing.
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        [DataMember, Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // String != compares contents, so assigning an equal string from a different
                // instance is a no-op. Null and "" count as different, so switching between them
                // does store and notify.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember, Column(Name = "ImportoDare")]
        public decimal ImportoDare
        {
            get { return mImportoDare; }
            set
            {
                // Decimal equality ignores scale. With 10.0m stored, assigning 10.00m compares
                // equal, so the field keeps 10.0m and no event fires. Assigning 10.01m differs, so
                // it is stored and both events are raised.
                if (mImportoDare != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDare");
                    mImportoDare = value;
                    RaiseNotifyPropertyChanged("ImportoDare");
                }
            }
        }

        [DataMember, Column(Name = "ImportoAvere")]
        public decimal ImportoAvere
        {
            get { return mImportoAvere; }
            set
            {
                if (mImportoAvere != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvere");
                    mImportoAvere = value;
                    RaiseNotifyPropertyChanged("ImportoAvere");
                }
            }
        }

        [DataMember, Column(Name = "Arrotondamento")]
        public decimal Arrotondamento
        {
            get { return mArrotondamento; }
            set
            {
                if (mArrotondamento != value)
                {
                    RaiseNotifyPropertyChanging("Arrotondamento");
                    mArrotondamento = value;
                    RaiseNotifyPropertyChanged("Arrotondamento");
                }
            }
        }

        [DataMember, Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB
        {
            get { return mImportoDareVB; }
            set
            {
                if (mImportoDareVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDareVB");
                    mImportoDareVB = value;
                    RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }

        [DataMember, Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB
        {
            get { return mImportoAvereVB; }
            set
            {
                if (mImportoAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvereVB");
                    mImportoAvereVB = value;
                    RaiseNotifyPropertyChanged("ImportoAvereVB");
                }
            }
        }

        [DataMember, Column(Name = "ArrotondamentoVB")]
        public decimal ArrotondamentoVB
        {
            get { return mArrotondamentoVB; }
            set
            {
                if (mArrotondamentoVB != value)
                {
                    RaiseNotifyPropertyChanging("ArrotondamentoVB");
                    mArrotondamentoVB = value;
                    RaiseNotifyPropertyChanged("ArrotondamentoVB");
                }
            }
        }

        [DataMember, Column(Name = "ImportoChiusura")]
        public decimal ImportoChiusura
        {
            get { return mImportoChiusura; }
            set
            {
                if (mImportoChiusura != value)
                {
                    RaiseNotifyPropertyChanging("ImportoChiusura");
                    mImportoChiusura = value;
                    RaiseNotifyPropertyChanged("ImportoChiusura");
                }
            }
        }

        [DataMember, Column(Name = "ImportoIncassatoPagato")]
        public decimal ImportoIncassatoPagato
        {
            get { return mImportoIncassatoPagato; }
            set
            {
                if (mImportoIncassatoPagato != value)
                {
                    RaiseNotifyPropertyChanging("ImportoIncassatoPagato");
                    mImportoIncassatoPagato = value;
                    RaiseNotifyPropertyChanged("ImportoIncassatoPagato");
                }
            }
        }

        [DataMember, Column(Name = "ImportoIncassatoPagatoVB")]
        public decimal ImportoIncassatoPagatoVB
        {
            get { return mImportoIncassatoPagatoVB; }
            set
            {
                if (mImportoIncassatoPagatoVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoIncassatoPagatoVB");
                    mImportoIncassatoPagatoVB = value;
                    RaiseNotifyPropertyChanged("ImportoIncassatoPagatoVB");
                }
            }
        }

        [DataMember, Column(Name = "ImportoChiusuraVB")]
        public decimal ImportoChiusuraVB
        {
            get { return mImportoChiusuraVB; }
            set
            {
                if (mImportoChiusuraVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoChiusuraVB");
                    mImportoChiusuraVB = value;
                    RaiseNotifyPropertyChanged("ImportoChiusuraVB");
                }
            }
        }

        [DataMember, Column(Name = "SaldoNetto")]
        public decimal SaldoNetto
        {
            get { return mSaldoNetto; }
            set
            {
                if (mSaldoNetto != value)
                {
                    RaiseNotifyPropertyChanging("SaldoNetto");
                    mSaldoNetto = value;
                    RaiseNotifyPropertyChanged("SaldoNetto");
                }
            }
        }

        /// <summary>
        /// The notifications use the property name ContoContabile, not the column name CodConto, so
        /// a listener matching on the column name will not see changes to this value.
        /// </summary>
        [DataMember, Column(Name = "CodConto")]
        public string ContoContabile
        {
            get { return mContoContabile; }
            set
            {
                if (mContoContabile != value)
                {
                    RaiseNotifyPropertyChanging("ContoContabile");
                    mContoContabile = value;
                    RaiseNotifyPropertyChanged("ContoContabile");
                }
            }
        }

        [DataMember, Column(Name = "Ordinamento")]
        public string Ordinamento
        {
            get { return mOrdinamento; }
            set
            {
                if (mOrdinamento != value)
                {
                    RaiseNotifyPropertyChanging("Ordinamento");
                    mOrdinamento = value;
                    RaiseNotifyPropertyChanged("Ordinamento");
                }
            }
        }

        [DataMember, Column(Name = "TipoScadenzaContabilizzata")]
        public TipologiaDocumento TipoScadenzaContabilizzata
        {
            get { return mTipoScadenzaContabilizzata; }
            set
            {
                // Only TipoScadenzaContabilizzata is announced here; no event is raised for
                // TipoContabilizzazioneRiga, even though its result can change with this
                // assignment.
                if (mTipoScadenzaContabilizzata != value)
                {
                    RaiseNotifyPropertyChanging("TipoScadenzaContabilizzata");
                    mTipoScadenzaContabilizzata = value;
                    RaiseNotifyPropertyChanged("TipoScadenzaContabilizzata");
                }
            }
        }

        /// <summary>
        /// IdDistinta follows the same guard as IdAnagrafica: it stays 0 until a non-zero value is
        /// assigned, and re-assigning the same id is silent.
        /// </summary>
        [DataMember, Column(Name = "IdDistinta")]
        public int IdDistinta
        {
            get { return mIdDistinta; }
            set
            {
                if (mIdDistinta != value)
                {
                    RaiseNotifyPropertyChanging("IdDistinta");
                    mIdDistinta = value;
                    RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

        [DataMember, Column(Name = "SoggettoInfragruppo")]
        public bool SoggettoInfragruppo
        {
            get { return mSoggettoInfragruppo; }
            set
            {
                // With a bool, only a true/false flip passes this check; assigning false to a
                // fresh instance raises nothing.
                if (mSoggettoInfragruppo != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoInfragruppo");
                    mSoggettoInfragruppo = value;
                    RaiseNotifyPropertyChanged("SoggettoInfragruppo");
                }
            }
        }


        [DataMember, Column(Name = "CodDivisa")]
        public string Divisa
        {
            get { return mDivisa; }
            set
            {
                // As with ContoContabile, listeners receive the name Divisa while the mapped
                // column is CodDivisa.
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        [DataMember, Column(Name = "StatoAutorizzScad")]
        public StatoAutorizzazioneScadenze StatoAutorizzScad
        {
            get { return mStatoAutorizzScad; }
            set
            {
                if (mStatoAutorizzScad != value)
                {
                    RaiseNotifyPropertyChanging("StatoAutorizzScad");
                    mStatoAutorizzScad = value;
                    RaiseNotifyPropertyChanged("StatoAutorizzScad");
                }
            }
        }
        #endregion

        #region Computed Properties

        /// <summary>
        /// This property carries no DataMember attribute, so DataContract serialization leaves it
        /// out, and unlike the stored properties it has no Column attribute. Readers on the other
        /// side of serialization must recompute it from TipoScadenzaContabilizzata.
        /// </summary>
        public TipoStatoDistinteIncassiPagamenti TipoContabilizzazioneRiga
        {
            get { 
                    // The mapping is re-run on every get with no caching. For example,
                    // ChequeIncasso gives IncassatoManuale, ChequePagamento gives PagatoManuale,
                    // and RicevutaBancaria or RiBaSbf give IncassatoCBI.
                    switch (TipoScadenzaContabilizzata)
                    {
                        case TipologiaDocumento.RicevutaBancaria:
                        case TipologiaDocumento.RiBaSbf:
                            {
                                return TipoStatoDistinteIncassiPagamenti.IncassatoCBI;
                            }
                        case TipologiaDocumento.ChequeIncasso:
                            {
                                return TipoStatoDistinteIncassiPagamenti.IncassatoManuale;
                            }
                        case TipologiaDocumento.ChequePagamento:
                            {
                                return TipoStatoDistinteIncassiPagamenti.PagatoManuale;
                            }
                        // Every other value, including an undefined number cast to
                        // TipologiaDocumento, also yields IncassatoCBI. From the result alone,
                        // such a row cannot be told apart from a RicevutaBancaria or RiBaSbf row.
                        default:
                            {
                                return TipoStatoDistinteIncassiPagamenti.IncassatoCBI;
                            }
                    }
                }
            // The setter discards whatever is assigned, so a derived class that sets this property
            // changes nothing and the next read still recomputes from TipoScadenzaContabilizzata.
            protected set { }
        }

        #endregion
    }
}
