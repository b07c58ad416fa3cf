/*
 * Twenty factions, then None at 20, so default(FactionType) is Auren and not None; test against
 * None explicitly.
 */
using System;
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.Logic.TXM.Model
{
	[Serializable]
	public enum FactionType
	{
		Auren,
		Witches,
		Alchemists,
		Darklings,
		Halflings,
		Cultists,
		Engineers,
		Dwarves,
		Mermaids,
		Swarmlings,
		ChaosMagicians,
		Giants,
		Fakirs,
		Nomads,
		IceMaidens,
		Yetis,
		Dragonlords,
		Acolytes,
		Riverwalkers,
		Shapeshifters,
		None
	}
}
