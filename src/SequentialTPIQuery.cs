/*
 * Reads acquired samples from a module one channel group at a time and caches a block of raw
 * record bytes. Init opens record access on the chosen data set and formats the groups. The
 * indexers select a group with SetGroup, call Fetch when the sample lies outside the cached range,
 * and decode the group's bytes with GetNumber. The selected group and the cached block are state
 * shared by all reads.
 */
using System;
using Tektronix.LogicAnalyzer.Common;
using Nexus.TPI.Utils;

namespace Nexus.TPI
{
	/// <summary>
	/// Summary description for SequentialTPIQuery.
	/// </summary>
	public partial class SequentialTPIQuery:IDisposable
	{
		private Module module;

		IAcquisitionData acquisitionData;
		IRecordAccess access;
		ChannelGroup[] groups;
		Tektronix.LogicAnalyzer.Common.DataSetValue dataset;

		int samplesPerRequest;
		long firstSampleInMemory;
		long lastSampleInMemory;

		long numberOfSamples;
		
		int groupRequested;
		int groupRequestedSize;
		int groupRequestedByteSize;
		int groupBytePositionWithinSample;
		uint[] data;
		byte[] localMemory;
		/// <summary>
		/// GetByteRecords sets this on each Fetch; it is the stride between consecutive samples in
		/// localMemory.
		/// </summary>
		int	bytesPerSample;
		
		public SequentialTPIQuery(Module module, Nexus.TPI.DataSetValue dataset, params ChannelGroup[] groupsToRetrieveDataFrom){
			Init(module, dataset, groupsToRetrieveDataFrom);
		}


		private void Init(Module module, Nexus.TPI.DataSetValue dataset, params ChannelGroup[] groupsToRetrieveDataFrom){
			this.dataset = TPIUtils.ToTekDataset(dataset);
			acquisitionData = module.GetAcquisitionData().IAcquisitionData;
			
			access = acquisitionData.CreateRecordAccessObject();
			access.DataSet = this.dataset;
			// The count is read from the chosen data set.
			numberOfSamples = access.NumberOfRecords(this.dataset);
			groups = groupsToRetrieveDataFrom;
			samplesPerRequest = 10000;
			firstSampleInMemory = -1;
			lastSampleInMemory = -1;
			localMemory = new byte[0];
			bytesPerSample = 0;
			this.module = module;
			string[] names = new string[groups.Length];
			for(int index = 0; index < groups.Length; index++){
				names[index]  = groups[index].Name;
			}
			
			// Selects group 0 so the decoding fields are set before any read; an empty group list
			// leaves the selection at -1.
			SetGroup(0);
			access.FormatLogical(names);

			
		}

		private void Fetch(long index){
			// Loads a block that starts at index, and the cached range is taken as index through
			// index + samplesPerRequest - 1; for example, index 25000 with the default of 10000
			// gives 25000 to 34999.
			localMemory = (byte[])access.GetByteRecords(index, samplesPerRequest, ref bytesPerSample);
			
			firstSampleInMemory = index;
			lastSampleInMemory = index + samplesPerRequest - 1;
		}

		/// <summary>
		/// Reads the requested group at sample index from the cached block: its bytes come most
		/// significant first, and word 0 of the result holds the least significant 32 bits.
		/// </summary>
		private Number GetNumber(long index){
			// Example: bytesPerSample 3, groups of 12 and 9 channels, group 1 selected,
			// firstSampleInMemory 100 and index 102 give start = 2 * 3 + 2 = 8.
			int start = (int)(index - firstSampleInMemory) * bytesPerSample + groupBytePositionWithinSample;
			for(int word = 0; word < data.Length; word++){
				data[word] = 0;
			}
			// For a 12-channel group, b 0 puts byte start + 1 into bits 0 to 7 of data[0], and b 1
			// puts byte start into bits 8 to 15.
			for(int b = 0; b < groupRequestedByteSize; b++){
				// b counts bytes from the least significant end of the group.
				data[b / 4] |= (uint)localMemory[start + groupRequestedByteSize - 1 - b] << (8 * (b % 4));
			}
			return new Number(data);
		}

		public void SetGroup(int groupIndex){
			if(groupIndex >= 0 && groupIndex < groups.Length){
				groupRequested = groupIndex;
				groupRequestedSize = groups[groupIndex].NumberOfChannels;
				// Word and byte counts round up: 12 channels need one uint and 2 bytes, and 33
				// channels need two uints and 5 bytes.
				int requiredUintArraySize = (groupRequestedSize/32);
				if(groupRequestedSize % 32 != 0){requiredUintArraySize++;}
				groupRequestedByteSize = (groupRequestedSize/8);
				if(groupRequestedSize % 8 != 0){groupRequestedByteSize++;}

				data = new uint[requiredUintArraySize];
				groupBytePositionWithinSample = 0;
				for(int index = 0; index < groupIndex; index++){
					groupBytePositionWithinSample += (groups[index].NumberOfChannels/8);
					if(groups[index].NumberOfChannels % 8 != 0){
						groupBytePositionWithinSample++;
					}
				}
			}else{
				// An index out of range means no group is selected, and the indexers then return
				// an empty Number. Data and the byte fields keep their earlier values.
				groupRequested = -1;
				groupRequestedSize = -1;
			}
		}

		public void SetGroup(string groupName){
			for(int index = 0; index<groups.Length;index++){
				if(groups[index].Name.Equals(groupName)){
					SetGroup(index);
					return;
				}
			}
			SetGroup(-1);
		}

		public void SetGroup(ChannelGroup groupName){
			for(int index = 0; index<groups.Length;index++){
				if(groups[index].Name.Equals(groupName.Name)){
					SetGroup(index);
					return;
				}
			}
			SetGroup(-1);
		}

		public Number this[long index]{
			get{
				return this[groupRequested, index];
			}
		}

		public Number this[int groupIndex, long index]{
			get{
				// One past the last group index returns the sample's timestamp instead of group
				// data and does not touch the cache.
				if(groupIndex == groups.Length){
					return new Number(acquisitionData.GetTimestamp(index, dataset));
				}

				int returnIndex = -1;

				// A different group is selected only for this read and restored afterwards. If no
				// group was selected before, nothing is restored and the new group stays selected.
				if(groupIndex != groupRequested){
					returnIndex = groupRequested;
					
					SetGroup(groupIndex);
				}
				
				Number val;
				if(groupRequested != -1){
					if(index >= firstSampleInMemory && index <= lastSampleInMemory){
						val = this.GetNumber(index);
					}else{
						Fetch(index);
						val = this.GetNumber(index);
					}
				} else{
					val = new Number(new uint[0]);
				}
				
				
				if(returnIndex != -1){
					SetGroup(returnIndex);
				}
				return val;
			}
		}

		
		
		public long Length{
			get{
				return numberOfSamples;
			}
		}


		public int SamplesPerRequest{
			get{
				return samplesPerRequest;
			}
			set{
				samplesPerRequest = value;
			}
		}

		public long FirstSampleInMemory{
			get{
				return firstSampleInMemory;
			}
		}

		public long LastSampleInMemory{
			get{
				return lastSampleInMemory;
			}
		}

		public int NumberOfSamplesInMemory{
			get{
				return (int)(lastSampleInMemory-firstSampleInMemory)+1;
			}
		}

		/// <summary>
		/// Releases the record-access object and drops the reference, so later fetches have no
		/// access object.
		/// </summary>
		public void Dispose(){
			access.Dispose();
			access = null;
		}
	}
}
