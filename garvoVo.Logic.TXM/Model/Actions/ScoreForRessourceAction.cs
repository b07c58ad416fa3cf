/*
 * Action data with a resource type, a required amount and a score gain; Copy carries all three
 * over, and SameOwnData requires all three to match.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// GainedScore for every whole RequiredAmout of RessourceType held. RequiredAmout must not be 0.
    /// </summary>
    [Serializable]
    public class ScoreForRessourceAction : TXMActionBase
    {
        public ScoreForRessourceAction()
        {
            Type = ActionType.ScoreForRessource;
        }

        public RessourceType RessourceType { get; set; }
        /// <summary>
        /// RequiredAmout is stored and compared exactly as given, and this class performs no range
        /// check on it.
        /// </summary>
        public int RequiredAmout { get; set; }
        public int GainedScore { get; set; }

        public static TXMActionBase Copy(TXMActionBase action)
        {
            ScoreForRessourceAction source = (ScoreForRessourceAction)action;
            return new ScoreForRessourceAction()
            {
                RessourceType = source.RessourceType,
                RequiredAmout = source.RequiredAmout,
                GainedScore = source.GainedScore
            };
        }

        protected override bool SameOwnData(TXMActionBase other)
        {
            ScoreForRessourceAction o = (ScoreForRessourceAction)other;
            // Two actions with equal RequiredAmout but different GainedScore, say 3 and 4 points,
            // do not match.
            return RessourceType == o.RessourceType
                && RequiredAmout == o.RequiredAmout
                && GainedScore == o.GainedScore;
        }
    }
}
