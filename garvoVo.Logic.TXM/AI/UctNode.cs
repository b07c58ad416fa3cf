/*
 * Node of a UCT search tree with RAVE. Each node stores its legal moves as a list of one kind,
 * named by legalReturnType, beside a parallel list of master action numbers. Each son records the
 * move that led to it in the field of the matching kind, named by fatherReturnType. Sons are
 * created one at a time in list order: highestUctSon expands the next untried move, optionally
 * swapping the best RAVE candidate forward first. Once every move has a son, it picks the son with
 * the highest blended score, which relies on the running average kept by updateValueTimes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.TXM;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;

namespace garvoVo.Logic.TXM.AI
{
    public class UctNode
    {
        public enum MoveReturnType
        {
            NONE,
            ACTION,
            INT,
            COLOR,
            BOOL,
            RESOURCE,
            INT2,
            FACTION
        }
        /// <summary>
        /// Has no initializer and is not set in the constructor, so it holds 0 and an unvisited
        /// node reports an average of 0.
        /// </summary>
        private readonly float DEFAULT_AVG_SCORE;
        public UctNode.MoveReturnType fatherReturnType = UctNode.MoveReturnType.NONE;

        public TXMActionBase actionFromFather;
        public int intFromFather;
        public FieldColor colorFromFather;
        public bool boolFromFather;
        public RessourceType resourceTypeFromFather;
        public KeyValuePair<int, int> int2FromFather;
        public FactionType factionTypeFromFather;
        /// <summary>
        /// Number of the incoming move in the RAVE table, set for every son whatever its move kind.
        /// </summary>
        public int masterActionFromFather;
        
        /// <summary>
        /// Must be set by the caller before sons are created, since addSon switches on it and each
        /// son copies it as its fatherReturnType.
        /// </summary>
        public UctNode.MoveReturnType legalReturnType = UctNode.MoveReturnType.NONE;
        public List<TXMActionBase> actionList;
        public List<int> intList;
        public List<FieldColor> colorList;
        /// <summary>
        /// Defaults to false then true; createBoolList leaves it as is, so son i gets boolList[i]
        /// from this default.
        /// </summary>
        public List<bool> boolList = new List<bool>() { false, true };
        public List<RessourceType> resourceTypeList;
        public List<KeyValuePair<int, int>> int2List;
        public List<FactionType> factionTypeList;
        public List<int> masterActionList;

        /// <summary>
        /// Starting value for the running maximums in highestUctSon; a score at or below -INF never
        /// replaces it.
        /// </summary>
        public static readonly float INF = 1e6f;

        private float safeAverage;
        public UctNode father { get; set; }
        

        public int timesVisited { get; set; }

        public float avgValue
        {
            get
            {
                return this.timesVisited > 0 ? safeAverage : DEFAULT_AVG_SCORE;
            }
            set
            {
                safeAverage = value;
            }
        }

        public int toPlay { get; set; }

        public List<UctNode> sons = new List<UctNode>();


        /// <summary>
        /// fatherReturnType is copied from the parent's legalReturnType at this moment, so a son
        /// created before the parent's move kind is set keeps NONE.
        /// </summary>
        public UctNode(UctNode parent)
        {
            father = parent;
            avgValue = DEFAULT_AVG_SCORE;
            timesVisited = 0;
            toPlay = -1;
            this.legalReturnType = MoveReturnType.NONE;
            if (parent == null)
            {
                this.fatherReturnType = MoveReturnType.NONE;
            }
            else
            {
                this.fatherReturnType = parent.legalReturnType;
            }
        }

        /// <summary>
        /// Counts masterActionList, so one of the create list methods must run first or this throws
        /// a NullReferenceException.
        /// </summary>
        public int numLegalMoves()
        {
            return this.masterActionList.Count;
        }

        /// <summary>
        /// Clears the subtree depth first, last son first, so the indices still to visit stay
        /// valid.
        /// </summary>
        public void deleteAllSons()
        {
            for (int i = sons.Count - 1; i >= 0; i--)
            {
                sons[i].deleteAllSons();
                sons.Remove(sons[i]);
            }
        }

        /// <summary>
        /// Son number ind takes entry ind of masterActionList and of the typed list, so list order
        /// decides expansion order; nothing happens once every legal move has a son.
        /// </summary>
        private void addSon()
        {
            if (sons.Count == numLegalMoves())
                return;

            int ind = sons.Count;
            sons.Add(createSon());

            sons[ind].masterActionFromFather = masterActionList[ind];

            switch (this.legalReturnType)
            {
                case MoveReturnType.ACTION:
                    sons[ind].actionFromFather = actionList[ind];
                    break;
                case MoveReturnType.BOOL:
                    sons[ind].boolFromFather = boolList[ind];
                    break;
                case MoveReturnType.COLOR:
                    sons[ind].colorFromFather = colorList[ind];
                    break;
                case MoveReturnType.FACTION:
                    sons[ind].factionTypeFromFather = factionTypeList[ind];
                    break;
                case MoveReturnType.INT:
                    sons[ind].intFromFather = intList[ind];
                    break;
                case MoveReturnType.INT2:
                    sons[ind].int2FromFather = int2List[ind];
                    break;
                case MoveReturnType.RESOURCE:
                    sons[ind].resourceTypeFromFather = resourceTypeList[ind];
                    break;
                default:
                    throw new Exception("adding son without a move type");
            }
        }

        private UctNode createSon()
        {
            return new UctNode(this);
        }
        /// <summary>
        /// Leaf means no son has been created yet, while terminal means no legal move, so a node
        /// can be a leaf without being terminal.
        /// </summary>
        public bool isLeaf()
        {
            return sons.Count == 0;
        }

        public bool isTerminal()
        {
            return numLegalMoves() == 0;
        }

        public bool isBranch()
        {
            return numLegalMoves() > 1;
        }

        /// <summary>
        /// True when the player to move here also picked the move that led here.
        /// </summary>
        public bool iGoAgain()
        {
            return this.whoPickedMove() == this.toPlay;
        }

        /// <summary>
        /// Keeps a running mean: an average of 0.5 over 3 visits plus a new result of 1 gives (1.5
        /// + 1) / 4 = 0.625. On the first visit timesVisited is 0, so the average becomes the new
        /// value.
        /// </summary>
        public void updateValueTimes(float newGameValue)
        {
            avgValue = ((avgValue * timesVisited) + newGameValue) / (timesVisited + 1);
            timesVisited++;
        }

        /// <summary>
        /// Each create method stores the caller's lists without copying them, and highestUctSon
        /// reorders them in place, so the caller's lists change too.
        /// </summary>
        public void createActionList(List<TXMActionBase> treeMoveList, List<int> treeMasterList)
        {
            this.actionList = treeMoveList;
            this.masterActionList = treeMasterList;
        }

        public void createColorList(List<FieldColor> treeMoveList, List<int> treeMasterList)
        {
            this.colorList = treeMoveList;
            this.masterActionList = treeMasterList;
        }

        public void createBoolList(List<bool> treeMoveList, List<int> treeMasterList)
        {
            this.masterActionList = treeMasterList;
        }

        public void createFactionTypeList(List<FactionType> treeMoveList, List<int> treeMasterList)
        {
            this.factionTypeList = treeMoveList;
            this.masterActionList = treeMasterList;
        }

        public void createIntList(List<int> treeMoveList, List<int> treeMasterList)
        {
            this.intList = treeMoveList;
            this.masterActionList = treeMasterList;
        }

        public void createInt2List(List<KeyValuePair<int, int>> treeMoveList, List<int> treeMasterList)
        {
            this.int2List = treeMoveList;
            this.masterActionList = treeMasterList;
        }

        public void createResourceTypeList(List<RessourceType> treeMoveList, List<int> treeMasterList)
        {
            this.resourceTypeList = treeMoveList;
            this.masterActionList = treeMasterList;
        }

        public void createMasterActionList(List<int> treeMoveList, List<int> treeMasterList)
        {
            this.masterActionList = treeMoveList;
            this.masterActionList = treeMasterList;
        }

        private UctNode root()
        {
            if (father == null)
                return this;

            return father.root();
        }

        /// <summary>
        /// Returns null for a terminal node. While moves remain untried, it expands the next one
        /// and sets createdNewNode; otherwise it returns the son with the highest getRaveUctValue,
        /// keeping the first on ties.
        /// </summary>
        public UctNode highestUctSon(float explConst, ref bool createdNewNode, float raveK, RAVE rave, bool useRave)
        {
            if (isTerminal())
            {
                return null;
            }

            if (sons.Count < numLegalMoves())
            {
                // With at least two untried moves and RAVE on, the untried move with the best RAVE
                // value for the player to move is swapped into position sons.Count, so addSon
                // expands it next. With one left there is nothing to choose.
                if (sons.Count < numLegalMoves()-1 & useRave)
                {
                    //put the best rave move first
                    float best = -INF;
                    int ind = -1;
                    for (int i = sons.Count; i < numLegalMoves(); i++)
                    {
                        if (rave.raveActionValues[this.toPlay, masterActionList[i]] > best)
                        {
                            best = rave.raveActionValues[this.toPlay, masterActionList[i]];
                            ind = i;
                        }
                    }

                    var masterMove = masterActionList[sons.Count];
                    masterActionList[sons.Count] = masterActionList[ind];
                    masterActionList[ind] = masterMove;

                    // The typed list gets the same swap as the master list, so entry i of both
                    // still describes the same move.
                    switch (legalReturnType)
                    {
                        case MoveReturnType.ACTION:
                            var move = actionList[sons.Count];
                            actionList[sons.Count] = actionList[ind];
                            actionList[ind] = move;
                            break;
                        case MoveReturnType.BOOL:
                            var b = boolList[sons.Count];
                            boolList[sons.Count] = boolList[ind];
                            boolList[ind] = b;
                            break;
                        case MoveReturnType.COLOR:
                            var c = colorList[sons.Count];
                            colorList[sons.Count] = colorList[ind];
                            colorList[ind] = c;
                            break;
                        case MoveReturnType.FACTION:
                            var f = factionTypeList[sons.Count];
                            factionTypeList[sons.Count] = factionTypeList[ind];
                            factionTypeList[ind] = f;
                            break;
                        case MoveReturnType.INT:
                            var i = intList[sons.Count];
                            intList[sons.Count] = intList[ind];
                            intList[ind] = i;
                            break;
                        case MoveReturnType.INT2:
                            var i2 = int2List[sons.Count];
                            int2List[sons.Count] = int2List[ind];
                            int2List[ind] = i2;
                            break;
                        case MoveReturnType.RESOURCE:
                            var r = resourceTypeList[sons.Count];
                            resourceTypeList[sons.Count] = resourceTypeList[ind];
                            resourceTypeList[ind] = r;
                            break;
                        default:
                            throw new Exception("unknown return type");
                    }
                }
                addSon();
                createdNewNode = true;
                return sons[sons.Count - 1];
            }

            float max = -INF;
            float score;
            int maxind = -1;
            for (int i = 0; i < this.numLegalMoves(); i++)
            {
                score = sons[i].getRaveUctValue(explConst, raveK, rave);
                
                if (score > max)
                {
                    maxind = i;
                    max = score;
                }
            }
            return sons[maxind];
        }

        public int getLegalMasterAction(int index)
        {
            if (index >= 0 && index < numLegalMoves())
            {
                return masterActionList[index];
            }

            return -1;
        }

        /// <summary>
        /// Blends this son's average with the RAVE value its father's player holds for the move,
        /// then adds the UCT exploration term. beta = sqrt(k / (3n + k)) falls as visits grow: with
        /// raveK 300 and 100 visits, beta = sqrt(300 / 600) ≈ 0.71, and with 0 visits it is 1.
        /// Reads father, so calling it on the root throws.
        /// </summary>
        public float getRaveUctValue(float explConst, float raveK, RAVE rave)
        {
            float beta = (float)Math.Sqrt(raveK / ((3 * this.timesVisited) + raveK));

            return (1 - beta) * avgValue + beta * rave.raveActionValues[father.toPlay, masterActionFromFather]
                + explConst * (float)Math.Sqrt(Math.Log((float)father.timesVisited) / this.timesVisited);
        }

        public int whoPickedMove()
        {
            if (this.father == null)
            {
                return -1;
            }
            else
            {
                return father.toPlay;
            }
        }

        /// <summary>
        /// True when the father's player also chose the move into the father, so the same player
        /// moved twice in a row.
        /// </summary>
        private bool iPickedPriorMove()
        {
            if (father == null)
            {
                return false;
            }
            else
            {
                return father.toPlay == father.whoPickedMove();
            }
        }
        public int whichSonHadMasterMove(int master)
        {
            for (int i = 0; i < sons.Count; i++)
            {
                if (sons[i].masterActionFromFather == master)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
