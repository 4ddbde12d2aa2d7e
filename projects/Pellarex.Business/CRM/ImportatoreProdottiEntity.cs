/*
 * Holds the state of a product-import form and the item types of its temporary tables.
 * ImportatoreProdottiEntity carries filter values (NumeroDocumento, DataDocumento, Articolo,
 * Numerazione, IdAnagrafica, StatoOrdine, Commessa, SottoCommessa) together with the TesteRighe
 * table, and two bool flags pair DataDocumento and Numerazione with an "InRiferimento" choice.
 * TestaImportatoreProdotti and TestaImportatoreProdottiDaOpi are two header item types: the first
 * has DataDocumento, CodDivisa and RagioneSociale, the second has DataRegistrazione and two
 * quantity columns. RigaImportatoreProdotti describes row items, and all three types carry an
 * IdDoc column. Each backed property raises a changing notification, stores the value, then raises
 * a changed notification, and it does this only when the new value differs.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.CRM
{
    /// <summary>
    /// Entity per utilizzata per l'importazione dello prodotte
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImportatoreProdottiEntity : AbstractModalEntity
    {
        /// <summary>
        /// Adds nothing to messageList, so this override checks none of the filter values below.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        /// <summary>
        /// Leaves every field at its default: TesteRighe and the strings are null, the ints are 0,
        /// DataDocumento is DateTime.MinValue and StatoOrdine is the enum's zero value.
        /// </summary>
        public ImportatoreProdottiEntity()
        {          
        }

        /// <summary>
        /// Table of header and row items for the import. Only assigning a different instance
        /// reaches the setter's notifications; adding or removing items inside the current table
        /// goes through no setter here.
        /// </summary>
        private TempTable1N mTesteRighe;
        [DataMember]
        public TempTable1N TesteRighe
        {
            get
            {
                return mTesteRighe;
            }
            // The changing notification fires before mTesteRighe is overwritten and the changed
            // one fires after it, so a handler of the first still sees the old table.
            set
            {
                if (( mTesteRighe != value))
                {
                    this.RaiseNotifyPropertyChanging("TesteRighe");
                    mTesteRighe = value;
                    this.RaiseNotifyPropertyChanged("TesteRighe");
                }
            }
        }                        
        /// <summary>
        /// Document number filter, tagged StringLen(20). String != compares text, so assigning
        /// equal text from another string instance raises no notification.
        /// </summary>
        private string mNumeroDocumento;
        [StringLen(20)]
        [DataMember]
        public string NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }
            set
            {
                if ((mNumeroDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Auto-property. Unlike the backed properties around it, assigning ProdottiList raises no
        /// changing or changed notification.
        /// </summary>
        [DataMember]
        public string ProdottiList
        {
            get;
            set;
        }

        /// <summary>
        /// Document date filter. DateTime != compares ticks only, so two values with the same time
        /// but a different Kind count as equal and raise nothing.
        /// </summary>
        private DateTime mDataDocumento;
        [DataParameter(Group = "", Name = "")]
        [DataMember]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }
            set
            {
                if ((mDataDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        /// <summary>
        /// Flag paired with DataDocumento. As an auto-property it is set silently, with no
        /// notification.
        /// </summary>
        [DataMember]
        public bool DataDocumentoInRiferimento
        {
            get;
            set;
        }

        /// <summary>
        /// Article filter, StringLen(50). Null and an empty string compare unequal, so switching
        /// between them does raise both notifications.
        /// </summary>
        private string mArticolo;
        [StringLen(50)]
        [DataParameter(Group = "", Name = "")]
        [DataMember]
        public string Articolo
        {
            get
            {
                return mArticolo;
            }
            set
            {
                if ((mArticolo != value))
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }        
        /// <summary>
        /// Numbering filter, StringLen(10), paired with the CodiceNumerazioneInRiferimento flag
        /// below.
        /// </summary>
        private string mNumerazione;
        [StringLen(10)]
        [DataParameter(Group = "", Name = "")]
        [DataMember]
        public string Numerazione
        {
            get
            {
                return mNumerazione;
            }
            set
            {
                if ((mNumerazione != value))
                {
                    this.RaiseNotifyPropertyChanging("Numerazione");
                    mNumerazione = value;
                    this.RaiseNotifyPropertyChanged("Numerazione");
                }
            }
        }
        /// <summary>
        /// Silent auto-property flag that pairs with Numerazione in the same way
        /// DataDocumentoInRiferimento pairs with DataDocumento.
        /// </summary>
        [DataMember]
        public bool CodiceNumerazioneInRiferimento
        {
            get;
            set;
        }
        /// <summary>
        /// Anagrafica id filter. An int cannot be null, so an entity that was never assigned an id
        /// holds 0.
        /// </summary>
        private int mIdAnagrafica;
        [DataParameter(Group = "", Name = "")]
        [DataMember]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if ((mIdAnagrafica != value))
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// A flag with the same name and type exists on ImportatoreProdottiParamEntity; nothing in
        /// this class copies one to the other. Setting it raises no notification.
        /// </summary>
        [DataMember]
        public bool ImportatoreDaOpi
        {
            get;
            set;
        }

        /// <summary>
        /// Order state filter typed as StatoChiusuraDocumentoReport. Enum != compares underlying
        /// values, and the field starts at the zero member until it is assigned.
        /// </summary>
        private StatoChiusuraDocumentoReport mStatoOrdine;
        [DataMember]
        public StatoChiusuraDocumentoReport StatoOrdine
        {
            get
            {
                return mStatoOrdine;
            }
            set
            {
                if ((mStatoOrdine != value))
                {
                    this.RaiseNotifyPropertyChanging("StatoOrdine");
                    mStatoOrdine = value;
                    this.RaiseNotifyPropertyChanged("StatoOrdine");
                }
            }
        }

        /// <summary>
        /// Commessa filter. Unlike the other string filters, it carries neither StringLen nor
        /// DataParameter.
        /// </summary>
        private string mCommessa;
        [DataMember]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            set
            {
                if ((mCommessa != value))
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as Commessa, also without StringLen or DataParameter.
        /// </summary>
        private string mSottoCommessa;
        [DataMember]
        public string SottoCommessa
        {
            get
            {
                return mSottoCommessa;
            }
            set
            {
                if ((mSottoCommessa != value))
                {
                    this.RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    this.RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }
    }

    /// <summary>
    /// Header item of the import table. Each property maps to the column named in its Column
    /// attribute, and here every column name matches the property name.
    /// </summary>
    public class TestaImportatoreProdotti : AbstractTempTableItem
    {
        /// <summary>
        /// Document id. TestaImportatoreProdottiDaOpi and RigaImportatoreProdotti carry it under
        /// the same column name.
        /// </summary>
        private int mIdDoc;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get
            {
                return mIdDoc;
            }
            set
            {
                if ((mIdDoc != value))
                {
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        /// <summary>
        /// Typed as TipologiaDocumento, the same enum the navigation entities return from
        /// TipoDocumento.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get
            {
                return mTipoDocumento;
            }
            set
            {
                if ((mTipoDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }
        /// <summary>
        /// DateTime column that stays DateTime.MinValue until it is assigned.
        /// </summary>
        private DateTime mDataDocumento;
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }
            set
            {
                if ((mDataDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        /// <summary>
        /// String column. Reloading identical text raises no notification because string !=
        /// compares content.
        /// </summary>
        private string mNumeroDocumento;
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }
            set
            {
                if ((mNumeroDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// CodDivisa has no length tag here, unlike the StringLen filters on
        /// ImportatoreProdottiEntity.
        /// </summary>
        private string mCodDivisa;
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string CodDivisa
        {
            get
            {
                return mCodDivisa;
            }
            set
            {
                if ((mCodDivisa != value))
                {
                    this.RaiseNotifyPropertyChanging("CodDivisa");
                    mCodDivisa = value;
                    this.RaiseNotifyPropertyChanged("CodDivisa");
                }
            }
        }
        /// <summary>
        /// Column RagioneSociale exists only on this header type, not on
        /// TestaImportatoreProdottiDaOpi.
        /// </summary>
        private string mRagioneSociale;
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
            set
            {
                if ((mRagioneSociale != value))
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

    }
    /// <summary>
    /// Alternative header item: DataRegistrazione takes the place of DataDocumento, and two decimal
    /// quantity columns take the place of CodDivisa and RagioneSociale.
    /// </summary>
    public class TestaImportatoreProdottiDaOpi : AbstractTempTableItem
    {
        private int mIdDoc;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get
            {
                return mIdDoc;
            }
            set
            {
                if ((mIdDoc != value))
                {
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        /// <summary>
        /// Shares IdDoc, TipoDocumento and NumeroDocumento, with the same column names, with
        /// TestaImportatoreProdotti.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get
            {
                return mTipoDocumento;
            }
            set
            {
                if ((mTipoDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// Mapped to column DataRegistrazione; this type has no DataDocumento column.
        /// </summary>
        private DateTime mDataRegistrazione;
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                if ((mDataRegistrazione != value))
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        private string mNumeroDocumento;
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }
            set
            {
                if ((mNumeroDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Property QuantitaDaProdurre maps to column QtaDaProdurre, so a lookup by column name
        /// must use the short form. Decimal != ignores scale, so going from 5.0 to 5.00 counts as
        /// no change and raises nothing.
        /// </summary>
        private decimal mQuantitaDaProdurre;
        [DataMember]
        [Column(Name = "QtaDaProdurre")]
        public decimal QuantitaDaProdurre
        {
            get
            {
                return mQuantitaDaProdurre;
            }
            set
            {
                if ((mQuantitaDaProdurre != value))
                {
                    this.RaiseNotifyPropertyChanging("QuantitaDaProdurre");
                    mQuantitaDaProdurre = value;
                    this.RaiseNotifyPropertyChanged("QuantitaDaProdurre");
                }
            }
        }

        /// <summary>
        /// Maps to column QtaProdotta. No rule here ties it to QuantitaDaProdurre, so a produced
        /// quantity above the quantity to produce is stored as given.
        /// </summary>
        private decimal mQuantitaProdotta;
        [DataMember]
        [Column(Name = "QtaProdotta")]
        public decimal QuantitaProdotta
        {
            get
            {
                return mQuantitaProdotta;
            }
            set
            {
                if ((mQuantitaProdotta != value))
                {
                    this.RaiseNotifyPropertyChanging("QuantitaProdotta");
                    mQuantitaProdotta = value;
                    this.RaiseNotifyPropertyChanged("QuantitaProdotta");
                }
            }
        }
    }

    /// <summary>
    /// Row item of the import table. Besides IdDoc and the document number and date, it holds line
    /// identity, line type, article, description and the IdMatricola, Matricola and
    /// MatricolaEsterna fields.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaImportatoreProdotti  : AbstractTempTableItem
    {
        private int mIdDoc;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get
            {
                return mIdDoc;
            }
            set
            {
                if ((mIdDoc != value))
                {
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        /// <summary>
        /// Typed by TipoRigaDocumento, not by the TipologiaDocumento enum that the header types
        /// use.
        /// </summary>
        private TipoRigaDocumento mTipoRiga;
        [DataMember]
        [Column(Name = "TipoRiga")]
        public TipoRigaDocumento TipoRiga
        {
            get
            {
                return mTipoRiga;
            }
            set
            {
                if ((mTipoRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    this.RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }
        /// <summary>
        /// IdRiga and NrRiga are separate ints, and nothing in this class keeps NrRiga unique or
        /// ordered among rows.
        /// </summary>
        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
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
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        private int mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get
            {
                return mNrRiga;
            }
            set
            {
                if ((mNrRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }
        /// <summary>
        /// Property NrDettaglioMov maps to column NrDettaglioMovimentazione.
        /// </summary>
        private int mNrDettaglioMov;
        [DataMember]
        [Column(Name = "NrDettaglioMovimentazione")]
        public int NrDettaglioMov
        {
            get
            {
                return mNrDettaglioMov;
            }
            set
            {
                if ((mNrDettaglioMov != value))
                {
                    this.RaiseNotifyPropertyChanging("NrDettaglioMov");
                    mNrDettaglioMov = value;
                    this.RaiseNotifyPropertyChanged("NrDettaglioMov");
                }
            }
        }

        /// <summary>
        /// Article code in column CodArt, the same column name that RigaCanoniSelezione.Articolo
        /// and ProdottiInAssistenza.Articolo use.
        /// </summary>
        private string mCodArt;
        [DataMember]
        [Column(Name = "CodArt")]
        public string CodArt
        {
            get
            {
                return mCodArt;
            }
            set
            {
                if ((mCodArt != value))
                {
                    this.RaiseNotifyPropertyChanging("CodArt");
                    mCodArt = value;
                    this.RaiseNotifyPropertyChanged("CodArt");
                }
            }
        }
        /// <summary>
        /// Description with no StringLen tag, unlike Descrizione on RigaCanoniSelezione.
        /// </summary>
        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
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
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Int id that holds 0 until assigned. The Matricola property below maps to column
        /// CodMatricola, not to a column named Matricola.
        /// </summary>
        private int mIdMatricola;
        [DataMember]
        [Column(Name = "IdMatricola")]
        public int IdMatricola
        {
            get
            {
                return mIdMatricola;
            }
            set
            {
                if ((mIdMatricola != value))
                {
                    this.RaiseNotifyPropertyChanging("IdMatricola");
                    mIdMatricola = value;
                    this.RaiseNotifyPropertyChanged("IdMatricola");
                }
            }
        }
        private string mMatricola;
        [DataMember]
        [Column(Name = "CodMatricola")]
        public string Matricola
        {
            get
            {
                return mMatricola;
            }
            set
            {
                if ((mMatricola != value))
                {
                    this.RaiseNotifyPropertyChanging("Matricola");
                    mMatricola = value;
                    this.RaiseNotifyPropertyChanged("Matricola");
                }
            }
        }
        /// <summary>
        /// Maps to column CodMatricolaEsterna. It is stored separately from Matricola, and no code
        /// here relates the two.
        /// </summary>
        private string mMatricolaEsterna;
        [DataMember]
        [Column(Name = "CodMatricolaEsterna")]
        public string MatricolaEsterna
        {
            get
            {
                return mMatricolaEsterna;
            }
            set
            {
                if ((mMatricolaEsterna != value))
                {
                    this.RaiseNotifyPropertyChanging("MatricolaEsterna");
                    mMatricolaEsterna = value;
                    this.RaiseNotifyPropertyChanged("MatricolaEsterna");
                }
            }
        }

        /// <summary>
        /// Row-level copy of the document number. Nothing here keeps it equal to the
        /// NumeroDocumento of the header with the same IdDoc.
        /// </summary>
        private string mNumeroDocumento;
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }
            set
            {
                if ((mNumeroDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Row-level document date. Like NumeroDocumento, it is not synchronised with the header.
        /// </summary>
        private DateTime mDataDocumento;
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }
            set
            {
                if ((mDataDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Column CodBollettario, a string that stays null until set.
        /// </summary>
        private string mCodBollettario;
        [DataMember]
        [Column(Name = "CodBollettario")]
        public string CodBollettario
        {
            get
            {
                return mCodBollettario;
            }
            set
            {
                if ((mCodBollettario != value))
                {
                    this.RaiseNotifyPropertyChanging("CodBollettario");
                    mCodBollettario = value;
                    this.RaiseNotifyPropertyChanged("CodBollettario");
                }
            }
        }
    }
}
