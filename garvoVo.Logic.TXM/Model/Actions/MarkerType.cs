/*
 * Marker kinds for actions; None is zero and therefore the default.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
	[Serializable]
	public enum MarkerType
	{
		None,
		ScrollAction,
		MiracleAction,
		FactionAction,
	}
}
