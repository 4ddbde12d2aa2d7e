/*
 * Holds the serializable settings of one card tied to a database table and builds SQL text from
 * them. TableName, PrimaryKey and the optional SqlRead feed the builders, so both names must be
 * set before any builder runs. Key values become a quoted literal when they are strings and plain
 * ToString text otherwise.
 */
namespace Pellarex.EstroAF.Core
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System;
    using System.Runtime.Serialization;
    using System.Linq;

    [DataContract( Namespace = "http://www.pellarex.it/entity")]
    public class ActiveCardConfig : ITemplateConfig, IUserGridDefinitionConfig, IWidgetHostConfig, IUserFormatConditionConfig
    {
        #region [ Properties ]
        
        [DataMember()]
        [Column("TblName")]
        public string TableName { get; set; }

        [DataMember()]
        [Column("IsCounter")]
        public bool IsCounter { get; set; }

        [DataMember()]
        [Column("PrimaryKey")]
        public string PrimaryKey { get; set; }

        [DataMember()]
        [Column("Attribute")]
        public CardAttribute Attribute { get; set; }

        [DataMember()]
        public bool IsPrimaryKeyNumeric { get; set; }

        [DataMember()]
        public bool IsPrimaryKeySmallInt { get; set; }

        [DataMember()]
        public List<WidgetConfig> Widgets { get; set; }

        [DataMember()]
        public List<Report> Reports { get; set; }

        [DataMember()]
        public bool HasAvailableWidgets { get; set; }

        /// <summary>
        /// Picks the first report flagged IsDefault. It is null when Reports is null, empty or has
        /// no flagged entry, and it is worked out again on every read rather than stored.
        /// </summary>
        public Report DefaultReport
        {
            get
            {
                if (this.Reports != null) 
                    return this.Reports.FirstOrDefault(a => a.IsDefault);
                else
                    return null;                
            }
        }

        [DataMember()]
        public ActiveCardExtension Extension { get; set; }

        [DataMember()]
        [Column("Item")]
        public string ItemName { get; set; }

        [DataMember()]
        public List<TemplateEntity> Templates { get; set; }

        [DataMember()]
        public bool HasTemplate { get; set; }
        
        [DataMember()]
        public UserGridDefinitions UserGridDefinitions { get; set; }

        [DataMember()]
        public List<UserFormatCondition> FormatConditions { get; set; }

        /// <summary>
        /// SqlRead and SPAllowAction have no DataMember, so a DataContractSerializer leaves them
        /// out of the serialized card.
        /// </summary>
        [Column("SqlRead")]
        public string SqlRead { get; set; }

        [Column("SPAllowAction")]
        public string SPAllowAction { get; set; }

        [DataMember()]
        public DMSConfig DMSConfig { get; set; }

        #endregion

        #region [ Constructors ]

        /// <summary>
        /// Only Widgets, Reports and Extension start filled, and Templates, FormatConditions and
        /// UserGridDefinitions stay null until assigned. A DataContractSerializer does not run this
        /// constructor when it reads a card back.
        /// </summary>
        public ActiveCardConfig()
            : base()
        {
			this.Widgets = new List<WidgetConfig>();
			this.Reports = new List<Report>();
            this.Extension = new ActiveCardExtension();
        }
        
        #endregion
				
        #region [ Methods ]
        
		public string GetSqlRead()
		{
        // With no SqlRead, the statement only names the table and an always-false filter, so it
        // brings back the columns and never a row.
        if (string.IsNullOrEmpty(this.SqlRead))
            return "SELECT TOP 0 * FROM " + this.TableName + " WHERE 0=1";
        else
        {
          string linkingCond = " WHERE ";
          // A case-insensitive "WHERE " anywhere in SqlRead switches the joiner to AND, so "select
          // * from T where A=1" becomes "select * from T where A=1 AND  0=1 ".
          if (System.Text.RegularExpressions.Regex.Match(this.SqlRead, "WHERE ", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
            linkingCond = " AND ";
          return this.SqlRead + linkingCond + " 0=1 ";
        }
		}
  		
		public string GetSqlRead(object pkValue)
		{
			System.Text.StringBuilder strbSqlWhere = new System.Text.StringBuilder();

			strbSqlWhere.Append(this.TableName);
			strbSqlWhere.Append('.');
			strbSqlWhere.Append(this.PrimaryKey);

			// Only a value whose runtime type is named String is quoted, with single quotes
			// doubled: table T, key Id and O'Hara give T.Id = 'O''Hara', while 42 gives T.Id = 42.
			// A null pkValue throws at GetType.
			if (pkValue.GetType().Name == "String")
			{
				strbSqlWhere.Append(" = ");
				strbSqlWhere.Append("'" + pkValue.ToString().Replace("'", "''") + "'");
			}
			else
			{
				strbSqlWhere.Append(" = ");
				strbSqlWhere.Append(pkValue.ToString());
			}
            
           // The key filter is joined the same way as in the keyless overload, so it lands after
           // any WHERE already present in SqlRead.
           if (string.IsNullOrEmpty(this.SqlRead))
            return "SELECT * FROM " + this.TableName + " WHERE " + strbSqlWhere.ToString();
          else
          {
            string linkingCond = " WHERE ";
            if (System.Text.RegularExpressions.Regex.Match(this.SqlRead, "WHERE ", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
              linkingCond = " AND ";
            return this.SqlRead + linkingCond + strbSqlWhere.ToString();
          }		
        }
        
		public string GetSqlUpdate(object pkValue)
		{
			System.Text.StringBuilder strbSqlWhere = new System.Text.StringBuilder();

			strbSqlWhere.Append(this.TableName);
			strbSqlWhere.Append('.');
			strbSqlWhere.Append(this.PrimaryKey);

			if (pkValue.GetType().Name == "String")
			{
                strbSqlWhere.Append(" = ");
				strbSqlWhere.Append("'" + pkValue.ToString().Replace("'", "''") + "'");
			}
			else
			{
				strbSqlWhere.Append(" = ");
				strbSqlWhere.Append(pkValue.ToString());
			}
			// Unlike GetSqlRead, this always selects from the bare table and never uses SqlRead.
			return "SELECT * FROM " + this.TableName + " WHERE " + strbSqlWhere.ToString();
        }   
 		
		/// <summary>
		/// Produces DELETE FROM T WHERE T.Id = value, using the same quoting rule as the read
		/// builders and without consulting SqlRead.
		/// </summary>
		public string GetSqlDelete(object pkValue)
		{
			System.Text.StringBuilder strbSql = new System.Text.StringBuilder();
			
			strbSql.Append("DELETE FROM ");
			strbSql.Append(this.TableName);
			strbSql.Append(" WHERE ");
			strbSql.Append(this.TableName);
			strbSql.Append('.');
			strbSql.Append(this.PrimaryKey);
			
			if (pkValue.GetType().Name == "String")
			{
				strbSql.Append(" = ");
				strbSql.Append("'" + pkValue.ToString().Replace("'", "''") + "'");
			}
			else
			{
				strbSql.Append(" = ");
				strbSql.Append(pkValue.ToString());
			}
			return strbSql.ToString();

		}

        #endregion
    }
}
