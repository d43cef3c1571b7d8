/*
 * Command kinds with explicit numeric codes; GetCommandDefinition passes the code as the object id
 * when looking up a definition, and IsCommandSupport compares it against definition IDs.
 */
using System;

namespace Valnevia.Commands
{
	public enum CommandType
	{
		None,
		Cancel = 700003,
		InitializeQuery = 700004,
		QueryNetMap = 700005,
		TurnItOn = 700007,
		TurnItOff = 700008,
		QueryCurrentData = 700010,
		/// <summary>
		/// Has no explicit value, so SyncTime follows QueryCurrentData as 700011.
		/// </summary>
		SyncTime,
		QueryEventsLog = 700012,
		QueryEventsLogByInterval = 700013,
		QueryByInterval = 700015,
		TurnOnDaylightSaving = 700016,
		TurnOffDaylightSaving = 700017,
		QueryRawDataByInterval = 700018,
		ShiftTime = 700020,
		QueryTime = 700021,
		/// <summary>
		/// Members are not in code order: ExecuteCommandLineWithoutResult is 700026 and
		/// ExecuteCommandLine is 700025, so casts and lookups must rely on the value and not on the
		/// position.
		/// </summary>
		ExecuteCommandLineWithoutResult = 700026,
		ExecuteCommandLine = 700025,
		SendFile = 700023,
		ReceiveFile = 700024,
		RemoveFile = 700029,
		/// <summary>
		/// Takes the value after RemoveFile, which is 700030.
		/// </summary>
		SwiftCommand,
		StartConfigSession = 700032,
		CommandSequence = 710007,
		WriteParameter = 700036,
		ReadParameter = 700035,
		QueryCurrentDataRay = 700037,
		SendCommandTu = 700038,
		GetOscList = 700039,
		/// <summary>
		/// Marked obsolete in favour of GetOscByTime, the type that GetOscCommand uses.
		/// </summary>
		[Obsolete("Используейте GetOscByTime")]
		GetOsc = 700041,
		GetOscByTime = 700063,
		StartOsc = 700043,
		QueryMissingDataByInterval = 700044,
		SendSystemTime = 700045,
		SendSetups = 700046,
		TurnOnTelecontrolMode = 700047,
		TurnOffTelecontrolMode = 700048,
		SetTimeZone = 700049,
		Ack = 700050,
		SwitchPollChannel = 700051,
		SendTISetups = 700052,
		SendTIISetups = 700053,
		SendTITSetups = 700054,
		SendTSSetups = 700055,
		SendTUSetups = 700056,
		SendCPSetups = 700057,
		ResetQueue = 700058,
		Auth = 700059,
		SendModulesSetups = 700062,
		SendIUSetups = 700064,
		FakeHolesKiller = 709999,
		FakeChangeChannel = 710008,
		CIM_TurnTuOn = 130103,
		CIM_TurnTuOff = 130104,
		CIM_ShiftRegulatorOneStepUp = 130105,
		CIM_ShiftRegulatorOneStepDown = 130106,
		CIM_Ack = 130240,

		// CIM open and close commands follow the discrete commands (130102-130106).
		MDCommand_Cim_Open = 130107,
		MDCommand_Cim_Close = 130108,
		// Device commands named by the CIM command mapping and the relay/command reset choice.
		MDCommand_Light_TurnOn = 700065,
		CmdRelayResetAndWait = 700066,
		CmdCommandResetAndWait = 700067
	}
}
