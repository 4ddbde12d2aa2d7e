/*
 * Holds one Parcella as a flat set of stored values: three integer keys, codes, decimal amounts,
 * and boolean flags marking which components count toward RitenutaAcconto, INPS or Enasarco, plus
 * INAIL and Enasarco contribution figures. No member computes anything; every setter is protected,
 * so values can be assigned only inside this class or a subclass, and the shown constructor
 * assigns none. Each property is a DataMember tagged with a Column name, which in several places
 * is shorter than the property name. Most amounts come in pairs with a VB-suffixed twin in its own
 * column.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using EDI = Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContractAttribute(Namespace = "http://www.pellarex.example/entity")]
    public class Parcella : EDI.EntityDataInfoBase
    {
        /// <summary>
        /// Leaves every member at its default, so a new Parcella has zero amounts, false flags and
        /// null codes until the class or a subclass assigns them.
        /// </summary>
        public Parcella()
        {
        }

        /// <summary>
        /// IdParcella, IdPrimaNota and IdAnagrafica are plain ints, so an unassigned key reads as 0
        /// rather than null.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "IdParcella")]
        public int IdParcella { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "IdPrimaNota")]
        public int IdPrimaNota { get; protected set; }


        [DataMemberAttribute]
        [EDI.Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; protected set; }

        /// <summary>
        /// Property and column names differ here: Causale maps to CodCausale and Scaglione to
        /// CodScaglione, so searching by one name misses the other.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "CodCausale")]
        public String Causale { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "CodScaglione")]
        public String Scaglione { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "Imponibile")]
        public Decimal Imponibile { get; protected set; }

        /// <summary>
        /// Column SpAnticipate backs SpeseAnticipate, and its VB twin keeps the same shortening as
        /// SpAnticipateVB.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "SpAnticipate")]
        public Decimal SpeseAnticipate { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "NonImponibile")]
        public Decimal NonImponibile { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "Rivalsa")]
        public Decimal Rivalsa { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "Cassa")]
        public Decimal Cassa { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "Bolli")]
        public Decimal Bolli { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "Imposta")]
        public Decimal Imposta { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "TotaleDocumento")]
        public Decimal TotaleDocumento { get; protected set; }

        /// <summary>
        /// The columns use the shorter CodIva prefix: CodIvaRivalsa and CodIvaCassa.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "CodIvaRivalsa")]
        public String CodiceIvaRivalsa { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "CodIvaCassa")]
        public String CodiceIvaCassa { get; protected set; }

        /// <summary>
        /// The four RitenutaAcconto flags cover Imponibile, NonImponibile, Rivalsa and Bolli; Cassa
        /// has no such flag, unlike the INPS set below.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "ImponibileSoggRa")]
        public Boolean ImponibileSoggettoRitenutaAcconto { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "NonImponibileSoggRa")]
        public Boolean NonImponibileSoggettoRitenutaAcconto { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "RivalsaSoggRa")]
        public Boolean RivalsaSoggettaRitenutaAcconto { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "BolliSoggRa")]
        public Boolean BolliSoggettiRitenutaAcconto { get; protected set; }

        /// <summary>
        /// The four INPS flags cover Imponibile, NonImponibile, Cassa and Bolli; Rivalsa has no
        /// INPS flag, the reverse of the RitenutaAcconto set.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "ImponibileSoggInps")]
        public Boolean ImponibileSoggettoInps { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "NonImponibileSoggInps")]
        public Boolean NonImponibileSoggettoInps { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "CassaSoggInps")]
        public Boolean CassaSoggettaInps { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "BolliSoggInps")]
        public Boolean BolliSoggettiInps { get; protected set; }

        /// <summary>
        /// CompensoLordo sits beside its split into a part not subject and a part subject to
        /// RitenutaAcconto; all three are stored separately and this class does not check that they
        /// add up.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "CompensoLordo")]
        public Decimal CompensoLordo { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "CompensoNonSoggRa")]
        public Decimal CompensoNonSoggettoRitenutaAcconto { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "CompensoSoggRa")]
        public Decimal CompensoSoggettoRitenutaAcconto { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "Ritenuta")]
        public Decimal Ritenuta { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ImponibileContrib")]
        public Decimal ImponibileContributo { get; protected set; }

        /// <summary>
        /// Column Contributo backs ContributoInps, and the columns ContributoAz and ContributoPerc
        /// back the Azienda and Percipiente shares that follow.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "Contributo")]
        public Decimal ContributoInps { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ContributoAz")]
        public Decimal ContributoAzienda { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ContributoPerc")]
        public Decimal ContributoInpsPercipiente { get; protected set; }

        /// <summary>
        /// CalcoliManuali is only stored here; nothing in this class reads it or reacts to it.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "CalcoliManuali")]
        public Boolean CalcoliManuali { get; protected set; }

        /// <summary>
        /// ImportoDaPagare and ImportoNetto are their own stored columns, not derived here from the
        /// totals above.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "ImportoDaPagare")]
        public Decimal ImportoDaPagare { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ImportoNetto")]
        public Decimal ImportoNetto { get; protected set; }

        /// <summary>
        /// From here each VB property repeats an earlier amount with VB appended to both property
        /// and column name, such as ImponibileVB beside Imponibile; the two values are held
        /// independently.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "ImponibileVB")]
        public Decimal ImponibileVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "SpAnticipateVB")]
        public Decimal SpeseAnticipateVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "NonImponibileVB")]
        public Decimal NonImponibileVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "RivalsaVB")]
        public Decimal RivalsaVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "CassaVB")]
        public Decimal CassaVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "BolliVB")]
        public Decimal BolliVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ImpostaVB")]
        public Decimal ImpostaVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "TotaleDocumentoVB")]
        public Decimal TotaleDocumentoVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "CompensoLordoVB")]
        public Decimal CompensoLordoVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "CompensoNonSoggRaVB")]
        public Decimal CompensoNonSoggettoRitenutaAccontoVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "CompensoSoggRaVB")]
        public Decimal CompensoSoggettoRitenutaAccontoVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "RitenutaVB")]
        public Decimal RitenutaVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ImponibileContribVB")]
        public Decimal ImponibileContributoVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ContributoVB")]
        public Decimal ContributoInpsVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ContributoAzVB")]
        public Decimal ContributoAziendaVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ContributoPercVB")]
        public Decimal ContributoInpsPercipienteVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ImportoDaPagareVB")]
        public Decimal ImportoDaPagareVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ImportoNettoVB")]
        public Decimal ImportoNettoVB { get; protected set; }

        // INAIL

        [DataMemberAttribute]
        [EDI.Column(Name = "CodScaglioneInail")]
        public String CodiceScaglioneInail { get; protected set; }

        /// <summary>
        /// The INAIL amounts follow the same pattern, a base, a total and Azienda and Percipiente
        /// shares, each with a VB twin; CodiceScaglioneInail above maps to column
        /// CodScaglioneInail.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "ImponibileContribInail")]
        public Decimal ImponibileContributoInail { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ImponibileContribInailVB")]
        public Decimal ImponibileContributoInailVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ContributoInail")]
        public Decimal ContributoInail { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ContributoInailVB")]
        public Decimal ContributoInailVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ContributoInailAz")]
        public Decimal ContributoInailAzienda { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ContributoInailAzVB")]
        public Decimal ContributoInailAziendaVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ContributoInailPerc")]
        public Decimal ContributoInailPercipiente { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ContributoInailPercVB")]
        public Decimal ContributoInailPercipienteVB { get; protected set; }

        /// <summary>
        /// ContributoEnasarcoPercipiente and EnasarcoPercipienti are two separate columns,
        /// ContributoEnasarcoPerc and EnasarcoPerc, each with its own VB twin.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "ContributoEnasarcoPerc")]
        public Decimal ContributoEnasarcoPercipiente { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "ContributoEnasarcoPercVB")]
        public Decimal ContributoEnasarcoPercipienteVB { get; protected set; }

        /// <summary>
        /// CodiceCompensi is stored in column CodCompensi, again a shortened name.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "CodCompensi")]
        public String CodiceCompensi { get; protected set; }

        /// <summary>
        /// The four Enasarco flags cover the same components as the RitenutaAcconto set,
        /// Imponibile, NonImponibile, Rivalsa and Bolli; the Bolli one is named
        /// BolliSoggettoEnasarco in the singular.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "ImponibileSoggEnasarco")]
        public Boolean ImponibileSoggettoEnasarco { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "NonImponibileSoggEnasarco")]
        public Boolean NonImponibileSoggettoEnasarco { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "RivalsaSoggEnasarco")]
        public Boolean RivalsaSoggettaEnasarco { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "BolliSoggEnasarco")]
        public Boolean BolliSoggettoEnasarco { get; protected set; }

        /// <summary>
        /// EnasarcoAzienda and EnasarcoPercipienti map to columns EnasarcoAz and EnasarcoPerc.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "EnasarcoAz")]
        public Decimal EnasarcoAzienda { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "EnasarcoAzVB")]
        public Decimal EnasarcoAziendaVB { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "EnasarcoPerc")]
        public Decimal EnasarcoPercipienti { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "EnasarcoPercVB")]
        public Decimal EnasarcoPercipientiVB { get; protected set; }

        /// <summary>
        /// Unlike most amounts, the Enasarco compenso split and PercentualeEnasarco have no VB
        /// twin.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "CompensoNonSoggEnasarco")]
        public Decimal CompensoNonSoggettoEnasarco { get; protected set; }

        [DataMemberAttribute]
        [EDI.Column(Name = "CompensoSoggEnasarco")]
        public Decimal CompensoSoggettoEnasarco { get; protected set; }

        /// <summary>
        /// PercentualeEnasarco is stored in column PercEnasarco; nothing here applies it to
        /// CompensoSoggettoEnasarco.
        /// </summary>
        [DataMemberAttribute]
        [EDI.Column(Name = "PercEnasarco")]
        public Decimal PercentualeEnasarco { get; protected set; }
    }
}
