/*
 * Names four trigger reasons, numbered from zero in declaration order.
 */
namespace Nexus.TPI
{
	public enum TriggerReasonValue
	{
		NoTrigger,
		ModuleTrigger,
		SystemTrigger,
		UnknownTrigger,
	};
}
