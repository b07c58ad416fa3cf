/*
 * Owns the search tree for one decision and reads results from it. The constructor numbers players
 * by their position in the sorted guid list and marks the current player both as owner and as the
 * player to move at the root. The pickFrequentChild methods return the move of the most visited
 * root son, endEarly decides when the search can stop, and saveOneBranch keeps only the chosen
 * subtree as the next root. The print methods write visit counts, averages and RAVE values to the
 * console.
 */
using garvoVo.Logic.TXM;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;
using System;
using System.Collections.Generic;
using System.Linq;

namespace garvoVo.Logic.TXM.AI
{
    public class UctTree
    {
        /// <summary>
        /// Seat index of the player to move at the root, used for RAVE lookups of the root sons.
        /// </summary>
        private int owner;

        public UctNode root;
        public int numSimulations;
        public float exploreC;
        public float raveK;
        public bool useRave;
        private readonly float P_SECOND = 0.5f;
        public Dictionary<Guid, int> originalPlayerIndex;

        public UctTree(float expConst, float raveKparam, bool withRave, Game realGame)
        {
            root = new UctNode(null);
            numSimulations = 0;
            exploreC = expConst;
            raveK = raveKparam;
            useRave = withRave;
            originalPlayerIndex = new Dictionary<Guid, int>();
            // Needs PlayerGuidsSorted to hold at least Players.Count entries with no repeated
            // guid, since Dictionary.Add throws on a duplicate key; CurrentPlayer must be among
            // them for the owner lookup below.
            for (int i = 0; i < realGame.Players.Count; i++)
            {
                originalPlayerIndex.Add(realGame.PlayerGuidsSorted[i], i);
            }
            this.owner = originalPlayerIndex[realGame.CurrentPlayer];
            this.root.toPlay = owner;
        }

        /// <summary>
        /// Picks the root son with the most visits, keeping the first on ties; a son with 0 visits
        /// is never picked, so if no son was visited the null stays and it throws.
        /// </summary>
        public TXMActionBase pickFrequentChildActionMove()
        {
            int maxMoveTimesVisits = 0;
            TXMActionBase bestMove = null;
            foreach (var n in this.root.sons)
            {
                int visits = n.timesVisited;
                if (visits > maxMoveTimesVisits)
                {
                    bestMove = n.actionFromFather;
                    maxMoveTimesVisits = visits;
                }
            }
            if (bestMove == null)
            {
                throw new Exception("Can't find best move");
            }
            return bestMove;
        }

        /// <summary>
        /// Uses the same selection, with -1 marking no pick, so a most visited son whose int is -1
        /// also throws.
        /// </summary>
        public int pickFrequentChildIntMove()
        {
            int maxMoveTimesVisits = 0;
            int bestMove = -1;
            foreach (var n in this.root.sons)
            {
                int visits = n.timesVisited;
                if (visits > maxMoveTimesVisits)
                {
                    bestMove = n.intFromFather;
                    maxMoveTimesVisits = visits;
                }
            }
            if (bestMove == -1)
            {
                throw new Exception("Can't find best move");
            }
            return bestMove;
        }

        /// <summary>
        /// Uses the same selection with no check, so with no visited son it returns false.
        /// </summary>
        public bool pickFrequentChildBoolMove()
        {
            int maxMoveTimesVisits = 0;
            bool bestMove = false;
            foreach (var n in this.root.sons)
            {
                int visits = n.timesVisited;
                if (visits > maxMoveTimesVisits)
                {
                    bestMove = n.boolFromFather;
                    maxMoveTimesVisits = visits;
                }
            }
            return bestMove;
        }

        public FieldColor pickFrequentChildColorMove()
        {
            int maxMoveTimesVisits = 0;
            FieldColor bestMove = FieldColor.None;
            foreach (var n in this.root.sons)
            {
                int visits = n.timesVisited;
                if (visits > maxMoveTimesVisits)
                {
                    bestMove = n.colorFromFather;
                    maxMoveTimesVisits = visits;
                }
            }
            if (bestMove == FieldColor.None)
            {
                throw new Exception("Can't find best move");
            }
            return bestMove;
        }

