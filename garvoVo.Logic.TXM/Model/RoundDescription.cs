/*
 * Groups the per-action scratch values of the rules engine in one serializable object. Clear
 * returns them to their starting values between actions. ValueCopy writes every value into another
 * instance, filling the target's existing queue and cost table instead of handing over these
 * references. CurrentPlayerID is the one value that outlives Clear. Neither method replaces a
 * collection, so code holding one sees each reset and copy.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;

namespace garvoVo.Logic.TXM.Model
{
    /// <summary>
    /// The state of the action being resolved: the queue, the action that waits for a reply, the
    /// reply itself and the scratch values of the rules. ActionToComplete is null when no reply is
    /// awaited.
    /// </summary>
    [Serializable]
    public class RoundDescription
    {
        public List<TXMActionBase> EnqueuedActions { get; set; } = new List<TXMActionBase>();
        public TXMActionBase ActionToComplete { get; set; }
        public Guid CurrentPlayerID { get; set; }
        public ReplyType ReplyType { get; set; }
        public FieldColor SelectedColor { get; set; } = FieldColor.None;
        public int SelectedInteger { get; set; }
        public int SelectedInteger2 { get; set; }
        public bool SelectedBool { get; set; }
        public RessourceType SelectedRessource { get; set; }
        public FactionType SelectedFaction { get; set; } = FactionType.None;
        public Dictionary<RessourceType, int> AdditionalActionCost { get; set; } = new Dictionary<RessourceType, int>();
        public bool AlreadyGettingMana { get; set; }
        public bool CanAffordShovel { get; set; }
        public bool DontEnd { get; set; }
        public bool IsTeleporting { get; set; }
        public int ShovelUsed { get; set; }

        /// <summary>
        /// Resets everything that belongs to one action. CurrentPlayerID stays.
        /// </summary>
        public void Clear()
        {
            // The queue and the cost table are emptied in place rather than replaced, so a
            // reference held to EnqueuedActions or AdditionalActionCost stays live and sees the
            // reset.
            EnqueuedActions.Clear();
            ActionToComplete = null;
            ReplyType = ReplyType.None;
            SelectedColor = FieldColor.None;
            SelectedInteger = 0;
            SelectedInteger2 = 0;
            SelectedBool = false;
            // No None value is used for the resource; a cleared description holds Coin.
            SelectedRessource = RessourceType.Coin;
            SelectedFaction = FactionType.None;
            AdditionalActionCost.Clear();
            AlreadyGettingMana = false;
            CanAffordShovel = false;
            DontEnd = false;
            IsTeleporting = false;
            ShovelUsed = 0;
        }

        /// <summary>
        /// Copies every value, CurrentPlayerID included. The target's list and dictionary must
        /// already exist because they are filled, not assigned; a target made with new has them
        /// from its initializers.
        /// </summary>
        public void ValueCopy(RoundDescription target)
        {
            Player.CopyActions(EnqueuedActions, target.EnqueuedActions);
            // The pending action goes through CopyAction instead of being assigned, and a null
            // pending action is passed to it as well.
            target.ActionToComplete = TXMActionBase.CopyAction(ActionToComplete);
            target.CurrentPlayerID = CurrentPlayerID;
            target.ReplyType = ReplyType;
            target.SelectedColor = SelectedColor;
            target.SelectedInteger = SelectedInteger;
            target.SelectedInteger2 = SelectedInteger2;
            target.SelectedBool = SelectedBool;
            target.SelectedRessource = SelectedRessource;
            target.SelectedFaction = SelectedFaction;
            Player.CopyDict(AdditionalActionCost, target.AdditionalActionCost);
            target.AlreadyGettingMana = AlreadyGettingMana;
            target.CanAffordShovel = CanAffordShovel;
            target.DontEnd = DontEnd;
            target.IsTeleporting = IsTeleporting;
            target.ShovelUsed = ShovelUsed;
        }
    }
}
