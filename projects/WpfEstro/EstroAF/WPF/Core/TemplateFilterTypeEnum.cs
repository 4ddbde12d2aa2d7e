/*
 * Template filter scopes: all, company, user or category.
 */
namespace Pellarex.EstroAF.WPF.Core {
	public enum TemplateFilterTypeEnum {
		All,
		Company,
		User,
		Category
	}
}
