using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Asks for a colour the player may build on from now on.
    /// </summary>
    [Serializable]
    public class AddPlacementSpecialAbilityAction : TXMActionBase
    {
        public AddPlacementSpecialAbilityAction()
        {
            Type = ActionType.AddPlacementSpecialAbility;
        }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            return new AddPlacementSpecialAbilityAction();
        }
    }
}
