using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Amount score for each shipping level. It is an EarnScorePerRessourceAction, as every scroll pass action is read as one.
    /// </summary>
    [Serializable]
    public class EarnScorePerShipLevelAction : EarnScorePerRessourceAction
    {
        public EarnScorePerShipLevelAction()
        {
            Type = ActionType.EarnScorePerShipLevel;
        }

        public static new TXMActionBase Copy(TXMActionBase action)
        {
            EarnScorePerShipLevelAction source = (EarnScorePerShipLevelAction)action;
            return new EarnScorePerShipLevelAction()
            {
                RessourceType = source.RessourceType,
                Amount = source.Amount,
                IncomeSource = source.IncomeSource
            };
        }
    }
}
