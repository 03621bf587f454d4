/*
 * Names five data set kinds, numbered from zero in declaration order.
 */
namespace Nexus.TPI
{
	public enum DataSetValue
	{
		Main,
		MagniVu,
		Violation,
		Invalid,
		Compare,
	};
}
