/*
 * Profile codes: Profile1 is 0, DayProfile is 2, and MonthProfile follows as 3.
 */
namespace Valnevia.Commands
{
	internal enum CommandProfileType
	{
		Profile1,
		DayProfile = 2,
		MonthProfile
	}
}