        public FactionType pickFrequentChildFactionMove()
        {
            int maxMoveTimesVisits = 0;
            FactionType bestMove = FactionType.None;
            foreach (var n in this.root.sons)
            {
                int visits = n.timesVisited;
                if (visits > maxMoveTimesVisits)
                {
                    bestMove = n.factionTypeFromFather;
                    maxMoveTimesVisits = visits;
                }
            }
            if (bestMove == FactionType.None)
            {
                throw new Exception("Can't find best move");
            }
            return bestMove;
        }

        /// <summary>
        /// AnyCult marks no pick here, so a most visited son holding AnyCult also leads to the
        /// exception.
        /// </summary>
        public RessourceType pickFrequentChildResourceMove()
        {
            int maxMoveTimesVisits = 0;
            RessourceType bestMove = RessourceType.AnyCult;
            foreach (var n in this.root.sons)
            {
                int visits = n.timesVisited;
                if (visits > maxMoveTimesVisits)
                {
                    bestMove = n.resourceTypeFromFather;
                    maxMoveTimesVisits = visits;
                }
            }
            if (bestMove == RessourceType.AnyCult)
            {
                throw new Exception("Can't find best move");
            }
            return bestMove;
        }

        public KeyValuePair<int, int> pickFrequentChildInt2Move()
        {
            int maxMoveTimesVisits = 0;
            KeyValuePair<int, int> bestMove = new KeyValuePair<int, int>(-1, -1);
            foreach (var n in this.root.sons)
            {
                int visits = n.timesVisited;
                if (visits > maxMoveTimesVisits)
                {
                    bestMove = n.int2FromFather;
                    maxMoveTimesVisits = visits;
                }
            }
            if (bestMove.Key == -1)
            {
                throw new Exception("Can't find best move");
            }
            return bestMove;
        }

        /// <summary>
        /// Prints two levels; RAVE values are read for the player who chose each move, the owner
        /// for root sons and the root son's player for its sons.
        /// </summary>
        public void printFinalUctSummary(RAVE rave)
        {
            foreach (UctNode oneMovesNode in this.root.sons)
            {
                Console.Write("MOVE: {0}", oneMovesNode.masterActionFromFather);
                Console.Write("\tTIMES VISITED: {0}\tAVERAGE RESULT: {1}", oneMovesNode.timesVisited, oneMovesNode.avgValue);
                Console.WriteLine("\tRAVE: {0}", rave.raveActionValues[this.owner, oneMovesNode.masterActionFromFather]);

                foreach (UctNode oneSubmovesNode in oneMovesNode.sons)
                {
                    Console.Write("\tSUBMOVE: {0}", oneSubmovesNode.masterActionFromFather);
                    Console.Write("\tTIMES VISITED: {0}\tAVERAGE RESULT: {1}", oneSubmovesNode.timesVisited, oneSubmovesNode.avgValue);
                    Console.WriteLine("\tRAVE: {0}", rave.raveActionValues[oneMovesNode.toPlay, oneSubmovesNode.masterActionFromFather]);
                }
            }
        }
        /// <summary>
        /// Prints the subtree depth first, indented three spaces per level, reading each move's
        /// RAVE value for fromNode's player.
        /// </summary>
        public void printUctTree(int currDepth, UctNode fromNode, RAVE rave)
        {
            foreach (UctNode n in fromNode.sons)
            {
                for (int i = 0; i < currDepth; i++)
                {
                    Console.Write("   ");
                }
                Console.Write("MOVE: {0}", n.masterActionFromFather);
                Console.Write("\tTIMES VISITED: {0}\tAVERAGE RESULT: {1}", n.timesVisited, n.avgValue);
                Console.WriteLine("\tRAVE: {0}", rave.raveActionValues[fromNode.toPlay, n.masterActionFromFather]);

                this.printUctTree(currDepth + 1, n, rave);
            }
        }

        /// <summary>
        /// Collects master actions walking up to the root, then prints them root first, joined by "
        /// . ". node must lie strictly below root, because for the root itself the list is empty
        /// and nextActions[0] throws.
        /// </summary>
        public void printPath(UctNode node)
        {
            List<int> nextActions = new List<int>();

            while (node != this.root)
            {
                nextActions.Add(node.masterActionFromFather);
                node = node.father;
            }
            for (int i = nextActions.Count - 1; i > 0; i--)
            {
                Console.Write("{0} . ", nextActions[i]);
            }
            Console.WriteLine(nextActions[0]);
        }

