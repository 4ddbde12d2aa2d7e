/*
 * Holds one row of a production document as a flat record of identifiers, article data, cost and
 * quantities. The record travels through data-contract serialization, and each property is tagged
 * with an EstroAF column name. Every property follows one pattern. The getter returns its private
 * field. The setter compares the incoming value with that field and, only when they differ, calls
 * RaiseNotifyPropertyChanging with the property name, stores the value, then calls
 * RaiseNotifyPropertyChanged. No property reads or updates another, so quantities and totals stay
 * exactly as the caller sets them.
 */
namespace Pellarex.Analitica
{
	using System;
	using System.CodeDom.Compiler;
	using System.Runtime.Serialization;

    ///<summary>
    /// Classe contenente le righe di una produzione
    ///</summary>
    /// 
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RigaProduzioneCruscottoOperativoCommessa : EstroAF.AbstractTempTableItem
    {
        /// <summary>
        /// Until set, the backing fields hold their type defaults: 0 for the ints and decimals,
        /// null for the strings and underlying value zero for the enum.
        /// </summary>
        private int mIdDoc;
        private int mIdRiga;
        private int mSequenza;
        private string mArticolo;
        private string mDescrizione;
        /// <summary>
        /// Exposed as TipoFiglio but tagged with column TipoRiga. Enum comparison uses the
        /// underlying value, so reassigning the member already held raises nothing.
        /// </summary>
        private Pellarex.Enum.TipoRigaLegameDistintaBase mTipoFiglio;
        private decimal mCostoUnitario;
        private string mUnitaMisura;
        /// <summary>
        /// Nothing in this class recomputes mTotale from mCostoUnitario and mQta. A row with cost
        /// 2.50 and quantity 4 keeps whatever total was last assigned; it does not become 10.00 by
        /// itself.
        /// </summary>
        private decimal mTotale;
        private decimal mQta;
        private decimal mQtaLavorata;
        /// <summary>
        /// mQtaDaLavorare and mQtaDaPrelevare are independent of the worked and picked fields.
        /// Raising QtaLavorata from 3 to 5 leaves QtaDaLavorare unchanged.
        /// </summary>
        private decimal mQtaDaLavorare;
        private decimal mQtaPrelevata;
        private decimal mQtaDaPrelevare;
        /// <summary>
        /// Id Documento
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "IdDoc")]
        public int IdDoc
        {
            get
            {
                return mIdDoc;
            }
            set
            {
                // Because of this equality guard, assigning the value already held, such as
                // writing 0 to a fresh row, produces no field write and no notifications.
                if ((mIdDoc != value))
                {
                    // The changing call runs before the field is written, so anything it triggers
                    // synchronously still reads the old IdDoc through the getter. The changed call
                    // comes after the write.
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }

        }
        /// <summary>
        /// Id riga
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if ((mIdRiga != value))
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }

        }
        /// <summary>
        /// Sequenza
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "Sequenza")]
        public int Sequenza
        {
            get
            {
                return mSequenza;
            }
            set
            {
                if ((mSequenza != value))
                {
                    RaiseNotifyPropertyChanging("Sequenza");
                    mSequenza = value;
                    RaiseNotifyPropertyChanged("Sequenza");
                }
            }

        }
        /// <summary>
        /// Codice articolo
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodArt")]
        public string Articolo
        {
            get
            {
                return mArticolo;
            }
            set
            {
                // String != compares contents, so a different instance with the same text is
                // ignored. null and an empty string count as different and do fire both
                // notifications.
                if ((mArticolo != value))
                {
                    // The literal is the property name Articolo, not the column name CodArt.
                    // Renaming the property means editing these strings too.
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }

        }
        /// <summary>
        /// Descrizione articolo
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if ((mDescrizione != value))
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }

        }
        /// <summary>
        /// Tipo riga articolo
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "TipoRiga")]
        public Pellarex.Enum.TipoRigaLegameDistintaBase TipoFiglio
        {
            get
            {
                return mTipoFiglio;
            }
            set
            {
                if ((mTipoFiglio != value))
                {
                    RaiseNotifyPropertyChanging("TipoFiglio");
                    mTipoFiglio = value;
                    RaiseNotifyPropertyChanged("TipoFiglio");
                }
            }

        }
        /// <summary>
        /// Costo unitario
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CostoUnitario")]
        public decimal CostoUnitario
        {
            get
            {
                return mCostoUnitario;
            }
            set
            {
                // Decimal comparison ignores scale. With 2.5 stored, assigning 2.50 is judged
                // equal, so the field keeps its old scale and nothing is raised.
                if ((mCostoUnitario != value))
                {
                    RaiseNotifyPropertyChanging("CostoUnitario");
                    mCostoUnitario = value;
                    RaiseNotifyPropertyChanged("CostoUnitario");
                }
            }

        }
        /// <summary>
        /// Unità di misura risorsa
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get
            {
                return mUnitaMisura;
            }
            set
            {
                if ((mUnitaMisura != value))
                {
                    // The notification uses UnitaMisura while the column tag is CodUnMis, so the
                    // two strings are not interchangeable.
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }

        }
        /// <summary>
        /// Costo totale
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "Totale")]
        public decimal Totale
        {
            get
            {
                return mTotale;
            }
            set
            {
                if ((mTotale != value))
                {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }

        }
        /// <summary>
        /// Quantità
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "Qta")]
        public decimal Qta
        {
            get
            {
                return mQta;
            }
            set
            {
                // No range check is made here. Negative values, or a Qta smaller than QtaLavorata
                // or QtaPrelevata, are stored as given.
                if ((mQta != value))
                {
                    RaiseNotifyPropertyChanging("Qta");
                    mQta = value;
                    RaiseNotifyPropertyChanged("Qta");
                }
            }

        }
        /// <summary>
        /// Quantita lavorata
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "QtaLavorata")]
        public decimal QtaLavorata
        {
            get
            {
                return mQtaLavorata;
            }
            set
            {
                if ((mQtaLavorata != value))
                {
                    RaiseNotifyPropertyChanging("QtaLavorata");
                    mQtaLavorata = value;
                    RaiseNotifyPropertyChanged("QtaLavorata");
                }
            }

        }
        /// <summary>
        /// Quantita da lavorare
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "QtaDaLavorare")]
        public decimal QtaDaLavorare
        {
            get
            {
                return mQtaDaLavorare;
            }
            set
            {
                if ((mQtaDaLavorare != value))
                {
                    RaiseNotifyPropertyChanging("QtaDaLavorare");
                    mQtaDaLavorare = value;
                    RaiseNotifyPropertyChanged("QtaDaLavorare");
                }
            }

        }
        /// <summary>
        /// Quantita prelevata
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "QtaPrelevata")]
        public decimal QtaPrelevata
        {
            get
            {
                return mQtaPrelevata;
            }
            set
            {
                if ((mQtaPrelevata != value))
                {
                    // Like the other quantity setters, this one stores whatever decimal arrives
                    // without comparing it to Qta or QtaDaPrelevare.
                    RaiseNotifyPropertyChanging("QtaPrelevata");
                    mQtaPrelevata = value;
                    RaiseNotifyPropertyChanged("QtaPrelevata");
                }
            }

        }
        /// <summary>
        /// Quantita da prelevare
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "QtaDaPrelevare")]
        public decimal QtaDaPrelevare
        {
            get
            {
                return mQtaDaPrelevare;
            }
            set
            {
                if ((mQtaDaPrelevare != value))
                {
                    // The notification pair is skipped entirely when the value is unchanged, so
                    // writing back identical quantities leaves listeners silent.
                    RaiseNotifyPropertyChanging("QtaDaPrelevare");
                    mQtaDaPrelevare = value;
                    RaiseNotifyPropertyChanged("QtaDaPrelevare");
                }
            }

        }
    }
}
