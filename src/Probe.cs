/*
 * Immutable description of a probe: name, channel count, signal type, demux count and LA groups
 * used, all fixed by the constructor.
 */
using System;

namespace Nexus.TPI
{
	/// <summary>
	/// Summary description for Probe.
	/// </summary>
	public class Probe
	{
		private String name;
		private int channelCount;
		private Type probeType;
		private int demuxCount;
		private int laGroupsUsed;



		/// <summary>
		/// Within Probe, the name Type means this nested enum, not System.Type.
		/// </summary>
		public enum Type{
			SINGLE_ENDED, 
			DIFFERENTIAL
		};

		public int LAGroupsUsed{ get{ return laGroupsUsed; }}

		public int DemuxCount{ get{ return demuxCount; }}

		public Type ProbeType{ get{ return probeType; }}

		public string Name{ get{ return name; }}

		public int ChannelCount{ get{ return	channelCount; }}

		public Probe(String name, int channelCount, Type probeType, int demuxCount, int laGroupsUsed){
			this.name = name;
			this.channelCount = channelCount;
			this.probeType = probeType;
			this.demuxCount = demuxCount;
			this.laGroupsUsed = laGroupsUsed;
		}

		/// <summary>
		/// Returns only the name, so a list or combo box that shows probes displays their names.
		/// </summary>
		public override String ToString(){
			return name;
		}
	}
}
