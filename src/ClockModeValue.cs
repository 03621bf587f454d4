/*
 * Names nine clock mode choices, numbered from zero in declaration order.
 */
namespace Nexus.TPI
{
	public enum ClockModeValue
	{
		INTERNAL,
		INTERNAL_2X,
		INTERNAL_4X,
		EXTERNAL,
		EXTERNAL_2X,
		EXTERNAL_4X,
		SOURCE_SYNC,
		CUSTOM,
		EXTERNAL450,
	};
}
