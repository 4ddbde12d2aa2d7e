/*
 * Loads extra-accounting entries from CRDScrittureExtra into a temporary working table, lets the
 * user edit them or mark selected rows as deleted, and writes the changes back. Action dispatches
 * on the action name: Refresh fills the temp table using the entity's date, bank and entry-type
 * filters, while Save applies inserts, updates and deletes according to each temp row's
 * TempTableColumnState. Before Save, CheckEntity validates every row that is not Unchanged. Every
 * query uses the temp table name from Entity.Scritture, which is assigned here only by Refresh.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class ScrittureExtraContabiliEngine : ActionViewEngineBase
    {
        /// <summary>
        /// The constructor is protected, so only derived types can create an instance.
        /// </summary>
        protected ScrittureExtraContabiliEngine( string itemName ) : base( itemName )
        {
        }

        /// <summary>
        /// Casts the base entity; if the base holds another entity type, the cast throws
        /// InvalidCastException.
        /// </summary>
        protected ScrittureExtraContabiliEntity Entity
        {
            get { return (ScrittureExtraContabiliEntity) mEntity; }
        }

        /// <summary>
        /// An unknown action name matches no case and returns an empty ResultEntity.
        /// </summary>
        protected override ResultEntity Action( string actionName )
        {
            var result = new ResultEntity();
            switch( actionName )
            {
                case "Refresh":
                    // Replaces the working table with a freshly built one and returns it to the
                    // caller in result.Data.
                    Entity.Scritture = LeggiScrittureExtraContabili();
                    result.Data.Add( Entity.Scritture );
                    break;
                case "Save":
                    // The three steps share one db object, and each filters temp rows by a
                    // different state (Added, Modified, Deleted), so no row is handled twice. Save
                    // returns no data.
                    var db = DataDBFactory.DBCreate();
                    InserisciScritture( db );
                    ModificaScritture( db );
                    EliminaScritture( db );
                    break;
                case "CancellaScritture":
                    CancellaScrittureSelezionate( result );
                    result.Data.Add( Entity.Scritture );
                    break;
            }

            return result;
        }

        /// <summary>
        /// Field validation runs only for Save, but the base check still runs for every action.
        /// </summary>
        protected override void CheckEntity( MessageList messageList, string action )
        {
            if( action == "Save" )
            {
                ControllaDati( messageList );
            }

            base.CheckEntity( messageList,action );
        }

        /// <summary>
        /// Only the temp table changes here. Selected rows get the Deleted state, and the real rows
        /// in CRDScrittureExtra are removed when Save runs EliminaScritture. The base Refresh is
        /// then called on the same table, and Action returns it.
        /// </summary>
        private void CancellaScrittureSelezionate( ResultEntity result )
        {
            var db = DataDBFactory.DBCreate();
            var comandoSql = $@"UPDATE {Entity.Scritture.TableName} 
                            SET TempTableColumnState = @Cancellata 
                            WHERE IsSelected = @Selected";
            var dataParameter = new DataParameters();
            dataParameter.Add( new DataParameter( "@Cancellata", DataType.Int,
                Pellarex.EstroAF.TempTableColumnState.Deleted ) );
            dataParameter.Add( new DataParameter( "@Selected", DataType.Int,
                TempTableColumnIsSelected.Selected ) );
            db.ExecuteCommand( comandoSql, dataParameter );
            
            Refresh( Entity.Scritture );
        }

        /// <summary>
        /// Reads every temp row whose state is not Unchanged, so rows marked deleted are checked as
        /// well. Each check adds at most one message however many rows fail it: for example, three
        /// rows with no description still produce a single message.
        /// </summary>
        private void ControllaDati( MessageList messageList )
        {
            var db = DataDBFactory.DBCreate();
            var dataParameter = new DataParameters();
            dataParameter.Add( new DataParameter( "@tipoRiga", DataType.Int,
                Pellarex.EstroAF.TempTableColumnState.Unchanged ) );
            var righeScritture =
                db.ExecuteRead<List<RigheScrittureExtraContabili>>($@"SELECT * FROM {Entity.Scritture.TableName} WHERE TempTableColumnState <> @tipoRiga",
                    dataParameter );
            if( righeScritture.FirstOrDefault( a => a.DataOperazione.IsNullDate() ) != null )
            {
                messageList.Add( new MessageItem("Impostare la data operazione su tutte le righe", -1) );
            }
            if ( righeScritture.FirstOrDefault(a => string.IsNullOrWhiteSpace(a.CodScritturaExtra)) != null)
            {
                messageList.Add(new MessageItem("Impostare il tipo scrittura su tutte le righe", -1));
            }
            if (righeScritture.FirstOrDefault(a => a.IdBancaDitta == 0) != null)
            {
                messageList.Add(new MessageItem("Impostare la banca ditta su tutte le righe", -1));
            }
            if (righeScritture.FirstOrDefault(a => string.IsNullOrWhiteSpace( a.Descrizione )) != null)
            {
                messageList.Add(new MessageItem("Impostare descrizione su tutte le righe", -1));
            }
            // A row passes if either amount is non-zero, or if both are.
            if (righeScritture.FirstOrDefault(a => a.Entrata == decimal.Zero && a.Uscita == decimal.Zero) != null)
            {
                messageList.Add(new MessageItem("Indicare un importo tra Entrata ed Uscita su tutte le righe", -1));
            }
        }

        /// <summary>
        /// Each Added row gets a new IdRiga equal to the current maximum plus its position when the
        /// rows are ordered by DataOperazione, then IdBancaDitta. For example, with a maximum of 40
        /// and three added rows, the earliest-dated row gets 41 and the others get 42 and 43. Any
        /// IdRiga in the temp row is not used.
        /// </summary>
        protected virtual void InserisciScritture( DataDB db )
        {
            var maxIdRiga = GetMaxIdRiga( db );
            var comandoInserimento =
                $@"INSERT INTO CRDScrittureExtra (IdRiga, IdBancaDitta, DataOperazione, Descrizione, CodScritturaExtra, Entrata, Uscita, UltimaModifica)
                            SELECT @maxrow + ROW_NUMBER () OVER(ORDER BY DataOperazione, IdBancaDitta), IdBancaDitta, DataOperazione, Descrizione, CodScritturaExtra, Entrata, Uscita, UltimaModifica 
                            FROM {Entity.Scritture.TableName} WHERE TempTableColumnState = @tipoRiga";
            var dataParameter = new DataParameters();
            dataParameter.Add( new DataParameter("@maxRow", DataType.Int, maxIdRiga ) );
            dataParameter.Add( new DataParameter( "@tipoRiga", DataType.Int,
                Pellarex.EstroAF.TempTableColumnState.Added ) );
            db.ExecuteCommand( comandoInserimento, dataParameter );
        }

        /// <summary>
        /// Returns 0 when the query gives back no rows; otherwise it returns the value in the first
        /// row.
        /// </summary>
        protected int GetMaxIdRiga( DataDB db )
        {
            var comandoSql = "SELECT Max(IdRiga) as MaxIdRiga FROM CRDScrittureExtra";
            var dt = new DataTable();
            db.ExecuteRead( dt, comandoSql );
            var maxIdRiga = 0;
            if( dt.Rows.Count != 0 )
            {
                maxIdRiga = dt.Rows[0].GetField<int>( "MaxIdRiga" );
            }

            return maxIdRiga;
        }

        /// <summary>
        /// The join on IdRiga means only temp rows whose IdRiga already exists in CRDScrittureExtra
        /// are updated. For those rows, every editable column, including UltimaModifica, is
        /// overwritten from the Modified temp row.
        /// </summary>
        protected virtual void ModificaScritture( DataDB db )
        {
            var comandoAggiornaScritture =
                $@"UPDATE CRDScrittureExtra 
                            SET IdBancaDitta  = T.IdBancaDitta, DataOperazione = T.DataOperazione, Descrizione = T.Descrizione, CodScritturaExtra = T.CodScritturaExtra, Entrata = T.Entrata, Uscita = T.Uscita, UltimaModifica = T.UltimaModifica 
                            FROM CRDScrittureExtra
                            Inner Join {Entity.Scritture.TableName} T On CRDScrittureExtra.IdRiga = T.IdRiga WHERE TempTableColumnState = @tipoRiga";
            var dataParameter = new DataParameter( "@tipoRiga", DataType.Int,
                Pellarex.EstroAF.TempTableColumnState.Modified );
            db.ExecuteCommand( comandoAggiornaScritture, dataParameter );
        }

        /// <summary>
        /// Deletes each CRDScrittureExtra row whose IdRiga matches a temp row in the Deleted state,
        /// including rows marked by CancellaScrittureSelezionate.
        /// </summary>
        private void EliminaScritture( DataDB db )
        {
            var comandoEliminaScritture =
                $@"DELETE CRDScrittureExtra 
                            FROM CRDScrittureExtra
                            Inner Join {Entity.Scritture.TableName} T On CRDScrittureExtra.IdRiga = T.IdRiga WHERE TempTableColumnState = @tipoRiga";
            var dataParameter = new DataParameter( "@tipoRiga", DataType.Int,
                Pellarex.EstroAF.TempTableColumnState.Deleted );
            db.ExecuteCommand( comandoEliminaScritture, dataParameter );
        }

        private void SalvaScrittureExtraContabili( Pellarex.EstroAF.TempTableColumnState statoRiga )
        {
            var db = DataDBFactory.DBCreate();
            var dataParameter = new DataParameters();
            dataParameter.Add( new DataParameter( "@tipoRiga", DataType.Int,
                (short) statoRiga ) );
            var keyCounter = 0;
            var righeScrittureExtra =
                db.ExecuteRead<List<RigheScrittureExtraContabili>>(
                    $"SELECT * FROM {Entity.Scritture.TableName} WHERE TempTableColumnState = @tipoRiga", dataParameter);
            if( righeScrittureExtra.Count > 0 )
            {
                foreach( var articolo in righeScrittureExtra )
                {
                    keyCounter = GetNextCounter( "CRDScrittureExtra" );
                    switch( statoRiga )
                    {
                        case Pellarex.EstroAF.TempTableColumnState.Added:
                            articolo.State = EntityState.Added;
                            articolo.IdRiga = keyCounter;
                            break;
                        case Pellarex.EstroAF.TempTableColumnState.Modified:
                            articolo.State = EntityState.Modified;
                            break;
                        case Pellarex.EstroAF.TempTableColumnState.Deleted:
                            articolo.State = EntityState.Deleted;
                            break;
                    }

                    db.ExecuteUpdate( articolo, "SELECT * FROM CRDScrittureExtra" );
                }
            }
        }

        /// <summary>
        /// Builds the working table with SELECT INTO a placeholder name. Because of the inner
        /// joins, an entry whose type or bank has no match in CRDTipoScrittureExtra or
        /// STDBancheDitta is left out. BETWEEN includes both DataDa and DataA. A bank id of 0 means
        /// any bank, and a null or blank entry type means any type. For example, with bank 0 and
        /// type "", only the date range filters the rows. Results are ordered by date, then bank.
        /// </summary>
        private TempTable LeggiScrittureExtraContabili()
        {
            var dataParameter = new DataParameters();
            dataParameter.Add( new DataParameter( "@dallaData", DataType.Date,
                Entity.DataDa ) );
            dataParameter.Add( new DataParameter("@allaData", DataType.Date,
                Entity.DataA));
            dataParameter.Add( new DataParameter("@bancaDitta", DataType.Int,
                Entity.IdBancaDitta));
            dataParameter.Add( new DataParameter("@tipoScrittura", DataType.String,
                Entity.CodScritturaExtra));
            var comandoSql = $@"SELECT T.Descrizione as DescrizioneScrittura, S.CodScritturaExtra, S.Descrizione, S.Entrata, S.Uscita, S.IdBancaDitta, B.Descrizione as DescrizioneBanca, 
                                    S.IdRiga, S.DataOperazione, S.UltimaModifica 
                                INTO {TempTablePlaceHolder} 
                                FROM CRDScrittureExtra S
                                INNER JOIN CRDTipoScrittureExtra T ON S.CodScritturaExtra = T.CodScritturaExtra
                                INNER JOIN STDBancheDitta B ON S.IdBancaDitta = B.IdBanca
                                WHERE DataOperazione BETWEEN @dallaData AND @allaData AND

                                1 = CASE WHEN @bancaDitta = 0 THEN 1 ELSE
                                        CASE WHEN IdBancaDitta = @bancaDitta THEN 1 ELSE 0 END
                                    END
                                AND

                                1 = CASE WHEN ISNULL(@tipoScrittura, '') = '' THEN 1 ELSE
                                        CASE WHEN S.CodScritturaExtra = @tipoScrittura THEN 1 ELSE 0 END
                                    END
                                ORDER BY S.DataOperazione, S.IdBancaDitta";
            return CreateTempTable<RigheScrittureExtraContabili>( "Scritture", comandoSql, dataParameter);
        }
    }
}
