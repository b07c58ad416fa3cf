/*
 * Lists the game phases; VulcanCultureColorPicking is zero and the default, and values follow
 * declaration order.
 */
using System;
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.Logic.TXM.Model
{
	[Serializable]
	public enum GamePhases
	{
		VulcanCultureColorPicking,
		FirstBuildingPlacement,
		EndofRound,
		BeforeFirstRound,
		AfterFactionChoice,
		AfterPassing,
		End,
		FirstScrollSelection,
		Income,
		Action,
		FactionSelection,
	}
}
