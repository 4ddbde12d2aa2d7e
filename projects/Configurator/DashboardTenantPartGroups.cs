/*
 * Ties a part and a tenant to a group code through three column-mapped auto-properties. Unlike the
 * other rows, setting them raises no change notifications, and they carry no DataMember
 * attributes.
 */
using System;
using Pellarex.EstroAF;


namespace Configurator
{
	public class DashboardTenantPartGroups :  AbstractUpdatableEntity
	{
		
		
		
        [global::Pellarex.EstroAF.ColumnAttribute(Name="IDPart")]
        public System.Int32 IDPart
        {
            get; set;
        }
        [global::Pellarex.EstroAF.ColumnAttribute(Name="IDTenant")]
        public System.Int32 IDTenant
        {
            get; set;
        }
        [global::Pellarex.EstroAF.ColumnAttribute(Name="CodGroup")]
        public System.String CodGroup
        {
            get; set;
        }
		
	}
}
