/*
 * Action data with one integer cost, NewCost, which Copy transfers and SameOwnData compares.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Sets the building power a city needs.
    /// </summary>
    [Serializable]
    public class ChangeCityCostAction : TXMActionBase
    {
        public ChangeCityCostAction()
        {
            // Setting Type here ties new instances to the ChangeCityCost case of CopyAction and to
            // the type check in SameData.
            Type = ActionType.ChangeCityCost;
        }

        public int NewCost { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            ChangeCityCostAction source = (ChangeCityCostAction)action;
            return new ChangeCityCostAction()
            {
                NewCost = source.NewCost
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            ChangeCityCostAction o = (ChangeCityCostAction)other;
            return NewCost == o.NewCost;
        }
    }
}
