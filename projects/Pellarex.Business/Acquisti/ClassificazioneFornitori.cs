/*
 * Holds the range filters for the supplier classification query and turns them into query
 * parameters. Each of the eight from/to string pairs becomes two parameters, in the order the
 * properties are declared. The classification criterion parameters follow them. The constructor
 * sets Anagrafici to an empty list of ClassificazioneFornitoriResult rows and
 * CriterioClassificazioneFornitori to a new entity.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Supplier classification over the EDI view, ordered by ProgrSconto unless the caller asks
    /// otherwise.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ClassificazioneFornitori : AbstractMasterDetailEntity
    {
        /// <summary>
        /// Schema and view are fixed, so every instance queries the same EDI view.
        /// </summary>
        public override string SchemaName => "EDI";

        public override string DbView => "FornitoriPerClassificazione";

        public override string DefaultOrderField => DbFields.ProgrSconto.FieldName;

        /// <summary>
        /// Declared as a non-generic IList, so any list can be assigned. The constructor puts a
        /// List of ClassificazioneFornitoriResult here.
        /// </summary>
        [DataMember]
        public IList Anagrafici { get; set; }

        /// <summary>
        /// Serialized with the entity. The constructor creates it, so it is not null after
        /// construction unless it is replaced.
        /// </summary>
        [DataMember]
        public CriterioClassificazioneFornitoriParamEntity CriterioClassificazioneFornitori { get; set; }

        /// <summary>
        /// The supplier bounds are strings and are sent to IdAnagrafica and IdAnagrafica1 as string
        /// parameters.
        /// </summary>
        [DataMember]
        public string AnagraficaDa { get; set; }

        [DataMember]
        public string AnagraficaA { get; set; }

        /// <summary>
        /// Commercial zone bounds, sent to IdZonaCommerciale and its suffix-1 field.
        /// </summary>
        [DataMember]
        public string ZonaDa { get; set; }

        [DataMember]
        public string ZonaA { get; set; }

        [DataMember]
        public string ZonaGeograficaDa { get; set; }

        [DataMember]
        public string ZonaGeograficaA { get; set; }

        [DataMember]
        public string LinguaDa { get; set; }

        [DataMember]
        public string LinguaA { get; set; }

        /// <summary>
        /// The nation bounds are matched against the Prefisso fields, not a separate nation id
        /// field.
        /// </summary>
        [DataMember]
        public string NazioneDa { get; set; }

        [DataMember]
        public string NazioneA { get; set; }

        [DataMember]
        public string ValutaDa { get; set; }

        [DataMember]
        public string ValutaA { get; set; }

        [DataMember]
        public string ProvinciaDa { get; set; }

        [DataMember]
        public string ProvinciaA { get; set; }

        [DataMember]
        public string RegioneDa { get; set; }

        [DataMember]
        public string RegioneA { get; set; }

        /// <summary>
        /// The criterion entity is created here, so it exists before any query is built.
        /// </summary>
        public ClassificazioneFornitori()
        {
            // Anagrafici starts empty, so the entity can be bound before its first query.
            Anagrafici = new List<ClassificazioneFornitoriResult>();
           
            CriterioClassificazioneFornitori = new CriterioClassificazioneFornitoriParamEntity();
        }

        /// <summary>
        /// Every filter is a from/to pair of strings, including the supplier id. The field with
        /// suffix 1 holds the upper bound.
        /// </summary>
        protected override IDataParameter[] GetQueryParameters()
        {
            List<IDataParameter> list = new List<IDataParameter>();
            // Each bound is passed as given, so a null or blank value goes to
            // CreateStringQueryParameter unchanged, with no check here.
            list.Add(DbFields.IdAnagrafica.CreateStringQueryParameter(AnagraficaDa));
            list.Add(DbFields.IdAnagrafica1.CreateStringQueryParameter(AnagraficaA));
            list.Add(DbFields.IdZonaCommerciale.CreateStringQueryParameter(ZonaDa));
            list.Add(DbFields.IdZonaCommerciale1.CreateStringQueryParameter(ZonaA));
            list.Add(DbFields.IdZonaGeografica.CreateStringQueryParameter(ZonaGeograficaDa));
            list.Add(DbFields.IdZonaGeografica1.CreateStringQueryParameter(ZonaGeograficaA));
            list.Add(DbFields.IdLingua.CreateStringQueryParameter(LinguaDa));
            list.Add(DbFields.IdLingua1.CreateStringQueryParameter(LinguaA));
            list.Add(DbFields.Prefisso.CreateStringQueryParameter(NazioneDa));
            list.Add(DbFields.Prefisso1.CreateStringQueryParameter(NazioneA));
            list.Add(DbFields.IdValuta.CreateStringQueryParameter(ValutaDa));
            list.Add(DbFields.IdValuta1.CreateStringQueryParameter(ValutaA));
            list.Add(DbFields.Provincia.CreateStringQueryParameter(ProvinciaDa));
            list.Add(DbFields.Provincia1.CreateStringQueryParameter(ProvinciaA));
            list.Add(DbFields.Regione.CreateStringQueryParameter(RegioneDa));
            list.Add(DbFields.Regione1.CreateStringQueryParameter(RegioneA));
            // The classification criterion parameters are added last, after all the range pairs.
            list.Add(CriterioClassificazioneFornitoriParamEntity.CreateCriterioClassificazioneResultQueryParameters());
            // ToArray copies the list, so the caller gets a fixed snapshot of the parameters.
            return list.ToArray();
        }
    }
}
