/*
 * Returns "Robin" for WINNER and "5" for NUM PLAYERS, and null for any other parameter name.
 */
using UnityEngine;

namespace I2.Loc
{
	public class GlobalParametersExample : RegisterGlobalParameters
	{
		public override string GetParameterValue( string ParamName )
		{
			if (ParamName == "WINNER")
				return "Robin";

			if (ParamName == "NUM PLAYERS")
				return 5.ToString();

			return null;
		}
	}
}
