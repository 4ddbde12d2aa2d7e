/*
 * Holds one row of an inventory article list as a data entity derived from AbstractTempTableItem.
 * Each stored value is a property tagged both for data-contract serialization and for mapping to a
 * named column. Most properties share one setter pattern: compare the new value with the backing
 * field and, only when they differ, call RaiseNotifyPropertyChanging, assign, then call
 * RaiseNotifyPropertyChanged with the property name. The five variant-category codes are
 * auto-properties that skip those calls. Three read-only properties at the end combine the lot,
 * serial-number and location flags into derived answers and are neither serialized nor mapped.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;


namespace Pellarex.Magazzino
{
    /// <summary>
    /// The contract namespace becomes part of the serialized element names, so both sides
    /// exchanging this row must use the same one. Only members marked DataMember are written, which
    /// leaves out the three computed flags at the bottom of the class.
    /// </summary>
    [DataContract (Namespace = "http://www.pellarex.it/entity")]
    public class RigaArticoliInventario : AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields hold the CLR defaults (0 for numbers, false for flags, null for strings)
        /// until a setter assigns them. Nothing else in the class writes them, so every change made
        /// through a property passes through the equality check in its setter.
        /// </summary>
        private int mIdRiga;
        private string mArticolo;
        private string mDescrizione;
        private string mDeposito;
        private decimal mValoreUnitario;

        private string mUnitaMisura;
        private decimal mFattoreConversione;

        private decimal mGiacenza;
        private decimal mGiacenzaFisica;

        private decimal mQuantitaRettifica;

        private bool mImportatoDaFile;

        private bool mAggiungiArticolo;
        private bool mAggiornaDescrizione;

        /// <summary>
        /// The Deposito_ values are kept flat on the row rather than in a nested object, so each
        /// one maps to its own column with the same name and can be read without any lookup.
        /// </summary>
        private bool mDeposito_GestisceUbicazioni;
        private short mDeposito_NumeroCoordinate;
        private bool mDeposito_UbicazioniFacoltative;

        /// <summary>
        /// The lot and serial-number settings are independent flags, and no code here ties them
        /// together. For example, LottiAutomatici can be true while GestitoLotti is false. Within
        /// the class, only GestitoDettagli reads any of them, and it reads just GestitoLotti and
        /// GestitoMatricole.
        /// </summary>
        private bool mGestitoLotti;
        private bool mLottiAutomatici;
        private bool mGeneraCodiceLottoPreSalvataggio;
        private string mClasseNumerazioneLotti;

        private bool mGestitoMatricole;
        private bool mMatricoleAutomatiche;
        private bool mGeneraCodiceMatricolaPreSalvataggio;
        private string mClasseNumerazioneMatricole;

        private bool mLottiCaricoAutomatico;
        private bool mMatricoleCaricoAutomatico;

        private bool mLottiScaricoAutomatico;
        private bool mMatricoleScaricoAutomatico;

        private bool mGestisceMatricolaEsterna;

        private bool mGestitoVarianti;

        /// <summary>
        /// Nothing here ties NumeroVarianti to how many of the five CodCategoriaVariante values are
        /// filled in. The setter accepts any short value, including zero or a negative number.
        /// </summary>
        private short mNumeroVarianti;

        /// <summary>
        /// This is the pattern shared by every notifying property. The Changing hook runs while the
        /// field still holds the old value, and the Changed hook runs after it holds the new one.
        /// Moving the assignment or swapping the two calls would show handlers the wrong value. The
        /// name string is typed by hand and must be kept in step with the property name when either
        /// is renamed.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public Int32 IdRiga
        {
            get { return mIdRiga; }
            set
            {
                // Assigning the value already stored, for example 7 over an existing 7, skips the
                // whole block, so neither hook is called and no change is reported.
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");

                    mIdRiga = value;

                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "Articolo")]
        public String Articolo
        {
            get { return mArticolo; }
            set
            {
                // For strings, != compares text, not instances. A different string object with the
                // same characters calls no hook. Going from null to an empty string counts as a
                // change and calls both hooks.
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");

                    mArticolo = value;

                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        [DataMember]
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

        [DataMember]
        [Column(Name = "Deposito")]
        public String Deposito
        {
            get { return mDeposito; }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");

                    mDeposito = value;

                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// The decimal != operator ignores scale. With 1.0 stored, assigning 1.00 compares as
        /// equal, so the field keeps 1.0 and no hook runs. Code that relies on the trailing-zero
        /// representation will not see the new scale.
        /// </summary>
        [DataMember]
        [Column(Name = "ValoreUnitario")]
        public decimal ValoreUnitario
        {
            get { return mValoreUnitario; }
            set
            {
                if (mValoreUnitario != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitario");

                    mValoreUnitario = value;

                    RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }

        [DataMember]
        [Column(Name = "UnitaMisura")]
        public String UnitaMisura
        {
            get { return mUnitaMisura; }
            set
            {
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");

                    mUnitaMisura = value;

                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        /// <summary>
        /// FattoreConversione stays 0 until something sets it, and the setter accepts zero or
        /// negative values without checks. Any arithmetic elsewhere that divides by it has to guard
        /// for this.
        /// </summary>
        [DataMember]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get { return mFattoreConversione; }
            set
            {
                if (mFattoreConversione != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversione");

                    mFattoreConversione = value;

                    RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }

        /// <summary>
        /// Giacenza, GiacenzaFisica and QuantitaRettifica are each set on their own, and none is
        /// computed from the others here. Whoever fills the row must keep any relation between the
        /// three in step.
        /// </summary>
        [DataMember]
        [Column(Name = "Giacenza")]
        public decimal Giacenza
        {
            get { return mGiacenza; }
            set
            {
                if (mGiacenza != value)
                {
                    RaiseNotifyPropertyChanging("Giacenza");

                    mGiacenza = value;

                    RaiseNotifyPropertyChanged("Giacenza");
                }
            }
        }

        [DataMember]
        [Column(Name = "GiacenzaFisica")]
        public decimal GiacenzaFisica
        {
            get { return mGiacenzaFisica; }
            set
            {
                if (mGiacenzaFisica != value)
                {
                    RaiseNotifyPropertyChanging("GiacenzaFisica");

                    mGiacenzaFisica = value;

                    RaiseNotifyPropertyChanged("GiacenzaFisica");
                }
            }
        }

        [DataMember]
        [Column(Name = "QuantitaRettifica")]
        public decimal QuantitaRettifica
        {
            get { return mQuantitaRettifica; }
            set
            {
                if (mQuantitaRettifica != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaRettifica");

                    mQuantitaRettifica = value;

                    RaiseNotifyPropertyChanged("QuantitaRettifica");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportatoDaFile")]
        public bool ImportatoDaFile
        {
            get { return mImportatoDaFile; }
            set
            {
                if (mImportatoDaFile != value)
                {
                    RaiseNotifyPropertyChanging("ImportatoDaFile");

                    mImportatoDaFile = value;

                    RaiseNotifyPropertyChanged("ImportatoDaFile");
                }
            }
        }

        /// <summary>
        /// AggiungiArticolo and AggiornaDescrizione are plain stored flags. Setting them changes
        /// nothing else on this row beyond the two notification calls.
        /// </summary>
        [DataMember]
        [Column(Name = "AggiungiArticolo")]
        public bool AggiungiArticolo
        {
            get { return mAggiungiArticolo; }
            set
            {
                if (mAggiungiArticolo != value)
                {
                    RaiseNotifyPropertyChanging("AggiungiArticolo");

                    mAggiungiArticolo = value;

                    RaiseNotifyPropertyChanged("AggiungiArticolo");
                }
            }
        }

        [DataMember]
        [Column(Name = "AggiornaDescrizione")]
        public bool AggiornaDescrizione
        {
            get { return mAggiornaDescrizione; }
            set
            {
                if (mAggiornaDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("AggiornaDescrizione");

                    mAggiornaDescrizione = value;

                    RaiseNotifyPropertyChanged("AggiornaDescrizione");
                }
            }
        }

        /// <summary>
        /// Besides its own notification, this flag is the sole input of GestisceUbicazioni further
        /// down, so changing it also changes what GestisceUbicazioni and
        /// GestitoDettagliOrUbicazioni return.
        /// </summary>
        [DataMember]
        [Column(Name = "Deposito_GestisceUbicazioni")]
        public bool Deposito_GestisceUbicazioni
        {
            get { return mDeposito_GestisceUbicazioni; }
            set
            {
                if (mDeposito_GestisceUbicazioni != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_GestisceUbicazioni");

                    mDeposito_GestisceUbicazioni = value;

                    RaiseNotifyPropertyChanged("Deposito_GestisceUbicazioni");
                }
            }
        }

        /// <summary>
        /// Any short value is accepted here, with no range check against
        /// Deposito_GestisceUbicazioni. A count above zero can coexist with location handling
        /// switched off.
        /// </summary>
        [DataMember]
        [Column(Name = "Deposito_NumeroCoordinate")]
        public short Deposito_NumeroCoordinate
        {
            get { return mDeposito_NumeroCoordinate; }
            set
            {
                if (mDeposito_NumeroCoordinate != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_NumeroCoordinate");

                    mDeposito_NumeroCoordinate = value;

                    RaiseNotifyPropertyChanged("Deposito_NumeroCoordinate");
                }
            }
        }

        [DataMember]
        [Column(Name = "Deposito_UbicazioniFacoltative")]
        public bool Deposito_UbicazioniFacoltative
        {
            get { return mDeposito_UbicazioniFacoltative; }
            set
            {
                if (mDeposito_UbicazioniFacoltative != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_UbicazioniFacoltative");

                    mDeposito_UbicazioniFacoltative = value;

                    RaiseNotifyPropertyChanged("Deposito_UbicazioniFacoltative");
                }
            }
        }

        /// <summary>
        /// GestitoLotti feeds GestitoDettagli. Turning it on makes GestitoDettagli and
        /// GestitoDettagliOrUbicazioni true regardless of the other flags, yet only the name
        /// "GestitoLotti" is passed to the hooks.
        /// </summary>
        [DataMember]
        [Column(Name = "GestitoLotti")]
        public bool GestitoLotti
        {
            get { return mGestitoLotti; }
            set
            {
                if (mGestitoLotti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoLotti");

                    mGestitoLotti = value;

                    RaiseNotifyPropertyChanged("GestitoLotti");
                }
            }
        }

        [DataMember]
        [Column(Name = "LottiAutomatici")]
        public bool LottiAutomatici
        {
            get { return mLottiAutomatici; }
            set
            {
                if (mLottiAutomatici != value)
                {
                    RaiseNotifyPropertyChanging("LottiAutomatici");

                    mLottiAutomatici = value;

                    RaiseNotifyPropertyChanged("LottiAutomatici");
                }
            }
        }

        [DataMember]
        [Column(Name = "GeneraCodiceLottoPreSalvataggio")]
        public bool GeneraCodiceLottoPreSalvataggio
        {
            get { return mGeneraCodiceLottoPreSalvataggio; }
            set
            {
                if (mGeneraCodiceLottoPreSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCodiceLottoPreSalvataggio");

                    mGeneraCodiceLottoPreSalvataggio = value;

                    RaiseNotifyPropertyChanged("GeneraCodiceLottoPreSalvataggio");
                }
            }
        }

        /// <summary>
        /// The mapped column is CodClasseNumerazioneLotti, not the property name. Renaming the
        /// property leaves the mapping intact, while the hook still receives
        /// "ClasseNumerazioneLotti".
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasseNumerazioneLotti")]
        public String ClasseNumerazioneLotti
        {
            get { return mClasseNumerazioneLotti; }
            set
            {
                if (mClasseNumerazioneLotti != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneLotti");

                    mClasseNumerazioneLotti = value;

                    RaiseNotifyPropertyChanged("ClasseNumerazioneLotti");
                }
            }
        }

        /// <summary>
        /// GestitoMatricole is the second input of GestitoDettagli. Setting it to true has the same
        /// effect on the derived flags as GestitoLotti.
        /// </summary>
        [DataMember]
        [Column(Name = "GestitoMatricole")]
        public bool GestitoMatricole
        {
            get { return mGestitoMatricole; }
            set
            {
                if (mGestitoMatricole != value)
                {
                    RaiseNotifyPropertyChanging("GestitoMatricole");

                    mGestitoMatricole = value;

                    RaiseNotifyPropertyChanged("GestitoMatricole");
                }
            }
        }

        [DataMember]
        [Column(Name = "MatricoleAutomatiche")]
        public bool MatricoleAutomatiche
        {
            get { return mMatricoleAutomatiche; }
            set
            {
                if (mMatricoleAutomatiche != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleAutomatiche");

                    mMatricoleAutomatiche = value;

                    RaiseNotifyPropertyChanged("MatricoleAutomatiche");
                }
            }
        }

        [DataMember]
        [Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        public bool GeneraCodiceMatricolaPreSalvataggio
        {
            get { return mGeneraCodiceMatricolaPreSalvataggio; }
            set
            {
                if (mGeneraCodiceMatricolaPreSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCodiceMatricolaPreSalvataggio");

                    mGeneraCodiceMatricolaPreSalvataggio = value;

                    RaiseNotifyPropertyChanged("GeneraCodiceMatricolaPreSalvataggio");
                }
            }
        }

        /// <summary>
        /// As with the lot class, the column is CodClasseNumerazioneMatricole while notifications
        /// use the property name ClasseNumerazioneMatricole. The attribute, not the property name,
        /// decides the mapping.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasseNumerazioneMatricole")]
        public String ClasseNumerazioneMatricole
        {
            get { return mClasseNumerazioneMatricole; }
            set
            {
                if (mClasseNumerazioneMatricole != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneMatricole");

                    mClasseNumerazioneMatricole = value;

                    RaiseNotifyPropertyChanged("ClasseNumerazioneMatricole");
                }
            }
        }

        [DataMember]
        [Column(Name = "LottiCaricoAutomatico")]
        public bool LottiCaricoAutomatico
        {
            get { return mLottiCaricoAutomatico; }
            set
            {
                if (mLottiCaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("LottiCaricoAutomatico");

                    mLottiCaricoAutomatico = value;

                    RaiseNotifyPropertyChanged("LottiCaricoAutomatico");
                }
            }
        }

        [DataMember]
        [Column(Name = "MatricoleCaricoAutomatico")]
        public bool MatricoleCaricoAutomatico
        {
            get { return mMatricoleCaricoAutomatico; }
            set
            {
                if (mMatricoleCaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleCaricoAutomatico");

                    mMatricoleCaricoAutomatico = value;

                    RaiseNotifyPropertyChanged("MatricoleCaricoAutomatico");
                }
            }
        }

        [DataMember]
        [Column(Name = "LottiScaricoAutomatico")]
        public bool LottiScaricoAutomatico
        {
            get { return mLottiScaricoAutomatico; }
            set
            {
                if (mLottiScaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("LottiScaricoAutomatico");

                    mLottiScaricoAutomatico = value;

                    RaiseNotifyPropertyChanged("LottiScaricoAutomatico");
                }
            }
        }

        [DataMember]
        [Column(Name = "MatricoleScaricoAutomatico")]
        public bool MatricoleScaricoAutomatico
        {
            get { return mMatricoleScaricoAutomatico; }
            set
            {
                if (mMatricoleScaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleScaricoAutomatico");

                    mMatricoleScaricoAutomatico = value;

                    RaiseNotifyPropertyChanged("MatricoleScaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// GestisceMatricolaEsterna is stored and notified like the other flags. No derived
        /// property here reads it.
        /// </summary>
        [DataMember]
        [Column(Name="GestisceMatricolaEsterna")]
        public bool GestisceMatricolaEsterna
        {
            get { return mGestisceMatricolaEsterna; }
            set
            {
                if (mGestisceMatricolaEsterna != value)
                {
                    RaiseNotifyPropertyChanging("GestisceMatricolaEsterna");

                    mGestisceMatricolaEsterna = value;

                    RaiseNotifyPropertyChanged("GestisceMatricolaEsterna");
                }
            }
        }

        [DataMember]
        [Column(Name="GestitoVarianti")]
        public bool GestitoVarianti
        {
            get { return mGestitoVarianti; }
            set
            {
                if (mGestitoVarianti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoVarianti");

                    mGestitoVarianti = value;

                    RaiseNotifyPropertyChanged("GestitoVarianti");
                }
            }
        }

        /// <summary>
        /// The column name NrVarianti differs from the property name, so a query or mapping that
        /// expects a column called NumeroVarianti will not match this attribute.
        /// </summary>
        [DataMember]
        [Column(Name = "NrVarianti")]
        public short NumeroVarianti
        {
            get { return mNumeroVarianti; }
            set
            {
                if (mNumeroVarianti != value)
                {
                    RaiseNotifyPropertyChanging("NumeroVarianti");

                    mNumeroVarianti = value;

                    RaiseNotifyPropertyChanged("NumeroVarianti");
                }
             }
        }

        /// <summary>
        /// Unlike the properties above, these five auto-properties never call
        /// RaiseNotifyPropertyChanging or RaiseNotifyPropertyChanged. Anything that tracks changes
        /// through those hooks will not see assignments to them. They are still serialized and
        /// mapped like the rest.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCategoriaVariante1")]
        public String CodCategoriaVariante1
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "CodCategoriaVariante2")]
        public String CodCategoriaVariante2
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "CodCategoriaVariante3")]
        public String CodCategoriaVariante3
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "CodCategoriaVariante4")]
        public String CodCategoriaVariante4
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "CodCategoriaVariante5")]
        public String CodCategoriaVariante5
        {
            get;
            set;
        }

        /// <summary>
        /// This property is computed on every read and has no backing field, DataMember or Column.
        /// It is therefore never serialized or stored, and no notification carries its name. For
        /// example, GestitoLotti false and GestitoMatricole true gives true; both false gives
        /// false.
        /// </summary>
        public Boolean GestitoDettagli
        {
          get { return GestitoLotti || GestitoMatricole;}
        }

        /// <summary>
        /// This is a read-only alias of Deposito_GestisceUbicazioni. When that flag changes, only
        /// the name "Deposito_GestisceUbicazioni" is sent to the hooks, never "GestisceUbicazioni".
        /// </summary>
        public Boolean GestisceUbicazioni
        {
          get { return Deposito_GestisceUbicazioni; } 
        }

        /// <summary>
        /// This property combines the two derived flags and is evaluated fresh on each read. For
        /// example, with GestitoLotti false, GestitoMatricole true and Deposito_GestisceUbicazioni
        /// false, GestitoDettagli is true, so the result is true. With all three source flags
        /// false, the result is false.
        /// </summary>
        public Boolean GestitoDettagliOrUbicazioni
        {
          get { return GestitoDettagli || GestisceUbicazioni; } 
        }

    }
}
