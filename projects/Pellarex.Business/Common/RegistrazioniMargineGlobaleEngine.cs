/*
 * Prepares the global margin registrations of a document for a modal. Read copies the settings
 * from the parameter entity, then fills RegistrazioniModificate by one of three routes. Automatic,
 * editable mode builds rows from RegistrazioniGenerate. Manual mode reuses the rows passed in when
 * there are any. Otherwise rows are read from COGRegistrazioniMargineGlobale by document id and
 * type.
 */
using Pellarex.Acquisti;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Services;
using Pellarex.Operativi;
using Pellarex.Vendite;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Common
{
    public class RegistrazioniMargineGlobaleEngine : ModalEngineBase
    {
        protected RegistrazioniMargineGlobaleEngine(string itemName) : base(itemName)
        {
        }

        protected RegistrazioniMargineGlobaleEntity Entity
        {
            get
            {
                return this.mEntity as RegistrazioniMargineGlobaleEntity;
            }
        }

        /// <summary>
        /// Lettura.
        /// </summary>
        /// <param name="param">Parametro generico.</param>
        /// <returns>Ritorna l'entita del modal.</returns>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // The base result is stored back into mEntity, so Entity reads the instance the base
            // class returned.
            mEntity = base.Read(param);
            RegistrazioniMargineGlobaleParamEntity par = param as RegistrazioniMargineGlobaleParamEntity;
            Entity.Manuali = par.Manuali;
            Entity.TipoRegistroIva = par.TipoRegistroIva;
            Entity.GrigliaIsReadOnly = par.GrigliaIsReadOnly;
            Entity.RegistrazioniModificate = par.RegistrazioniModificate;
            Entity.DataCompetenzaIva = par.DataCompetenzaIva;
            Entity.AbilitaGestioneDateValidita = par.AbilitaGestioneDateValidita;
            Entity.RegistrazioniGenerate = par.RegistrazioniGenerate;
            if (!Entity.Manuali)
            {
                // In automatic, editable mode the rows are rebuilt from RegistrazioniGenerate
                // every time, replacing any RegistrazioniModificate copied from the parameters
                // just above.
                if (!Entity.GrigliaIsReadOnly)
                {
                    //Genero le registrazioni
                    RegistrazioniMargineGlobale reg = new RegistrazioniMargineGlobale();
                    Entity.RegistrazioniModificate = new ObservableList<RegistrazioniMargineGlobale>();
                    foreach (RigaRegistrazioneMargineGlobale riga in par.RegistrazioniGenerate)
                    {
                        reg = new RegistrazioniMargineGlobale();
                        // Each generated row maps Qta to Quantita, TotaleVB to ImportoTotale and
                        // NumeroRiga to IdRiga. All rows share the document's DataCompetenzaIva.
                        reg.Quantita = riga.Qta;
                        reg.ImportoTotale = riga.TotaleVB;
                        reg.IdRiga = riga.NumeroRiga;
                        reg.DataCompetenzaIva = par.DataCompetenzaIva;
                        reg.Descrizione = riga.Descrizione;
                        // CodIvaScorporo is filled only for purchase or corrispettivi registers,
                        // from the VAT code's CodIvaScorporoBeniUsati. Other registers leave it
                        // unset.
                        if (Entity.TipoRegistroIva == Enum.TipoRegistro.Acquisti || Entity.TipoRegistroIva == Enum.TipoRegistro.Corrispettivi)
                        {
                            reg.CodIvaScorporo = AlbeTorCommon.GetAliquotaIva(this.AlbeTor, riga.CodiceIva).CodIvaScorporoBeniUsati;
                        }
                        Entity.RegistrazioniModificate.Add(reg);
                    }
                }
                else
                {
                    DataParameters db = new DataParameters();
                    db.Add(new DataParameter("@IdDoc", Pellarex.EstroAF.DataType.Int, par.IdDoc));
                    db.Add(new DataParameter("@TipoDoc", Pellarex.EstroAF.DataType.Int, par.TipoDocumento));
                    Entity.RegistrazioniModificate = this.LeggiRegistro(db);
                }
            }
            else
            {
                // In manual mode, rows passed by the caller take precedence over the stored ones.
                if (par.RegistrazioniModificate != null)
                {
                    Entity.RegistrazioniModificate = par.RegistrazioniModificate;
                }
                else
                {
                    DataParameters db = new DataParameters();
                    db.Add(new DataParameter("@IdDoc", Pellarex.EstroAF.DataType.Int, par.IdDoc));
                    db.Add(new DataParameter("@TipoDoc", Pellarex.EstroAF.DataType.Int, par.TipoDocumento));
                    Entity.RegistrazioniModificate = this.LeggiRegistro(db);
                }
            }
            return Entity;
        }

        private ObservableList<RegistrazioniMargineGlobale> LeggiRegistro(DataParameters parameters)
        {
            StringBuilder sbm = new StringBuilder();
            sbm.Append(@"SELECT R.CodIvaScorporo, R.IdRegistro, R.IdDoc, r.TipoDocumento, R.DataRegistrazione, R.IdRiga, R.Quantita, 
                            R.Descrizione, R.ImportoTotale FROM COGRegistrazioniMargineGlobale R
                        WHERE IdDoc = @IdDoc AND TipoDocumento = @TipoDoc");
            return DataDBFactory.DBCreate().ExecuteRead<ObservableList<RegistrazioniMargineGlobale>>(sbm.ToString(), parameters);
        }
    }
}
