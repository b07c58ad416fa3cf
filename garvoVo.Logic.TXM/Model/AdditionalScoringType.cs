/*
 * Extra scoring variants; None is zero, so an unset value means no extra scoring.
 */
namespace garvoVo.Logic.TXM.Model
{
	public enum AdditionalScoringType
	{
		None,
		BiggestDistance,
		SanctuaryCastleDistance,
		Outposts,
		Settlements,
	}
}
