// Stand-in for the group controller's firmware simulation (namespace sim_GC3000XT), a device
// that cannot be had here and is not rebuilt. It holds the tables that the group controller node
// reads and writes, sized for node and device ids 1 to 32, and its calls write 0 to every output;
// no load sharing or load-dependent start/stop is modelled.

namespace sim_GC3000XT
{
    /// <summary>
    /// Load-share data of one device, as the group controllers pass it on.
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
    /// Group data of one group controller.
    /// </summary>
    public struct tGroupData
    {
    }

    /// <summary>
    /// Start/stop bits of the load-dependent start/stop of one group controller.
    /// </summary>
    public struct tLDSSData
    {
        public uint StartStopBits;
        public uint LDSS_StartStopVisu_Bits1_16;
        public uint LDSS_StartStopVisu_Bits17_31;
        public byte Control_Flags;
        public ushort Valid_Data;
        public uint LastMessageReceived;

        public tLDSSData(uint startStopBits, uint visuBits1_16, uint visuBits17_31, byte controlFlags, ushort validData, uint lastMessageReceived)
        {
            StartStopBits = startStopBits;
            LDSS_StartStopVisu_Bits1_16 = visuBits1_16;
            LDSS_StartStopVisu_Bits17_31 = visuBits17_31;
            Control_Flags = controlFlags;
            Valid_Data = validData;
            LastMessageReceived = lastMessageReceived;
        }
    }

    /// <summary>
    /// 6011 data: the start/stop bit of each device and two visualisation bits per device.
    /// </summary>
    public struct t6011Data
    {
        public uint LDSS_StartStop_Bits;
        public uint LDSS_StartStopVisu_Bits1_16;
        public uint LDSS_StartStopVisu_Bits17_31;
    }

    public class GC3000XT
    {
        /// <summary>
        /// Indexed [node id - 1, device - 1].
        /// </summary>
        public tLoadshareData[,] stLoadshareData_ptr = new tLoadshareData[32, 32];
        public tGroupData[] stGroupData_ptr = new tGroupData[32];
        public tLDSSData[] LDSSData_ptr = new tLDSSData[32];
        public sim_EG3000XT.t6003Data[] st6003Data_ptr = new sim_EG3000XT.t6003Data[32];
        public t6011Data st6011Data_ptr;

        public unsafe void SearchActiveMainMembers(int nodeId, int parameter, float* power, int* ldssNodeId, uint* numMC, uint* numMC_Mask, uint* numMainMembers, int* sourcePower, uint* communicationFailures, uint* members1, uint* members2, uint* members3, uint* members4, uint* members5, uint* members6, uint* members7, uint* members8, uint* members9, uint* members10, uint* members11, uint* members12, uint* members13, uint* members14, uint* members15, uint* members16, uint* members17, uint* members18, uint* members19, uint* members20, uint* members21, uint* members22, uint* members23, uint* members24, uint* members25, uint* members26, uint* members27, uint* members28, uint* members29, uint* members30, uint* members31, uint* members32, int* allowed1, int* allowed2, int* allowed3, int* allowed4, int* allowed5, int* allowed6, int* allowed7, int* allowed8, int* allowed9, int* allowed10, int* allowed11, int* allowed12, int* allowed13, int* allowed14, int* allowed15, int* allowed16, int* allowed17, uint* flags)
        {
            *power = 0;
            *ldssNodeId = 0;
            *numMC = 0;
            *numMC_Mask = 0;
            *numMainMembers = 0;
            *sourcePower = 0;
            *communicationFailures = 0;
            *members1 = 0;
            *members2 = 0;
            *members3 = 0;
            *members4 = 0;
            *members5 = 0;
            *members6 = 0;
            *members7 = 0;
            *members8 = 0;
            *members9 = 0;
            *members10 = 0;
            *members11 = 0;
            *members12 = 0;
            *members13 = 0;
            *members14 = 0;
            *members15 = 0;
            *members16 = 0;
            *members17 = 0;
            *members18 = 0;
            *members19 = 0;
            *members20 = 0;
            *members21 = 0;
            *members22 = 0;
            *members23 = 0;
            *members24 = 0;
            *members25 = 0;
            *members26 = 0;
            *members27 = 0;
            *members28 = 0;
            *members29 = 0;
            *members30 = 0;
            *members31 = 0;
            *members32 = 0;
            *allowed1 = 0;
            *allowed2 = 0;
            *allowed3 = 0;
            *allowed4 = 0;
            *allowed5 = 0;
            *allowed6 = 0;
            *allowed7 = 0;
            *allowed8 = 0;
            *allowed9 = 0;
            *allowed10 = 0;
            *allowed11 = 0;
            *allowed12 = 0;
            *allowed13 = 0;
            *allowed14 = 0;
            *allowed15 = 0;
            *allowed16 = 0;
            *allowed17 = 0;
            *flags = 0;
        }

