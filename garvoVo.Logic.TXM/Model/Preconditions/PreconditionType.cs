/*
 * Kinds of precondition: thirty values from MinRessources (0) to BuildableFieldOnRiverInReach
 * (29). Inserting or reordering members changes the number behind each name, so new kinds belong
 * at the end.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
	[Serializable]
	public enum PreconditionType
	{
		MinRessources,
		MaxRessources,
		FieldColorInReach,
		OwnFieldInReach,
		CanBuildBridge,
		PriestSlotLeft,
		FactionColorAvailaible,
		NoNeighborToHouse,
		AvailableMiracle,
		ShovelLeftToUpgrade,
		CurrentPhase,
		OwnFieldLeft,
		AffordTeleportAndHouse,
		OwnFieldInTeleportRange,
		FreeDirectNeighborField,
		CanAffordHouse,
		BoatUpdateLeft,
		CanIncreaseCult,
		MinScore,
		FieldWithNeighborInReach,
		FieldWithoutNeighborInReach,
		DontHaveSpecialAbility,
		CanAffordShovelOrHouse,
		EmptyFieldInreach,
		PlacementSpecialAbilityLeft,
		FactionType,
		MermaidCityConnection,
		ColorFromOtherPlayerTotalCost,
		LogicalOr,
		BuildableFieldOnRiverInReach
	}
}
