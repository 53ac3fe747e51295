/*
 * Models a node that exchanges power-sharing data with its peers: incoming telegrams are stored in
 * a per-node GC3000XT simulator and in per-sender dictionaries, and each execute pass turns that
 * state and the node's parameters into outgoing telegrams. Execute splits its work into three
 * isRategroup blocks. The 40 block sums power and alarms over the group found by DetermineGroup
 * and gives each local unit a share. The 80 block feeds the parameters into the simulator and
 * sends its tables, and the 160 block drives the debug console and the view. State passes between
 * the blocks through fields: groupPower goes from the 40 block to the 80 block, and
 * masterExportPower goes from the 80 block to the next 40 block.
 */
namespace LoadshareEmulation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using System.Windows.Controls;
    using System.Windows;
    using EmulationBase;
    using Newtonsoft.Json;
    using sim_EG3000XT;
    using sim_GC3000XT;

    /// <summary>
    /// Instances find each other through Nodes.theNodes by matching typename against a resource
    /// string and casting to LoadshareNode. The fields other instances read (NodeId, SegmentNumber,
    /// IsGroupLeader, GroupLeaderName and even the private ExportPower) therefore act as the
    /// interface between nodes, and renaming or repurposing them changes every peer.
    /// </summary>
    class LoadshareNode : EmulationBase.Node
    {
        /// <summary>
        /// Dereferenced only when both DEBUGCONTROL and VISUALIZATION are set, and never assigned
        /// in this class, so it has to be set from outside before execute runs with those flags on.
        /// </summary>
        public EmulationBase.UserControlDebugConsole DebugConsole;
        /// <summary>
        /// Keyed by sender_name, holding the newest analog telegram from each sender. The 40 block
        /// treats each entry as a unit whose power is ScaleFactor * Offset, and sends the
        /// dictionary itself as Entries of the outgoing status telegram.
        /// </summary>
        Dictionary<string, Telegrams2.AnalogTelegram> unitTelegrams;
        /// <summary>
        /// Keyed by sender_name; the 40 block looks up group members here by the names
        /// DetermineGroup returns, so a member is only counted when its node name matches the
        /// sender_name its status telegrams arrive with.
        /// </summary>
        Dictionary<string, Telegrams.Status.StatusTelegram> statusTelegrams;
        /// <summary>
        /// Last MeasuredValue received from any measurement telegram; it seeds the group power sum
        /// and is sent as Level, so peers add only this node's own measurement.
        /// </summary>
        double measuredPower;
        /// <summary>
        /// Set from the bool telegram; it seeds the group alarm OR and is sent out as IsReady of
        /// the status telegram.
        /// </summary>
        public bool IsRemoteActive;
        /// <summary>
        /// Copied from IsAcknowledged of the leader telegram; DetermineGroup on other nodes follows
        /// a link from this node only while this flag is true.
        /// </summary>
        public bool IsGroupLeader;
        /// <summary>
        /// Name of the node this one links to; compared with node names in DetermineGroup and in
        /// the free-segmenting breaker check of the 160 block.
        /// </summary>
        public string GroupLeaderName;
        /// <summary>
        /// Own measured power plus the Level of every member whose status telegram was found,
        /// rewritten on each 40 run and added to ExportPower as the demand passed to LDSS_Run_GC in
        /// the 80 block.
        /// </summary>
        double groupPower = 0.0;
        /// <summary>
        /// ExportPower of the node whose NodeId equals cd_id, captured at the end of the 80 block
        /// and used as the reduction target in the next 40 run that has an alarm and at least one
        /// enabled unit.
        /// </summary>
        double masterExportPower = 0.0;
        /// <summary>
        /// Set to 10 on each LDSS telegram while DEBUGCONTROL is on and decremented once per debug
        /// text build, so the sender line stays visible for 10 builds.
        /// </summary>
        int ldssMessageCounter = 0;
        /// <summary>
        /// One-based main-level ID of the last LDSS sender, i.e. its Mainlevel_0Based_DeviceID plus
        /// 1.
        /// </summary>
        int ldssMessageSender = 0;

        // Parameters
        #region parameters
        EmulationBase.para_string IPAddress;
        /// <summary>
        /// Treated as 1-based everywhere: row NodeId.Value - 1 of each simulator table belongs to
        /// this node, and the same value is compared with cd_id to decide whether this node runs
        /// the LDSS logic.
        /// </summary>
        public EmulationBase.para_int NodeId;
        /// <summary>
        /// Also 1-based; SubId.Value - 1 picks this node's column in the loadshare table and is
        /// stamped as the sub-level ID on outgoing telegrams.
        /// </summary>
        EmulationBase.para_int SubId;
        EmulationBase.para_int LdssFunction;
        EmulationBase.para_int StartStopMode;
        EmulationBase.para_int FitSizeEngine;
        EmulationBase.para_int FitServiceHours;
        EmulationBase.para_int ChangesOfEngine;
        EmulationBase.para_int IopReservePower;
        EmulationBase.para_int IopMinimumPower;
        EmulationBase.para_int IopHysteresis;
        EmulationBase.para_int IopMaxGenLoad;
        EmulationBase.para_int IopMinGenLoad;
        EmulationBase.para_int IopAddOnDelay;
        EmulationBase.para_int IopAddOnDelayAtRated;
        EmulationBase.para_int IopAddOffDelay;
        EmulationBase.para_int MopMinLoad;
        EmulationBase.para_int MopHysteresis;
        EmulationBase.para_int MopReservePower;
        EmulationBase.para_int MopMaxGenLoad;
        EmulationBase.para_int MopMinGenLoad;
        EmulationBase.para_int MopAddOnDelay;
        EmulationBase.para_int MopAddOnDelayAtRated;
        EmulationBase.para_int MopAddOffDelay;
        EmulationBase.para_int BasicSorting;
        /// <summary>
        /// Bound to numericUpDownExportPower; added to groupPower for LDSS_Run_GC, passed to
        /// Set6011_SlowFlags, and read by every peer as its masterExportPower whenever this node is
        /// the cd_id node.
        /// </summary>
        EmulationBase.para_double ExportPower;
        /// <summary>
        /// Displays the reduction the 40 block computes; it is 0.0 whenever no reduction applies.
        /// </summary>
        EmulationBase.para_double ExportedPower;
        EmulationBase.para_int Genset;
        /// <summary>
        /// Public because peers compare it in DetermineGroup and the 160 block; when segmenting is
        /// not free the 40 block overwrites the user value with the chain's lowest NodeId.
        /// </summary>
        public EmulationBase.para_int SegmentNumber;
        EmulationBase.para_int TieId;
        /// <summary>
        /// Gates whether this node's units enter the power sum and receive shares, is sent as
        /// IsEnabled, and selects mode 1 (closed) or 2 (open) for Set6000LSFast.
        /// </summary>
        EmulationBase.para_bool Breakerstate;
        /// <summary>
        /// Overwritten by the 40 block with the OR of IsRemoteActive and the members' IsReady
        /// flags, so any value set from outside lasts only until that block runs.
        /// </summary>
        EmulationBase.para_bool Alarm;
        EmulationBase.para_bool SdDslLogIn;
        EmulationBase.para_bool LsAlarm6000;
        EmulationBase.para_bool NoLoadDsLogin;
        EmulationBase.para_bool Flt6000;
        EmulationBase.para_bool Hi;
        EmulationBase.para_bool CooldownX011;
        EmulationBase.para_bool SdDslLogInWatch;
        EmulationBase.para_bool RunSlow6011;
        EmulationBase.para_bool AlmTmprSl6011;
        EmulationBase.para_bool SlowReady;
        EmulationBase.para_bool AlmVoltSl6011;
        EmulationBase.para_int TempLtSp;
        EmulationBase.para_int TempHtSp;
        EmulationBase.para_int AvrP;
        EmulationBase.para_bool LowVolt;
        EmulationBase.para_int LowVoltPer;
        /// <summary>
        /// Overwritten on each 80 run from protValue5 &gt; 1.0f; the fresh value goes to
        /// Set6000LSNormal in the same run.
        /// </summary>
        EmulationBase.para_bool HighCwlTemp;
        EmulationBase.para_bool HighOilPressure;
        EmulationBase.para_bool LowCwlTemp;
        EmulationBase.para_bool LowOilPressure;
        EmulationBase.para_bool EmergencyStop;
        EmulationBase.para_bool Overspeed;
        EmulationBase.para_bool Undervoltage;
        EmulationBase.para_bool Overvoltage;
        EmulationBase.para_bool OnLine;
        EmulationBase.para_bool VoltageOk;
        EmulationBase.para_bool FrequencyOk;
        EmulationBase.para_bool PhaserotationOk;
        EmulationBase.para_bool SystemGreater;
        EmulationBase.para_bool RemoteStart;
        EmulationBase.para_bool ShutdownOverride;
        EmulationBase.para_bool ShutdownReset;
        EmulationBase.para_bool AutoMode;
        EmulationBase.para_bool TestMode;
        EmulationBase.para_bool ManualMode;
        EmulationBase.para_double NominalP;
        EmulationBase.para_int NominalV;
        EmulationBase.para_int NominalF;
        EmulationBase.para_int NominalI;
        EmulationBase.para_int NominalS;
        EmulationBase.para_int NominalRpm;
        EmulationBase.para_int CtRatio;
        EmulationBase.para_bool VoltLowAlarm;
        EmulationBase.para_bool VoltHighAlarm;
        EmulationBase.para_bool FreqLowAlarm;
        EmulationBase.para_bool FreqHighAlarm;
        EmulationBase.para_bool LsModeLoad;
        EmulationBase.para_bool LsModeUnderfrequency;
        EmulationBase.para_bool LsModeFixP;
        EmulationBase.para_double DraftFast;
        EmulationBase.para_double DraftSlow;
        EmulationBase.para_bool ResetSlow;
        EmulationBase.para_bool SysLoadDependent;
        EmulationBase.para_bool LdssStarted;
        EmulationBase.para_bool LdssRemovingLoad;
        EmulationBase.para_bool LdssAddingLoad;
        EmulationBase.para_bool LdssNotRemovingLoad;
        EmulationBase.para_bool LdssFixLoadL1;
        EmulationBase.para_bool LdssFixLoadSv;
        EmulationBase.para_bool LdssMinMaxLoad;
        EmulationBase.para_bool LdssFixLoadL2;
        EmulationBase.para_bool LdssFastAdding;
        EmulationBase.para_bool LdssFastRemoving;
        EmulationBase.para_bool LdssFastLoading;
        EmulationBase.para_bool LdssNoFastRemoving;
        EmulationBase.para_bool LdssNoMinRunning;
        EmulationBase.para_double LdssS;
        EmulationBase.para_double LdssI;
        EmulationBase.para_double LdssP;
        EmulationBase.para_bool LdssNoIdleRunning;
        EmulationBase.para_bool StspPControl;
        EmulationBase.para_bool StspQControl;
        EmulationBase.para_bool StspCheckAvailability;
        EmulationBase.para_bool StspStartSyncGenset;
        EmulationBase.para_bool StspReady;
        EmulationBase.para_bool StspPreparing;
        EmulationBase.para_bool StspCooldown;
        EmulationBase.para_bool StspCancel;
        EmulationBase.para_bool StspFb;
        EmulationBase.para_bool StspConfirm;
        EmulationBase.para_bool StspBlocking;
        EmulationBase.para_double DynamicResponseFast;
        EmulationBase.para_double MaximumFreqError;
        EmulationBase.para_double SynchPhaseAngleLimit;
        EmulationBase.para_double MaximumVoltageError;
        EmulationBase.para_int PhaseChangeDelay;
        EmulationBase.para_int DeloadTime;
        EmulationBase.para_int CbClosingTime;
        EmulationBase.para_int SynchTimeThreshold;
        EmulationBase.para_int SynchActionTime;
        EmulationBase.para_int OcOutTime;
        /// <summary>
        /// Derived each 80 run as Alarm &amp;&amp; Breakerstate just before Set6003LS5_Slow reads
        /// it.
        /// </summary>
        EmulationBase.para_bool AutoGbOpen;
        /// <summary>
        /// Reloaded from StartStopBits of this node's LDSS row on every 80 run, so a bit changed by
        /// a debug command is shown once but is replaced from that row on the next 80 run.
        /// </summary>
        EmulationBase.para_int FlagWhichBitAndState;
        EmulationBase.para_bool GensetLxtdReq;
        EmulationBase.para_bool AutoLongTermRun;
        EmulationBase.para_bool LoadDependentStopping;
        EmulationBase.para_bool ManuallyStartStop;
        /// <summary>
        /// Reloaded with Bits17To31 from the LDSS visu words on each 80 run; each word is split
        /// into two 16-bit halves for Set6011_SlowFlags.
        /// </summary>
        EmulationBase.para_int Bits1To16;
        EmulationBase.para_int Bits17To31;
        EmulationBase.para_int SlowReservePower;
        EmulationBase.para_int AbsIdd;
        EmulationBase.para_int NominalVSlow;
        EmulationBase.para_int NominalFSlow;
        EmulationBase.para_int NominalISlow;
        EmulationBase.para_int NominalRpmSlow;
        EmulationBase.para_bool AlarmAcknowledge;
        EmulationBase.para_bool TransitionStopStart;
        EmulationBase.para_int AlarmsAp3Low;
        EmulationBase.para_int AlarmsAp3High;
        EmulationBase.para_int TempLtAlarm;
        EmulationBase.para_int TempLtShutdown;
        EmulationBase.para_int TempHtAlarm;
        EmulationBase.para_int TempHtShutdown;
        EmulationBase.para_int TempExhaustLowL;
        EmulationBase.para_int TempExhaustHighB;
        EmulationBase.para_int TempExhaustLow;
        EmulationBase.para_int TempExhaustLowR;
        EmulationBase.para_int TempExhaustHigh;
        EmulationBase.para_int TempBearingHighL;
        EmulationBase.para_int TempBearingHighB;
        EmulationBase.para_int TempBearingHigh;
        EmulationBase.para_int TempBearingHighR;
        EmulationBase.para_int TempCoolingWaterHigh;
        #endregion parameters

        /// <summary>
        /// One simulator per node. Its tables (stLoadshareData_ptr by main and sub index,
        /// stGroupData_ptr and LDSSData_ptr by main index, st6003Data_ptr, st6011Data_ptr) are
        /// filled by ReceivedByDelegate and the Set/LDSS calls and read back when telegrams are
        /// sent.
        /// </summary>
        sim_GC3000XT.GC3000XT simulator;

        /// <summary>
        /// The view is created before any parameter is bound because every control-bound
        /// PARAMETER_* call casts theControl to UserControlGroupcontroller to reach a control. The
        /// simulator is created only after all bindings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LoadshareNode()
        {
            GroupLeaderName = "";

            //Assign the user control to the protected variable.
            this.theControl = new UserControlGroupcontroller();

            // Both dictionaries exist before the node can receive telegrams, since
            // ReceivedByDelegate writes into them without a null check.
            this.unitTelegrams = new Dictionary<string, Telegrams2.AnalogTelegram>();
            this.statusTelegrams = new Dictionary<string, Telegrams.Status.StatusTelegram>();

            // Each PARAMETER_* call pairs a key string with a field passed by ref and either a
            // control of the group controller view or null. The keys differ from the field names
            // (absID for NodeId, PExport for ExportPower), so anything addressing a parameter by
            // key has to use these strings.
            PARAMETER_STRI("IPAddress", ref IPAddress, null); // rw
            PARAMETER_INTE("absID", ref NodeId, ((UserControlGroupcontroller)this.theControl).ScaledDoubleNodeId); // r  
            PARAMETER_INTE("SubID", ref SubId, null); // r
            PARAMETER_DOUB("PExport", ref ExportPower, ((UserControlGroupcontroller)this.theControl).numericUpDownExportPower); // rw
            PARAMETER_DOUB("ExportedP", ref ExportedPower, ((UserControlGroupcontroller)this.theControl).ScaledDoubleExportPower); // r
            PARAMETER_INTE("LDSSFunction", ref LdssFunction, ((UserControlGroupcontroller)this.theControl).comboBoxLDSSFunction);  // rw
            PARAMETER_INTE("StartStopMode", ref StartStopMode, ((UserControlGroupcontroller)this.theControl).comboBoxStartStopMode);  // rw
            PARAMETER_INTE("FitSizeEngine", ref FitSizeEngine, ((UserControlGroupcontroller)this.theControl).comboBoxFitSizeEngine);  // rw
            PARAMETER_INTE("FitServiceHours", ref FitServiceHours, ((UserControlGroupcontroller)this.theControl).comboBoxFitServiceHours);  // rw
            PARAMETER_INTE("ChangesOfEngine", ref ChangesOfEngine, ((UserControlGroupcontroller)this.theControl).comboBoxChangesOfEngine);  // rw
            PARAMETER_INTE("IOPReservePower", ref IopReservePower, ((UserControlGroupcontroller)this.theControl).numericUpDownIOPReservePower);  // rw
            PARAMETER_INTE("IOPHysteresis", ref IopHysteresis, ((UserControlGroupcontroller)this.theControl).numericUpDownIOPHysteresis);  // rw
            PARAMETER_INTE("IOPMaxGenLoad", ref IopMaxGenLoad, ((UserControlGroupcontroller)this.theControl).numericUpDownIOPMaxGenLoad);  // rw
            PARAMETER_INTE("IOPMinGenLoad", ref IopMinGenLoad, ((UserControlGroupcontroller)this.theControl).numericUpDownIOPMinGenLoad);  // rw
            PARAMETER_INTE("IOPAddOnDelay", ref IopAddOnDelay, ((UserControlGroupcontroller)this.theControl).numericUpDownIOPAddOnDelay);  // rw
            PARAMETER_INTE("IOPAddOnDelayAtRated", ref IopAddOnDelayAtRated, ((UserControlGroupcontroller)this.theControl).numericUpDownIOPAddOnDelayAtRated);  // rw
            PARAMETER_INTE("IOPAddOffDelay", ref IopAddOffDelay, ((UserControlGroupcontroller)this.theControl).numericUpDownIOPAddOffDelay);  // rw
            PARAMETER_INTE("MOPMinLoad", ref MopMinLoad, ((UserControlGroupcontroller)this.theControl).numericUpDownMOPMinLoad);  // rw
            PARAMETER_INTE("MOPHysteresis", ref MopHysteresis, ((UserControlGroupcontroller)this.theControl).numericUpDownMOPHysteresis);  // rw
            PARAMETER_INTE("MOPReservePower", ref MopReservePower, ((UserControlGroupcontroller)this.theControl).numericUpDownMOPReservePower);  // rw
            PARAMETER_INTE("MOPMaxGenLoad", ref MopMaxGenLoad, ((UserControlGroupcontroller)this.theControl).numericUpDownMOPMaxGenLoad);  // rw
            PARAMETER_INTE("MOPMinGenLoad", ref MopMinGenLoad, ((UserControlGroupcontroller)this.theControl).numericUpDownMOPMinGenLoad);  // rw
            PARAMETER_INTE("MOPAddOnDelay", ref MopAddOnDelay, ((UserControlGroupcontroller)this.theControl).numericUpDownMOPAddOnDelay);  // rw
            PARAMETER_INTE("MOPAddOnDelayAtRated", ref MopAddOnDelayAtRated, ((UserControlGroupcontroller)this.theControl).numericUpDownMOPAddOnDelayAtRated);  // rw
            PARAMETER_INTE("MOPAddOffDelay", ref MopAddOffDelay, ((UserControlGroupcontroller)this.theControl).numericUpDownMOPAddOffDelay);  // rw
            PARAMETER_INTE("BasicSorting", ref BasicSorting, ((UserControlGroupcontroller)this.theControl).comboBoxBasicSorting);  // rw
            PARAMETER_INTE("IOPMinimumPower", ref IopMinimumPower, ((UserControlGroupcontroller)this.theControl).numericUpDownIOPMinimumPower);  // rw
            // Genset and TieId have no control; in this class they only reach the simulator as
            // arguments of Write_6009_Values.
            PARAMETER_INTE("Genset", ref Genset, null);  // rw
            PARAMETER_INTE("Segment", ref SegmentNumber, ((UserControlGroupcontroller)this.theControl).numericUpDownSegmentnumber);  // rw
            PARAMETER_INTE("TieID", ref TieId, null);  // r

            // Breakerstate is the only parameter bound to a checkboxWithPics, the type setTooltip
            // handles separately.
            PARAMETER_BOOL("Breakerstate", ref Breakerstate, ((UserControlGroupcontroller)this.theControl).checkboxWithPicsBreakerstate); // rw
            PARAMETER_BOOL("Alarm", ref Alarm, null);  // r
            PARAMETER_BOOL("Sd_Dsl_LogIn", ref SdDslLogIn, null);  // r
            PARAMETER_BOOL("LS_Alarm_6000", ref LsAlarm6000, null);  // rw
            PARAMETER_BOOL("noLoadDSlogin", ref NoLoadDsLogin, null);  // rw
            PARAMETER_BOOL("Flt_6000", ref Flt6000, null);  // r
            PARAMETER_BOOL("hi", ref Hi, null);  // r
            PARAMETER_BOOL("Cooldown_X011", ref CooldownX011, null);  // r
            PARAMETER_BOOL("Sd_Dsl_LogIn_Watch", ref SdDslLogInWatch, null);  // r
            PARAMETER_BOOL("Run_Slow_6011", ref RunSlow6011, null);  // r
            PARAMETER_BOOL("Alm_Tmpr_SL_6011", ref AlmTmprSl6011, null);  // r
            PARAMETER_BOOL("Slow_Ready", ref SlowReady, null);  // r
            PARAMETER_BOOL("Alm_Volt_SL_6011", ref AlmVoltSl6011, null);  // r
            // From here on every binding passes null, so these values are not shown on the view
            // and reach the simulator only through the Set*, Write_6009_Values and LDSS calls in
            // the 80 block.
            PARAMETER_INTE("Temp_LT_SP", ref TempLtSp, null);  // rw
            PARAMETER_INTE("Temp_HT_SP", ref TempHtSp, null); // rw
            PARAMETER_INTE("AVR_P", ref AvrP, null);  // rw
            PARAMETER_BOOL("Low_Volt", ref LowVolt, null); // rw
            PARAMETER_INTE("Low_Volt_Per", ref LowVoltPer, null);  // rw
            PARAMETER_BOOL("HighCWLTemp", ref HighCwlTemp, null);  // r
            PARAMETER_BOOL("HighOilPressure", ref HighOilPressure, null);  // r
            PARAMETER_BOOL("LowCWLTemp", ref LowCwlTemp, null);  // r
            PARAMETER_BOOL("LowOilPressure", ref LowOilPressure, null);  // r
            PARAMETER_BOOL("Emergency_Stop", ref EmergencyStop, null); // r
            PARAMETER_BOOL("Overspeed", ref Overspeed, null); // r
            PARAMETER_BOOL("Undervoltage", ref Undervoltage, null); // r
            PARAMETER_BOOL("Overvoltage", ref Overvoltage, null); // r
            PARAMETER_BOOL("OnLine", ref OnLine, null); // r
            PARAMETER_BOOL("Voltage_OK", ref VoltageOk, null); // r
            PARAMETER_BOOL("Frequency_OK", ref FrequencyOk, null); // r
            PARAMETER_BOOL("Phaserotation_OK", ref PhaserotationOk, null); // r
            PARAMETER_BOOL("Systemgreater", ref SystemGreater, null); // r
            PARAMETER_BOOL("RemoteStart", ref RemoteStart, null); // rw
            PARAMETER_BOOL("Shutdown_Override", ref ShutdownOverride, null); // rw
            PARAMETER_BOOL("ShutdownReset", ref ShutdownReset, null); // rw
            PARAMETER_BOOL("Auto_Mode", ref AutoMode, null); // rw
            PARAMETER_BOOL("Test_Mode", ref TestMode, null); // rw
            PARAMETER_BOOL("Manual_Mode", ref ManualMode, null); // rw
            PARAMETER_DOUB("NominalP", ref NominalP, null); // r
            PARAMETER_INTE("NominalV", ref NominalV, null); // rw
            PARAMETER_INTE("NominalF", ref NominalF, null); // rw
            PARAMETER_INTE("NominalI", ref NominalI, null); // rw
            PARAMETER_INTE("NominalS", ref NominalS, null); // rw
            PARAMETER_INTE("NominalRPM", ref NominalRpm, null); // rw
            PARAMETER_INTE("CTratio", ref CtRatio, null); // rw
            PARAMETER_BOOL("Volt_Low_Alarm", ref VoltLowAlarm, null); // rw
            PARAMETER_BOOL("Volt_High_Alarm", ref VoltHighAlarm, null); // rw
            PARAMETER_BOOL("Freq_Low_Alarm", ref FreqLowAlarm, null); // rw 
            PARAMETER_BOOL("Freq_High_Alarm", ref FreqHighAlarm, null); // rw
            PARAMETER_BOOL("LS_Mode_Load", ref LsModeLoad, null); // rw
            PARAMETER_BOOL("LS_Mode_Underfrequency", ref LsModeUnderfrequency, null); // rw
            PARAMETER_BOOL("LS_Mode_Fix_P", ref LsModeFixP, null); // rw
            PARAMETER_DOUB("Draft_Fast", ref DraftFast, null); // rw
            PARAMETER_DOUB("Draft_Slow", ref DraftSlow, null); // rw
            PARAMETER_BOOL("Reset_Slow", ref ResetSlow, null); // rw
            PARAMETER_BOOL("SYS_LoadDependent", ref SysLoadDependent, null);// rw
            PARAMETER_BOOL("LDSS_Started", ref LdssStarted, null);// r
            PARAMETER_BOOL("LDSS_Removing_Load", ref LdssRemovingLoad, null); // r
            PARAMETER_BOOL("LDSS_Adding_Load", ref LdssAddingLoad, null); // r
            PARAMETER_BOOL("LDSS_Not_Removing_Load", ref LdssNotRemovingLoad, null); // r
            PARAMETER_BOOL("LDSS_Fix_Load_L1", ref LdssFixLoadL1, null); // rw
            PARAMETER_BOOL("LDSS_Fix_Load_SV", ref LdssFixLoadSv, null); // rw
            PARAMETER_BOOL("LDSS_Min_Max_Load", ref LdssMinMaxLoad, null); // rw
            PARAMETER_BOOL("LDSS_Fix_Load_L2", ref LdssFixLoadL2, null); // rw
            PARAMETER_BOOL("LDSS_Fast_Adding", ref LdssFastAdding, null); // rw
            PARAMETER_BOOL("LDSS_Fast_Removing", ref LdssFastRemoving, null); // rw
            PARAMETER_BOOL("LDSS_Fast_Loading", ref LdssFastLoading, null); // rw
            PARAMETER_BOOL("LDSS_No_Fast_Removing", ref LdssNoFastRemoving, null); // rw
            PARAMETER_BOOL("LDSS_No_Min_Running", ref LdssNoMinRunning, null); // rw
            PARAMETER_DOUB("LDSS_S", ref LdssS, null); // r
            PARAMETER_DOUB("LDSS_I", ref LdssI, null); // r
            PARAMETER_DOUB("LDSS_P", ref LdssP, null); // r
            PARAMETER_BOOL("LDSS_NoldleRunning", ref LdssNoIdleRunning, null); // rw
            PARAMETER_BOOL("STSP_P_Control", ref StspPControl, null); // rw
            PARAMETER_BOOL("STSP_Q_Control", ref StspQControl, null); // rw
            PARAMETER_BOOL("STSP_Check_Availability", ref StspCheckAvailability, null); // rw
            PARAMETER_BOOL("STSP_Start_Sync_Genset", ref StspStartSyncGenset, null); // rw
            PARAMETER_BOOL("STSP_Ready", ref StspReady, null); // r
            PARAMETER_BOOL("STSP_Preparing", ref StspPreparing, null); // r
            PARAMETER_BOOL("STSP_Cooldown", ref StspCooldown, null); // r
            PARAMETER_BOOL("STSP_Cancel", ref StspCancel, null); // r
            PARAMETER_BOOL("STSP_FB", ref StspFb, null); // r
            PARAMETER_BOOL("STSP_Confirm", ref StspConfirm, null); // rw
            PARAMETER_BOOL("STSP_Blocking", ref StspBlocking, null); // rw
            PARAMETER_DOUB("DynamicResponse_fast", ref DynamicResponseFast, null); // rw
            PARAMETER_DOUB("MaximumFreqErrior", ref MaximumFreqError, null); // rw
            PARAMETER_DOUB("SynchPhaseAngleLimit", ref SynchPhaseAngleLimit, null); // rw
            PARAMETER_DOUB("MaximumVoltageErr", ref MaximumVoltageError, null); // rw
            PARAMETER_INTE("PhaseChangeDelay", ref PhaseChangeDelay, null); // rw
            PARAMETER_INTE("DeloadTime", ref DeloadTime, null); // rw
            PARAMETER_INTE("CBClosingTime", ref CbClosingTime, null); // rw
            PARAMETER_INTE("SynchTimeThreshold", ref SynchTimeThreshold, null); // rw
            PARAMETER_INTE("SynchActionTime", ref SynchActionTime, null); // rw
            PARAMETER_INTE("OCOutTime", ref OcOutTime, null); // rw
            PARAMETER_BOOL("AUTO_GB_OPEN", ref AutoGbOpen, null); // rw
            PARAMETER_INTE("FlagWhichBitAndState", ref FlagWhichBitAndState, null); // rw
            PARAMETER_BOOL("Genset_Lxtd_Req", ref GensetLxtdReq, null); // rw
            PARAMETER_BOOL("Auto_Long_Term_Run", ref AutoLongTermRun, null); // rw
            PARAMETER_BOOL("Load_Dependent_Stoppping", ref LoadDependentStopping, null); // rw
            PARAMETER_BOOL("Manually_Start_Stop", ref ManuallyStartStop, null); // rw
            PARAMETER_INTE("Bits1_16", ref Bits1To16, null); // rw
            PARAMETER_INTE("Bits17_31", ref Bits17To31, null); // rw
            PARAMETER_INTE("SlowReservePower", ref SlowReservePower, null); // rw
            PARAMETER_INTE("NominalVSlow", ref NominalVSlow, null); // rw
            PARAMETER_INTE("NominalFSlow", ref NominalFSlow, null); // rw
            PARAMETER_INTE("NominalISlow", ref NominalISlow, null); // rw
            PARAMETER_INTE("NominalRPMSlow", ref NominalRpmSlow, null); // rw
            PARAMETER_BOOL("AlarmAcknowledge", ref AlarmAcknowledge, null); // rw
            PARAMETER_BOOL("TransitionStopStart", ref TransitionStopStart, null); // rw
            PARAMETER_INTE("AlarmsAP3_1", ref AlarmsAp3Low, null); // rw
            PARAMETER_INTE("AlarmsAP3_17", ref AlarmsAp3High, null); // rw
            PARAMETER_INTE("Temp_LT_Alarm", ref TempLtAlarm, null); // rw
            PARAMETER_INTE("Temp_LT_Shutdown", ref TempLtShutdown, null); // rw
            PARAMETER_INTE("Temp_HT_Alarm", ref TempHtAlarm, null); // rw
            PARAMETER_INTE("Temp_HT_Shutdown", ref TempHtShutdown, null); // rw
            PARAMETER_INTE("Temp_Exhaust_Low_L", ref TempExhaustLowL, null); // rw 
            PARAMETER_INTE("Temp_Exhaust_High_B", ref TempExhaustHighB, null); // rw
            PARAMETER_INTE("Temp_Exhaust_Low", ref TempExhaustLow, null); // rw
            PARAMETER_INTE("Temp_Exhaust_Low_R", ref TempExhaustLowR, null); // rw
            PARAMETER_INTE("Temp_Exhaust_High", ref TempExhaustHigh, null); // rw
            PARAMETER_INTE("Temp_Bearing_High_L", ref TempBearingHighL, null); // rw
            PARAMETER_INTE("Temp_Bearing_High_B", ref TempBearingHighB, null); // rw
            PARAMETER_INTE("Temp_Bearing_High", ref TempBearingHigh, null); // rw
            PARAMETER_INTE("Temp_Bearing_High_R", ref TempBearingHighR, null); // rw
            PARAMETER_INTE("Temp_Cooling_Water_High", ref TempCoolingWaterHigh, null); // rw

            simulator = new sim_GC3000XT.GC3000XT();
        }

        /// <summary>
        /// Dispatches on telegram_name and stores the payload; no case builds a reply, so the
        /// method always returns null, and names not listed fall through the switch with no effect.
        /// Each case casts e.telegram to the type that name carries, so a name paired with another
        /// type throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        override public EmulationBase.Delegatedata ReceivedByDelegate(EmulationBase.Delegatedata e)
        {
            EmulationBase.Delegatedata result_delegate = null;
            switch (e.telegram_name)
            {
                // Fields are copied one by one rather than as a whole; the sending side in the 80
                // block stamps its own NodeId - 1 and SubId - 1 as the IDs that select the slot
                // here.
                case "CNInQFPcf125N3YFBv":
                    LoadSharingTelegrams.LoadshareTelegram loadshareTelegram;
                    loadshareTelegram = (LoadSharingTelegrams.LoadshareTelegram)e.telegram;

                    // The sender's main-level ID picks the row and its sub-level ID the column, so
                    // each sender fills its own slot of the shared table.
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ActivePower_kW = loadshareTelegram.loadshareData.ActivePower_kW;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].lActivePower_W = loadshareTelegram.loadshareData.lActivePower_W;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].lReactivePower_VA = loadshareTelegram.loadshareData.lReactivePower_VA;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ParaCRC = loadshareTelegram.loadshareData.ParaCRC;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].RatedActivePower_kW = loadshareTelegram.loadshareData.RatedActivePower_kW;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ActiveLoadFactor = loadshareTelegram.loadshareData.ActiveLoadFactor;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].RatedReactivePower_kVA = loadshareTelegram.loadshareData.RatedReactivePower_kVA;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ReactiveLoadFactor = loadshareTelegram.loadshareData.ReactiveLoadFactor;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ReactivePower_kVA = loadshareTelegram.loadshareData.ReactivePower_kVA;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].sMaintenanceDays = loadshareTelegram.loadshareData.sMaintenanceDays;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].sMaintenanceHours = loadshareTelegram.loadshareData.sMaintenanceHours;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ucControlSlow2 = loadshareTelegram.loadshareData.ucControlSlow2;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ucLSIValue = loadshareTelegram.loadshareData.ucLSIValue;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ucNeutralInterlocking = loadshareTelegram.loadshareData.ucNeutralInterlocking;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ulHoursofOperation = loadshareTelegram.loadshareData.ulHoursofOperation;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ulRatedActivePower_01kW = loadshareTelegram.loadshareData.ulRatedActivePower_01kW;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ulReactivePowerRated_01kVA = loadshareTelegram.loadshareData.ulReactivePowerRated_01kVA;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].usControlFast0 = loadshareTelegram.loadshareData.usControlFast0;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].usControlMedium0 = loadshareTelegram.loadshareData.usControlMedium0;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].usControlMedium1 = loadshareTelegram.loadshareData.usControlMedium1;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].usControlSlow1 = loadshareTelegram.loadshareData.usControlSlow1;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].usIdentifier = loadshareTelegram.loadshareData.usIdentifier;
                    // LastMessageReceived and Priority are not copied in, so those two fields keep
                    // whatever the slot already held; the sending side does copy both out.
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].Valid_Data = loadshareTelegram.loadshareData.Valid_Data;
                    break;
                // The sending side in the 80 block emits this telegram 32 times per run, once per
                // sub-level index 0 to 31, so one burst from a peer refreshes its whole row here.
                case "etUoWp8DIUVKthvGOm":
                    Telegrams.Loadshare.LoadshareTelegram loadshareDataTelegram;
                    loadshareDataTelegram = (Telegrams.Loadshare.LoadshareTelegram)e.telegram;

                    // As in the case above, the row comes from the sender's own main-level ID, so
                    // each sender fills its own row of the shared table.
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ActivePower_kW = loadshareDataTelegram.LoadshareData.ActivePower_kW;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].lActivePower_W = loadshareDataTelegram.LoadshareData.lActivePower_W;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].lReactivePower_VA = loadshareDataTelegram.LoadshareData.lReactivePower_VA;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ParaCRC = loadshareDataTelegram.LoadshareData.ParaCRC;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].RatedActivePower_kW = loadshareDataTelegram.LoadshareData.RatedActivePower_kW;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ActiveLoadFactor = loadshareDataTelegram.LoadshareData.ActiveLoadFactor;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].RatedReactivePower_kVA = loadshareDataTelegram.LoadshareData.RatedReactivePower_kVA;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ReactiveLoadFactor = loadshareDataTelegram.LoadshareData.ReactiveLoadFactor;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ReactivePower_kVA = loadshareDataTelegram.LoadshareData.ReactivePower_kVA;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].sMaintenanceDays = loadshareDataTelegram.LoadshareData.sMaintenanceDays;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].sMaintenanceHours = loadshareDataTelegram.LoadshareData.sMaintenanceHours;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ucControlSlow2 = loadshareDataTelegram.LoadshareData.ucControlSlow2;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ucLSIValue = loadshareDataTelegram.LoadshareData.ucLSIValue;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ucNeutralInterlocking = loadshareDataTelegram.LoadshareData.ucNeutralInterlocking;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ulHoursofOperation = loadshareDataTelegram.LoadshareData.ulHoursofOperation;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ulRatedActivePower_01kW = loadshareDataTelegram.LoadshareData.ulRatedActivePower_01kW;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].ulReactivePowerRated_01kVA = loadshareDataTelegram.LoadshareData.ulReactivePowerRated_01kVA;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].usControlFast0 = loadshareDataTelegram.LoadshareData.usControlFast0;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].usControlMedium0 = loadshareDataTelegram.LoadshareData.usControlMedium0;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].usControlMedium1 = loadshareDataTelegram.LoadshareData.usControlMedium1;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].usControlSlow1 = loadshareDataTelegram.LoadshareData.usControlSlow1;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].usIdentifier = loadshareDataTelegram.LoadshareData.usIdentifier;
                    simulator.stLoadshareData_ptr[e.telegram.Mainlevel_0Based_DeviceID, e.telegram.Sublevel_0Based_DeviceID].Valid_Data = loadshareDataTelegram.LoadshareData.Valid_Data;
                    break;
                // The whole GroupData is stored at the sender's main-level index; no sub-level
                // index is involved.
                case "vJZQ1RfQGgZlPdA9tT":
                    Telegrams.Group.GroupTelegram groupTelegram;
                    groupTelegram = (Telegrams.Group.GroupTelegram)e.telegram;

                    simulator.stGroupData_ptr[e.telegram.Mainlevel_0Based_DeviceID] = groupTelegram.GroupData;
                    break;
                // Unlike the loadshare cases, the data lands in this node's own row, NodeId.Value
                // - 1, whatever the sender's ID. The cd_id node sends each target the row indexed
                // by that target's ID, and the 80 block reads this row back into
                // FlagWhichBitAndState, Bits1To16 and Bits17To31.
                case "M9LLWHCbxc6IkvYiw6":
                    Telegrams.Ldss.LdssTelegram ldssTelegram;
                    ldssTelegram = (Telegrams.Ldss.LdssTelegram)e.telegram;

                    simulator.LDSSData_ptr[NodeId.Value - 1].StartStopBits = ldssTelegram.LdssData.StartStopBits;
                    simulator.LDSSData_ptr[NodeId.Value - 1].LDSS_StartStopVisu_Bits1_16 = ldssTelegram.LdssData.LDSS_StartStopVisu_Bits1_16;
                    simulator.LDSSData_ptr[NodeId.Value - 1].LDSS_StartStopVisu_Bits17_31 = ldssTelegram.LdssData.LDSS_StartStopVisu_Bits17_31;
                    simulator.LDSSData_ptr[NodeId.Value - 1].Control_Flags = ldssTelegram.LdssData.Control_Flags;
                    // Valid_Data and LastMessageReceived are set here rather than copied; the
                    // sender puts 0xFFFF into LastMessageReceived, and the row records 0x0000
                    // instead.
                    simulator.LDSSData_ptr[NodeId.Value - 1].Valid_Data = 0xFFFF;
                    simulator.LDSSData_ptr[NodeId.Value - 1].LastMessageReceived = 0x0000;

                    if (EmulationBase.MainWindow.DEBUGCONTROL)
                    {
                        // Restarts the countdown that keeps the sender line in the debug text for
                        // the next 10 builds, even if an earlier message is still showing.
                        ldssMessageCounter = 10;
                        ldssMessageSender = ldssTelegram.Mainlevel_0Based_DeviceID + 1;
                    }
                    break;
                case "Kw09JWI9HqeYQv0bJ4":
                    Telegrams2.AnalogTelegram analogTelegram;
                    analogTelegram = (Telegrams2.AnalogTelegram)e.telegram;
                    try
                    {
                        // The indexer adds a new sender or replaces its earlier telegram, so only
                        // the newest analog telegram per sender is kept.
                        unitTelegrams[e.sender_name] = analogTelegram;
                    }
                    catch (ArgumentException)
                    {
                        unitTelegrams.Add(e.sender_name, analogTelegram);
                    }
                    break;
                case "F69w6TKlyicVYy7XnL":
                    TelegramMeasures.MeasurementTelegram measurementTelegram;
                    measurementTelegram = (TelegramMeasures.MeasurementTelegram)e.telegram;
                    // No sender key is kept, so with several measurement sources the last telegram
                    // of the tick wins.
                    measuredPower = measurementTelegram.MeasuredValue;
                    break;
                case "kKgSCeDUPLyOIUilVJ":
                    Telegrams.Status.StatusTelegram statusTelegram;
                    statusTelegram = (Telegrams.Status.StatusTelegram)e.telegram;
                    try
                    {
                        // Same indexer rule as for analog telegrams: one entry per sender_name,
                        // newest wins.
                        statusTelegrams[e.sender_name] = statusTelegram;
                    }
                    catch (ArgumentException)
                    {
                        statusTelegrams.Add(e.sender_name, statusTelegram);
                    }
                    break;
                case "PTwoVfcXMpu1ypWZ3L":
                    TelegramVariants.StatusTelegram leaderTelegram;
                    leaderTelegram = (TelegramVariants.StatusTelegram)e.telegram;

                    // Both values are read by peers' DetermineGroup, and GroupLeaderName also by
                    // the 160 block's breaker check, so they take effect from the next run of
                    // those code paths.
                    IsGroupLeader = leaderTelegram.IsAcknowledged;
                    GroupLeaderName = leaderTelegram.Payload;
                    break;
                case "bQe8w4FyGLrDQ7iemb":
                    BoolTelegrams.BoolTelegram remoteTelegram;
                    remoteTelegram = (BoolTelegrams.BoolTelegram)e.telegram;
                    // Feeds the next 40 run, where it seeds the alarm OR and becomes IsReady of
                    // the outgoing status telegram.
                    IsRemoteActive = remoteTelegram.Status;
                    break;
            }

            return result_delegate;
        }

    /// <summary>
    /// execute gets called every tick.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
        public override unsafe void execute()
        {
            // cd_id and all out-values below are locals reset on every call, and only
            // SearchActiveMainMembers in the 80 block fills them. In a call where that block does
            // not run, the 160 block sees cd_id as 0 and the counters as 0.
            int cd_id;
            int groupcontrol_parameter = 1;
            cd_id = 0;

            UInt32 numMC = 0;
            UInt32 numMC_Mask = 0;
            UInt32 numMainMembers = 0;
            int sourcePower = 0;
            UInt32 communicationFailures = 0;

            // One member word per main-level device, filled by pointer; the debug text shows only
            // the words for NodeId 1 to 8.
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_01 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_02 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_03 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_04 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_05 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_06 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_07 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_08 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_09 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_10 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_11 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_12 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_13 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_14 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_15 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_16 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_17 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_18 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_19 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_20 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_21 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_22 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_23 = 0;
            UInt32 numMainMembers1_Mainlevel_0Based_DeviceID_24 = 0;

            // Drop and add counts returned by pointer from SearchActiveMainMembers.
            int UU1_DropAllowedNumber = 0;
            int UU1_AddAllowedNumber = 0;
            int UU2_DropAllowedNumber = 0;
            int UU2_AddAllowedNumber = 0;
            int UU3_DropAllowedNumber = 0;
            int UU3_AddAllowedNumber = 0;
            int UU4_DropAllowedNumber = 0;
            int UU4_AddAllowedNumber = 0;
            int UU5_DropAllowedNumber = 0;
            int UU5_AddAllowedNumber = 0;
            int UU6_DropAllowedNumber = 0;
            int UU6_AddAllowedNumber = 0;
            int UU7_DropAllowedNumber = 0;
            int UU7_AddAllowedNumber = 0;
            int UU8_DropAllowedNumber = 0;
            int UU8_AddAllowedNumber = 0;
            int UU9_DropAllowedNumber = 0;


            // The base pass runs before any block, so whatever it does for this tick is already in
            // place when the rate groups are evaluated.
            base.execute();

            // master
            if (isRategroup(40))
            {
                // Starts from this node's own measurement; members' Levels are added below, giving
                // groupPower.
                double localP = measuredPower;
                Dictionary<string, Telegrams2.AnalogTelegram> activeUnits = new Dictionary<string, Telegrams2.AnalogTelegram>();
                // Item1 lists this node first and then its members; Item2 is the segment number
                // under free segmenting and otherwise the lowest NodeId of the chain.
                Tuple<List<string>, int> groupInfo = DetermineGroup(Nodes.FreeSegmenting);


                // get parameters
                foreach (KeyValuePair<string, Telegrams2.AnalogTelegram> unitPair in unitTelegrams)
                {
                    // The check is this node's own breaker, not a per-unit flag, so either every
                    // local unit joins activeUnits or none does.
                    if (Breakerstate.Value == true)
                    {
                        activeUnits.Add(unitPair.Key, unitPair.Value);
                    }
                }

                bool groupAlarm = IsRemoteActive;

                foreach (string sourceNode in groupInfo.Item1)
                {
                    // This node's own name is skipped because its power is already in localP and
                    // its units were handled above.
                    if (sourceNode != name)
                    {
                        // A member with no status telegram yet throws KeyNotFoundException and is
                        // skipped. A unit key already in activeUnits makes Add throw, which skips
                        // that member's remaining entries, although its Level and IsReady have
                        // already been counted.
                        try
                        {
                            Telegrams.Status.StatusTelegram sourceStatus = statusTelegrams[sourceNode];
                            localP += sourceStatus.Level;
                            groupAlarm = groupAlarm || sourceStatus.IsReady;

                            if (sourceStatus.IsEnabled == true)
                            {
                                foreach (KeyValuePair<string, Telegrams2.AnalogTelegram> unitPair in sourceStatus.Entries)
                                {
                                    activeUnits.Add(unitPair.Key, unitPair.Value);
                                }
                            }
                        }
                        catch (Exception)
                        { }

                        // Both branches write Item2 when segmenting is not free, so the segment
                        // becomes the lowest NodeId of the chain; under free segmenting the user
                        // value stays.
                        if (Nodes.FreeSegmenting == false)
                        {
                            SegmentNumber.Value = groupInfo.Item2;
                        }
                    }
                    else
                    {
                        if (Nodes.FreeSegmenting == false)
                        {
                            SegmentNumber.Value = groupInfo.Item2;
                        }
                    }
                }

                // Results are committed only after the loop, so groupPower and Alarm never hold a
                // partial sum.
                groupPower = localP;
                Alarm.Value = groupAlarm;

                // powerSum covers only enabled units, including units contributed by members,
                // while the shares below go only to this node's own units. Example: own unit A at
                // 30 kW and a member's unit B at 10 kW give powerSum 40.
                double powerSum = 0.0;
                bool anyunitOnline = false;
                foreach (KeyValuePair<string, Telegrams2.AnalogTelegram> unitEntry in activeUnits.Where(entry => entry.Value.IsEnabled))
                {
                    double unitpower = unitEntry.Value.ScaleFactor * unitEntry.Value.Offset;
                    powerSum += unitpower;
                    anyunitOnline = true;
                }

                // Without an alarm reduction stays 0 and availablePower is the full groupPower, so
                // units share all of it.
                double availablePower = groupPower;
                double reduction = 0.0; // if negative, reduce by this much kW
                if (Alarm.Value)
                {
                    if (anyunitOnline == true)
                    {
                        // masterExportPower is added as a signed value and clamped so
                        // availablePower never goes below 0. Example: groupPower 100 and
                        // masterExportPower -30 give reduction -30 and availablePower 70. With
                        // -150 instead, availablePower would be -50, so reduction becomes -150 +
                        // 50 = -100 and availablePower 0.
                        reduction = masterExportPower;
                        availablePower += masterExportPower;

                        if (availablePower < 0.0)
                        {
                            reduction -= availablePower;
                            availablePower = 0.0;
                        }
                    }
                    else
                    {
                        // With an alarm but no enabled unit, the reduction is the whole group
                        // power, e.g. groupPower 80 gives -80; powerSum is 0, so every share below
                        // is 0.
                        reduction -= groupPower;
                    }
                }

                // Both branches store reduction: a non-zero reduction is shown as is, and 0.0
                // otherwise.
                if (reduction != 0.0)
                {
                    ExportedPower.Value = reduction;
                }
                else
                {
                    ExportedPower.Value = 0.0;
                }

                // searching for which nodes need to reduce how much power:
                Dictionary<string, double> unitReductions = new Dictionary<string, double>();

                // Shares go to every entry of this node's own unitTelegrams, enabled or not, in
                // proportion to ScaleFactor * Offset.
                if (Breakerstate.Value == true)
                {
                    foreach (KeyValuePair<string, Telegrams2.AnalogTelegram> unitEntry in unitTelegrams)
                    {
                        double unitpower = unitEntry.Value.ScaleFactor * unitEntry.Value.Offset;
                        double unitReducedPower = 0.0;

                        if (powerSum > 0.0)
                        {
                            // Example: availablePower 70, powerSum 40 and a unit at 30 kW give 30
                            // * 70 / 40 = 52.5. A member's unit at 10 kW takes part of powerSum
                            // but gets no share from this node.
                            unitReducedPower = unitpower * availablePower / powerSum;
                        }

                        unitReductions[unitEntry.Key] = unitReducedPower;
                    }
                }
                else
                {
                    // With the breaker open every local unit is told 0.0, so an open node never
                    // passes power on.
                    foreach (KeyValuePair<string, Telegrams2.AnalogTelegram> unitEntry in unitTelegrams)
                    {
                        unitReductions[unitEntry.Key] = 0.0;
                    }
                }

                // pass it on to the connected nodes:
                foreach (RouterDescript target in targets)
                {
                    switch (target.telegram.telegram_name)
                    {
                        // Level carries measuredPower, not groupPower; a receiver adding Levels
                        // across members therefore counts each node's own measurement once.
                        case "kKgSCeDUPLyOIUilVJ":
                            ((Telegrams.Status.StatusTelegram)target.telegram).Priority = SegmentNumber.Value;
                            ((Telegrams.Status.StatusTelegram)target.telegram).Level = measuredPower;
                            ((Telegrams.Status.StatusTelegram)target.telegram).Entries = unitTelegrams;
                            ((Telegrams.Status.StatusTelegram)target.telegram).IsEnabled = Breakerstate.Value;
                            ((Telegrams.Status.StatusTelegram)target.telegram).IsReady = IsRemoteActive;
                            ((Telegrams.Status.StatusTelegram)target.telegram).IsAlert = IsGroupLeader;
                            // A target with no delegate still has its telegram fields updated, but
                            // nothing is sent.
                            if (target.targetnode_delegate != null)
                            {
                                target.targetnode_delegate(new EmulationBase.Delegatedata(name, target.telegram.telegram_name, target.telegram));
                            }
                            break;
                        default:
                            // Only targets whose telegram name equals the resource string get a
                            // share. The share is found by comparing the target node's name with
                            // the unit keys, so a unit only receives its value when the
                            // sender_name it used matches the target's node name.
                            if ((target.targetnode_delegate != null) && (target.telegram.telegram_name == ResourceStrings.StringTable.enDajrhNLN(5718)))
                            {
                                foreach (KeyValuePair<string, double> unitReduction in unitReductions)
                                {
                                    if (unitReduction.Key == target.targetnode_name)
                                    {
                                        ((PowerTelegrams.RealValueTelegram)target.telegram).RealValue = unitReduction.Value;
                                        // The first matching key ends the search; if none matches,
                                        // RealValue keeps the value from the previous send.
                                        break;
                                    }
                                }

                                target.targetnode_delegate(new EmulationBase.Delegatedata(name, target.telegram.telegram_name, target.telegram));
                            }
                            break;
                    }
                }
            }

            // group:
            if (isRategroup(80))
            {
                // These are scratch outputs that every simulator call below overwrites in turn.
                float resultValue = 0.0f;
                int resultCount = 0;
                uint resultStatus = 0;
                uint resultFlags = 0;

                // Fills cd_id, numMC, numMC_Mask and the member words for this NodeId. Everything
                // from here on that compares NodeId with cd_id depends on this call running first
                // in the block.
                simulator.SearchActiveMainMembers(NodeId.Value, groupcontrol_parameter, &resultValue, &cd_id, &numMC, &numMC_Mask, &numMainMembers, &sourcePower, &communicationFailures,
                    &numMainMembers1_Mainlevel_0Based_DeviceID_01, &numMainMembers1_Mainlevel_0Based_DeviceID_02, &numMainMembers1_Mainlevel_0Based_DeviceID_03, &numMainMembers1_Mainlevel_0Based_DeviceID_04, &numMainMembers1_Mainlevel_0Based_DeviceID_05, &numMainMembers1_Mainlevel_0Based_DeviceID_06, &numMainMembers1_Mainlevel_0Based_DeviceID_07, &numMainMembers1_Mainlevel_0Based_DeviceID_08,
                    &numMainMembers1_Mainlevel_0Based_DeviceID_09, &numMainMembers1_Mainlevel_0Based_DeviceID_10, &numMainMembers1_Mainlevel_0Based_DeviceID_11, &numMainMembers1_Mainlevel_0Based_DeviceID_12, &numMainMembers1_Mainlevel_0Based_DeviceID_13, &numMainMembers1_Mainlevel_0Based_DeviceID_14, &numMainMembers1_Mainlevel_0Based_DeviceID_15, &numMainMembers1_Mainlevel_0Based_DeviceID_16,
                    &numMainMembers1_Mainlevel_0Based_DeviceID_17, &numMainMembers1_Mainlevel_0Based_DeviceID_18, &numMainMembers1_Mainlevel_0Based_DeviceID_19, &numMainMembers1_Mainlevel_0Based_DeviceID_20, &numMainMembers1_Mainlevel_0Based_DeviceID_21, &numMainMembers1_Mainlevel_0Based_DeviceID_22, &numMainMembers1_Mainlevel_0Based_DeviceID_23, &numMainMembers1_Mainlevel_0Based_DeviceID_24,
                    &numMainMembers1_Mainlevel_0Based_DeviceID_17, &numMainMembers1_Mainlevel_0Based_DeviceID_18, &numMainMembers1_Mainlevel_0Based_DeviceID_19, &numMainMembers1_Mainlevel_0Based_DeviceID_20, &numMainMembers1_Mainlevel_0Based_DeviceID_21, &numMainMembers1_Mainlevel_0Based_DeviceID_22, &numMainMembers1_Mainlevel_0Based_DeviceID_23, &numMainMembers1_Mainlevel_0Based_DeviceID_24,
                    &UU1_DropAllowedNumber, &UU1_AddAllowedNumber, &UU2_DropAllowedNumber, &UU2_AddAllowedNumber, &UU3_DropAllowedNumber, &UU3_AddAllowedNumber, &UU4_DropAllowedNumber, &UU4_AddAllowedNumber, &UU5_DropAllowedNumber, &UU5_AddAllowedNumber, &UU6_DropAllowedNumber, &UU6_AddAllowedNumber, &UU7_DropAllowedNumber, &UU7_AddAllowedNumber, &UU8_DropAllowedNumber, &UU8_AddAllowedNumber, &UU9_DropAllowedNumber,
                    &resultFlags);

                float protValue1, protValue2, protValue3, protValue4, protValue5, protValue6, protValue7, protValue8, protValue9, protValue10, protValue11;
                int protFlag1, protFlag2, protFlag3, protFlag4, protFlag5, protFlag6, protFlag7;
                uint protStatus1, protStatus2;

                // The protection values and flags returned here feed the flag parameters and the
                // 6000 Set calls that follow, so this call has to stay ahead of them.
                simulator.LS_Prot6000(NodeId.Value, SubId.Value, 3,
                    &protValue1, &protValue2, &protValue3, &protValue4, &protValue5, &protValue6, &protValue7, &protValue8, &protValue9, &protValue10, &protValue11,
                    &protFlag1, &protFlag2, &protFlag3, &protFlag4, &protFlag5, &protFlag6, &protFlag7,
                    &protStatus1, &protStatus2);

                // Derived each run from the protection outputs, overwriting any value set from
                // outside, and passed straight into Set6000LSFast and Set6000LSNormal below.
                HighCwlTemp.Value = protValue5 > 1.0f;
                SdDslLogInWatch.Value = protFlag1 > 0;
                RunSlow6011.Value = protFlag2 > 0;
                AlmTmprSl6011.Value = protFlag3 > 0;

                // The breaker state is passed twice: once as mode 1 or 2 and once as a 0/1 flag
                // among the other status bits.
                simulator.Set6000LSFast(protValue6, protValue7, NodeId.Value, SubId.Value, Breakerstate.Value ? 1 : 2, (uint)(SdDslLogInWatch.Value ? 1 : 0), (uint)(RunSlow6011.Value ? 1 : 0), (uint)(AlmTmprSl6011.Value ? 1 : 0), (uint)(Alarm.Value ? 1 : 0),
                    (uint)(Breakerstate.Value ? 1 : 0), (uint)(NoLoadDsLogin.Value ? 1 : 0), (uint)(Flt6000.Value ? 1 : 0), (uint)(Hi.Value ? 1 : 0), (uint)(SlowReady.Value ? 1 : 0), (uint)(AlmVoltSl6011.Value ? 1 : 0), &resultValue, &resultCount, &resultFlags);

                // protValue3 and protValue2 are multiplied by 1000 before being passed, and
                // LowVolt is mapped to 3 when set and 1 otherwise rather than to 0/1.
                simulator.Set6000LSNormal(protValue3 * 1000.0,
                    protValue2 * 1000.0,
                    NodeId.Value, SubId.Value, TempLtSp.Value, TempHtSp.Value, AvrP.Value, LowVolt.Value ? 3 : 1, LowVoltPer.Value, (uint)(HighCwlTemp.Value ? 1 : 0), (uint)(HighOilPressure.Value ? 1 : 0), (uint)(LowCwlTemp.Value ? 1 : 0), (uint)(LowOilPressure.Value ? 1 : 0), (uint)(EmergencyStop.Value ? 1 : 0), (uint)(Overspeed.Value ? 1 : 0), (uint)(Undervoltage.Value ? 1 : 0), (uint)(Overvoltage.Value ? 1 : 0),
                    (uint)(OnLine.Value ? 1 : 0), (uint)(VoltageOk.Value ? 1 : 0), (uint)(FrequencyOk.Value ? 1 : 0), (uint)(PhaserotationOk.Value ? 1 : 0), (uint)(SystemGreater.Value ? 1 : 0), (uint)(RemoteStart.Value ? 1 : 0), (uint)(ShutdownOverride.Value ? 1 : 0), (uint)(ShutdownReset.Value ? 1 : 0), (uint)(AutoMode.Value ? 1 : 0), (uint)(TestMode.Value ? 1 : 0), (uint)(ManualMode.Value ? 1 : 0), 0, &resultValue, &resultCount, &resultFlags);

                // protValue1 and protValue2 go in unscaled here, unlike the times-1000 values
                // passed to Set6000LSNormal.
                simulator.Set6000LSSlow(protValue1,
                    protValue2,
                    NominalP.Value,
                    NodeId.Value, SubId.Value, NominalV.Value,
                    NominalF.Value, NominalI.Value, NominalS.Value, NominalRpm.Value, CtRatio.Value, (uint)(VoltLowAlarm.Value ? 1 : 0), (uint)(VoltHighAlarm.Value ? 1 : 0), (uint)(FreqLowAlarm.Value ? 1 : 0), (uint)(FreqHighAlarm.Value ? 1 : 0), (uint)(LsModeLoad.Value ? 1 : 0), (uint)(LsModeUnderfrequency.Value ? 1 : 0), (uint)(LsModeFixP.Value ? 1 : 0), &resultValue, &resultCount, &resultStatus);

                // Computed before Set6003LS5_Slow, which takes AutoGbOpen as an argument; moving
                // this line after that call would pass the previous run's value.
                AutoGbOpen.Value = Alarm.Value && Breakerstate.Value;

                simulator.Set6003LS5_Fast(DraftFast.Value, DraftSlow.Value,
                    NodeId.Value, (uint)(ResetSlow.Value ? 1 : 0), (uint)(SysLoadDependent.Value ? 1 : 0), (uint)(LdssStarted.Value ? 1 : 0), (uint)(LdssRemovingLoad.Value ? 1 : 0), (uint)(LdssAddingLoad.Value ? 1 : 0), (uint)(LdssNotRemovingLoad.Value ? 1 : 0), (uint)(LdssFixLoadL1.Value ? 1 : 0),
                    (uint)(LdssFixLoadSv.Value ? 1 : 0), (uint)(LdssMinMaxLoad.Value ? 1 : 0), (uint)(LdssFixLoadL2.Value ? 1 : 0), (uint)(LdssFastAdding.Value ? 1 : 0), (uint)(LdssFastRemoving.Value ? 1 : 0), (uint)(LdssFastLoading.Value ? 1 : 0), (uint)(LdssNoFastRemoving.Value ? 1 : 0), (uint)(LdssNoMinRunning.Value ? 1 : 0), &resultValue, &resultCount, &resultStatus);

                simulator.Set6003LS5_Normal(LdssS.Value,
                    LdssI.Value,
                    LdssP.Value,
                    NodeId.Value, (uint)(ResetSlow.Value ? 1 : 0), (uint)(LdssNoIdleRunning.Value ? 1 : 0), (uint)(StspPControl.Value ? 1 : 0), (uint)(StspQControl.Value ? 1 : 0), (uint)(StspCheckAvailability.Value ? 1 : 0),
                    (uint)(StspStartSyncGenset.Value ? 1 : 0), (uint)(StspReady.Value ? 1 : 0), (uint)(StspPreparing.Value ? 1 : 0), (uint)(StspCooldown.Value ? 1 : 0), (uint)(StspCancel.Value ? 1 : 0), (uint)(StspFb.Value ? 1 : 0), (uint)(StspConfirm.Value ? 1 : 0), (uint)(StspBlocking.Value ? 1 : 0), &resultValue, &resultCount, &resultStatus);

                simulator.Set6003LS5_Slow(DynamicResponseFast.Value,
                    MaximumFreqError.Value,
                    SynchPhaseAngleLimit.Value,
                    MaximumVoltageError.Value,
                    NodeId.Value, PhaseChangeDelay.Value, DeloadTime.Value, CbClosingTime.Value, SynchTimeThreshold.Value, SynchActionTime.Value, OcOutTime.Value, (uint)(ResetSlow.Value ? 1 : 0), (uint)(AutoGbOpen.Value ? 1 : 0), &resultValue, &resultCount, &resultStatus);

                // LdssFunction is collapsed to 0 when zero and 1 otherwise; the other literal
                // zeros are passed as is.
                simulator.Write_6009_Values(NodeId.Value, Genset.Value, SegmentNumber.Value, TieId.Value, Breakerstate.Value ? 1u : 0u, Alarm.Value ? 1u : 0u, SdDslLogIn.Value ? 1u : 0u, LsAlarm6000.Value ? 1u : 0u, NoLoadDsLogin.Value ? 1u : 0u, Flt6000.Value ? 1u : 0u, Hi.Value ? 1u : 0u, CooldownX011.Value ? 1u : 0u,
                    0, (uint)(LdssFunction.Value == 0 ? 0 : 1), 0, &resultValue, &resultCount, &resultStatus);

                // get LDSS valid command from variables:
                float ldssP, ldssI, ldssS;
                int ldssCFII;
                uint ldssPreparedFlags;
                int ldssEnableLogic;
                int ldssBits1;
                uint ldssControlConstant;
                uint ldssBits2;
                int ldssFlags;

                // Reads the prepared LDSS values for this node relative to cd_id; ldssCFII later
                // decides which demand LDSS_Run_GC gets, and ldssControlConstant is passed through
                // to it.
                simulator.LDSS_Prepare_GC(NodeId.Value, cd_id, &ldssP, &ldssI, &ldssS, &ldssCFII, &ldssPreparedFlags, &ldssEnableLogic, &ldssBits1, &ldssControlConstant, &ldssBits2);

                // Only the node whose NodeId equals cd_id runs the LDSS logic; every other node
                // just reads its LDSS row back below.
                if ((NodeId.Value == cd_id))
                {
                    // Example: StartStopMode 1, BasicSorting 0, FitSizeEngine 1, FitServiceHours 2
                    // and ChangesOfEngine 5 give 1 | 32 | 128 | (5 << 8) = 1441. The shift binds
                    // tighter than |, and only the low three bits of ChangesOfEngine count, so 9
                    // acts as 1.
                    ldssFlags =
                        (StartStopMode.Value == 0 ? 0 : 1) |
                        (BasicSorting.Value == 0 ? 0 : 4) |
                        (FitSizeEngine.Value == 0 ? 0 : 32) |
                        (FitServiceHours.Value == 1 ? 64 : (FitServiceHours.Value == 2 ? 128 : (FitServiceHours.Value == 3 ? 192 : 0))) |
                        (ChangesOfEngine.Value & 0x07) << 8;

                    // When ldssCFII is 0 or negative the demand passed is ExportPower +
                    // groupPower, e.g. 50 + 120 = 170; otherwise 0.0 is passed.
                    simulator.LDSS_Run_GC(ldssCFII <= 0 ? ExportPower.Value + groupPower : 0.0, ldssP, ldssI, ldssS, ldssFlags, IopHysteresis.Value, IopReservePower.Value, IopMinimumPower.Value, IopMaxGenLoad.Value, IopMinGenLoad.Value, MopMinLoad.Value, MopHysteresis.Value, MopReservePower.Value, MopMaxGenLoad.Value, MopMinGenLoad.Value, ldssCFII, MopAddOnDelay.Value, MopAddOnDelayAtRated.Value, MopAddOffDelay.Value, IopAddOnDelay.Value, IopAddOnDelayAtRated.Value, IopAddOffDelay.Value, 1, (uint)(Alarm.Value ? 1 : 0), ldssControlConstant, &resultValue, &resultCount, &resultStatus);
                }

                // These three parameters reflect the last LDSS telegram stored in this node's row,
                // or whatever the simulator itself put there.
                FlagWhichBitAndState.Value = (int)simulator.LDSSData_ptr[NodeId.Value - 1].StartStopBits;
                Bits1To16.Value = (int)simulator.LDSSData_ptr[NodeId.Value - 1].LDSS_StartStopVisu_Bits1_16;
                Bits17To31.Value = (int)simulator.LDSSData_ptr[NodeId.Value - 1].LDSS_StartStopVisu_Bits17_31;
                simulator.Set6011_Fast(FlagWhichBitAndState.Value, (uint)(GensetLxtdReq.Value ? 1 : 0), (uint)(AutoLongTermRun.Value ? 1 : 0), (uint)(LoadDependentStopping.Value ? 1 : 0), (uint)(ManuallyStartStop.Value ? 1 : 0), &resultValue, &resultCount, &resultStatus);
                // Each 32-bit word is passed as low and high 16-bit halves, e.g. Bits1To16
                // 0x00050003 gives 3 and 5.
                simulator.Set6011_SlowFlags(ExportPower.Value, Bits1To16.Value & 0xFFFF, (Bits1To16.Value >> 16) & 0xFFFF, Bits17To31.Value & 0xFFFF, (Bits17To31.Value >> 16) & 0xFFFF, SlowReservePower.Value, NodeId.Value, NominalVSlow.Value, NominalFSlow.Value, NominalISlow.Value, NominalRpmSlow.Value, (uint)(AlarmAcknowledge.Value ? 1 : 0), (uint)(TransitionStopStart.Value ? 1 : 0), &resultValue, &resultCount, &resultStatus);
                // Only the two AP3 alarm words carry data; the remaining eight arguments are fixed
                // zeros.
                simulator.Set6011_SlowAlarms(AlarmsAp3Low.Value, AlarmsAp3High.Value, 0, 0, 0, 0, 0, 0, 0, 0, &resultValue, &resultCount, &resultStatus);
                simulator.Set6011_SlowDiagnostic(TempLtAlarm.Value, TempLtShutdown.Value, TempHtAlarm.Value, TempHtShutdown.Value, TempExhaustLowL.Value, TempExhaustHighB.Value, TempExhaustLow.Value,
                    TempExhaustLowR.Value, TempExhaustHigh.Value, TempBearingHighL.Value, TempBearingHighB.Value, TempBearingHigh.Value, TempBearingHighR.Value, TempCoolingWaterHigh.Value, &resultValue, &resultCount, &resultStatus);

                // provide data via radio telegram to nodes with interested in it
                foreach (RouterDescript target in targets)
                {
                    switch (target.telegram.telegram_name)
                    {
                        // Sends this node's own loadshare slot, [NodeId - 1, SubId - 1], to each
                        // target that has a delegate.
                        case "CNInQFPcf125N3YFBv":
                            if (target.targetnode_delegate != null)
                            {
                                // The IDs are stamped before sending because the receiving handler
                                // uses them as the slot index, so the data lands in this node's
                                // slot on the receiver.
                                target.telegram.Mainlevel_0Based_DeviceID = NodeId.Value - 1;
                                target.telegram.Sublevel_0Based_DeviceID = SubId.Value - 1;

                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.ActiveLoadFactor = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].ActiveLoadFactor;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.ActivePower_kW = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].ActivePower_kW;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.lActivePower_W = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].lActivePower_W;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.LastMessageReceived = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].LastMessageReceived;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.lReactivePower_VA = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].lReactivePower_VA;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.ParaCRC = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].ParaCRC;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.Priority = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].Priority;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.RatedActivePower_kW = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].RatedActivePower_kW;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.ActiveLoadFactor = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].ActiveLoadFactor;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.RatedReactivePower_kVA = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].RatedReactivePower_kVA;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.ReactiveLoadFactor = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].ReactiveLoadFactor;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.ReactivePower_kVA = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].ReactivePower_kVA;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.sMaintenanceDays = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].sMaintenanceDays;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.sMaintenanceHours = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].sMaintenanceHours;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.ucControlSlow2 = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].ucControlSlow2;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.ucLSIValue = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].ucLSIValue;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.ucNeutralInterlocking = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].ucNeutralInterlocking;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.ulHoursofOperation = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].ulHoursofOperation;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.ulRatedActivePower_01kW = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].ulRatedActivePower_01kW;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.ulReactivePowerRated_01kVA = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].ulReactivePowerRated_01kVA;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.usControlFast0 = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].usControlFast0;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.usControlMedium0 = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].usControlMedium0;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.usControlMedium1 = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].usControlMedium1;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.usControlSlow1 = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].usControlSlow1;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.usIdentifier = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].usIdentifier;
                                ((LoadSharingTelegrams.LoadshareTelegram)target.telegram).loadshareData.Valid_Data = simulator.stLoadshareData_ptr[NodeId.Value - 1, SubId.Value - 1].Valid_Data;

                                target.targetnode_delegate(new EmulationBase.Delegatedata(name, target.telegram.telegram_name, target.telegram));
                            }
                            break;
                        // Valid_Data is written into the simulator's own 6003 row before the copy,
                        // so the row is marked this way even when the target has no delegate.
                        case "PmcOhaz8jwCQAaHF4B_AZDshahvb3Oik":
                            simulator.st6003Data_ptr[NodeId.Value - 1].Valid_Data = 0xFFFF;

                            ((Telegrams.Data6003.Data6003Telegram)target.telegram).ReadData.Valid_Data = simulator.st6003Data_ptr[NodeId.Value - 1].Valid_Data;
                            ((Telegrams.Data6003.Data6003Telegram)target.telegram).ReadData.LastMessageReceived = simulator.st6003Data_ptr[NodeId.Value - 1].LastMessageReceived;
                            ((Telegrams.Data6003.Data6003Telegram)target.telegram).ReadData.Fast0_Frequency = simulator.st6003Data_ptr[NodeId.Value - 1].Fast0_Frequency;
                            ((Telegrams.Data6003.Data6003Telegram)target.telegram).ReadData.Fast0_PhaseAngle = simulator.st6003Data_ptr[NodeId.Value - 1].Fast0_PhaseAngle;
                            ((Telegrams.Data6003.Data6003Telegram)target.telegram).ReadData.Fast0_Control = simulator.st6003Data_ptr[NodeId.Value - 1].Fast0_Control;
                            ((Telegrams.Data6003.Data6003Telegram)target.telegram).ReadData.Medium0_ActivePowerSystemA = simulator.st6003Data_ptr[NodeId.Value - 1].Medium0_ActivePowerSystemA;
                            ((Telegrams.Data6003.Data6003Telegram)target.telegram).ReadData.Medium0_VoltageSetpoint = simulator.st6003Data_ptr[NodeId.Value - 1].Medium0_VoltageSetpoint;
                            ((Telegrams.Data6003.Data6003Telegram)target.telegram).ReadData.Medium1_Control = simulator.st6003Data_ptr[NodeId.Value - 1].Medium1_Control;
                            ((Telegrams.Data6003.Data6003Telegram)target.telegram).ReadData.Medium1_ReactivePowerSystemA = simulator.st6003Data_ptr[NodeId.Value - 1].Medium1_ReactivePowerSystemA;
                            ((Telegrams.Data6003.Data6003Telegram)target.telegram).ReadData.Identifier = simulator.st6003Data_ptr[NodeId.Value - 1].Identifier;
                            ((Telegrams.Data6003.Data6003Telegram)target.telegram).ReadData.Slow0_ActivePowerSystemB = simulator.st6003Data_ptr[NodeId.Value - 1].Slow0_ActivePowerSystemB;
                            ((Telegrams.Data6003.Data6003Telegram)target.telegram).ReadData.Slow1_Control = simulator.st6003Data_ptr[NodeId.Value - 1].Slow1_Control;
                            ((Telegrams.Data6003.Data6003Telegram)target.telegram).ReadData.Slow1_ReactivePowerSystemB = simulator.st6003Data_ptr[NodeId.Value - 1].Slow1_ReactivePowerSystemB;
                            ((Telegrams.Data6003.Data6003Telegram)target.telegram).ReadData.Slow2_Control = simulator.st6003Data_ptr[NodeId.Value - 1].Slow2_Control;
                            ((Telegrams.Data6003.Data6003Telegram)target.telegram).ReadData.Slow2_VisuMessage = simulator.st6003Data_ptr[NodeId.Value - 1].Slow2_VisuMessage;
                            ((Telegrams.Data6003.Data6003Telegram)target.telegram).ReadData.Slow3_VisuMessage = simulator.st6003Data_ptr[NodeId.Value - 1].Slow3_VisuMessage;

                            if (target.targetnode_delegate != null)
                            {
                                target.telegram.Mainlevel_0Based_DeviceID = NodeId.Value - 1;
                                target.telegram.Sublevel_0Based_DeviceID = SubId.Value - 1;

                                target.targetnode_delegate(new EmulationBase.Delegatedata(name, target.telegram.telegram_name, target.telegram));
                            }
                            break;
                        // One telegram object is reused for all 32 sends and overwritten between
                        // calls. The receiving handler in this class copies the fields out during
                        // the call, so each send is taken in before the next overwrite.
                        case "etUoWp8DIUVKthvGOm":

                            if (target.targetnode_delegate != null)
                            {
                                for (int deviceIndex = 0; deviceIndex < 32; deviceIndex++)
                                {
                                    ((Telegrams.Loadshare.LoadshareTelegram)target.telegram).LoadshareData = simulator.stLoadshareData_ptr[NodeId.Value - 1, deviceIndex];

                                    target.telegram.Mainlevel_0Based_DeviceID = NodeId.Value - 1;
                                    target.telegram.Sublevel_0Based_DeviceID = deviceIndex;

                                    target.targetnode_delegate(new EmulationBase.Delegatedata(name, target.telegram.telegram_name, target.telegram));
                                }
                            }
                            break;
                        // Sends this node's group row; only the main-level ID is stamped, matching
                        // the receiver's index by main level alone.
                        case "vJZQ1RfQGgZlPdA9tT":
                            if (target.targetnode_delegate != null)
                            {
                                ((Telegrams.Group.GroupTelegram)target.telegram).GroupData = simulator.stGroupData_ptr[NodeId.Value - 1];

                                target.telegram.Mainlevel_0Based_DeviceID = NodeId.Value - 1;

                                target.targetnode_delegate(new EmulationBase.Delegatedata(name, target.telegram.telegram_name, target.telegram));
                            }
                            break;
                        case "M9LLWHCbxc6IkvYiw6":
                            // Only the cd_id node sends LDSS telegrams, and only to targets whose
                            // bit is set in numMC_Mask.
                            if ((target.targetnode_delegate != null) && (NodeId.Value == cd_id))
                            {
                                if (numMC_Mask != 0)
                                {
                                    // Bit targetnode_ID - 1 selects the target. Example: mask 0x5
                                    // has bits 0 and 2 set, so targets with ID 1 and 3 get a
                                    // telegram and ID 2 does not.
                                    if ((numMC_Mask & (1 << (target.targetnode_ID - 1))) != 0)
                                    {
                                        ((Telegrams.Ldss.LdssTelegram)target.telegram).LdssData.StartStopBits = simulator.LDSSData_ptr[target.targetnode_ID - 1].StartStopBits;
                                        ((Telegrams.Ldss.LdssTelegram)target.telegram).LdssData.LDSS_StartStopVisu_Bits1_16 = simulator.LDSSData_ptr[target.targetnode_ID - 1].LDSS_StartStopVisu_Bits1_16;
                                        ((Telegrams.Ldss.LdssTelegram)target.telegram).LdssData.LDSS_StartStopVisu_Bits17_31 = simulator.LDSSData_ptr[target.targetnode_ID - 1].LDSS_StartStopVisu_Bits17_31;

                                        ((Telegrams.Ldss.LdssTelegram)target.telegram).LdssData.Control_Flags = 0;
                                        ((Telegrams.Ldss.LdssTelegram)target.telegram).LdssData.Valid_Data = 0xFFFF;
                                        ((Telegrams.Ldss.LdssTelegram)target.telegram).LdssData.LastMessageReceived = 0xFFFF;

                                        // The receiver stores the payload in its own row whatever
                                        // IDs are stamped, so these IDs mark the sender rather
                                        // than the slot.
                                        target.telegram.Mainlevel_0Based_DeviceID = NodeId.Value - 1;
                                        target.telegram.Sublevel_0Based_DeviceID = SubId.Value - 1;

                                        target.targetnode_delegate(new EmulationBase.Delegatedata(name, target.telegram.telegram_name, target.telegram));
                                    }
                                }
                            }
                            break;
                        case "sbWXrML8g2k3wIeoat":
                            if (target.targetnode_delegate != null)
                            {
                                ((Telegrams.Primary6011.Primary6011Telegram)target.telegram).PrimaryData = simulator.st6011Data_ptr;

                                target.telegram.Mainlevel_0Based_DeviceID = NodeId.Value - 1;
                                target.telegram.Sublevel_0Based_DeviceID = SubId.Value - 1;

                                target.targetnode_delegate(new EmulationBase.Delegatedata(name, target.telegram.telegram_name, target.telegram));
                            }
                            break;
                    }
                }
                // Scans every node of this type, this one included; when several have NodeId equal
                // to cd_id the last one wins, and when none does masterExportPower keeps its
                // previous value.
                foreach (EmulationBase.Node nodeiterator in Nodes.theNodes.Where(candidate => candidate.typename == ResourceStrings.StringTable.enDajrhNLN(6502)))
                {
                    if (((LoadshareNode)nodeiterator).NodeId.Value == cd_id)
                    {
                        this.masterExportPower = ((LoadshareNode)nodeiterator).ExportPower.Value;
                    }
                }
            }

            // external visu-stuff
            if (isRategroup(160))
            {
                // Debug work needs both flags; the view update further down needs only
                // VISUALIZATION.
                if (EmulationBase.MainWindow.DEBUGCONTROL && EmulationBase.MainWindow.VISUALIZATION)
                {
                    string debugCommand = DebugConsole.DEBUG_command;

                    // A pending command is handled once and then cleared below, whether or not it
                    // matched the pattern or a known command word.
                    if (debugCommand != "")
                    {
                        Regex regex_word = new Regex(ResourceStrings.StringTable.enDajrhNLN(18614));
                        if (regex_word.IsMatch(debugCommand))
                        {
                            // Two Replace calls on the same match with different replacement
                            // strings split the input into a command word and its argument.
                            string command = regex_word.Replace(debugCommand, ResourceStrings.StringTable.enDajrhNLN(142));
                            string value = regex_word.Replace(debugCommand, ResourceStrings.StringTable.enDajrhNLN(150));

                            if (command == ResourceStrings.StringTable.enDajrhNLN(18658))
                            {
                                try
                                {
                                    int value_int = Int32.Parse(value);
                                    // The shift count is value_int - 1 because subtraction binds
                                    // tighter than <<, so argument 5 ORs in 0x10; a non-numeric
                                    // argument is swallowed by the catch.
                                    FlagWhichBitAndState.Value = FlagWhichBitAndState.Value | (1 << value_int - 1);
                                }
                                catch { }
                            }
                            else if (command == ResourceStrings.StringTable.enDajrhNLN(5874))
                            {
                                try
                                {
                                    int value_int = Int32.Parse(value);
                                    // Clears the same bit the previous command sets, e.g. argument
                                    // 5 clears 0x10 and leaves the other bits.
                                    FlagWhichBitAndState.Value = FlagWhichBitAndState.Value & ~(1 << value_int - 1);
                                }
                                catch { }
                            }
                            else if (command == ResourceStrings.StringTable.enDajrhNLN(18664))
                            {
                                try
                                {
                                    int value_int = Int32.Parse(value);
                                    // Each entry owns two bits, hence the shift by (n - 1) * 2;
                                    // entries up to 16 go into Bits1To16 and the rest into
                                    // Bits17To31 counted from 17.
                                    if (value_int <= 16)
                                    {
                                        // This command sets the lower bit of the pair and replaces
                                        // the whole word. Example: argument 3 gives 1 << 4 = 16,
                                        // and argument 18 gives 1 << 2 = 4 in Bits17To31.
                                        Bits1To16.Value = 1 << (value_int - 1) * 2;
                                    }
                                    else
                                    {
                                        Bits17To31.Value = 1 << (value_int - 1 - 16) * 2;
                                    }
                                }
                                catch { }
                            }
                            else if (command == ResourceStrings.StringTable.enDajrhNLN(18670))
                            {
                                try
                                {
                                    int value_int = Int32.Parse(value);
                                    if (value_int <= 16)
                                    {
                                        // The upper bit of the pair: argument 3 gives 2 << 4 = 32,
                                        // and again the word is replaced, not ORed.
                                        Bits1To16.Value = 2 << (value_int - 1) * 2;
                                    }
                                    else
                                    {
                                        Bits17To31.Value = 2 << (value_int - 1 - 16) * 2;
                                    }
                                }
                                catch { }
                            }
                        }

                        DebugConsole.DEBUG_command = "";
                    }

                    string debugText = "";
                    // The text is rebuilt from scratch on every run, using the cd_id and masks
                    // from this call.
                    debugText += ResourceStrings.StringTable.enDajrhNLN(18676) + cd_id.ToString() + Environment.NewLine;

                    debugText += ResourceStrings.StringTable.enDajrhNLN(18712) + ToBinaryString(numMC, 16) + Environment.NewLine;
                    debugText += ResourceStrings.StringTable.enDajrhNLN(18736) + ToBinaryString(numMC_Mask, 16) + Environment.NewLine;
                    uint memberBits = 0;

                    // Only NodeId 1 to 8 have a case here; any other NodeId shows a member word of
                    // all zeros.
                    switch (NodeId.Value)
                    {
                        case 1: memberBits = numMainMembers1_Mainlevel_0Based_DeviceID_01; break;
                        case 2: memberBits = numMainMembers1_Mainlevel_0Based_DeviceID_02; break;
                        case 3: memberBits = numMainMembers1_Mainlevel_0Based_DeviceID_03; break;
                        case 4: memberBits = numMainMembers1_Mainlevel_0Based_DeviceID_04; break;
                        case 5: memberBits = numMainMembers1_Mainlevel_0Based_DeviceID_05; break;
                        case 6: memberBits = numMainMembers1_Mainlevel_0Based_DeviceID_06; break;
                        case 7: memberBits = numMainMembers1_Mainlevel_0Based_DeviceID_07; break;
                        case 8: memberBits = numMainMembers1_Mainlevel_0Based_DeviceID_08; break;
                    }
                    debugText += ResourceStrings.StringTable.enDajrhNLN(18782) + ToBinaryString(memberBits, 16) + Environment.NewLine;

                    debugText += ResourceStrings.StringTable.enDajrhNLN(18810) + ToBinaryString((uint)FlagWhichBitAndState.Value, 16) + Environment.NewLine;
                    // Shows the LDSS sender while the countdown set by ReceivedByDelegate is still
                    // running; otherwise an empty line keeps the line count stable.
                    if (ldssMessageCounter > 0)
                    {
                        ldssMessageCounter--;
                        debugText += ResourceStrings.StringTable.enDajrhNLN(18838) + ldssMessageSender.ToString() + Environment.NewLine;
                    }
                    else
                    {
                    debugText += Environment.NewLine;
                    }

                    // Writes only on change, so the console is not updated with identical text on
                    // every run.
                    if (DebugConsole.DEBUG_result != debugText)
                    {
                        DebugConsole.DEBUG_result = debugText;
                    }
                }

                if (EmulationBase.MainWindow.VISUALIZATION)
                {
                    ((UserControlGroupcontroller)theControl).ColorAsGroupMaster(NodeId.Value == cd_id);

                    // Sets the tie breaker closed when another node of this type has this node's
                    // GroupLeaderName as its name and the same SegmentNumber; otherwise the
                    // breaker is set open.
                    if (EmulationBase.Nodes.FreeSegmenting)
                    {
                        string nodename = this.GroupLeaderName;
                        int nodesegment = SegmentNumber.Value;
                        bool result = false;

                        foreach (LoadshareNode node in Nodes.theNodes.Where(candidate => (candidate.name != name) && (candidate.typename == ResourceStrings.StringTable.enDajrhNLN(6502))))
                        {
                            if (nodename == node.name)
                            {
                                if (nodesegment == node.SegmentNumber.Value)
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }

                        // The node group is looked up by this node's own name in theNodes_grouped.
                        List<EmulationBase.Node> group = EmulationBase.Nodes.theNodes_grouped[name];

                        // Only the first node of the resource-string typename in the group is
                        // updated; the loop breaks after one.
                        foreach (DynamicTie node in group.Where(candidate => candidate.typename == ResourceStrings.StringTable.enDajrhNLN(18902)))
                        {
                            node.Breakerstate.Value = result;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines the groups/reduction at this node.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Tuple<List<string>, int> DetermineGroup(bool freeSegmenting)
        {
            // The list always starts with this node's name. Example without free segmenting: this
            // node A has NodeId 3, B (NodeId 5) links to A, and C (NodeId 2) links to B, both with
            // IsGroupLeader true; the result is A, B, C with 2.
            Tuple<List<string>, int> result = new Tuple<List<string>, int>(new List<string>(), this.NodeId.Value);
            result.Item1.Add(name);

            // Free segmenting ignores leader links and collects every node of this type whose
            // SegmentNumber equals this node's.
            if (freeSegmenting == true)
            {
                foreach (EmulationBase.Node node in Nodes.theNodes.Where(candidate => (candidate.typename == ResourceStrings.StringTable.enDajrhNLN(6502))))
                {
                    if (node.name != name)
                    {
                        LoadshareNode node2 = (LoadshareNode)node;
                        if (node2.SegmentNumber.Value == this.SegmentNumber.Value)
                        {
                            result.Item1.Add(node2.name);
                        }
                    }
                }

                // In this branch Item2 is a segment number, not a NodeId; the 40 block only uses
                // Item2 when segmenting is not free.
                result = new Tuple<List<string>, int>(result.Item1, this.SegmentNumber.Value);
            }
            else
            {
                // The first walk goes down the chain: it repeatedly looks for a node that names
                // currentLeader as its leader and has IsGroupLeader set.
                string currentLeader = name;
                bool found = false;

                do
                {
                    found = false;

                    foreach (EmulationBase.Node node in Nodes.theNodes.Where(candidate => (candidate.typename == ResourceStrings.StringTable.enDajrhNLN(6502))))
                    {
                        if (node.name != name)
                        {
                            LoadshareNode member = (LoadshareNode)node;
                            if ((member.GroupLeaderName == currentLeader) &&
                               (member.IsGroupLeader == true))
                            {
                                // A name already listed means a loop; break leaves the foreach
                                // with found still false, which ends the do loop.
                                if (result.Item1.Contains(member.name))
                                {
                                    break;
                                }

                                result.Item1.Add(member.name);
                                if (member.NodeId.Value < result.Item2)
                                {
                                    result = new Tuple<List<string>, int>(result.Item1, member.NodeId.Value);
                                }

                                found = true;
                                currentLeader = member.name;
                                // Only the first node linking to currentLeader is followed, so a
                                // second node linking to the same leader is not collected by this
                                // walk.
                                break;
                            }
                        }
                    }
                } while (found == true);

                // Follows this node's own leader chain upward. The list is scanned again from the
                // start for each next leader, so a leader earlier in the list is found too.
                string leaderName = IsGroupLeader ? GroupLeaderName : "";

                // The second walk starts at this node's own leader only when its IsGroupLeader is
                // set.
                do
                {
                    found = false;

                    foreach (EmulationBase.Node node in Nodes.theNodes.Where(candidate => (candidate.typename == ResourceStrings.StringTable.enDajrhNLN(6502))))
                    {
                        LoadshareNode member = (LoadshareNode)node;

                        // No self-exclusion here; if the chain leads back to a name already in the
                        // list, the Contains check ends the walk.
                        if (member.name == leaderName)
                        {
                            if (result.Item1.Contains(member.name))
                            {
                                break;
                            }

                            result.Item1.Add(member.name);
                            if (member.NodeId.Value < result.Item2)
                            {
                                result = new Tuple<List<string>, int>(result.Item1, member.NodeId.Value);
                            }

                            // Moves to the leader of the node just added, so a node whose
                            // IsGroupLeader is false contributes itself but no further leader
                            // name.
                            leaderName = member.IsGroupLeader ? member.GroupLeaderName : "";
                            found = true;
                            break;
                        }
                    }
                } while (found == true);
            }

            return result;
        }

        /// <summary>
        /// The base setup runs first, then the view gets the same name string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void initVisu(string v, Thickness o)
        {
            base.initVisu(v, o);

            ((UserControlGroupcontroller)this.theControl).name = v;
        }

        /// <summary>
        /// The type test is exact, so a subclass of checkboxWithPics falls into the else branch and
        /// gets the tooltip on the control itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void setTooltip(Control control, string tooltipText)
        {
            if (control.GetType() == typeof(EmulationBase.checkboxWithPics))
            {
                ((EmulationBase.checkboxWithPics)control).theImage.ToolTip = tooltipText;
            }
            else
            {
                control.ToolTip = tooltipText;
            }
        }

        /// <summary>
        /// Emits the least significant bit first: each set bit appends one resource string and each
        /// clear bit another. With value 6 and bitCount 4 the bits come out in the order 0, 1, 1,
        /// 0, and bits at or above bitCount are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string ToBinaryString(UInt32 value, int bitCount)
        {
            string bits = "";

            for (int bit = 0; bit < bitCount; bit++)
            {
                bits += (value & 1) != 0 ? ResourceStrings.StringTable.enDajrhNLN(18896) : ResourceStrings.StringTable.enDajrhNLN(18890);
                value = value >> 1;
            }

            return bits;
        }

        /// <summary>
        /// Asks LDSS_overview for this NodeId with 0 as the second argument and returns its eight
        /// integer outputs in order in a new array; the power and status outputs are dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe int[] GetLdssOverview()
        {
            int ldssValue0;
            int ldssValue1;
            int ldssValue2;
            int ldssValue3;
            int ldssValue4;
            int ldssValue5;
            int ldssValue6;
            int ldssValue7;
            float ldssPower;
            uint ldssStatus;
            int[] overview = new int[8];
            simulator.LDSS_overview(NodeId.Value, 0, &ldssPower, &ldssValue0, &ldssValue1, &ldssValue2, &ldssValue3, &ldssValue4, &ldssValue5, &ldssValue6, &ldssValue7, &ldssStatus);
            overview[0] = ldssValue0;
            overview[1] = ldssValue1;
            overview[2] = ldssValue2;
            overview[3] = ldssValue3;
            overview[4] = ldssValue4;
            overview[5] = ldssValue5;
            overview[6] = ldssValue6;
            overview[7] = ldssValue7;

            return overview;
        }
    }
}
