/*
 * Updatable entity that maps a slave row for a view. It holds the slave name, table, foreign key,
 * a one-to-many flag, Sql and SqlRead text, row number and row key, and auto and grid override
 * flags. It also holds an items source, a description and a descriptor. Column definitions appear
 * twice: as mapped strings, and as unmapped lists of ColumnDefintionInfo. Nothing here converts
 * between the two forms.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;


namespace Pellarex.EstroAF.Core
{
    public class XmlViewSlavesEntity : AbstractUpdatableEntity
    {
        public XmlViewSlavesEntity()
        {
            // Both column definition lists start empty, so they can be added to right away; the
            // two action override lists are not created here.
            this.ColumnDefinitionsEntity = new List<ColumnDefintionInfo>();
            this.AdvancedColumnDefinitionsEntity = new List<ColumnDefintionInfo>();
        }

        [Column("IdDeployment")]
        public int IdDeployment { get; set; }


        [Column("ViewName")]
        public String ViewName { get; set; }


        [Column("SlaveName")]
        public String SlaveName { get; set; }


        [Column("TableName")]
        public String TableName { get; set; }


        [Column("ForeignKey")]
        public String ForeignKey { get; set; }


        /// <summary>
        /// OneToMany maps to the column SlaveOneToMany.
        /// </summary>
        [Column("SlaveOneToMany")]
        public Boolean OneToMany { get; set; }


        [Column("Sql")]
        public String Sql { get; set; }


        [Column("SqlRead")]
        public String SqlRead { get; set; }


        [Column("SPAllowAction")]
        public String SPAllowAction { get; set; }


        [Column("RowNumber")]
        public String RowNumber { get; set; }


        [Column("RowKey")]
        public String RowKey { get; set; }


        [Column("IsAuto")]
        public Boolean IsAuto { get; set; }


        [Column("IsOverrideGrid")]
        public Boolean IsOverrideGrid { get; set; }


        [Column("ItemsSource")]
        public String ItemsSource { get; set; }


        [Column("Description")]
        public string Description { get; set; }

        [Column("ControlDescriptor")]
        public String ControlDescriptor { get; set; }


        [Column("ColumnDefinitions")]
        public String ColumnDefinitions { get; set; }


        public List<ColumnDefintionInfo> ColumnDefinitionsEntity { get; set; }

        [Column("AdvancedColumnDefinitions")]
        public String AdvancedColumnDefinitions { get; set; }


        [Column("OverrideContextMenu")]
        public String OverrideContextMenu { get; set; }


        public List<ColumnDefintionInfo> AdvancedColumnDefinitionsEntity { get; set; }


        /// <summary>
        /// These two lists have no Column attribute and are not created by the constructor, so they
        /// stay null until assigned.
        /// </summary>
        public List<ContextMenuInfo> OverrideRowActionsEntity { get; set; }
        public List<ContextMenuInfo> OverrideGridActionsEntity { get; set; }

    }
}
