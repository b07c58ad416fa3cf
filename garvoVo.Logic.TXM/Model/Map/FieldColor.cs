/*
 * Terrain colors; Desert is zero and the default, and None comes last at eleven.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Map
{
	[Serializable]
	public enum FieldColor
	{
		Desert,
		Fields,
		Swamp,
		Lake,
		Forest,
		Mountain,
		Wasteland,
		River,
		Ice,
		Volcano,
		Colorless,
		None,
	}
}
