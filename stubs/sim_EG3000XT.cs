// Stand-in for the genset controller's firmware simulation (namespace sim_EG3000XT), a device
// that cannot be had here and is not rebuilt. It holds the load-share table the genset reads and
// writes, and its Set calls write 0 to every output; no controller behaviour is modelled.

namespace sim_EG3000XT
{
    /// <summary>
    /// Load-share data of one device, as a genset sends and receives it.
    /// </summary>
    public struct tLoadshareData
    {
        public float ActivePower_kW;
        public int lActivePower_W;
        public int lReactivePower_VA;
        public ushort ParaCRC;
        public float RatedActivePower_kW;
        public float ActiveLoadFactor;
        public float RatedReactivePower_kVA;
        public float ReactiveLoadFactor;
        public float ReactivePower_kVA;
        public short sMaintenanceDays;
        public short sMaintenanceHours;
        public byte ucControlSlow2;
        public byte ucLSIValue;
        public byte ucNeutralInterlocking;
        public uint ulHoursofOperation;
        public uint ulRatedActivePower_01kW;
        public uint ulReactivePowerRated_01kVA;
        public ushort usControlFast0;
        public ushort usControlMedium0;
        public ushort usControlMedium1;
        public ushort usControlSlow1;
        public ushort usIdentifier;
        public ushort Valid_Data;
        public ushort LastMessageReceived;
        public ushort Priority;
    }

    /// <summary>
    /// 6003 data of one group controller.
    /// </summary>
    public struct t6003Data
    {
        public ushort Valid_Data;
        public ushort LastMessageReceived;
        public float Fast0_Frequency;
        public float Fast0_PhaseAngle;
        public ushort Fast0_Control;
        public float Medium0_ActivePowerSystemA;
        public float Medium0_VoltageSetpoint;
        public ushort Medium1_Control;
        public float Medium1_ReactivePowerSystemA;
        public ushort Identifier;
        public float Slow0_ActivePowerSystemB;
        public ushort Slow1_Control;
        public float Slow1_ReactivePowerSystemB;
        public ushort Slow2_Control;
        public ushort Slow2_VisuMessage;
        public ushort Slow3_VisuMessage;
    }

    public class Eg3000Simulator
    {
        /// <summary>
        /// Indexed [main level, device - 1], for devices 1 to 32.
        /// </summary>
        public tLoadshareData[,] stLoadshareData_ptr = new tLoadshareData[32, 32];

        public unsafe void Set6000LSFast(double activePower, double reactivePower, int mainDevice, int device, int mode, uint flag1, uint flag2, uint flag3, uint flag4, uint flag5, uint flag6, uint flag7, uint flag8, uint flag9, uint flag10, float* resultValue, int* resultCount, uint* resultStatus)
        {
            *resultValue = 0;
            *resultCount = 0;
            *resultStatus = 0;
        }

        public unsafe void Set6000LSNormal(double activePower, double reactivePower, int mainDevice, int device, int value1, int value2, int value3, int value4, int value5, uint flag1, uint flag2, uint flag3, uint flag4, uint flag5, uint flag6, uint flag7, uint flag8, uint flag9, uint flag10, uint flag11, uint flag12, uint flag13, uint flag14, uint flag15, uint flag16, uint flag17, uint flag18, uint flag19, uint flag20, float* resultValue, int* resultCount, uint* resultStatus)
        {
            *resultValue = 0;
            *resultCount = 0;
            *resultStatus = 0;
        }

        public unsafe void Set6000LSSlow(double nominalLoad, double apparentPower, double runningHours, int mainDevice, int device, int value1, int value2, int value3, int value4, int value5, int value6, uint flag1, uint flag2, uint flag3, uint flag4, uint flag5, uint flag6, uint flag7, float* resultValue, int* resultCount, uint* resultStatus)
        {
            *resultValue = 0;
            *resultCount = 0;
            *resultStatus = 0;
        }
    }
}