        /// <summary>
        /// Keeps only the root son for masterAction and makes it the new root, so the next turn
        /// reuses its statistics. sonIndex is the index being examined: it stays at 0 while sons
        /// are removed and becomes 1 once the kept son sits at index 0.
        /// </summary>
        public void saveOneBranch(int masterAction)
        {
            // Example: root sons with master actions 4, 7 and 9, with masterAction 7. Son 4 is
            // removed, son 7 sets sonIndex to 1, then son 9 at index 1 is removed, leaving one
            // son.
            int numMoves = this.root.sons.Count;
            int sonIndex = 0;
            for (int i = 0; i < numMoves; i++)
            {
                if (this.root.sons[sonIndex].masterActionFromFather == masterAction)
                {
                    sonIndex = 1;
                    continue;
                }
                else
                {
                    this.root.sons[sonIndex].deleteAllSons();
                    this.root.sons.Remove(this.root.sons[sonIndex]);
                }
            }
            // Detaching the kept son makes whoPickedMove return -1 at the new root.
            if (this.root.sons.Count == 1)
            {
                this.root = this.root.sons[0];
                this.root.father = null;
                root.fatherReturnType = UctNode.MoveReturnType.NONE;
                this.root.masterActionFromFather = -1;
            }
            else if (masterAction == -1)
            {
                this.root = null;
            }
            else
            {
                throw new Exception("Couldn't find move");
            }
            // When the new root has fewer sons than legal moves, the call with -1 removes each son
            // whose master action is not -1 and, if none remains, sets root to null.
            if (this.root != null && this.root.sons.Count < this.root.masterActionList.Count)
            {
                this.saveOneBranch(-1);
            }
        }

        /// <summary>
        /// Returns true when the budget is spent or the runner-up's margin estimate reaches 0.
        /// Otherwise it sets nextCheck to the root visit count at which to ask again.
        /// </summary>
        public bool endEarly(int maxSimulations, ref int nextCheck, bool useTime, int timeZeroIterations,
            DateTime startTime, DateTime endTime)
        {
            // Re-estimates the budget from the visit rate: the elapsed share of the time is
            // clamped to at least 0.1, and the visits since timeZeroIterations are divided by it.
            // For example, 1,000 visits, timeZeroIterations 100 and 30% of the time gone give 900
            // / 0.3 = 3,000.
            if (useTime) //use time instead of simulations
            {
                var elapsedTime = DateTime.UtcNow - startTime;
                double percentageDone =
                    Math.Max(0.1, (double)elapsedTime.Ticks / ((endTime - startTime).Ticks));
                maxSimulations = (int)((this.root.timesVisited - timeZeroIterations) / percentageDone);
            }
            if (this.root.timesVisited > maxSimulations)
            {
                return true;
            }
            int maxMoveTimesVisits = 0;
            int secondMaxMoveTimesVisits = 0;
            int bestMove = -1;
            int secondBestMove = -1;
            foreach (var n in this.root.sons)
            {
                int visits = n.timesVisited;
                if (visits > maxMoveTimesVisits)
                {
                    secondBestMove = bestMove;
                    secondMaxMoveTimesVisits = maxMoveTimesVisits;
                    bestMove = n.masterActionFromFather;
                    maxMoveTimesVisits = visits;
                }
                else if (visits > secondMaxMoveTimesVisits)
                {
                    secondBestMove = n.masterActionFromFather;
                    secondMaxMoveTimesVisits = visits;
                }
            }

            // just the second-choice method:
            float pApproxSecond = 1.10F *
                (P_SECOND - (float)(maxMoveTimesVisits - secondMaxMoveTimesVisits) / (maxSimulations - this.root.timesVisited)) / (1 + P_SECOND);

            // pApproxSecond reaches 0 once the gap between the top two sons is half the
            // simulations left, and the search stops. With a budget of 3,000, 1,000 visits and top
            // sons at 600 and 300, it is 1.1 × (0.5 − 300 / 2,000) / 1.5 ≈ 0.257.
            if (pApproxSecond <= 0)
            {
                return true;
            }

            // Continuing that example, nextCheck = (int)(1,000 + 0.257 × 2,000 + 1) = 1,514; the
            // added 1 keeps nextCheck above the current visit count.
            nextCheck = (int)(this.root.timesVisited + (pApproxSecond * (maxSimulations - this.root.timesVisited)) + 1);
            return false;
        }
    }
}