        public unsafe void LS_Prot6000(int nodeId, int subId, int mode, float* value1, float* value2, float* value3, float* value4, float* value5, float* value6, float* value7, float* value8, float* value9, float* value10, float* value11, int* flag1, int* flag2, int* flag3, int* flag4, int* flag5, int* flag6, int* flag7, uint* status1, uint* status2)
        {
            *value1 = 0;
            *value2 = 0;
            *value3 = 0;
            *value4 = 0;
            *value5 = 0;
            *value6 = 0;
            *value7 = 0;
            *value8 = 0;
            *value9 = 0;
            *value10 = 0;
            *value11 = 0;
            *flag1 = 0;
            *flag2 = 0;
            *flag3 = 0;
            *flag4 = 0;
            *flag5 = 0;
            *flag6 = 0;
            *flag7 = 0;
            *status1 = 0;
            *status2 = 0;
        }

        public unsafe void Set6000LSFast(double activePower, double reactivePower, int nodeId, int subId, int breaker, uint flag1, uint flag2, uint flag3, uint flag4, uint flag5, uint flag6, uint flag7, uint flag8, uint flag9, uint flag10, float* resultValue, int* resultCount, uint* resultStatus)
        {
            *resultValue = 0;
            *resultCount = 0;
            *resultStatus = 0;
        }

        public unsafe void Set6000LSNormal(double activePower, double reactivePower, int nodeId, int subId, int value1, int value2, int value3, int value4, int value5, uint flag1, uint flag2, uint flag3, uint flag4, uint flag5, uint flag6, uint flag7, uint flag8, uint flag9, uint flag10, uint flag11, uint flag12, uint flag13, uint flag14, uint flag15, uint flag16, uint flag17, uint flag18, uint flag19, uint flag20, float* resultValue, int* resultCount, uint* resultStatus)
        {
            *resultValue = 0;
            *resultCount = 0;
            *resultStatus = 0;
        }

        public unsafe void Set6000LSSlow(double protValue1, double protValue2, double nominalPower, int nodeId, int subId, int value1, int value2, int value3, int value4, int value5, int value6, uint flag1, uint flag2, uint flag3, uint flag4, uint flag5, uint flag6, uint flag7, float* resultValue, int* resultCount, uint* resultStatus)
        {
            *resultValue = 0;
            *resultCount = 0;
            *resultStatus = 0;
        }

        public unsafe void Set6003LS5_Fast(double draftFast, double draftSlow, int nodeId, uint flag1, uint flag2, uint flag3, uint flag4, uint flag5, uint flag6, uint flag7, uint flag8, uint flag9, uint flag10, uint flag11, uint flag12, uint flag13, uint flag14, uint flag15, float* resultValue, int* resultCount, uint* resultStatus)
        {
            *resultValue = 0;
            *resultCount = 0;
            *resultStatus = 0;
        }

