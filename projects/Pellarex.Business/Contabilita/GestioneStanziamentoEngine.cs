/*
 * Card engine for GestioneStanziamento documents. Each read path first loads the company and
 * budget parameters plus the chart-of-accounts entry for the card's account. It then looks up the
 * document numbering for the card's class code. A new card takes its class from the budget
 * parameters' default supplier contract class and is set to a supplier counterpart. Saving a newly
 * added card first takes the next number on the DataDB used for the save, then lets the base write
 * the card.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class GestioneStanziamentoEngine : CardEngineBase
    {
        protected GestioneStanziamentoEngine(string item) : base(item)
        {
        }
        protected GestioneStanziamentoEntity Entity
        {
            get
            {
                return mBusinessEntity as GestioneStanziamentoEntity;
            }
        }

        protected override AbstractCardEntity Read()
        {
            base.Read();

            // SetParametri must come first because the default class is read from the
            // ParametriBDGEconomico it stores. The class must be set before
            // GetNumerazioneDocumento, which passes Entity.CodClasse to the lookup.
            SetParametri();
            Entity.CodClasse = Entity.ParametriBDGEconomico.ClasseContrattiFornitoreDefault;

            NumerazioneDocumento numerazione = GetNumerazioneDocumento();
            Entity.SetNumerazioneDocumento(numerazione);
                                        
            Entity.TipoAnagrafica = Enum.TipoAnagraficaClienteFornitoreLeads.Fornitore;
            return Entity;
        }
        
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            SetParametri();
            
            NumerazioneDocumento numerazione = GetNumerazioneDocumento();
            // Unlike the other read paths, an existing card passes false as the second argument of
            // SetNumerazioneDocumento.
            Entity.SetNumerazioneDocumento(numerazione, false);

            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            SetParametri();

            NumerazioneDocumento numerazione = GetNumerazioneDocumento();
            Entity.SetNumerazioneDocumento(numerazione);

            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            SetParametri();

            NumerazioneDocumento numerazione = GetNumerazioneDocumento();
            Entity.SetNumerazioneDocumento(numerazione);

            return Entity;
        }

        protected override void Update(DataDB db)
        {
            // Only a newly added card takes the next number, on the db passed in and before
            // base.Update; modified cards keep their number.
            if(Entity.EntityState == CardEntityState.Added)
                SetProssimoNumero(db);

            base.Update(db);
        }

        private NumerazioneDocumento GetNumerazioneDocumento()
        {
            NumerazioneDocumentoDataLayer dataLayer = CreateDataLayer<NumerazioneDocumentoDataLayer>(nameof(NumerazioneDocumentoDataLayer));
            // Numbering is looked up for the GestioneStanziamento typology, no document family,
            // the application date, the IVA register and the card's class. The last three
            // arguments are fixed as an empty string, 0 and false.
            NumerazioneDocumento numerazione = dataLayer.GetNumerazioneDocumento(TipologiaDocumento.GestioneStanziamento, Enum.TipoFamigliaDocumento.Nessuno,
                                                                                  UserContext.Current.DataApplicazione, Enum.TipoRegistro.IVA, Entity.CodClasse, string.Empty, 0, false);
            return numerazione;
        }

        private NumerazioneDocumento SetProssimoNumero(DataDB db)
        {
            NumerazioneDocumentoDataLayer dataLayer = CreateDataLayer<NumerazioneDocumentoDataLayer>(nameof(NumerazioneDocumentoDataLayer));
            // Uses the same typology, family, date, register and class as GetNumerazioneDocumento,
            // plus the entity's current NumeroDocumento. Update ignores the returned numbering.
            NumerazioneDocumento numerazione = dataLayer.SetProssimoNumero(db, TipologiaDocumento.GestioneStanziamento, Enum.TipoFamigliaDocumento.Nessuno,
                                                                            UserContext.Current.DataApplicazione, Enum.TipoRegistro.IVA, Entity.CodClasse, Entity.NumeroDocumento);
            return numerazione;
        }

        private string GetNumeroDocumento()
        {
            // Reads numbering through AlbeTorCommon for the MAG_ContrattoFornitore typology,
            // stores it on the entity and returns its complete number.
            NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.MAG_ContrattoFornitore,
                                                                                          UserContext.Current.DataApplicazione, TipoFamigliaDocumento.Nessuno,
                                                                                          TipoRegistro.IVA, Entity.CodClasse);
            Entity.SetNumerazioneDocumento(numerazione);

            return numerazione.NumeroCompleto;
        }
        private void SetParametri()
        {
            ParametriAziendaMagazzino parMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.AbilitaGestioneDateValidita = parMagazzino.AbilitaGestioneDateValidita;

            Entity.SetParametriBDGEconomico(AlbeTorCommon.GetParametriBDGEconomico(AlbeTor));
            // The chart-of-accounts entry is fetched for the ContoContabile already on the entity,
            // so it follows whatever account the preceding read left there.
            Entity.SetPianoDeiContiEDI(AlbeTorCommon.GetPianoDeiConti(AlbeTor, Entity.ContoContabile));
        }
    }
}
