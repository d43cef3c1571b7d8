/*
 * Sets each public settable string property to "-" by reflection; non-string and get-only
 * properties stay untouched.
 */
using System.Linq;

namespace Valnevia.Swift.Model.Reports.Protocols.DTO;

internal static class FillerHelper
{
	public static void FillStringPropertyWithDash( object target )
	{
		var properties = target.GetType().GetProperties().Where( prop => prop.PropertyType == typeof( string ) && prop.SetMethod != null );

		foreach( var prop in properties )
		{
			prop.SetValue( target, "-" );
		}
	}
}
