/*
 * Trasferta holds one record as a serializable data contract. It carries the document type, number
 * and date, the committente and the anagrafica with their ids and names, the analytic codes with
 * their descriptions, a TipoSpeseViaggio, and separate outward and return legs. Each leg holds a
 * start and end date, a departure and arrival hour, and integer hours and kilometres to invoice.
 * Two descriptions have neither DataMember nor ColumnAttribute, and only code in the same assembly
 * can set them. The class has no methods, so nothing here checks that the fields are consistent
 * with each other.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Pellarex.TimeSheet
{
    using Pellarex.Enum;
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class Trasferta : EntityDataInfoBase
    {
        #region Costruttori
        public Trasferta():base()
        {
        }
        #endregion
        #region Proprietà
        [DataMember]
        [ColumnAttribute(Name = "IdTrasferta")]
        public Int32 IdTrasferta
        {
            get;
            set;
        }

        [DataMember]
        [ColumnAttribute(Name = "Descrizione")]
        public String Descrizione
        {
            get;
            set;
        }

        [DataMember]
        [ColumnAttribute(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get;
            set;
        }

        [DataMember]
        [ColumnAttribute(Name = "NumeroDocumento")]
        public String NumeroDocumento
        {
            get;
            set;
        }

        /// <summary>
        /// DataDocumento and the leg dates are non-nullable DateTime values, so a record with no
        /// date set holds DateTime.MinValue.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "IdCommittente")]
        public Int32 IdCommittente
        {
            get;
            set;
        }
        /// <summary>
        /// RagioneSocialeCommnittente reads the column RagioneSocialeCommittente. The property name
        /// and the column name differ by one letter, so a search for one will not find the other.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "RagioneSocialeCommittente")]
        public String RagioneSocialeCommnittente
        {
            get;
            set;
        }
        /// <summary>
        /// IdAnagrafica and RagioneSociale describe the anagrafica whose kind is given by
        /// TipoAnagrafica, and they are kept apart from IdCommittente and its name.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "RagioneSociale")]
        public String RagioneSociale
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "TipoAnagrafica")]
        public TipoAnagraficaOperativa TipoAnagrafica
        {
            get;
            set;
        }
        #region Informazioni Analitiche

        [DataMember]
        [ColumnAttribute(Name = "CodCommessa")]
        public String Commessa
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "CodSottoCommessa")]
        public String SottoCommessa
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "CodCdc")]
        public String CentroDiCosto
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "CodSottoCdc")]
        public String SottoCentroDiCosto
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "CodLineaProdotto")]
        public String LineaProdotto
        {
            get;
            set;
        }
        [DataMember]
        [ColumnAttribute(Name = "CodUnitaBusiness")]
        public String UnitaBusiness
        {
            get;
            set;
        }
        /// <summary>
        /// The property TipoSpeseViaggio has the same name as its type, so inside this class that
        /// identifier can mean either one, and C# picks between them by context.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "TipoSpeseViaggio")]
        public TipoSpeseViaggio TipoSpeseViaggio
        {
            get;
            set;
        }
        #endregion
        #region Periodo Andata
        /// <summary>
        /// Data Partenza Viaggio
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "DataInizioAndata")]
        public DateTime DataInizioAndata
        {
            get;
            set;
        }

        /// <summary>
        /// Data Arrivo Viaggio
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "DataFineAndata")]
        public DateTime DataFineAndata
        {
            get;
            set;
        }

        /// <summary>
        ///  Ora Partenza Viaggio
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "OraPartenzaAndata")]
        public int OraPartenzaAndata
        {
            // OraPartenzaAndata and OraArrivoAndata are plain int values, not TimeSpan or
            // DateTime, and the dates of the leg are kept separately in DataInizioAndata and
            // DataFineAndata. Nothing here checks that arrival follows departure.
            get;
            set;
        }
        /// <summary>
        /// Ora Arrivo Viaggio
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "OraArrivoAndata")]
        public int OraArrivoAndata
        {
            get;
            set;
        }
        /// <summary>
        /// Ore Viaggio Andata da Fatturare
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "OreAndataDaFatturare")]
        public int OreAndataDaFatturare
        {
            // OreAndataDaFatturare and KMAndataDaFatturare are stored as given rather than derived
            // from the departure and arrival values, so changing the hours or dates does not
            // update them.
            get;
            set;
        }
        /// <summary>
        /// KM Viaggio Andata da fatturare
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "KMAndataDaFatturare")]
        public int KMAndataDaFatturare
        {
            get;
            set;
        }
        #endregion

        #region Periodo Ritorno

        /// <summary>
        /// Data Partenza Viaggio
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "DataInizioRitorno")]
        public DateTime DataInizioRitorno
        {
            // The return leg mirrors the outward leg field by field, with the suffix Ritorno in
            // both property and column names, so the six Andata and six Ritorno properties pair
            // one to one.
            get;
            set;
        }

        /// <summary>
        /// Data Arrivo Viaggio
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "DataFineRitorno")]
        public DateTime DataFineRitorno
        {
            get;
            set;
        }
        /// <summary>
        ///  Ora Partenza Viaggio
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "OraPartenzaRitorno")]
        public int OraPartenzaRitorno
        {
            get;
            set;
        }
        /// <summary>
        /// Ora Arrivo Viaggio
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "OraArrivoRitorno")]
        public int OraArrivoRitorno
        {
            get;
            set;
        }
        /// <summary>
        /// Ore Viaggio Ritorno da Fatturare
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "OreRitornoDaFatturare")]
        public int OreRitornoDaFatturare
        {
            // As on the outward leg, the invoiced return hours and kilometres are independent
            // integers, and nothing here adds them to the outward values.
            get;
            set;
        }
        /// <summary>
        /// KM Viaggio Ritorno da fatturare
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "KMRitornoDaFatturare")]
        public int KMRitornoDaFatturare
        {
            get;
            set;
        }
        #endregion
        #region informazioni Analitiche

        /// <summary>
        /// Descrizione Commessa
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "DescrizioneCommessa")]
        public String DescrizioneCommessa
        {
            // The descriptions in this region pair with the analytic codes above:
            // DescrizioneCommessa with Commessa, DescrizioneSottoCommessa with SottoCommessa, and
            // the two CdC descriptions with CentroDiCosto and SottoCentroDiCosto.
            get;
            set;
        }

        /// <summary>
        /// Descrizione Sottocommessa
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "DescrizioneSottoCommessa")]
        public String DescrizioneSottoCommessa
        {
            get;
            set;
        }

        /// <summary>
        /// Descrizione Centro di Costo
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "DescrizioneCdC")]
        public String DescrizioneCentroDiCosto
        {
            get;
            set;
        }

        /// <summary>
        /// Descrizione Sottocentro di Costo
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "DescrizioneSottoCdC")]
        public String DescrizioneSottoCentroDiCosto
        {
            get;
            set;
        }

        /// <summary>
        /// Descrizione Linea di Prodotto
        /// </summary>
        public String DescrizioneLineaProdotto
        {
            // DescrizioneLineaProdotto and DescrizioneUnitaBusiness have no DataMember attribute,
            // so the DataContract does not serialize them, and their internal setters let only
            // code in this assembly fill them. A deserialized Trasferta therefore has both of them
            // as null.
            get;
            internal set;
        }

        /// <summary>
        /// Descrizione Business Unit
        /// </summary>
        public String DescrizioneUnitaBusiness
        {
            get;
            internal set;
        }
        #endregion
        #endregion
    }
}
