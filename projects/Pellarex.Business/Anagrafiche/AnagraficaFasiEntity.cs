using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Tabelle;

namespace Pellarex.Anagrafiche
{
    // NOTA: se si cambia qui il nome sarà necessario impostarlo anche nel Designer file dell'EstroBar
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(AnagraficaFasiInterneEntity))]
    [KnownType(typeof(AnagraficaFasiAttrezzaggioEntity))]
    public class AnagraficaFasiEntity : AbstractCardEntity
    {
        #region Private fields

        // DB fields and relative properties
        TipoArticolo mTipoArticolo;
        string mFase;
        string mDescrizione;
        TipoFaseProduzione mTipoFase;
        string mUnitaMisuraBase;
        string mIva;
        string mContropartitaAcquisti;
        string mContropartitaVendite;
        decimal mImportoCosto;
        short mNumeroScontiAcquisto;
        decimal mPercentualeSconto1;
        decimal mPercentualeSconto2;
        decimal mPercentualeSconto3;
        decimal mPercentualeSconto4;
        short mNumeroScontiVendita;
        decimal mPrezzoVendita;
        decimal mPercentualeScontoVendite1;
        decimal mPercentualeScontoVendite2;
        decimal mPercentualeScontoVendite3;
        decimal mPercentualeScontoVendite4;
        /// <summary>
        /// Until assigned, this holds default(DateTime), that is DateTime.MinValue.
        /// </summary>
        DateTime mFineValidita;
        bool mNoMagazzino;
        string mLavorazioneEsterna;
        string mContoAnaliticoCommessa;
        string mContoAnaliticoCdc;
        string mCentroCostoAcquisti;
        string mSottocentroCostoAcquisti;
        string mUnitaMisuraAcquisti;
        string mUnitaMisuraVendite;
        TextItem mEsempioConversione;
        bool mFattoreConversioneVariabile;
        string mLineaProdotto;
        decimal mScontoAValoreVendite;
        decimal mScontoAValoreAcquisti;
        int mFornitore;
        int mUltimoFornitore;
        bool mFlagFluida;
        string mIdFluida;
        TipoAttivitaFluida mTipoAttivitaFluida;
        string mContoAnaliticoCommessaRicavo;
        string mContoAnaliticoCdcRicavo;

        #endregion

        #region Properties

        /// <summary>
        /// Proprietà F1
        /// Campo "Tipo Articolo" (ArtCom.TipoArticolo)
        /// Questo campo deve essere inquadrato nel box "Generali"
        /// </summary>
        [DataMember(Name = "F1")]
        [Column(Name = "TipoArticolo")]
        public TipoArticolo TipoArticolo
        {
            // The getter always returns FaseProduzione, whatever was assigned. DataContract
            // serialization of F1 therefore always writes FaseProduzione for this entity.
            get { return TipoArticolo.LavorazioneInterna; }
            set
            {
                // Every setter in this class follows the same order. The value is compared first,
                // so assigning an equal value raises no event. PropertyChanging is raised before
                // the field is stored, so its handlers still see the old value, and
                // PropertyChanged is raised after. The name strings must match the property names,
                // so a rename must update them too.
                if (mTipoArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoArticolo");
                    mTipoArticolo = value;
                    this.RaiseNotifyPropertyChanged("TipoArticolo");
                }
            }
        }

        /// <summary>
        /// Proprietà F2
        /// Campo "Fase" (ArtCom.CodArt)
        /// Questo campo deve essere inquadrato nel box "Generali"
        /// </summary>
        [DataMember(Name = "F2")]
        [Column(Name = "CodArt")]
        public string Fase
        {
            get { return mFase; }
            set
            {
                // String != is an ordinal, case-sensitive comparison: changing "ab" to "AB" counts
                // as a change and raises both events.
                if (mFase != value)
                {
                    this.RaiseNotifyPropertyChanging("Fase");
                    mFase = value;
                    this.RaiseNotifyPropertyChanged("Fase");
                }
            }
        }

        /// <summary>
        /// Proprietà F3
        /// Campo "Descrizione Fase" (ArtCom.Descrizione)
        /// Questo campo deve essere inquadrato nel box "Generali"
        /// </summary>
        [DataMember(Name = "F3")]
        [Column(Name = "Descrizione")]
        [Required]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Proprietà F4
        /// Campo "Tipo" (ArtCom.TipoFase)
        /// Questo campo deve essere inquadrato nel box "Generali"
        /// </summary>
        [DataMember(Name = "F4")]
        [Column(Name = "TipoFaseProduzione")]
        [Required]
        public TipoFaseProduzione TipoFase
        {
            get { return mTipoFase; }
            set
            {
                if (mTipoFase != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoFase");
                    mTipoFase = value;
                    this.RaiseNotifyPropertyChanged("TipoFase");
                }
            }
        }

        /// <summary>
        /// Proprietà F5
        /// Campo "Unità di Misura Base" (ArtCom.CodUnMisBase)
        /// Questo campo deve essere inquadrato nel box "Generali"
        /// </summary>
        [DataMember(Name = "F5")]
        [Column(Name = "CodUnMisBase")]
        public string UnitaMisuraBase
        {
            get { return mUnitaMisuraBase; }
            set
            {
                if (mUnitaMisuraBase != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    mUnitaMisuraBase = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }

        /// <summary>
        /// Proprietà F6
        /// Campo "Iva" (ArtCom.CodIva)
        /// Questo campo deve essere inquadrato nel box "Acquisti"
        /// </summary>
        [DataMember(Name = "F6")]
        [Column(Name = "CodIva")]
        public string Iva
        {
            get { return mIva; }
            set
            {
                if (mIva != value)
                {
                    this.RaiseNotifyPropertyChanging("Iva");
                    mIva = value;
                    this.RaiseNotifyPropertyChanged("Iva");
                }
            }
        }

        /// <summary>
        /// Proprietà F7
        /// Campo "Contropartita Acquisti" (ArtCom.CodContoAcq)
        /// Questo campo deve essere inquadrato nel box "Acquisti"
        /// </summary>
        [DataMember(Name = "F7")]
        [Column(Name = "CodContoAcq")]
        public string ContropartitaAcquisti
        {
            get { return mContropartitaAcquisti; }
            set
            {
                if (mContropartitaAcquisti != value)
                {
                    this.RaiseNotifyPropertyChanging("ContropartitaAcquisti");
                    mContropartitaAcquisti = value;
                    this.RaiseNotifyPropertyChanged("ContropartitaAcquisti");
                }
            }
        }

        /// <summary>
        /// Proprietà F33
        /// Campo "Contropartita Vendite" (ArtCom.CodContoVend)
        /// Questo campo deve essere inquadrato nel box "Vendite"
        /// </summary>
        [DataMember(Name = "F33")]
        [Column(Name = "CodContoVend")]
        public string ContropartitaVendite
        {
            // The contract name is F33 although the property sits next to F7.
            // DataContractSerializer orders members without Order alphabetically by name, so F10
            // comes before F2. Neither declaration order nor the numbering fixes the position;
            // only the name must stay stable for clients.
            get { return mContropartitaVendite; }
            set
            {
                if (mContropartitaVendite != value)
                {
                    this.RaiseNotifyPropertyChanging("ContropartitaVendite");
                    mContropartitaVendite = value;
                    this.RaiseNotifyPropertyChanged("ContropartitaVendite");
                }
            }
        }

        /// <summary>
        /// Proprietà F8
        /// Campo "Prezzo Acquisto" (ArtCom.ImportoCosto)
        /// Questo campo deve essere inquadrato nel box "Acquisti"
        /// </summary>
        [DataMember(Name = "F8")]
        [Column(Name = "ImportoCosto")]
        public decimal ImportoCosto
        {
            get { return mImportoCosto; }
            set
            {
                // Decimal != compares numeric value only. Assigning 1.00 over a stored 1.0 counts
                // as equal, so no event is raised and the stored scale stays that of 1.0.
                if (mImportoCosto != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoCosto");
                    mImportoCosto = value;
                    this.RaiseNotifyPropertyChanged("ImportoCosto");
                }
            }
        }

        /// <summary>
        /// Proprietà F9
        /// Non esiste un corrispondente campo nella tabella ArtCom,
        /// pertanto il campo non partecipa nei metodi Read/Write della maschera.
        /// Questo campo deve essere inquadrato nel box "Sconti".
        /// Le regole di navigazione da applicare al campo sono le seguenti:
        /// - l'utente non può selezionare il campo, si deve evitare l'ingresso
        /// - se si accede alla prima ScontoDa (F10 o F16) si passa direttamente alla seconda
        /// </summary>
        [DataMember(Name = "F9")]
        public short NumeroScontiAcquisto
        {
            // Although it has no column, it is serialized as F9, so its value does travel to and
            // from clients.
            get { return mNumeroScontiAcquisto; }
            set
            {
                if (mNumeroScontiAcquisto != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroScontiAcquisto");
                    mNumeroScontiAcquisto = value;
                    this.RaiseNotifyPropertyChanged("NumeroScontiAcquisto");
                }
            }
        }

        /// <summary>
        /// Proprietà F10
        /// Campo "Sconto1 Da" (ArtCom.PercSconto1Acq)
        /// Questo campo deve essere inquadrato nel box "Sconti".
        /// </summary>
        [DataMember(Name = "F10")]
        [Column(Name = "PercSconto1Acq")]
        public decimal PercentualeSconto1
        {
            get { return mPercentualeSconto1; }
            set
            {
                if (mPercentualeSconto1 != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeSconto1");
                    mPercentualeSconto1 = value;
                    this.RaiseNotifyPropertyChanged("PercentualeSconto1");
                }
            }
        }

        /// <summary>
        /// Proprietà F11
        /// Campo "Sconto2 Da" (ArtCom.PercSconto2Acq)
        /// Questo campo deve essere inquadrato nel box "Sconti".
        /// </summary>
        [DataMember(Name = "F11")]
        [Column(Name = "PercSconto2Acq")]
        public decimal PercentualeSconto2
        {
            get { return mPercentualeSconto2; }
            set
            {
                if (mPercentualeSconto2 != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeSconto2");
                    mPercentualeSconto2 = value;
                    this.RaiseNotifyPropertyChanged("PercentualeSconto2");
                }
            }
        }

        /// <summary>
        /// Proprietà F12
        /// Campo "Sconto3 Da" (ArtCom.PercSconto3Acq)
        /// Questo campo deve essere inquadrato nel box "Sconti".
        /// </summary>
        [DataMember(Name = "F12")]
        [Column(Name = "PercSconto3Acq")]
        public decimal PercentualeSconto3
        {
            get { return mPercentualeSconto3; }
            set
            {
                if (mPercentualeSconto3 != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeSconto3");
                    mPercentualeSconto3 = value;
                    this.RaiseNotifyPropertyChanged("PercentualeSconto3");
                }
            }
        }

        /// <summary>
        /// Proprietà F13
        /// Campo "Sconto4 Da" (ArtCom.PercSconto4Acq)
        /// Questo campo deve essere inquadrato nel box "Sconti".
        /// Le regole di visibilità sono le seguenti:
        /// Vengono mostrati "[NumeroScontiSceltoAcquisti] - 1" (NumeroScontiSceltoAcquisti=1, 2, 3)
        /// </summary>
        [DataMember(Name = "F13")]
        [Column(Name = "PercSconto4Acq")]
        public decimal PercentualeSconto4
        {
            get { return mPercentualeSconto4; }
            set
            {
                if (mPercentualeSconto4 != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeSconto4");
                    mPercentualeSconto4 = value;
                    this.RaiseNotifyPropertyChanged("PercentualeSconto4");
                }
            }
        }

        /// <summary>
        /// Proprietà F14
        /// Non esiste un corrispondente campo nella tabella ArtCom,
        /// pertanto il campo non partecipa nei metodi Read/Write della maschera.
        /// Questo campo deve essere inquadrato nel box "Sconti".
        /// Le regole di navigazione da applicare al campo sono le seguenti:
        /// - l'utente non può selezionare il campo, si deve evitare l'ingresso
        /// - se si accede alla prima ScontoDa (F16 o F10) si passa direttamente alla seconda
        /// </summary>
        [DataMember(Name = "F14")]
        public short NumeroScontiVendita
        {
            // Although it has no column, it is serialized as F14, so its value does travel to and
            // from clients.
            get { return mNumeroScontiVendita; }
            set
            {
                if (mNumeroScontiVendita != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroScontiVendita");
                    mNumeroScontiVendita = value;
                    this.RaiseNotifyPropertyChanged("NumeroScontiVendita");
                }
            }
        }

        /// <summary>
        /// Proprietà F15
        /// Campo "Prezzo Vendita" (ArtCom.PrezzoVendita)
        /// Questo campo deve essere inquadrato nel box "Vendite".
        /// </summary>
        [DataMember(Name = "F15")]
        [Column(Name = "PrezzoVendita")]
        public decimal PrezzoVendita
        {
            get { return mPrezzoVendita; }
            set
            {
                if (mPrezzoVendita != value)
                {
                    this.RaiseNotifyPropertyChanging("PrezzoVendita");
                    mPrezzoVendita = value;
                    this.RaiseNotifyPropertyChanged("PrezzoVendita");
                }
            }
        }

        /// <summary>
        /// Proprietà F16
        /// Campo "Sconto a Valore" (ArtCom.PercSconto1)
        /// Questo campo deve essere inquadrato nel box "Sconti".
        /// </summary>
        [DataMember(Name = "F16")]
        [Column(Name = "PercSconto1")]
        public decimal PercentualeScontoVendite1
        {
            get { return mPercentualeScontoVendite1; }
            set
            {
                if (mPercentualeScontoVendite1 != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeScontoVendite1");
                    mPercentualeScontoVendite1 = value;
                    this.RaiseNotifyPropertyChanged("PercentualeScontoVendite1");
                }
            }
        }

        /// <summary>
        /// Proprietà F17
        /// Campo "Sconto2 a Valore" (ArtCom.PercSconto2)
        /// Questo campo deve essere inquadrato nel box "Sconti".
        /// </summary>
        [DataMember(Name = "F17")]
        [Column(Name = "PercSconto2")]
        public decimal PercentualeScontoVendite2
        {
            get { return mPercentualeScontoVendite2; }
            set
            {
                if (mPercentualeScontoVendite2 != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeScontoVendite2");
                    mPercentualeScontoVendite2 = value;
                    this.RaiseNotifyPropertyChanged("PercentualeScontoVendite2");
                }
            }
        }

        /// <summary>
        /// Proprietà F18
        /// Campo "Sconto3 a Valore" (ArtCom.PercSconto3)
        /// Questo campo deve essere inquadrato nel box "Sconti".
        /// </summary>
        [DataMember(Name = "F18")]
        [Column(Name = "PercSconto3")]
        public decimal PercentualeScontoVendite3
        {
            get { return mPercentualeScontoVendite3; }
            set
            {
                if (mPercentualeScontoVendite3 != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeScontoVendite3");
                    mPercentualeScontoVendite3 = value;
                    this.RaiseNotifyPropertyChanged("PercentualeScontoVendite3");
                }
            }
        }

        /// <summary>
        /// Proprietà F19
        /// Campo "Sconto4 a Valore" (ArtCom.PercSconto4)
        /// Questo campo deve essere inquadrato nel box "Sconti".
        /// Le regole di visibilità sono le seguenti:
        /// Vengono mostrati "[NumeroScontiSceltoVendite] - 1"
        /// (NumeroScontiSceltoVendite=1, 2, 3)
        /// </summary>
        [DataMember(Name = "F19")]
        [Column(Name = "PercSconto4")]
        public decimal PercentualeScontoVendite4
        {
            get { return mPercentualeScontoVendite4; }
            set
            {
                if (mPercentualeScontoVendite4 != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeScontoVendite4");
                    mPercentualeScontoVendite4 = value;
                    this.RaiseNotifyPropertyChanged("PercentualeScontoVendite4");
                }
            }
        }

        /// <summary>
        /// Proprietà F20
        /// Campo "Data Fine Validita'" (ArtCom.FineValidita)
        /// Questo campo deve essere inquadrato nel box "Generali".
        /// Il campo è visibile solo se il parametro AziendaMaschera.EstendiValiditaArticoli è impostato a False
        /// </summary>
        [DataMember(Name = "F20")]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get { return mFineValidita; }
            set
            {
                // DateTime != compares ticks and ignores Kind. A value with the same ticks but
                // another Kind is not stored and raises nothing.
                if (mFineValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("FineValidita");
                    mFineValidita = value;
                    this.RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }

        /// <summary>
        /// Proprietà F21
        /// Campo "Non Gestire a Magazzino" (ArtCom.NoMagazzino)
        /// Questo campo deve essere inquadrato nel box "Generali".
        /// </summary>
        [DataMember(Name = "F21")]
        [Column(Name = "NoMagazzino")]
        public bool NoMagazzino
        {
            get { return mNoMagazzino; }
            set
            {
                if (mNoMagazzino != value)
                {
                    this.RaiseNotifyPropertyChanging("NoMagazzino");
                    mNoMagazzino = value;
                    this.RaiseNotifyPropertyChanged("NoMagazzino");
                }
            }
        }

        /// <summary>
        /// Proprietà F22
        /// Campo "Lavorazione Esterna" (ArtCom.CodLavEsterna)
        /// Questo campo deve essere inquadrato nel box "Generali".
        /// </summary>
        [DataMember(Name = "F22")]
        [Column(Name = "CodLavEsterna")]
        public string LavorazioneEsterna
        {
            get { return mLavorazioneEsterna; }
            set
            {
                if (mLavorazioneEsterna != value)
                {
                    this.RaiseNotifyPropertyChanging("LavorazioneEsterna");
                    mLavorazioneEsterna = value;
                    this.RaiseNotifyPropertyChanged("LavorazioneEsterna");
                }
            }
        }

        /// <summary>
        /// Proprietà F23
        /// Campo "Conto Analitico Commessa" (ArtCom.CodContoANAAcqComDefault)
        /// Questo campo deve essere inquadrato nel box "Analitica".
        /// </summary>
        [DataMember(Name = "F23")]
        [Column(Name = "CodContoANAAcqComDefault")]
        public string ContoAnaliticoCommessa
        {
            get { return mContoAnaliticoCommessa; }
            set
            {
                if (mContoAnaliticoCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCommessa");
                    mContoAnaliticoCommessa = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCommessa");
                }
            }
        }

        /// <summary>
        /// Proprietà F24
        /// Campo "Conto Analitico Cdc" (ArtCom.CodContoANACdcAcq)
        /// Questo campo deve essere inquadrato nel box "Analitica".
        /// Le regole di visibilità sono le seguenti:
        /// Il campio è mostrato solo se il parametro "AbilitaContabilita" è
        /// impostato su "True" e i parametri "AbilitaPlanning" e
        /// "AbilitaAnaliticaSemplificata" sono entrambi impostati su "False".
        /// </summary>
        [DataMember(Name = "F24")]
        [Column(Name = "CodContoANACdcAcq")]
        public string ContoAnaliticoCdc
        {
            get { return mContoAnaliticoCdc; }
            set
            {
                if (mContoAnaliticoCdc != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCdc");
                    mContoAnaliticoCdc = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCdc");
                }
            }
        }

        /// <summary>
        /// Proprietà F27
        /// Campo "Centro di Costo Acquisti" (ArtCom.CodCDCAcq)
        /// Questo campo deve essere inquadrato nel box "Analitica".
        /// Le regole di visibilità sono le seguenti:
        /// Il campio è mostrato solo se il parametro "AbilitaAnaliticaSemplificata"
        /// è impostato su "True".
        /// </summary>
        [DataMember(Name = "F27")]
        [Column(Name = "CodCDCAcq")]
        public string CentroCostoAcquisti
        {
            get { return mCentroCostoAcquisti; }
            set
            {
                if (mCentroCostoAcquisti != value)
                {
                    this.RaiseNotifyPropertyChanging("CentroCostoAcquisti");
                    mCentroCostoAcquisti = value;
                    this.RaiseNotifyPropertyChanged("CentroCostoAcquisti");
                }
            }
        }

        /// <summary>
        /// Proprietà F28
        /// Campo "Sottocentro di Costo Acquisti" (ArtCom.CodSottoCDCAcq)
        /// Questo campo deve essere inquadrato nel box "Analitica".
        /// Le regole di visibilità sono le seguenti:
        /// Il campio è mostrato solo se il parametro "AbilitaAnaliticaSemplificata"
        /// è impostato su "True".
        /// </summary>
        [DataMember(Name = "F28")]
        [Column(Name = "CodSottoCDCAcq")]
        public string SottocentroCostoAcquisti
        {
            get { return mSottocentroCostoAcquisti; }
            set
            {
                if (mSottocentroCostoAcquisti != value)
                {
                    this.RaiseNotifyPropertyChanging("SottocentroCostoAcquisti");
                    mSottocentroCostoAcquisti = value;
                    this.RaiseNotifyPropertyChanged("SottocentroCostoAcquisti");
                }
            }
        }

        /// <summary>
        /// Proprietà F25
        /// Campo "Unità di Misura Acquisti" (ArtCom.CodUnMisAcq)
        /// Questo campo deve essere inquadrato nel box "Acquisti"
        /// </summary>
        [DataMember(Name = "F25")]
        [Column(Name = "CodUnMisAcq")]
        public string UnitaMisuraAcquisti
        {
            get { return mUnitaMisuraAcquisti; }
            set
            {
                if (mUnitaMisuraAcquisti != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisuraAcquisti");
                    mUnitaMisuraAcquisti = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisuraAcquisti");
                }
            }
        }

        /// <summary>
        /// Proprietà F26
        /// Campo "Unità di Misura Vendite" (ArtCom.CodUnMisVend)
        /// Questo campo deve essere inquadrato nel box "Vendite"
        /// </summary>
        [DataMember(Name = "F26")]
        [Column(Name = "CodUnMisVend")]
        public string UnitaMisuraVendite
        {
            get { return mUnitaMisuraVendite; }
            set
            {
                if (mUnitaMisuraVendite != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisuraVendite");
                    mUnitaMisuraVendite = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisuraVendite");
                }
            }
        }

        /// <summary>
        /// Non esiste un corrispondente campo nella tabella ArtCom, pertanto
        /// il campo non partecipa nei metodi Read/Write della maschera.
        /// Questo campo deve essere inquadrato nel box "Conversioni" in
        /// prossimità del campo 7 - "Fattore di Conversione" (visibile solo
        /// quando i due parametri sono differenti).
        /// Il campo deve essere di grande dimensione e la label non mostrata,
        /// va reso readonly. Quando si effettuano cambiamenti ai campi
        /// "UnitaMisuraBase", "UnitaMisuraAcquisti", "UnitaMisuraVendite" o al
        /// campo "FattoreConversione", si deve avvisare che questo campo
        /// viene aggiornato solo in questo momento. Ad esempio mettere una
        /// label all'inizio che dica "Esempio di conversione in base ai
        /// parametri attuali".
        /// </summary>
        public TextItem EsempioConversione
        {
            // This has neither DataMember nor Column. It is not serialized and not persisted, and
            // its value exists only on the local instance.
            get { return mEsempioConversione; }
            set
            {
                if (mEsempioConversione != value)
                {
                    this.RaiseNotifyPropertyChanging("EsempioConversione");
                    mEsempioConversione = value;
                    this.RaiseNotifyPropertyChanged("EsempioConversione");
                }
            }
        }

        /// <summary>
        /// Proprietà F29
        /// Campo "Fattore di Conversione Variabile" (ArtCom.FattoreConversioneVariabile)
        /// Questo campo deve essere inquadrato nel box "Conversioni".
        /// Le regole di visibilità sono le seguenti:
        /// Il campo e la sua etichetta verranno mostrati solo se il parametro
        /// "AbilitaFattConvVariabile" è impostato su "True".
        /// </summary>
        [DataMember(Name = "F29")]
        [Column(Name = "FattoreConversioneVariabile")]
        public bool FattoreConversioneVariabile
        {
            get { return mFattoreConversioneVariabile; }
            set
            {
                if (mFattoreConversioneVariabile != value)
                {
                    this.RaiseNotifyPropertyChanging("FattoreConversioneVariabile");
                    mFattoreConversioneVariabile = value;
                    this.RaiseNotifyPropertyChanged("FattoreConversioneVariabile");
                }
            }
        }

        /// <summary>
        /// Proprietà F30
        /// Campo "Linea di Prodotto" (CodLineaProdotto)
        /// Questo campo deve essere inquadrato nel box "Generali"
        /// </summary>
        [DataMember(Name = "F30")]
        [Column(Name = "CodLineaProdotto")]
        public string LineaProdotto
        {
            get { return mLineaProdotto; }
            set
            {
                if (mLineaProdotto != value)
                {
                    this.RaiseNotifyPropertyChanging("LineaProdotto");
                    mLineaProdotto = value;
                    this.RaiseNotifyPropertyChanged("LineaProdotto");
                }
            }
        }

        /// <summary>
        /// Proprietà F31 (ArtCom.ScontoAValore)
        /// Questo campo deve essere inquadrato nel box "Vendite"
        /// Il campo è visibile se il parametro AbilitaScontoVendite è attivo.
        /// </summary>
        [DataMember(Name = "F31")]
        [Column(Name = "ScontoAValore")]
        public decimal ScontoAValoreVendite
        {
            get { return mScontoAValoreVendite; }
            set
            {
                if (mScontoAValoreVendite != value)
                {
                    this.RaiseNotifyPropertyChanging("ScontoAValoreVendite");
                    mScontoAValoreVendite = value;
                    this.RaiseNotifyPropertyChanged("ScontoAValoreVendite");
                }
            }
        }

        /// <summary>
        /// Proprietà F32 (ArtCom.ScontoAValoreAcq)
        /// Questo campo deve essere inquadrato nel box "Acquisti"
        /// Il campo è visibile se il parametro AbilitaScontoAcquisti è attivo.
        /// </summary>
        [DataMember(Name = "F32")]
        [Column(Name = "ScontoAValoreAcq")]
        public decimal ScontoAValoreAcquisti
        {
            get { return mScontoAValoreAcquisti; }
            set
            {
                if (mScontoAValoreAcquisti != value)
                {
                    this.RaiseNotifyPropertyChanging("ScontoAValoreAcquisti");
                    mScontoAValoreAcquisti = value;
                    this.RaiseNotifyPropertyChanged("ScontoAValoreAcquisti");
                }
            }
        }

        // the DataMember is used in the EstroBar
        [DataMember]
        [Column(Name = "IdFornitore")]
        public int Fornitore
        {
            // DataMember has no Name here, so the wire name is the property name "Fornitore".
            // Renaming the property changes the contract the EstroBar relies on.
            get { return mFornitore; }
            set
            {
                if (mFornitore != value)
                {
                    this.RaiseNotifyPropertyChanging("Fornitore");
                    mFornitore = value;
                    this.RaiseNotifyPropertyChanged("Fornitore");
                }
            }
        }

        // the DataMember is used in the EstroBar
        [DataMember]
        [Column(Name = "IdUltFornitore")]
        [IgnorePropertyInXML]
        [NoTemplate]
        public int UltimoFornitore
        {
            // The wire name is the property name "UltimoFornitore", so a rename changes the
            // contract.
            get { return mUltimoFornitore; }
            set
            {
                if (mUltimoFornitore != value)
                {
                    this.RaiseNotifyPropertyChanging("UltimoFornitore");
                    mUltimoFornitore = value;
                    this.RaiseNotifyPropertyChanged("UltimoFornitore");
                }
            }
        }

        [DataMember(Name = "LA13")]
        [Column(Name = "FlagFluida")]
        public bool FlagFluida
        {
            // The contract name of this member is "LA13", not an F number. Clients match it by
            // this exact name.
            get { return mFlagFluida; }
            set
            {
                if (mFlagFluida != value)
                {
                    this.RaiseNotifyPropertyChanging("FlagFluida");
                    mFlagFluida = value;
                    this.RaiseNotifyPropertyChanged("FlagFluida");
                }
            }
        }

        // the DataMember is used in the EstroBar
        [DataMember]
        [Column(Name = "IdFluida")]
        [IgnorePropertyInXML]
        [NoTemplate]
        public string IdFluida
        {
            // The wire name is the property name "IdFluida", so a rename changes the contract.
            get { return mIdFluida; }
            set
            {
                if (mIdFluida != value)
                {
                    this.RaiseNotifyPropertyChanging("IdFluida");
                    mIdFluida = value;
                    this.RaiseNotifyPropertyChanged("IdFluida");
                }
            }
        }

        /// <summary>
        /// The wire name is the property name "TipoAttivitaFluida", so a rename changes the
        /// contract.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoAttivitaFluida")]
        [IgnorePropertyInXML]
        [NoTemplate]
        public TipoAttivitaFluida TipoAttivitaFluida
        {
            get { return mTipoAttivitaFluida; }
            set
            {
                if (mTipoAttivitaFluida != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAttivitaFluida");
                    mTipoAttivitaFluida = value;
                    this.RaiseNotifyPropertyChanged("TipoAttivitaFluida");
                }
            }
        }

        /// <summary>
        /// With no Column attribute this flag is carried over the contract only. Whoever builds the
        /// entity must set it, because OnIsValid relies on it.
        /// </summary>
        [DataMember]
        public bool AbilitaFattoreConversioneVariabile { get; set; }

        /// <summary>
        /// This flag has no Column attribute, so it is carried over the contract only and is not
        /// read from ArtCom.
        /// </summary>
        [DataMember]
        public bool AbilitaDataFineValidita { get; set; }

        // DataMember used in EstroBar
        /// <summary>
        /// Proprietà F34
        /// Campo "Conto Analitico Commessa" (ArtCom.CodContoANAAcqComDefaultRicavo)
        /// Questo campo deve essere inquadrato nel box "Analitica".
        /// </summary>
        [DataMember(Name = "F34")]
        [Column(Name = "CodContoANAAcqComDefaultRicavo")]
        public string ContoAnaliticoCommessaRicavo
        {
            get { return mContoAnaliticoCommessaRicavo; }
            set
            {
                if (mContoAnaliticoCommessaRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCommessaRicavo");
                    mContoAnaliticoCommessaRicavo = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCommessaRicavo");
                }
            }
        }

        // DataMember used in EstroBar
        /// <summary>
        /// Proprietà F35
        /// Campo "Conto Analitico Cdc" (ArtCom.CodContoANACdcAcqRicavo)
        /// Questo campo deve essere inquadrato nel box "Analitica".
        /// Le regole di visibilità sono le seguenti:
        /// Il campio è mostrato solo se il parametro "AbilitaContabilita" è
        /// impostato su "True" e i parametri "AbilitaPlanning" e
        /// "AbilitaAnaliticaSemplificata" sono entrambi impostati su "False".
        /// </summary>
        [DataMember(Name = "F35")]
        [Column(Name = "CodContoANACdcAcqRicavo")]
        public string ContoAnaliticoCdcRicavo
        {
            get { return mContoAnaliticoCdcRicavo; }
            set
            {
                if (mContoAnaliticoCdcRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCdcRicavo");
                    mContoAnaliticoCdcRicavo = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCdcRicavo");
                }
            }
        }

        /// <summary>
        /// ListiniPresenti, DuplicaListini, ProdottoDuplicato and DescrizioneOld have no Column.
        /// They are serialized under their property names but not mapped to ArtCom.
        /// </summary>
        [DataMember]
        public bool ListiniPresenti { get; set; }

        [DataMember]
        public bool DuplicaListini { get; set; }

        [DataMember]
        public string ProdottoDuplicato { get; set; }

        [DataMember]
        public string DescrizioneOld { get; set; }

        /// <summary>
        /// After the empty constructor this is null. All the SetXxxFasiInterne methods write
        /// through it without a check.
        /// </summary>
        [DataMember]
        public AnagraficaFasiInterneEntity AnagraficaFasiInterne { get; set; }

        /// <summary>
        /// After the empty constructor this is null. All the SetXxxFasiAttrezzaggio methods read
        /// ConsideraCostiOrari and write through it without a check.
        /// </summary>
        [DataMember]
        public AnagraficaFasiAttrezzaggioEntity AnagraficaFasiAttrezzaggio { get; set; }

        [DataMember]
        public ObservableSlave1N<RigaLingueFase> RigheLingue { get; set; }

        /// <summary>
        /// After the empty constructor this is null. OnIsValid uses it without a check, so it must
        /// be assigned or deserialized before validation.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaUnitaMisura> RigheUnitaMisura { get; set; }

        /// <summary>
        /// This has no Column. It is serialized under the property name and is null until assigned.
        /// </summary>
        [DataMember]
        public ParametriAziendaAnalitica ParametriAziendaAnaliticaEDI { get; set; }
        #endregion



        #region Base overrides

        // This empty constructor is required because of the rule:
        // "Pellarex.EstroAF.ClassRules.ObservableSlave.ObservableSlave1NClassRules"
        public AnagraficaFasiEntity()
        {
        }

        /// <summary>
        /// Problems are reported by adding items to messageList, never by throwing, and nothing is
        /// removed from the list. The order is: duplicate units, per-row rules, then the
        /// variable-factor flag against the company parameter.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Each Predicate below describes the invalid case: true means the row is reported with
            // the paired message.
            var rowValidations = new RowValidations();

            // A base unit cannot be converted into itself, so a row whose secondary unit equals
            // its base unit is rejected.
            rowValidations.Add(new RowValidation<RigaUnitaMisura>()
            {
                Predicate = a => a.UnitaMisuraBase == a.UnitaMisuraSecondaria,
                Message = (row, pos) => new MessageItem("Riga: {0} - Impossibile definire un fattore di conversione "
                    + "tra Unita Misura Base e sé stessa",
                    -1, "RigheUnitaMisura", MessageType.Error, pos)
            });

            // Zero is rejected as well as negatives: 0 and -2 are reported, while 0.5 and 12 pass.
            rowValidations.Add(new RowValidation<RigaUnitaMisura>()
            {
                Predicate = a => a.FattoreConversione <= 0,
                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare un fattore di conversione positivo",
                    -1, "RigheUnitaMisura", MessageType.Error, pos)
            });

            // IsNullOrWhiteSpace treats null, "" and "   " alike as a missing unit code.
            rowValidations.Add(new RowValidation<RigaUnitaMisura>()
            {
                Predicate = a => string.IsNullOrWhiteSpace(a.UnitaMisuraSecondaria),
                Message = (row, pos) => new MessageItem("Riga: {0} - Manca il codice dell'unità di misura",
                    -1, "RigheUnitaMisura", MessageType.Error, pos)
            });

            // The duplicate check on the whole collection runs before the per-row rules. Both only
            // add to the same messageList, so one validation can report several errors at once.
            // RigheUnitaMisura must not be null here, or this throws NullReferenceException. The
            // property is named by the string "UnitaMisuraSecondaria", so renaming it on
            // RigaUnitaMisura means updating this literal as well.
            RigheUnitaMisura.CheckDuplicatedValueRule("UnitaMisuraSecondaria", new MessageItem("Unità di misura duplicata", -1), messageList);
            RigheUnitaMisura.CheckValidationRules(rowValidations, messageList);

            // AbilitaFattoreConversioneVariabile has no Column attribute, so it is not read from
            // ArtCom with the other fields. The caller must fill it before validation. If it is
            // left at its default false, any phase with FattoreConversioneVariabile set fails
            // here. This check does not depend on the rows, and its error is added alongside any
            // row errors already in messageList.
            if (!this.AbilitaFattoreConversioneVariabile && this.FattoreConversioneVariabile)
            {
                messageList.Add(new MessageItem("Impossibile abilitare il Fattore di Conversione Variabile "
                    + "se non viene prima abilitato l'opzione nella maschera dei Parametri Azienda.", -1, MessageType.Error));
            }
        }
        #endregion

        /// <summary>
        /// Quando seleziono il "Centro lavoro" nella tabella RigheTempiStandardFasiInterne lo utilizzo per
        /// settare i campi "Macchinario" e "Personale". Se il centro lavoro contiene dei valori per questi due
        /// campi (non stringhe vuote), li setto, altrimenti in quel caso lascio i valori corrispondenti del
        /// centro lavoro.
        /// </summary>
        /// <param name="centroLavoro"></param> Centro di lavoro selezionato nella tabella RigheTempiStandardFasiInterne
        public void SetCentroLavoroFasiInterne(CentroLavoroResult centroLavoro)
        {
            // A blank or whitespace-only standard machine leaves Macchina, time and cost
            // untouched. The three are set together, never one without the others. centroLavoro
            // and AnagraficaFasiInterne must both be non-null, or this throws
            // NullReferenceException.
            if (!string.IsNullOrWhiteSpace(centroLavoro.MacchinarioStandard))
            {
                this.AnagraficaFasiInterne.Macchina = centroLavoro.MacchinarioStandard;
                this.AnagraficaFasiInterne.TempoLavorazione = centroLavoro.Macchinario_TempoLavorazione;
                this.AnagraficaFasiInterne.CostoLavoroMacchina = centroLavoro.Macchinario_CostoLavorazione;
            }
            // The staff block is independent of the machine block. A centre with only staff
            // updates Personale, time and cost, and leaves the machine fields as they were.
            if (!string.IsNullOrWhiteSpace(centroLavoro.PersonaleStandard))
            {
                this.AnagraficaFasiInterne.Personale = centroLavoro.PersonaleStandard;
                this.AnagraficaFasiInterne.TempoManodopera = centroLavoro.Personale_TempoManodopera;
                this.AnagraficaFasiInterne.CostoManodopera = centroLavoro.Personale_CostoManodopera;
            }
        }

        /// <summary>
        /// Quando seleziono il "Macchinario" nella tabella RigheTempiStandardFasiInterne lo utilizzo per
        /// settare il campo "Centro lavoro" e per aggiornare i valori relativi ai costi e ai tempi. Se il macchinario
        /// contiene dei valori per questi campi li setto altrimenti lascio i valori corrispondenti
        /// del macchinario.
        /// </summary>
        /// <param name="macchinario"></param> Macchinario selezionato selezionato nella tabella RigheTempiStandardFasiInterne
        public void SetMacchinarioFasiInterne(Macchinario macchinario)
        {
            // A blank work centre on the machine keeps the current CentroLavoro rather than
            // clearing it. macchinario and AnagraficaFasiInterne must be non-null.
            if (!string.IsNullOrWhiteSpace(macchinario.CentroLavoro))
            {
                this.AnagraficaFasiInterne.CentroLavoro = macchinario.CentroLavoro;
            }
            // Unlike the work centre, time and cost are always overwritten with the machine's
            // values, even when these are zero or unset. Only CentroLavoro is protected by the
            // blank check above.
            this.AnagraficaFasiInterne.TempoLavorazione = macchinario.TempoLavorazione;
            this.AnagraficaFasiInterne.CostoLavoroMacchina = macchinario.CostoLavorazione;
        }

        /// <summary>
        /// Quando seleziono il "Personale" nella tabella RigheTempiStandardFasiInterne lo utilizzo per
        /// settare il campo "Centro lavoro" e per aggiornare i valori relativi ai costi e ai tempi. Se il personale
        /// contiene dei valori per questi campi li setto altrimenti lascio i valori corrispondenti
        /// del personale
        /// </summary>
        /// <param name="personale"></param> Macchinario selezionato nella tabella RigheTempiStandardFasiInterne
        public void SetPersonaleFasiInterne(Personale personale)
        {
            // A blank work centre on the staff record keeps the current CentroLavoro. personale
            // and AnagraficaFasiInterne must be non-null.
            if (!string.IsNullOrWhiteSpace(personale.CentroLavoro))
            {
                this.AnagraficaFasiInterne.CentroLavoro = personale.CentroLavoro;
            }
            // Time and cost are always overwritten with the staff values, even when these are zero
            // or unset. Only CentroLavoro is protected by the blank check above.
            this.AnagraficaFasiInterne.TempoManodopera = personale.TempoManodopera;
            this.AnagraficaFasiInterne.CostoManodopera = personale.CostoManodopera;
        }

        /// <summary>
        /// Quando seleziono il "Centro lavoro" nella tabella RigheTempiStandardFasiInterne lo utilizzo per
        /// settare i campi "Macchinario" e "Personale". Se il centro lavoro contiene dei valori per questi due
        /// campi (non stringhe vuote), li setto, altrimenti in quel caso lascio i valori corrispondenti del
        /// centro lavoro
        /// </summary>
        /// <param name="centroLavoro"></param> Centro di lavoro selezionato nella tabella RigheTempiStandardFasiAttrezzaggio
        public void SetCentroLavoroFasiAttrezzaggio(CentroLavoroResult centroLavoro)
        {
            // Same blank rule as for internal phases. centroLavoro and AnagraficaFasiAttrezzaggio
            // must be non-null.
            if (!string.IsNullOrWhiteSpace(centroLavoro.MacchinarioStandard))
            {
                this.AnagraficaFasiAttrezzaggio.Macchina = centroLavoro.MacchinarioStandard;

                // In the setup variant the machine time is copied only when ConsideraCostiOrari is
                // true, but the cost is copied whenever a standard machine is present. With
                // ConsideraCostiOrari false, the previous TempoLavorazione stays as it was.
                if (this.AnagraficaFasiAttrezzaggio.ConsideraCostiOrari)
                {
                    this.AnagraficaFasiAttrezzaggio.TempoLavorazione = centroLavoro.Macchinario_TempoAttrezzaggio;
                }

                this.AnagraficaFasiAttrezzaggio.CostoLavoroMacchina = centroLavoro.Macchinario_CostoAttrezzaggio;
            }
            if (!string.IsNullOrWhiteSpace(centroLavoro.PersonaleStandard))
            {
                this.AnagraficaFasiAttrezzaggio.Personale = centroLavoro.PersonaleStandard;

                // As for the machine: the labour time follows ConsideraCostiOrari, while
                // CostoManodopera below is always replaced once a standard staff code is present.
                if (this.AnagraficaFasiAttrezzaggio.ConsideraCostiOrari)
                {
                    this.AnagraficaFasiAttrezzaggio.TempoManodopera = centroLavoro.Personale_TempoManodopera;
                }

                this.AnagraficaFasiAttrezzaggio.CostoManodopera = centroLavoro.Personale_CostoManodopera;
            }
        }

        /// <summary>
        /// Quando seleziono il "Macchinario" nella tabella RigheTempiStandardFasiAttrezzaggio lo utilizzo per
        /// settare il campo "Centro lavoro" e per aggiornare i valori relativi ai costi e ai tempi. Se il macchinario
        /// contiene dei valori per questi campi li setto altrimenti lascio i valori corrispondenti
        /// del macchinario.
        /// </summary>
        /// <param name="macchinario"></param> Macchinario selezionato selezionato nella tabella RigheTempiStandardFasiAttrezzaggio
        public void SetMacchinarioFasiAttrezzaggio(Macchinario macchinario)
        {
            // A blank work centre keeps the current one. macchinario and
            // AnagraficaFasiAttrezzaggio must be non-null.
            if (!string.IsNullOrWhiteSpace(macchinario.CentroLavoro))
            {
                this.AnagraficaFasiAttrezzaggio.CentroLavoro = macchinario.CentroLavoro;
            }
           
            // The setup time is replaced only when ConsideraCostiOrari is true. The setup cost on
            // the next line is always replaced, even with a zero value.
            if (this.AnagraficaFasiAttrezzaggio.ConsideraCostiOrari)
            {
                this.AnagraficaFasiAttrezzaggio.TempoLavorazione = macchinario.TempoAttrezzaggio;
            }
            this.AnagraficaFasiAttrezzaggio.CostoLavoroMacchina = macchinario.CostoAttrezzaggio;
        }

        /// <summary>
        /// Quando seleziono il "Personale" nella tabella RigheTempiStandardFasiAttrezzaggio lo utilizzo per
        /// settare il campo "Centro lavoro" e per aggiornare i valori relativi ai costi e ai tempi. Se il personale
        /// contiene dei valori per questi campi li setto altrimenti lascio i valori corrispondenti
        /// del personale
        /// </summary>
        /// <param name="personale"></param> Macchinario selezionato nella tabella RigheTempiStandardFasiAttrezzaggio
        public void SetPersonaleFasiAttrezzaggio(Personale personale)
        {
            // A blank work centre keeps the current one. personale and AnagraficaFasiAttrezzaggio
            // must be non-null.
            if (!string.IsNullOrWhiteSpace(personale.CentroLavoro))
            {
                this.AnagraficaFasiAttrezzaggio.CentroLavoro = personale.CentroLavoro;
            }

            // The labour time is replaced only when ConsideraCostiOrari is true. CostoManodopera
            // is always replaced, even with a zero value.
            if (this.AnagraficaFasiAttrezzaggio.ConsideraCostiOrari)
            {
                this.AnagraficaFasiAttrezzaggio.TempoManodopera = personale.TempoManodopera;
            }
            this.AnagraficaFasiAttrezzaggio.CostoManodopera = personale.CostoManodopera;
        }
    }
}
