using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Options for exploding a bill of materials for the document property held in Proprieta. On a
    /// new instance every flag is false and LivelloDiEsplosione is 0, although levels are counted
    /// from 1 for the finished product of the header. This class does not keep the transformation
    /// flags consistent. TrasformaProdottoFinitoComeServizio and TrasformaProdottoFinitoComeNota
    /// can both be true, as can EsplodiSemilavoratiComeNote together with Semilavorati, and no
    /// precedence is defined here. Several properties are named apart from their columns:
    /// Semilavorati maps to ConsideraSL, Costi to ConsideraCosti and LivelloDiEsplosione to
    /// Livello. The serialized member follows the property name, so a rename changes the contract
    /// but not the mapping.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriEsplosioneDistintaBase : EntityDataInfoBase
    {
        #region Proprietà Mappate

        /// <summary>
        /// Proprietà documentale della distinta di cui si deve fare l'esplosione
        /// </summary>
        [DataMember()]
        [Column(Name = "CodProprieta")]
        public string Proprieta { get; set; }

        /// <summary>
        /// Indica se valorizzare il prodotto finito a costo o meno
        /// </summary>
        [DataMember()]
        [Column(Name = "ValorizzaPF")]
        public bool ValorizzaProdottoFinito { get; set; }

        /// <summary>
        /// Indica se considerare o meno le percentuali di scarto della distinta
        /// </summary>
        [DataMember()]
        [Column(Name = "ConsideraPerScarto")]
        public bool ConsideraPercentualiDiScarto { get; set; }

        /// <summary>
        /// Indica se considerare o meno le date di validita della distinta durante l'esplosione
        /// </summary>
        [DataMember()]
        [Column(Name = "ConsideraDateValidita")]
        public bool ConsideraDateValidita { get; set; }

        /// <summary>
        /// Indica se considerare o meno gli articoli semilavorati nell'esplosione
        /// </summary>
        [DataMember()]
        [Column(Name = "ConsideraSL")]
        public bool Semilavorati { get; set; }

        /// <summary>
        /// Indica se considerare o meno le materie prime nell'esplosione
        /// </summary>
        [DataMember()]
        [Column(Name = "ConsideraMP")]
        public bool MateriePrime { get; set; }

        /// <summary>
        /// Indica se considerare o meno le tipologie costi nell'esplosione
        /// </summary>
        [DataMember()]
        [Column(Name = "ConsideraCosti")]
        public bool Costi { get; set; }

        /// <summary>
        /// Indica se considerare o meno le fasi lavorative nell'esplosione
        /// </summary>
        [DataMember()]
        [Column(Name = "ConsideraFasi")]
        public bool Fasi { get; set; }

        /// <summary>
        /// Indica se considerare o meno le note nell'esplosione
        /// </summary>
        [DataMember()]
        [Column(Name = "ConsideraNote")]
        public bool Note { get; set; }

        /// <summary>
        /// Indica se ci deve essere l'interruzione dell'esplosione in caso di distinte configurate/ripetizioni
        /// </summary>
        [DataMember()]
        [Column(Name = "ConsideraStop")]
        public bool StopEsplosione { get; set; }

        /// <summary>
        /// Indica se ci deve considerare o meno i livelli di esplosione
        /// </summary>
        [DataMember()]
        [Column(Name = "ConsideraLivelli")]
        public bool ConsideraLivelli { get; set; }

        /// <summary>
        /// Indica se ci deve fermare ad un determinato livello di esplosione.
        /// <para>Il livello 1 è quello relativo al PF della testina</para>
        /// </summary>
        [DataMember()]
        [Column(Name = "Livello")]
        public int LivelloDiEsplosione { get; set; }

        /// <summary>
        /// Indica se il prodotto finito deve essere trasformato come servizio in caso di esplosione
        /// </summary>
        [DataMember()]
        [Column(Name = "TrasformaPFServizio")]
        public bool TrasformaProdottoFinitoComeServizio { get; set; }

        /// <summary>
        /// Indica se il prodotto finito deve essere trasformato come nota in caso di esplosione
        /// </summary>
        [DataMember()]
        [Column(Name = "TrasformaPFNota")]
        public bool TrasformaProdottoFinitoComeNota { get; set; }

        /// <summary>
        /// Indica se il semilavorati debbono essere esplosi come note o meno.
        /// I loro componenti NON saranno trasformati o esplosi
        /// </summary>
        [DataMember()]
        [Column(Name = "EsplodiSLNota")]
        public bool EsplodiSemilavoratiComeNote { get; set; }

        /// <summary>
        /// Indica se materie prime debbono essere esplose come note o meno.
        /// I loro componenti NON saranno trasformati o esplosi
        /// </summary>
        [DataMember()]
        [Column(Name = "EsplodiMPNota")]
        public bool EsplodiMateriePrimeComeNote { get; set; }

        /// <summary>
        /// Indica se bisogna considerare o meno le date di validita dei kit presenti in distinta
        /// </summary>
        [DataMember()]
        [Column(Name = "ConsideraDateValiditaKit")]
        public bool ConsideraDateValiditaKit { get; set; }

        /// <summary>
        /// Indica se il prezzo del prodotto finito genitore va ripartito sulla distrinta di taglio
        /// </summary>
        [DataMember()]
        [Column(Name = "RipartisciPrezzoPF")]
        public bool RipartisciPrezzoProdottoFinito { get; set; }

        /// <summary>
        /// Indica se una distinta base non debba stamapre i componenti immediatamente dopo l'intestazione
        /// </summary>
        [DataMember()]
        [Column(Name = "NonStampaElementiDistintaBase")]
        public bool NonStampaElementiDistintaBase { get; set; }

        /// <summary>
        /// Indica se un kit non debba stamapre i componenti immediatamente dopo l'intestazione
        /// </summary>
        [DataMember()]
        [Column(Name = "NonStampaElementiKit")]
        public bool NonStampaElementiKit { get; set; }

        /// <summary>
        /// Indica se un bundle non debba stampare i componenti immediatamente dopo l'intestazione
        /// </summary>
        [DataMember()]
        [Column(Name = "NonStampaElementiBundle")]
        public bool NonStampaElementiBundle { get; set; }

        /// <summary>
        /// Indica se esplodere le fasi interne della distinta
        /// </summary>
        [DataMember()]
        [Column(Name = "EsplodiFasiInterne")]
        public bool EsplodiFasiInterne { get; set; }

        #endregion

        #region Costruttori
        /// <summary>
        /// The deserializer skips this constructor, so defaults set here would apply only to
        /// instances created with new.
        /// </summary>
        public ParametriEsplosioneDistintaBase() { }
        #endregion

    }
}
