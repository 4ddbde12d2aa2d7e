/*
 * Loads, checks and saves an economic budget card: a header per fiscal year plus rows by account,
 * optionally split by cost centre, sub-centre, analytic account and supplier. Both read paths
 * store the company and budget parameters, load the chart-of-accounts tree, then load the budget
 * rows for the current IdBudget. CheckUpdate relies on the parameters and account tree those reads
 * store. PrepareUpdate stamps every row with the header id. Update writes the header through the
 * base, then replaces the stored rows as a whole.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Contabilita
{
    public class BudgetEconomicoEngine : ActiveCardEngineBase
    {
        protected BudgetEconomicoEngine(string item) : base(item)
        {
        }

        protected BudgetEconomicoEntity Entity
        {
            get
            {
                return mBusinessEntity as BudgetEconomicoEntity;
            }
        }

        protected override AbstractActiveCardEntity Read()
        {
            base.Read();

            // Only a new card defaults to a static budget; reading by key keeps whatever type the
            // base read loaded.
            Entity.TipoBudget = TipoBudgetEconomico.Statico;
            SetParametri();
            // Parameters, then account tree, then budget rows; each load runs its own query on a
            // fresh DataDB.
            GetRigheConti();
            GetRigheBudget();
            return Entity;
        }

        protected override AbstractActiveCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            SetParametri();
            GetRigheConti();
            GetRigheBudget();

            return Entity;
        }

        protected override AbstractActiveCardEntity ReadFromEntity(AbstractActiveCardEntity entity)
        {
            // Copying from another entity reloads neither parameters, account tree nor rows, so
            // the entity keeps only what the base copy carried over.
            base.ReadFromEntity(entity);

            return Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            DataParameters pars = new DataParameters(
                new DataParameter("CodEsercizio", DataType.Decimal, Entity.Esercizio),
                new DataParameter("IdBudget", DataType.Decimal, Entity.IdBudget)
                );
            // Any other header on the same fiscal year, meaning the same CodEsercizio with a
            // different IdBudget, adds a message, so there is one budget per year. Excluding the
            // card's own IdBudget lets an existing budget be saved again.
            sb.Append("select * from BDGBudgetEconomicoTeste where CodEsercizio = @CodEsercizio and IdBudget <> @IdBudget");
            db.ExecuteRead(dt, sb.ToString(), pars);
            if (dt.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Esiste già un budget per questo esercizio", -1));
            }

            //Verifico eventuali righe senza valori mensili
            //Se ci sono interrompo perchè non avrebbe senso inserire righe senza valore
            foreach (RigaBudgetEconomicoBudget r in Entity.RigheBudgetEconomicoCompleta.Where(p => p.Totale == 0 && p.MesiVuoti()))
            {
                // A row is reported only when its total is zero and MesiVuoti() also holds. Each
                // such row gives one message with its account code and description.
                messageList.Add(new MessageItem("Conto {0}: Riga {1} non valorizzata", -1, new string[] { r.CodConto, r.Descrizione }));
            }

            // Analytic checks run only when the budget parameters make analytics blocking. They
            // apply only to rows whose CodConto matches an account flagged GeneraCdC in
            // RigheConti; rows on other accounts are never checked here.
            if (Entity.ParametriBDGEconomico.AnaliticaBloccanteInCompilazioneBudget)
            {
                foreach (RigaBudgetEconomicoTree info in Entity.RigheConti.Where(p => p.GeneraCdC))
                {
                    IEnumerable<RigaBudgetEconomicoBudget> rows = Entity.RigheBudgetEconomicoCompleta.Where(p => p.CodConto == info.ContoContabile);
                    foreach (RigaBudgetEconomicoBudget r in rows)
                    {
                        // The display mode decides which analytic codes each row must carry; any
                        // mode not listed in the switch requires nothing.
                        switch (Entity.ParametriBDGEconomico.TipoVisualizzazioneAnalitica)
                        {
                            case TipoVisualizzazioneAnalitica.SoloCdC:
                                if (string.IsNullOrEmpty(r.CodCdc))
                                    messageList.Add(new MessageItem("Conto {0}: Riga {1}: Impostare il Centro di Costo", -1, new string[] { r.CodConto, r.Descrizione }));
                                break;
                            case TipoVisualizzazioneAnalitica.SoloCA:
                                if (string.IsNullOrEmpty(r.CodContoAnalitico))
                                    messageList.Add(new MessageItem("Conto {0}: Riga {1}: Impostare il Conto Analitico", -1, new string[] { r.CodConto, r.Descrizione }));
                                break;
                            case TipoVisualizzazioneAnalitica.CdCPiuCA:
                                if (string.IsNullOrEmpty(r.CodContoAnalitico) || string.IsNullOrEmpty(r.CodCdc))
                                    messageList.Add(new MessageItem("Conto {0}: Riga {1}: Conto Analitico e Centro di Costo Obbligatori", -1, new string[] { r.CodConto, r.Descrizione }));
                                break;
                            // A missing cost centre gives the ordinary message. A cost centre
                            // without a sub-centre only gives a message built with
                            // MessageType.Warning, unlike the other messages, which use the
                            // constructor without a type.
                            case TipoVisualizzazioneAnalitica.CdCPiuSC:
                                if (string.IsNullOrEmpty(r.CodCdc))
                                {
                                    messageList.Add(new MessageItem("Conto {0}: Riga {1}: Centro e Sottocentro di Costo Obbligatori", -1, new string[] { r.CodConto, r.Descrizione }));
                                }
                                else if (string.IsNullOrEmpty(r.CodSottoCdc))
                                {
                                    messageList.Add(new MessageItem("Conto {0}: Riga {1}: Il Sottocentro di Costo non è stato impostato", -1, MessageType.Warning, new string[] { r.CodConto, r.Descrizione }));
                                }
                                break;
                            // Same split as the previous case. Example: CodCdc set,
                            // CodContoAnalitico empty and CodSottoCdc empty yields only the first
                            // message. The sub-centre warning appears only when both CdC and
                            // analytic account are filled.
                            case TipoVisualizzazioneAnalitica.CdCPiuScPiuCA:
                                if (string.IsNullOrEmpty(r.CodCdc) || string.IsNullOrEmpty(r.CodContoAnalitico))
                                {
                                    messageList.Add(new MessageItem("Conto {0}: Riga {1}: Conto Analitico, Centro di Costo e Sottocentro di Costo Obbligatori", -1, new string[] { r.CodConto, r.Descrizione }));
                                }
                                else if (string.IsNullOrEmpty(r.CodSottoCdc))
                                {
                                    messageList.Add(new MessageItem("Conto {0}: Riga {1}: Il Sottocentro di Costo non è stato impostato", -1, MessageType.Warning, new string[] { r.CodConto, r.Descrizione }));
                                }

                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            // Every row, new or existing, is marked Modified and given the header's IdBudget, so
            // the rows Update writes all point to this budget.
            foreach (RigaBudgetEconomicoBudget info in Entity.RigheBudgetEconomicoCompleta)
            {
                info.State = EntityState.Modified;
                info.IdBudget = Entity.IdBudget;
            }
        }

        protected override void Update(DataDB db)
        {
            StringBuilder sb = new StringBuilder();
            DataParameters pars = new DataParameters(
                new DataParameter("IdBudget", DataType.Decimal, Entity.IdBudget)
            );
            // The header is saved first through the base, then all stored rows of this budget are
            // deleted. For Added, Modified or QUASISAVED cards the in-memory list is written back,
            // so a row absent from RigheBudgetEconomicoCompleta is not stored again. In any other
            // state only the delete runs.
            base.Update(db);
            sb.Append("DELETE BDGBudgetEconomicoRighe WHERE IdBudget = @IdBudget");
            db.ExecuteCommand(sb.ToString(), pars);
            sb.Clear();
            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                case CardEntityState.QUASISAVED:
                    sb.Append("Select * from BDGBudgetEconomicoRighe");
                    // The list and a select over the rows table are handed to db.ExecuteUpdate, on
                    // the same db that ran the delete.
                    db.ExecuteUpdate(Entity.RigheBudgetEconomicoCompleta, sb.ToString());
                    
                    break;
            }
        }

        private void GetRigheBudget()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            // Left joins keep every row of the budget even when its cost centre, sub-centre,
            // analytic account, adjustment type, supplier or account has no match. The matching
            // description then comes back null.
            sb.Append(
                @"SELECT BDGBudgetEconomicoRighe.*, 
                        DescrizioneTipoRettifica = BDGTipoRettificaBudgetEconomico.Descrizione,
                        DescrizioneCdc = ANACentriCosto.Descrizione,
                        DescrizioneSottoCdc = ANASottoCentriCosto.Descrizione,
                        DescrizioneContoAnalitico = ANAPianoConti.Descrizione,
                        DescrizioneConto = STDPianoDeiConti.Descrizione, 
						STDAnagrafiche.RagioneSociale
                        FROM BDGBudgetEconomicoRighe
                        left join ANACentriCosto on BDGBudgetEconomicoRighe.CodCdc = ANACentriCosto.CodCdc
                        left join ANASottoCentriCosto on BDGBudgetEconomicoRighe.CodSottoCdc = ANASottoCentriCosto.CodSottoCdc
                        left join ANAPianoConti on BDGBudgetEconomicoRighe.CodContoAnalitico = ANAPianoConti.CodConto
                        left join BDGTipoRettificaBudgetEconomico on BDGBudgetEconomicoRighe.CodTipoRettifica = BDGTipoRettificaBudgetEconomico.CodTipoRettifica
						left join STDAnagrafiche on BDGBudgetEconomicoRighe.IdFornitore = STDAnagrafiche.IdAnagrafica
                        LEFT JOIN STDPianoDeiConti ON BDGBudgetEconomicoRighe.CodConto = STDPianoDeiConti.CodConto
                        where IdBudget = @IdBudget");
            Entity.RigheBudgetEconomicoCompleta = db.ExecuteRead<List<RigaBudgetEconomicoBudget>>(sb.ToString(), new DataParameter("IdBudget", DataType.Decimal, Entity.IdBudget));
        }

        private void GetRigheConti()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            // Padre cuts the code at its last dot and Livello counts dots plus one. For example,
            // 60.01.003 has length 9, and the first dot in its reverse is at position 4, so Padre
            // is LEFT(code, 5) = 60.01 and Livello is 9 - 7 + 1 = 3. A code with no dot gets
            // itself as Padre and Livello 1.
            sb.Append(
                @"SELECT pdc.CodConto, pdc.TipoConto,
                        Descrizione = pdc.CodConto + ' - ' + pdc.Descrizione, pdc.GeneraMovCdc,
                        Padre = LEFT(pdc.CodConto, LEN(pdc.CodConto) - CHARINDEX('.', REVERSE(pdc.CodConto))), Livello = LEN(pdc.codconto) - LEN(replace(pdc.Codconto, '.', '')) + 1 ,
						o.UtenteLogin
                        FROM STDPianoDeiConti pdc
                        left join PRDOperai o on pdc.CodOperaioBudgetEconomici = o.CodOperaio
                        where 
                        pdc.EscludiDaBudgetEconomico = 0
                        or
                        (exists (Select * from STDPianoDeiConti pdc2 where pdc2.CodConto like pdc.CodConto +'%' and pdc2.EscludiDaBudgetEconomico = 0))");

            // An account is kept if it is not excluded from the economic budget, or if any account
            // whose code starts with its code is not excluded. For example, parent 60.01 stays in
            // the tree when only its child 60.01.003 is included. The rows are wrapped in an
            // ObservableList.
            Entity.RigheConti = new ObservableList<RigaBudgetEconomicoTree>(db.ExecuteRead<List<RigaBudgetEconomicoTree>>(sb.ToString()));
        }


        private void SetParametri()
        {
            ParametriAziendaMagazzino parMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.AbilitaGestioneDateValidita = parMagazzino.AbilitaGestioneDateValidita;
            // The separator is the first character of the account mask left after removing '#' and
            // 'A'. For example, ##.##.### leaves two dots, and the separator becomes '.'.
            Entity.CarettereSeparatore = parMagazzino.MaskConto.Replace("#", "").Replace("A", "");
            if (Entity.CarettereSeparatore != string.Empty)
            {
                Entity.CarettereSeparatore = Entity.CarettereSeparatore.Substring(0, 1);
            }

            // The budget parameters stored here are what CheckUpdate reads for the
            // blocking-analytics flag and the display mode.
            Entity.SetParametriBDGEconomico(AlbeTorCommon.GetParametriBDGEconomico(AlbeTor));
        }
    }
}
