/*
 * Extends AcquisitionData with two logic-analyzer settings read from the same wrapped acquisition
 * object: the clock mode and the status-bits mode. Each property casts that object to
 * ILAAcquisitionData, reads the library's value and translates it case by case into the same-named
 * value of this namespace's enum. Any library value without a case maps to a fixed fallback
 * instead of throwing.
 */
using Tektronix.LogicAnalyzer.TpiNet;

namespace Nexus.TPI
{
    public class LAAcquisitionData : AcquisitionData
    {
        private LAAcquisitionData() : base(null) { }

        /// <summary>
        /// The wrapped object must also implement ILAAcquisitionData: both properties cast with
        /// 'as', which yields null on a failed cast, so reading either property would then throw
        /// NullReferenceException.
        /// </summary>
        internal LAAcquisitionData(Tektronix.LogicAnalyzer.Common.IAcquisitionData data) : base(data) { }

        public ClockModeValue ClockMode
        {
            get
            {
                Tektronix.LogicAnalyzer.TpiNet.ClockModeValue clockMode = (data as Tektronix.LogicAnalyzer.TpiNet.ILAAcquisitionData).ClockMode;
                switch (clockMode)
                {
                    case Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.CUSTOM: return ClockModeValue.CUSTOM;
                    case Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.EXTERNAL: return ClockModeValue.EXTERNAL;
                    case Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.EXTERNAL_2X: return ClockModeValue.EXTERNAL_2X;
                    case Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.EXTERNAL_4X: return ClockModeValue.EXTERNAL_4X;
                    case Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.EXTERNAL450: return ClockModeValue.EXTERNAL450;
                    case Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.INTERNAL: return ClockModeValue.INTERNAL;
                    case Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.INTERNAL_2X: return ClockModeValue.INTERNAL_2X;
                    case Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.INTERNAL_4X: return ClockModeValue.INTERNAL_4X;
                    case Tektronix.LogicAnalyzer.TpiNet.ClockModeValue.SOURCE_SYNC: return ClockModeValue.SOURCE_SYNC;
                }
                    
                // A clock mode with no case above is reported as EXTERNAL450, so callers cannot
                // tell it apart from a real EXTERNAL450 setting.
                return ClockModeValue.EXTERNAL450;
            }
        }

        public StatusBitsModeValue StatusBitsMode
        {
            get
            {
                Tektronix.LogicAnalyzer.TpiNet.StatusBitsModeValue statusBits = (data as Tektronix.LogicAnalyzer.TpiNet.ILAAcquisitionData).StatusBitsMode;
                switch (statusBits)
                {
                    case Tektronix.LogicAnalyzer.TpiNet.StatusBitsModeValue.CLOCKING_GROUP_VALID: return StatusBitsModeValue.CLOCKING_GROUP_VALID;
                    case Tektronix.LogicAnalyzer.TpiNet.StatusBitsModeValue.CURRENT_CLOCKING_STATE: return StatusBitsModeValue.CURRENT_CLOCKING_STATE;
                    case Tektronix.LogicAnalyzer.TpiNet.StatusBitsModeValue.CURRENT_TRIGGER_STATE: return StatusBitsModeValue.CURRENT_TRIGGER_STATE;
                    case Tektronix.LogicAnalyzer.TpiNet.StatusBitsModeValue.NEXT_CLOCKING_STATE: return StatusBitsModeValue.NEXT_CLOCKING_STATE;
                    case Tektronix.LogicAnalyzer.TpiNet.StatusBitsModeValue.NEXT_TRIGGER_STATE: return StatusBitsModeValue.NEXT_TRIGGER_STATE;
                }

                // Any unmatched status-bits value is reported as NEXT_TRIGGER_STATE, the same
                // value a real NEXT_TRIGGER_STATE produces.
                return StatusBitsModeValue.NEXT_TRIGGER_STATE;
            }
        }

    }
}
