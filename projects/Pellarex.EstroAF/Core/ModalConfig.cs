/*
 * Holds the presentation configuration of a modal as a data contract, with templates, grid
 * definitions and format conditions but no widgets or reports. Only Extension is created by the
 * constructor; the other collections stay null until assigned.
 */
namespace Pellarex.EstroAF.Core
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// In questo punto sono presenti le informazioni di presentazione per la scheda
    /// ad esempio
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ModalConfig : ITemplateConfig, IUserGridDefinitionConfig, IUserFormatConditionConfig
    {
        /// <summary>
        /// Templates, UserGridDefinitions and FormatConditions are not created here and remain
        /// null.
        /// </summary>
        public ModalConfig()
        {
            this.Extension = new ModalExtension();
        }

		[DataMember]
		[Column("Item")]
		public String ItemName { get; set; }

		[DataMember]
        public List<TemplateEntity> Templates { get; set; }

		[DataMember]
        public ModalExtension Extension { get; set; }

		[DataMember]
        public Boolean HasTemplate { get; set; }

		[DataMember]
        public UserGridDefinitions UserGridDefinitions { get; set; }

		[DataMember]
        public List<UserFormatCondition> FormatConditions { get; set; }
    }
}
