/*
 * Extends DataSource with channel groups, acquisition data and the library's IStandardDataSource
 * counterpart.
 */
namespace Nexus.TPI
{
	public interface StandardDataSource : DataSource
	{
		ChannelGroup[] GetChannelGroups();

		AcquisitionData GetAcquisitionData();

		Tektronix.LogicAnalyzer.Common.IStandardDataSource GetIStandardDataSource();
	}
}
