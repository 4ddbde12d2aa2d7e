/*
 * Multi-criteria article search for purchases, built on RicercaMulticriterioEntity. The
 * constructor switches on seven search kinds and creates the additional, date and classification
 * parameter entities, with dates defaulting to the registration-date interval. GetQueryParameters
 * adds its own attribute and location parameters first and then those of the base class.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RicercaMulticriterio : RicercaMulticriterioEntity
    {
        private TipoRicarcaArticoli mTipoRicercaArticolo;
        [DataMember]
        [Category("Ricerca Articolo")]
        [Representation(RepresentationType.Checkbox)]
        public override TipoRicarcaArticoli TipoRicercaArticoli
        {
            get => mTipoRicercaArticolo;
            // A real change raises changing and changed notifications and then calls
            // ExternalRaiseSelectableFieldListChanged. Assigning the same value does nothing.
            set {
                if (mTipoRicercaArticolo == value) return;
                RaiseNotifyPropertyChanging("TipoRicercaArticoli");
                mTipoRicercaArticolo = value;
                RaiseNotifyPropertyChanged("TipoRicercaArticoli");
                ExternalRaiseSelectableFieldListChanged();
            }
        }

        public RicercaMulticriterio()
        {
        
            // Seven flags combined with bitwise OR. Because this goes through the property, the
            // notifications fire whenever the combination differs from the field's default.
            TipoRicercaArticoli =
                TipoRicarcaArticoli.CodiceArticolo |
                TipoRicarcaArticoli.DescrizioneArticolo |
                TipoRicarcaArticoli.TipiReport |
                TipoRicarcaArticoli.Compatibilita |
                TipoRicarcaArticoli.Accessori |
                TipoRicarcaArticoli.Parkeggiati |
                TipoRicarcaArticoli.ListaManuale;
            Adicionali = new RicercaMulticriterioAdicionaliParamEntity();
            Dates = new RicercaMulticriterioDataParamEntity();
            Dates.TipoIntervallo = DateParameterTipoIntervallo.DataRegistrazione;
            // The classifications entity gets true plus the four kinds Magazzini, Merceologiche,
            // Promozionali and Personalizzate.
            ClassificazioniRM = new ClassificazioniRM(true, ClassificazioneArticoloRM.Get(TipoClassificazione.Magazzini), ClassificazioneArticoloRM.Get(TipoClassificazione.Merceologiche), ClassificazioneArticoloRM.Get(TipoClassificazione.Promozionali), ClassificazioneArticoloRM.Get(TipoClassificazione.Personalizzate));
        
        }

        [DataMember]
        [Category("Valori")]
        [RepositorySubType(type = typeof(RicercaMulticriterio))]
        [Representation(RepresentationType.Embedded)]
        public RicercaMulticriterioValuesEntity RicercaMulticriterioValues { get; set; }

        [DataMember]
        [Category("Ricerca Integrativa")]
        [Representation(RepresentationType.Embedded)]
        public RicercaIntegrativa RicercaIntegrativa { get; set; }

        [DataMember]
        [RepositorySubType(type = typeof(AnagraficaFornitoreRMParamEntity))]
        [Category("Fornitore")]
        [Representation(RepresentationType.Embedded)]
        public AnagraficaFornitoreRMParamEntity Anagrafica { get; set; }

        [DataMember]
        [Category("Classificazioni")]
        [Representation(RepresentationType.Embedded)]
        [DataParameter("Codice1", IgnoreIfDefault = true)]
        public ClassificazioniRM ClassificazioniRM { get; set; }

        [DataMember]
        [Category("Prezzi nel Listino di Acquisto")]
        [DataParameter(IgnoreIfDefault = true)]
        public PrezziFiltro PrezziFiltro { get; set; }

        [DataMember]
        [Category("Ubicazioni")]
        [DataParameter(IgnoreIfDefault = true)]
        public LocazioneInformazioniRM Locazione { get; set; }

        protected override IDataParameter[] GetQueryParameters()
        {
            List<IDataParameter> list = new List<IDataParameter>();
            // AttributiXFiltrare is added only when the entity or its classifications have a where
            // condition and no technical attribute has a non-blank Valore. For example, HasWhere
            // true with every Valore blank adds it, while a single filled Valore leaves it out.
            // AttributiTecnici.Attributi must not be null.
            if ((HasWhere || ClassificazioniRM.HasWhere) && !AttributiTecnici.Attributi.Any(a => !string.IsNullOrWhiteSpace(a.Valore)))
            {
                list.Add(DataParameter.CreateNoValueQueryParameter("AttributiXFiltrare"));
            }
            // Without a location, the exercise is sent as 0 and the deposit as null. With one,
            // Esercizio.Value is cast to int.
            list.Add(DataParameter.CreateIntegerQueryParameter("EsercizioLocazione", Locazione != null ? (int)Locazione.Esercizio.Value : 0));
            list.Add(DataParameter.CreateIntegerQueryParameter("DepositoLocazione", Locazione?.Deposito));
            // Base parameters follow, so these entries come first in the array.
            list.AddRange(base.GetQueryParameters());
            return list.ToArray();
        }
    }
}
