/*
 * Declares data contract entities for countries, notes, order classes, a saved numbering state and
 * company registry parameters, all under one contract namespace. They derive from
 * EntityDataInfoBase or, for the parameters, from ParametriAzienda. Most properties are paired
 * with a named column and have protected setters, so outside code can read them but values arrive
 * through the serializer or derived types. NumerazioneSaveState is the exception: it has no column
 * mappings and public setters, so callers fill it directly. Nota adds a constructor for building
 * notes in code and uses short member names on the wire.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Linq.Expressions;

namespace Pellarex.Common
{
    /// <summary>
    /// Country lookup entity whose EDICachable attribute lists Nazioni as its card item name. Every
    /// setter is protected and the only constructor takes no arguments, so public code cannot fill
    /// an instance field by field.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new[] { "Nazioni" })]
    public class Nazioni : EntityDataInfoBase 
    {
        public Nazioni()
        {

        }

        /// <summary>
        /// Solo in lettura dal DB
        /// </summary>
        [DataMember, Column(Name = "CodISO")]
        public string ISO { get; protected set; }

        /// <summary>
        /// Solo in lettura dal DB
        /// </summary>
        [DataMember, Column(Name = "CodISO2")]
        public string ISO2 { get; protected set; }

        [DataMember, Column(Name = "CodNazione")]
        public string Nazione { get; protected set; }

        [DataMember, Column(Name = "Descrizione")]
        public string Descrizione { get; protected set; }

        // Stored under the column FlagUME but exposed as MonetaEuro, so queries against the source
        // must use the column name, not the property name.
        [DataMember, Column(Name = "FlagUME")]
        public bool MonetaEuro { get; protected set; }

        [DataMember, Column(Name = "TipoNazione")]
        public TipoNazione TipoNazione { get; protected set; }

        [DataMember, Column(Name = "PaeseBL")]
        public bool PaeseAFiscalitaPrivilegiata { get; protected set; }
        /// <summary>
        /// Contiene il codice ISO dello stato estero. ES. "IT"
        /// </summary>
        [DataMember, Column(Name = "CodiceStatoEstero")]
        public string CodiceStatoEstero { get; protected set; }
    }

    /// <summary>
    /// Note line whose EDICachable attribute names the client, supplier, article and service card
    /// items.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new[] { "AnagraficaClienti", "AnagraficaFornitori", "AnagraficaArticoli", "AnagraficaServizi", })]
    public class Nota : EntityDataInfoBase
    {
        public Nota() { }
        // Builds a note in code rather than from a row, and is the only path that sets
        // NotaDiDescrizioneArticolo to true. A note made with the parameterless constructor, or
        // deserialized without an N4 member, keeps the default false.
        public Nota(int idRiga, int numeroRiga, string descrizione)
        {
            IdRiga = idRiga;
            NumeroRiga = numeroRiga;
            Descrizione = descrizione;
            NotaDiDescrizioneArticolo = true;
        }
       
        /// <summary>
        /// Per ottimizzazione serializzazione
        /// </summary>
        [DataMember(Name = "N1"), Column(Name = "IdNota")]
        public int IdRiga { get; protected set; }

        /// <summary>
        /// Per ottimizzazione serializzazione
        /// </summary>
        [DataMember(Name = "N2"), Column(Name = "NrRiga")]
        public int NumeroRiga { get; protected set; }

        /// <summary>
        /// Per ottimizzazione serializzazione
        /// </summary>
        [DataMember(Name = "N3"), Column(Name = "Nota")]
        public string Descrizione { get; protected set; }

        /// <summary>
        /// flag per vedere se la nota deriva da un articolo di tipo nota
        /// </summary>
        [DataMember(Name = "N4")]
        public bool NotaDiDescrizioneArticolo { get; protected set; }
    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ClasseOrdine : EntityDataInfoBase
    {
        public ClasseOrdine() { }

        [DataMember, Column(Name = "IdClasse")]
        public int IdClasse { get; protected set; }

        [DataMember, Column(Name = "TipoOrdine")]
        public TipoControparte TipoOrdine { get; protected set; }

        /// <summary>
        /// Anno is a short here while AnagraficaMatricola uses int, so values copied between them
        /// need a narrowing cast.
        /// </summary>
        [DataMember, Column(Name = "Anno")]
        public short Anno { get; protected set; }

        [DataMember, Column(Name = "CodClasse")]
        public string CodClasse { get; protected set; }

        [DataMember, Column(Name = "Descrizione")]
        public string Descrizione { get; protected set; }

        /// <summary>
        /// UltimoNumero, Prefisso and Suffisso reappear in NumerazioneSaveState with the same
        /// names, but there they have public setters and no column mapping.
        /// </summary>
        [DataMember, Column(Name = "UltimoNumero")]
        public int UltimoNumero { get; protected set; }

        [DataMember, Column(Name = "UltimaData")]
        public DateTime UltimaData { get; protected set; }

        [DataMember, Column(Name = "Prefisso")]
        public string Prefisso { get; protected set; }

        [DataMember, Column(Name = "Suffisso")]
        public string Suffisso { get; protected set; }

        [DataMember, Column(Name = "NumerazioneManuale")]
        public bool NumerazioneManuale { get; protected set; }
    }


    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioneSaveState : EntityDataInfoBase
    {
        public NumerazioneSaveState() { }

        /// <summary>
        /// These members carry no Column attribute, so their values exist only in the serialized
        /// contract and are not tied to any column.
        /// </summary>
        [DataMember]
        public string NumeroCompleto { get; set; }
        [DataMember]
        public string CodiceNumerazione { get; set; }
        [DataMember]
        public string Prefisso { get; set; }
        [DataMember]
        public string Suffisso { get; set; }
        [DataMember]
        public int UltimoNumero { get; set; }
    }


    /// <summary>
    /// ES. parametri azienda per schede anagrafiche o documenti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriAziendaAnagrafiche : ParametriAzienda
    {
        public ParametriAziendaAnagrafiche()
        { }
        /// <summary>
        /// Passes the base currency straight to the ParametriAzienda constructor; the parameterless
        /// form leaves the base to its own defaults.
        /// </summary>
        public ParametriAziendaAnagrafiche(Valuta valutaBase)
            : base(valutaBase)
        { }


        /// <summary>
        /// Paramentro E_F (0-ENTE,GIURIDICO 1-FISICA)
        /// </summary>
        [DataMember, Column(Name = "PersonaFisica")]
        public bool PersonaFisica { get; protected set; }

        // campi per Persona fisica
        [DataMember, Column(Name = "Cognome")]
        public string Cognome { get; protected set; }

        [DataMember, Column(Name = "Nome")]
        public string Nome { get; protected set; }

        [DataMember, Column(Name = "Sesso")]
        public string Sesso { get; protected set; }

        [DataMember, Column(Name = "Luogonascita")]
        public string LuogoNascita { get; protected set; }

        [DataMember, Column(Name = "ProvNascita")]
        public string ProvinciaNascita { get; protected set; }
        /// <summary>
        /// DataNascita is a non-nullable DateTime, so an absent birth date shows as
        /// DateTime.MinValue rather than null.
        /// </summary>
        [DataMember, Column(Name = "DataNascita")]
        public DateTime DataNascita { get; protected set; }

        /// <summary>
        /// NaturaGiuridica is held as a raw short code, not an enum, so its values are not checked
        /// against any named set.
        /// </summary>
        [DataMember, Column(Name = "NaturaGiuridica")]
        public short NaturaGiuridica { get; protected set; }

    }
}
