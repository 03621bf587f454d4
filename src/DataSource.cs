/*
 * Declares read-only properties describing a data source and a method returning the library's
 * IDataSource.
 */
namespace Nexus.TPI
{
	public interface DataSource
	{
		string UserName { get; }

		string FileName { get; }

		string FilePath { get; }

		bool IsReference { get; }

		bool IsReadOnlySetup { get; }

		bool IsDataAvailable { get; }

		Tektronix.LogicAnalyzer.Common.IDataSource GetIDataSource();
	}
}
