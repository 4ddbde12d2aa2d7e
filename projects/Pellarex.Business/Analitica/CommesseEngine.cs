using System.Data;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Text;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Card engine for job orders. A new job order takes its default numbering class from the
    /// analytic company parameters and gets its code preset from the yearly progressive. The
    /// counter moves forward only when the job order is inserted.
    /// </summary>
    public class CommesseEngine : CardEngineBase
    {
        #region Costruttori

        /// <summary>
        /// Engine base
        /// </summary>
        /// <param name="item"></param>
        protected CommesseEngine(string item) 
            : base(item)
        {
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Entity commesse
        /// </summary>
        protected CommesseEntity Entity
        {
            get { return (CommesseEntity)this.mBusinessEntity; }
        }
        #endregion

        #region Metodi

        #region egn

        protected override AbstractCardEntity Read()
        {
            base.Read();

            ParametriAziendaAnalitica parametriAzienda = Common.AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor);
            // CodClasse must be set before SetCodCommessa runs, because that method reads it to
            // choose the numbering.
            Entity.CodClasse = parametriAzienda.ClasseDefaultNumerazioneCom;

            // Setto il cod commessa, per andare a vedere se è attiva la numerazione progressiva
            SetCodCommessa();
           
            return this.Entity;
        }
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // A stored job order keeps its code, so the progressive is not read here.
            base.Read(pkValue, onlyBrowsing);

            // Aggiorna l'information se le righe sottocommesse sono già state movimentate
            GetSottocommesseMovimentate();

            return this.mBusinessEntity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            // Setto il cod commessa, per andare a vedere se è attiva la numerazione progressiva
            SetCodCommessa();

            return this.mBusinessEntity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            // Setto il cod commessa, per andare a vedere se è attiva la numerazione progressiva
            SetCodCommessa();

            return this.mBusinessEntity;
        }

        protected override void Update(DataDB db)
        {
            base.Update(db);

            // The counter advances only on insert, so editing an existing job order never uses up
            // a number.
            if (Entity.EntityState == CardEntityState.Added)
            {
                this.Update_Added(db);
            }
        }

        protected virtual void Update_Added(DataDB db)
        {
            // With no class there is no counter to advance, matching SetCodCommessa, which leaves
            // the code alone.
            if(!string.IsNullOrWhiteSpace(Entity.CodClasse))
            {
                StringBuilder sb = new StringBuilder();

                DataParameters parameters = new DataParameters();
                // The year comes from the application date, like in SetCodCommessa, so the preview
                // and the increment hit the same year row. If that date's year changes between
                // reading and saving, they hit different rows.
                parameters.Add(new DataParameter("@Anno", DataType.Int, (short)UserContext.Current.DataApplicazione.Year));
                parameters.Add(new DataParameter("@CodClasse", DataType.String, Entity.CodClasse));


                sb.Append("UPDATE ANAProgressivoCommessa ");
                // UPDATE only changes an existing Anno/CodClasse row. When none exists, zero rows
                // are affected and nothing is created here.
                sb.Append("SET UltimoProgressivo = UltimoProgressivo + 1 ");
                sb.Append("WHERE Anno = @Anno AND CodClasse = @CodClasse ");

                db.ExecuteCommand(sb.ToString(), parameters);
            }
        }
        #endregion

        #endregion

        #region private

        /// <summary>
        /// Metodo che per valorizzare il cod commessa automaticamente, se l'opzione di numerazione progressiva è attiva
        /// </summary>
        private void SetCodCommessa()
        {
            // An empty class leaves CodCommessa untouched.
            if (!string.IsNullOrWhiteSpace(Entity.CodClasse))
            {
                NumerazioneCommesse numerazioneCommesse = AlbeTorAnalitica.GetNumerazioneCommessa(this.AlbeTor, Entity.CodClasse, (short)UserContext.Current.DataApplicazione.Year);

                // Tanto se mi ritorna una entity non valida in realtà il cod commessa ritornato è vuoto
                Entity.SetCodCommessa(numerazioneCommesse);
            }
        }

        /// <summary>
        /// Metodo che valorizza il booleano se le sottocommesse sono già state movimentate
        /// </summary>
        private void GetSottocommesseMovimentate()
        {
            MovimentiAnaliticiDataLayer movimentiAnaliticiDataLayerManager = CreateDataLayer<MovimentiAnaliticiDataLayer>("MovimentiAnaliticiDataLayer");

            foreach (RigaSottocommessa itemRigaSottocommessa in Entity.RigheSottocommesse)
            {
                // Codes already in the dictionary are kept and not queried again. This covers
                // duplicate sub-order codes and entries left from an earlier read.
                if (!Entity.SottocommesseMovimentate.ContainsKey(itemRigaSottocommessa.CodSottocommessa))
                {
                    Entity.SottocommesseMovimentate.Add(itemRigaSottocommessa.CodSottocommessa, movimentiAnaliticiDataLayerManager.CheckSottocommessaMovimentata(itemRigaSottocommessa.CodSottocommessa, Entity.CodCommessa));
                }
            }
        }
        #endregion
    }
}
