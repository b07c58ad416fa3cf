/*
 * Map variants; an unset MapType is Even, which has value zero.
 */
using System;

namespace garvoVo.Logic.TXM.EmbeddedMaps
{
	[Serializable]
	public enum MapType
	{
		Even,
		Uneven
	}
}
