/*
 * Emulates one generator set as a network node whose parameters are bound to a Genset user control
 * and fed into an EG3000XT load-share simulator. The constructor registers every parameter field
 * and creates the simulator. ReceivedByDelegate takes incoming telegrams and stores the measured
 * active power, peer load-share records and this device's LDSS start/stop bit in fields that
 * execute later reads. execute runs in rate groups 40, 80 and 160: it sends an analog load
 * telegram, runs breaker, delay and running-time logic, pushes fast, normal and slow load-share
 * data into the simulator, sends this device's t5027 record, and colours the GUI from
 * GetVisualState.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using sim_EG3000XT;

namespace EmulationBase
{
	class Genset : Node
	{
		/// <summary>
		/// Seconds the breaker has been closed, counted in 0.08 s steps and reset to 0 whenever
		/// input_Close is false.
		/// </summary>
		double tRunningTime = 0;
		/// <summary>
		/// Set only by a t6011 telegram from this device's bit in LDSS_StartStop_Bits, and kept
		/// until the next t6011 arrives.
		/// </summary>
		bool bLdssStartRequest = false;
		/// <summary>
		/// Seconds a start request has been pending; it is cleared as soon as the request drops, so
		/// an interrupted request starts counting again from zero.
		/// </summary>
		double tStartDelay = 0;
		double tStopDelay = 0;

		// ### parameters

		// device
		para_string   IPAddress = null;
		para_int      DeviceNumber;

		para_double   ShareNominalLoad_p;
		para_bool     ClosedLoopControl;
		para_int      MinimumRunningTime_p;
		para_double   ActivePower_p;
		para_double   ReactivePower_p;

		// fast loadshare data
		para_int      VarftMode;
		para_bool     input_BreakerPos;
		para_bool     input_Running;
		para_bool     input_Close;
		para_bool     input_Open;
		para_bool     input_Reset;
		para_bool     input_Spare1;
		para_bool     input_Spare2;
		para_bool     Alarm;
		para_bool     Inhibit;
		para_bool     FastSpare;

		// normal loadshare data
		para_double   GenActivePower_W;
		para_double   GenReactivePower_var;
		para_int      NominalVoltage;
		para_int      NominalFrequency;
		para_int      NumberOfPhases;
		para_bool     closeNotOpen;
		para_int      ModeAtStart;
		para_bool     NormalFlag01;
		para_bool     NormalFlag02;
		para_bool     NormalFlag03;
		para_bool     NormalFlag04;
		para_bool     NormalFlag05;
		para_bool     NormalFlag06;
		para_bool     NormalFlag07;
		para_bool     NormalFlag08;
		para_bool     NormalFlag09;
		para_bool     NormalFlag10;
		para_bool     NormalFlag11;
		para_bool     NormalFlag12;
		para_bool     NormalFlag13;
		para_bool     NormalFlag14;
		para_bool     NormalFlag15;
		para_bool     NormalFlag16;
		para_bool     NormalFlag17;
		para_bool     NormalFlag18;
		para_bool     MinimumRunningTimeActive;

		// slow loadshare data
		para_double   NominalLoad_p;
		para_double   ApparentPower;
		para_double   RunningHours;
		para_int      EngineType;
		para_int      Priority;
		para_int      SynchroGroup;
		para_int      UnbalancedLoadMode;
		para_int      HoursMaintenance;
		para_int      HoursMaintenanceSum;
		para_bool     GenerationFree;
		para_bool     GenerationBlocked;
		para_bool     ReactivePowerFree;
		para_bool     ReactivePowerBlocked;
		para_bool     VarftPIDProNewton;
		para_bool     VarftPIDPro;
		para_bool     VarftPIDTunControl_P;

		// EG3000XT
		private Eg3000Simulator EG3000XT;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Genset() // constructor
		{
			// fill GUI

			theControl = new UserControlGenset();
			// Each PARAMETER_ call registers a field by ref under a string name, together with a
			// control on UserControlGenset or null where no control is given.
			PARAMETER_STRI("IPAddress", ref IPAddress, null);
			PARAMETER_INTE("DeviceNumber", ref DeviceNumber, (theControl as UserControlGenset).numericUpDownNodeId);

			PARAMETER_DOUB("ShareNominalLoad_p", ref ShareNominalLoad_p, null);
			PARAMETER_BOOL("ClosedLoopControl", ref ClosedLoopControl, (theControl as UserControlGenset).checkboxWithPicsLDSS);
			PARAMETER_INTE("MinimumRunningTime_p", ref MinimumRunningTime_p, (theControl as UserControlGenset).numericUpDownMinimumRunningTime);
			PARAMETER_DOUB("ActivePower_p", ref ActivePower_p, null);
			PARAMETER_DOUB("ReactivePower_p", ref ReactivePower_p, null);

			PARAMETER_INTE("VarftMode", ref VarftMode, null);

			PARAMETER_BOOL("input_BreakerPos", ref input_BreakerPos, null);
			PARAMETER_BOOL("input_Running", ref input_Running, null);
			PARAMETER_BOOL("input_Close", ref input_Close, (theControl as UserControlGenset).checkboxWithPicsBreakerstate);
			PARAMETER_BOOL("input_Open", ref input_Open, null);
			PARAMETER_BOOL("input_Reset", ref input_Reset, null);
			PARAMETER_BOOL("input_Spare1", ref input_Spare1, null);
			PARAMETER_BOOL("input_Spare2", ref input_Spare2, null);

			PARAMETER_BOOL("Alarm", ref Alarm, (theControl as UserControlGenset).checkboxWithPicsAlarm);
			PARAMETER_BOOL("Inhibit", ref Inhibit, null);
			PARAMETER_BOOL("FastSpare", ref FastSpare, null);

			// GenActivePower_W is registered under the name lineToLineVoltage_p, and
			// GenReactivePower_var under lineNeutralVoltage_p, so name-based lookups of these two
			// must use those strings.
			PARAMETER_DOUB("lineToLineVoltage_p", ref GenActivePower_W, (theControl as UserControlGenset).ScaledDoubleGenActiveP_W);
			PARAMETER_DOUB("lineNeutralVoltage_p", ref GenReactivePower_var, null);
			PARAMETER_INTE("NominalVoltage", ref NominalVoltage, null);
			PARAMETER_INTE("NominalFrequency", ref NominalFrequency, null);
			PARAMETER_INTE("NumberOfPhases", ref NumberOfPhases, null);
			PARAMETER_BOOL("closeNotOpen", ref closeNotOpen, (theControl as UserControlGenset).checkboxWithPicsAutomode);
			PARAMETER_INTE("ModeAtStart", ref ModeAtStart, null);

			PARAMETER_BOOL("NormalFlag01", ref NormalFlag01, null);
			PARAMETER_BOOL("NormalFlag02", ref NormalFlag02, null);
			PARAMETER_BOOL("NormalFlag03", ref NormalFlag03, null);
			PARAMETER_BOOL("NormalFlag04", ref NormalFlag04, null);
			PARAMETER_BOOL("NormalFlag05", ref NormalFlag05, null);
			PARAMETER_BOOL("NormalFlag06", ref NormalFlag06, null);
			PARAMETER_BOOL("NormalFlag07", ref NormalFlag07, null);
			PARAMETER_BOOL("NormalFlag08", ref NormalFlag08, null);
			PARAMETER_BOOL("NormalFlag09", ref NormalFlag09, null);
			PARAMETER_BOOL("NormalFlag10", ref NormalFlag10, null);
			PARAMETER_BOOL("NormalFlag11", ref NormalFlag11, null);
			PARAMETER_BOOL("NormalFlag12", ref NormalFlag12, null);
			PARAMETER_BOOL("NormalFlag13", ref NormalFlag13, null);
			PARAMETER_BOOL("NormalFlag14", ref NormalFlag14, null);
			PARAMETER_BOOL("NormalFlag15", ref NormalFlag15, null);
			PARAMETER_BOOL("NormalFlag16", ref NormalFlag16, null);
			PARAMETER_BOOL("NormalFlag17", ref NormalFlag17, null);
			PARAMETER_BOOL("NormalFlag18", ref NormalFlag18, null);
			PARAMETER_BOOL("MinimumRunningTimeActive", ref MinimumRunningTimeActive, null);

			PARAMETER_DOUB("NominalLoad_p", ref NominalLoad_p, (theControl as UserControlGenset).numericUpDownNominalLoad);
			PARAMETER_DOUB("ApparentPower", ref ApparentPower, null);
			PARAMETER_DOUB("RunningHours", ref RunningHours, (theControl as UserControlGenset).numericUpDownRunningHours);
			PARAMETER_INTE("EngineType", ref EngineType, null);

			PARAMETER_INTE("Priority", ref Priority, (theControl as UserControlGenset).numericUpDownPriorityLdss);
			PARAMETER_INTE("SynchroGroup", ref SynchroGroup, null);
			PARAMETER_INTE("UnbalancedLoadMode", ref UnbalancedLoadMode, null);
			PARAMETER_INTE("HoursMaintenance", ref HoursMaintenance, (theControl as UserControlGenset).numericUpDownHoursMaintenance);
			PARAMETER_INTE("HoursMaintenanceSum", ref HoursMaintenanceSum, null);
			PARAMETER_BOOL("GenerationFree", ref GenerationFree, null);
			PARAMETER_BOOL("GenerationBlocked", ref GenerationBlocked, null);
			PARAMETER_BOOL("ReactivePowerFree", ref ReactivePowerFree, null);
			PARAMETER_BOOL("ReactivePowerBlocked", ref ReactivePowerBlocked, null);
			PARAMETER_BOOL("VarftPIDProNewton", ref VarftPIDProNewton, null);
			PARAMETER_BOOL("VarftPIDPro", ref VarftPIDPro, null);
			PARAMETER_BOOL("VarftPIDTunControl_P", ref VarftPIDTunControl_P, null);

			// Created after all parameters are registered; execute and ReceivedByDelegate both use
			// this one instance, and it holds the load-share table.
			EG3000XT = new Eg3000Simulator();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override Delegatedata ReceivedByDelegate(Delegatedata e)
		{
			// Never assigned, so the method always returns null whichever telegram arrives.
			Delegatedata retData = null;
			switch (e.telegram_name)
			{
				case "t5018":
					if (e.telegram != null)
					{
						var telegram = e.telegram as PowerTelegrams.RealValueTelegram;
						// used to get the real genset active power
						GenActivePower_W.Value = telegram.RealValue * 1000; // in kW -> in W
					}
					break;
				case "t5027":
					if (e.telegram != null)
					{
						var telegram = e.telegram as LoadSharingTelegrams.LoadshareTelegram;
						// used for loadshare
						EG3000XT.stLoadshareData_ptr[0, e.telegram.Sublevel_0Based_DeviceID] = telegram.loadshareData;
					}
					break;
				case "t5036":
					if (e.telegram != null)
					{
					}
					break;
				case "t6011":
					if (e.telegram != null)
					{
						sim_GC3000XT.t6011Data telegram = (e.telegram as Telegrams.Primary6011.Primary6011Telegram).PrimaryData;
						// DeviceNumber is 1-based, so device 1 tests bit 0 and device 5 tests bit
						// 4 (mask 16).
						int deviceBit = 1 << (DeviceNumber.Value - 1);
						// start/stop request of the LDSS for this device
						bLdssStartRequest = ((telegram.LDSS_StartStop_Bits & deviceBit) != 0);

						if (MainWindow.VISUALIZATION)
						{
							// two bits per device: 1 = start wish, 2 = stop wish
							uint visuBits = DeviceNumber.Value <= 16 ? telegram.LDSS_StartStopVisu_Bits1_16 : telegram.LDSS_StartStopVisu_Bits17_31;
							int bitOffset = DeviceNumber.Value <= 16 ? 0 : 16;
							// Masking with 3 keeps both bits; the value 3 falls into the default
							// case and shows DONTCARE.
							uint wish = (visuBits >> ((DeviceNumber.Value - 1 - bitOffset) * 2)) & 3u;
							switch (wish)
							{
								case 1:
									(theControl as UserControlGenset).Wish = (int)eWish.START;
									break;
								case 2:
									(theControl as UserControlGenset).Wish = (int)eWish.STOP;
									break;
								default:
									(theControl as UserControlGenset).Wish = (int)eWish.DONTCARE;
									break;
							}
						}
					}
					break;
				default:
					break;
			}
			return retData;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override unsafe void execute()
		{
			base.execute();
			// Publishes the breaker-dependent load scaling to every t0080 target; while the
			// breaker is open, the scale factor is 0 and the telegram is disabled.
			if (isRategroup(40))
			{
				foreach (var thetarget in targets)
				{
					switch (thetarget.telegram.telegram_name)
					{
						case "t0080":
							{
								var telegram = thetarget.telegram as Telegrams2.AnalogTelegram;
								telegram.Label = name;

								telegram.ScaleFactor = input_Close.Value ? NominalLoad_p.Value : 0;
								telegram.Offset = ShareNominalLoad_p.Value;
								telegram.IsEnabled = input_Close.Value;

								if (thetarget.targetnode_delegate != null)
								{
									thetarget.targetnode_delegate(new Delegatedata(name,
										thetarget.telegram.telegram_name, thetarget.telegram));
								}
							}
							break;
						default: break;
					}
				}
			}
			if (isRategroup(80))
			{
				double cycleTime = 0.08;	// 80 ms rate group

				// scale the measured active/reactive power to percent of nominal active/apparent power
				ActivePower_p.Value = GenActivePower_W.Value / 1000.0 / NominalLoad_p.Value * 100.0;
				ReactivePower_p.Value = GenReactivePower_var.Value / 1000.0 / ApparentPower.Value * 100.0;

				// An alarm drops automatic mode, and leaving automatic mode opens the breaker;
				// this has to happen before the LDSS block, which runs only in automatic mode.
				if (Alarm.Value)
					closeNotOpen.Value = false;
				if (!closeNotOpen.Value)
					input_Close.Value = false;

				// start/stop by LDSS with start and stop delay
				if (ClosedLoopControl.Value && closeNotOpen.Value)
				{
					// With the 0.08 s step, a STARTTIME of 1 would take 13 ticks to reach 1.04,
					// and the breaker would close on the 14th tick (about 1.1 s).
					if (bLdssStartRequest)
					{
						tStopDelay = 0;
						if (tStartDelay < MainWindow.STARTTIME)
							tStartDelay += cycleTime;
						else
						{
							input_BreakerPos.Value = true;
							input_Close.Value = true;
							NormalFlag01.Value = true;
						}
					}
					else
					{
						// Clearing the start timer here means a request that drops before its
						// delay has run out closes nothing, and the stop delay is timed in the
						// same way.
						tStartDelay = 0;
						if (tStopDelay < MainWindow.STOPTIME)
							tStopDelay += cycleTime;
						else
						{
							input_BreakerPos.Value = false;
							input_Close.Value = false;
							NormalFlag01.Value = false;
						}
					}
				}

				// Inhibit is raised only while LDSS control and automatic mode are both on.
				Inhibit.Value = ClosedLoopControl.Value & closeNotOpen.Value;
				// These signals follow input_Close after the delay logic, so the breaker position
				// and running feedback always match the final close state of this tick.
				input_BreakerPos.Value = input_Close.Value;
				input_Running.Value = input_Close.Value;
				NormalFlag04.Value = input_Close.Value;
				NormalFlag05.Value = input_Close.Value;

				// minimum running time
				if (input_Close.Value)
				{
					// MinimumRunningTime_p is compared with seconds, so a value of 10 keeps the
					// flag true for about 125 ticks of 0.08 s after closing.
					if (tRunningTime < MinimumRunningTime_p.Value)
					{
						tRunningTime += cycleTime;
						MinimumRunningTimeActive.Value = true;
					}
					else
					{
						MinimumRunningTimeActive.Value = false;
					}
				}
				else
				{
					tRunningTime = 0;
					MinimumRunningTimeActive.Value = false;
				}

				// All three simulator calls write into the same result and status locals, and the
				// normal and fast calls share fastInfo, so each call overwrites what the one
				// before it wrote.
				float result = 0f;
				int status = 0;
				uint slowInfo = 0u;
				uint fastInfo = 0u;

				// The unsafe pointer arguments are why execute is marked unsafe; the fast call
				// gets the percent values, while the normal call below gets the raw W and var
				// values.
				EG3000XT.Set6000LSFast(ActivePower_p.Value, ReactivePower_p.Value, 1, DeviceNumber.Value, VarftMode.Value,
					input_BreakerPos.Value ? 1u : 0u, input_Running.Value ? 1u : 0u, input_Close.Value ? 1u : 0u,
					input_Open.Value ? 1u : 0u, input_Reset.Value ? 1u : 0u, input_Spare1.Value ? 1u : 0u,
					input_Spare2.Value ? 1u : 0u, Alarm.Value ? 1u : 0u, Inhibit.Value ? 1u : 0u,
					FastSpare.Value ? 1u : 0u, &result, &status, &fastInfo);

				EG3000XT.Set6000LSNormal(GenActivePower_W.Value, GenReactivePower_var.Value, 1, DeviceNumber.Value,
					NominalVoltage.Value, NominalFrequency.Value, NumberOfPhases.Value, closeNotOpen.Value ? 3 : 1, ModeAtStart.Value,
					NormalFlag01.Value ? 1u : 0u, NormalFlag02.Value ? 1u : 0u, NormalFlag03.Value ? 1u : 0u,
					NormalFlag04.Value ? 1u : 0u, NormalFlag05.Value ? 1u : 0u, NormalFlag06.Value ? 1u : 0u,
					NormalFlag07.Value ? 1u : 0u, NormalFlag08.Value ? 1u : 0u, NormalFlag09.Value ? 1u : 0u,
					NormalFlag10.Value ? 1u : 0u, NormalFlag11.Value ? 1u : 0u, NormalFlag12.Value ? 1u : 0u,
					NormalFlag13.Value ? 1u : 0u, NormalFlag14.Value ? 1u : 0u, NormalFlag15.Value ? 1u : 0u,
					NormalFlag16.Value ? 1u : 0u, NormalFlag17.Value ? 1u : 0u, NormalFlag18.Value ? 1u : 0u,
					MinimumRunningTimeActive.Value ? 1u : 0u, 0u, &result, &status, &fastInfo);

				EG3000XT.Set6000LSSlow(NominalLoad_p.Value, ApparentPower.Value, RunningHours.Value, 1, DeviceNumber.Value,
					EngineType.Value, Priority.Value, SynchroGroup.Value, UnbalancedLoadMode.Value, HoursMaintenance.Value,
					HoursMaintenanceSum.Value,
					GenerationFree.Value ? 1u : 0u, GenerationBlocked.Value ? 1u : 0u, ReactivePowerFree.Value ? 1u : 0u,
					ReactivePowerBlocked.Value ? 1u : 0u, VarftPIDProNewton.Value ? 1u : 0u, VarftPIDPro.Value ? 1u : 0u,
					VarftPIDTunControl_P.Value ? 1u : 0u, &result, &status, &slowInfo);

				foreach (var thetarget in targets)
				{
					switch (thetarget.telegram.telegram_name)
					{
						case "t5027":
							{
								// Outgoing telegrams always use main level 0, matching the row-0
								// slots used when t5027 is received.
								thetarget.telegram.Mainlevel_0Based_DeviceID = 0;
								// Outgoing load-share data is taken from the controller's slot for
								// DeviceNumber. That slot is 0-based, so DeviceNumber must be at
								// least 1.
								thetarget.telegram.Sublevel_0Based_DeviceID = Parameters.Get_int_fromName("DeviceNumber") - 1;
								(thetarget.telegram as LoadSharingTelegrams.LoadshareTelegram).loadshareData =
									EG3000XT.stLoadshareData_ptr[0, Parameters.Get_int_fromName("DeviceNumber") - 1];

								// Delivery happens only when a target delegate is attached;
								// otherwise the telegram is filled but not sent.
								if (thetarget.targetnode_delegate != null)
								{
									thetarget.targetnode_delegate(new Delegatedata(name,
										thetarget.telegram.telegram_name, thetarget.telegram));
								}
							}
							break;
						default: break;
					}
				}
			}
			// Only the 160 group redraws the GUI, and only when visualization is on, which keeps
			// brush updates at the slowest rate.
			if (isRategroup(160) && MainWindow.VISUALIZATION)
			{
				// Visualization of GE in GUI
				(theControl as UserControlGenset).MainGrid.Background = GensetStateVisu.GensetColors[GetVisualState()];
				(theControl as UserControlGenset).ColorAsCounting(MinimumRunningTimeActive.Value);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public GensetStateVisu.States GetVisualState()
		{
			if (Alarm.Value)
				return GensetStateVisu.States.StoppingAlarm;
			// Without LDSS control, manual mode and an open breaker both show NoLdssNotRunning.
			if (!ClosedLoopControl.Value)
			{
				if (!closeNotOpen.Value)
					return GensetStateVisu.States.NoLdssNotRunning;
				if (input_Close.Value)
					return GensetStateVisu.States.NoLdssRunning;
				return GensetStateVisu.States.NoLdssNotRunning;
			}
			// With LDSS control on but automatic mode off, the state is reported as
			// NoLdssNotRunning instead of an LDSS state.
			if (!closeNotOpen.Value)
				return GensetStateVisu.States.NoLdssNotRunning;
			if (input_Close.Value)
				return GensetStateVisu.States.LdssRunning;
			return GensetStateVisu.States.LdssNotRunning;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void initVisu(string text, System.Windows.Thickness thickness)
		{
			// The base class handles the general setup first; the text then also becomes the name
			// on the genset control.
			base.initVisu(text, thickness);
			(theControl as UserControlGenset).name = text;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void setTooltip(Control mycontrol, string t)
		{
			// The exact type check means a subclass of checkboxWithPics takes the else branch and
			// gets the tooltip on the control itself, not on its image.
			if (mycontrol.GetType() == typeof(checkboxWithPics))
				(mycontrol as checkboxWithPics).theImage.ToolTip = t;
			else
				mycontrol.ToolTip = t;
		}
	}
	//---------------------------------------------------------------

	public static class GensetStateVisu
	{
		/// <summary>
		/// The order of these values is the order the dictionary below lists, and GetVisualState
		/// returns only these five values.
		/// </summary>
		public enum States { NoLdssNotRunning, NoLdssRunning, LdssNotRunning, LdssRunning, StoppingAlarm };

		/// <summary>
		/// One shared static brush per state, used by every Genset instance.
		/// </summary>
		public static Dictionary<States, Brush> GensetColors = new Dictionary<States, Brush>()
		{
							{States.NoLdssNotRunning, new SolidColorBrush(Colors.Gray)},
							{States.NoLdssRunning, new SolidColorBrush(Colors.RoyalBlue) },
							{States.LdssNotRunning, new SolidColorBrush(Colors.LightGoldenrodYellow) },
							{States.LdssRunning, new SolidColorBrush(Colors.LightGreen) },
							{States.StoppingAlarm, new SolidColorBrush(Colors.Red) }
		};
	}
}
