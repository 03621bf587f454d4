/*
 * Names five status-bit modes, numbered from zero in declaration order.
 */
namespace Nexus.TPI
{
	public enum StatusBitsModeValue
	{
		CURRENT_TRIGGER_STATE,
		NEXT_TRIGGER_STATE,
		CURRENT_CLOCKING_STATE,
		NEXT_CLOCKING_STATE,
		CLOCKING_GROUP_VALID,
	};

}