        public unsafe void Set6003LS5_Normal(double s, double i, double p, int nodeId, uint flag1, uint flag2, uint flag3, uint flag4, uint flag5, uint flag6, uint flag7, uint flag8, uint flag9, uint flag10, uint flag11, uint flag12, uint flag13, float* resultValue, int* resultCount, uint* resultStatus)
        {
            *resultValue = 0;
            *resultCount = 0;
            *resultStatus = 0;
        }

        public unsafe void Set6003LS5_Slow(double setting1, double setting2, double setting3, double setting4, int nodeId, int time1, int time2, int time3, int time4, int time5, int time6, uint flag1, uint flag2, float* resultValue, int* resultCount, uint* resultStatus)
        {
            *resultValue = 0;
            *resultCount = 0;
            *resultStatus = 0;
        }

        public unsafe void Write_6009_Values(int nodeId, int genset, int segment, int tieId, uint flag1, uint flag2, uint flag3, uint flag4, uint flag5, uint flag6, uint flag7, uint flag8, uint flag9, uint flag10, uint flag11, float* resultValue, int* resultCount, uint* resultStatus)
        {
            *resultValue = 0;
            *resultCount = 0;
            *resultStatus = 0;
        }

        public unsafe void LDSS_Prepare_GC(int nodeId, int ldssNodeId, float* p, float* i, float* s, int* cfii, uint* preparedFlags, int* enableLogic, int* bits1, uint* controlConstant, uint* bits2)
        {
            *p = 0;
            *i = 0;
            *s = 0;
            *cfii = 0;
            *preparedFlags = 0;
            *enableLogic = 0;
            *bits1 = 0;
            *controlConstant = 0;
            *bits2 = 0;
        }

        public unsafe void LDSS_Run_GC(double demand, double p, double i, double s, int flags, int setting1, int setting2, int setting3, int setting4, int setting5, int setting6, int setting7, int setting8, int setting9, int setting10, int cfii, int delay1, int delay2, int delay3, int delay4, int delay5, int delay6, int mode, uint alarm, uint controlConstant, float* resultValue, int* resultCount, uint* resultStatus)
        {
            *resultValue = 0;
            *resultCount = 0;
            *resultStatus = 0;
        }

        public unsafe void Set6011_Fast(int flagWhichBitAndState, uint flag1, uint flag2, uint flag3, uint flag4, float* resultValue, int* resultCount, uint* resultStatus)
        {
            *resultValue = 0;
            *resultCount = 0;
            *resultStatus = 0;
        }

        public unsafe void Set6011_SlowFlags(double exportPower, int value1, int value2, int value3, int value4, int value5, int value6, int value7, int value8, int value9, int value10, uint flag1, uint flag2, float* resultValue, int* resultCount, uint* resultStatus)
        {
            *resultValue = 0;
            *resultCount = 0;
            *resultStatus = 0;
        }

        public unsafe void Set6011_SlowAlarms(int alarms1, int alarms2, int alarms3, int alarms4, int alarms5, int alarms6, int alarms7, int alarms8, int alarms9, int alarms10, float* resultValue, int* resultCount, uint* resultStatus)
        {
            *resultValue = 0;
            *resultCount = 0;
            *resultStatus = 0;
        }

        public unsafe void Set6011_SlowDiagnostic(int temperature1, int temperature2, int temperature3, int temperature4, int temperature5, int temperature6, int temperature7, int temperature8, int temperature9, int temperature10, int temperature11, int temperature12, int temperature13, int temperature14, float* resultValue, int* resultCount, uint* resultStatus)
        {
            *resultValue = 0;
            *resultCount = 0;
            *resultStatus = 0;
        }

        public unsafe void LDSS_overview(int nodeId, int page, float* power, int* overview1, int* overview2, int* overview3, int* overview4, int* overview5, int* overview6, int* overview7, int* overview8, uint* status)
        {
            *power = 0;
            *overview1 = 0;
            *overview2 = 0;
            *overview3 = 0;
            *overview4 = 0;
            *overview5 = 0;
            *overview6 = 0;
            *overview7 = 0;
            *overview8 = 0;
            *status = 0;
        }
    }
}
