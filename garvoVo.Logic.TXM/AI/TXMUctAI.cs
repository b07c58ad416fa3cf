/*
 * Answers one player's decision requests by Monte Carlo tree search with RAVE. A real call runs an
 * iteration loop: each iteration value-copies the game into gameCopy and calls the same method
 * again through aiMessageManager, whose queued commands feed every later simulated decision back
 * into these methods. Nested calls descend UctTree, expand one node, then pick rollout moves,
 * pushing backup closures onto evaluationActions. GameEnded or an evaluation function centres the
 * scores on their mean and pops the closures, returning currNode to the root. The most chosen root
 * child is then played, and its branch is kept only when the next decision there is again this
 * player's.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Controllers;
using garvoVo.Logic.TXM.Model.Map;
using garvoVo.Logic.TXM.Model.Preconditions;
using garvoVo.Logic.TXM.AI.Neural_Network;

#endregion

namespace garvoVo.Logic.TXM.AI
{
	/// <summary>
	/// All search state lives in instance fields that the outer call and its nested calls share:
	/// tree, currNode, the move chains, the flags and gameCopy. One instance therefore serves one
	/// decision at a time, and the outer call must finish before the real game asks it again.
	/// </summary>
	public class TXMUctAI : ItxmAI
    {
        #region Member Variables
        /// <summary>
        /// Holds the generator object of the game passed to the constructor. Uniform rollout picks,
        /// the random faction pick and the random answers to optional offers draw from it, and each
        /// NeuralNet is built with it.
        /// </summary>
        private CoreClrRandom rand;

        /// <summary>
        /// Shared by every instance and loaded once, on the first construction with useNN set.
        /// Slots 0 to 4 match round indices.
        /// </summary>
        public static NeuralNet[] evalNet = new NeuralNet[5];
        /// <summary>
        /// Static training rows recorded in PlayerTurn. The four lists grow in step, one entry per
        /// player per decision.
        /// </summary>
        public static List<float[]> historicInputs = new List<float[]>();
        /// <summary>
        /// Round index at the moment the row was recorded; entry i belongs to the same row as
        /// historicInputs[i].
        /// </summary>
        public static List<int> historicRoundIndex = new List<int>();
        /// <summary>
        /// Player score at the moment of recording, taken from the real game's player object.
        /// </summary>
        public static List<float> historicPlayerScore = new List<float>();
        /// <summary>
        /// Guid of the player that row i describes, kept in step with the other three lists.
        /// </summary>
        public static List<Guid> historicPlayerGuid = new List<Guid>();

        public bool variantSetup;

        /// <summary>
        /// Manager of the real game, stored by the outer call. The final answer goes here, while
        /// every simulated request goes to aiMessageManager and only changes gameCopy.
        /// </summary>
        private ITXMMessageManager normalMessageManager;

        /// <summary>
        /// False while a nested call is still walking through stored tree nodes. It turns true once
        /// highestUctSon reports a node that was never expanded, and from then on every decision in
        /// the same simulation is a rollout pick. The driver loop resets it at the top of each
        /// iteration.
        /// </summary>
        private bool simulationPhase;
        /// <summary>
        /// Null before the first search and whenever the last move left the tree. Otherwise it is
        /// the subtree kept by saveOneBranch, whose root is taken as the current real position at
        /// the next decision.
        /// </summary>
        private UctTree tree;
        /// <summary>
        /// Cursor into the tree. highestUctSon moves it down during descent, each tree backup
        /// closure moves it one level up, and GameEnded checks that it is back at tree.root after
        /// backup.
        /// </summary>
        private UctNode currNode;
        /// <summary>
        /// Created once per instance and never replaced, so its statistics outlive individual
        /// trees. When a tree is dropped its counts are scaled by raveFactorReduction.
        /// </summary>
        public RAVE rave;
        /// <summary>
        /// Master action ids of the rollout moves of the current simulation, in the order they were
        /// played. It grows together with whoMoved and is shortened from the end by the rollout
        /// closures.
        /// </summary>
        private List<int> masterMoveChain;
        /// <summary>
        /// Tree player index of each rollout move. Its Count also serves as a marker: zero means no
        /// rollout move has been made yet, so the current decision belongs to the node that was
        /// just expanded.
        /// </summary>
        private List<int> whoMoved;
        /// <summary>
        /// Base iteration budget. iterationLimit scales it by round, and createInputs feeds its
        /// logarithm to the net.
        /// </summary>
        private int maxIterations;
        /// <summary>
        /// Checked before pickFactionLikeHuman in ChooseFaction. When it is set the faction is
        /// drawn uniformly from the legal list with no search.
        /// </summary>
        private bool pickRandomFaction;
        /// <summary>
        /// Set by quickEvaluationFunction and neuralEvalFunction after they have backed up the
        /// simulation. The next GameEnded call sees it, clears it and returns, so the same
        /// simulation is not scored twice.
        /// </summary>
        private bool alreadyScored;
        /// <summary>
        /// When set, PlayerTurn rollouts before round 5 stop and score the state with the net or
        /// the heuristic instead of playing on. It also changes the iteration budget in the
        /// constructor and in iterationLimit.
        /// </summary>
        private bool useEvalFunction;
        /// <summary>
        /// Selects neuralEvalFunction over quickEvaluationFunction, and triggers loading of the
        /// shared evalNet array in the constructor.
        /// </summary>
        private bool useNN;
        /// <summary>
        /// When set, each real PlayerTurn decision before round 5 appends one training row per
        /// player to the static history lists.
        /// </summary>
        public bool trainNet;
        /// <summary>
        /// Selects time-based stopping: it is passed to endEarly, and it lowers the minimum
        /// iteration count before the first check to 100.
        /// </summary>
        private bool useTime;
        /// <summary>
        /// Kept in seconds so that a reused tree can be given half of it at each decision.
        /// </summary>
        private double secondsThinkingTime;
        private TimeSpan thinkingTime;
        /// <summary>
        /// Deadline of the current search, passed to endEarly together with startTime.
        /// </summary>
        private DateTime endTime;
        private DateTime startTime;
        /// <summary>
        /// Root visits that already existed when this search started. endEarly receives it so that
        /// visits inherited from a reused tree can be told apart from new ones.
        /// </summary>
        private int timeZeroIterations;
        /// <summary>
        /// Guid of the player deciding in the real game. It is used to fetch that player from
        /// gameCopy in each iteration, from gameOriginal at the end, and to test tree reuse.
        /// </summary>
        private Guid evaluationPlayer;
        /// <summary>
        /// Single scratch game for all iterations. The evaluation functions and createInputs read
        /// from it, so it must hold the simulated state when they run.
        /// </summary>
        private Game gameCopy;
        /// <summary>
        /// The real game as passed to the outer call. It is only copied from and used for master
        /// ids and the final answer.
        /// </summary>
        private Game gameOriginal;
        /// <summary>
        /// Receives all simulated requests. The driver loop drains its command queue to run a
        /// simulation to its end, and setting its Ai to this instance routes simulated decisions
        /// back here.
        /// </summary>
        private AIMessageManager aiMessageManager = new AIMessageManager();
        /// <summary>
        /// False while a search is running, so recursive calls take the tree and rollout path.
        /// </summary>
        private bool startNewSearch = true;

        // Global Parameter with default Values
        public float exploreC = 40;
        /// <summary>
        /// Passed to UctTree and to highestUctSon as the RAVE weighting constant.
        /// </summary>
        public float raveK = 30;
        /// <summary>
        /// Passed to UctTree. It also gates the RAVE updates of rollout moves and the per-iteration
        /// clearUpdated call.
        /// </summary>
        public bool useRave = true;
        /// <summary>
        /// Applied to RAVE counts whenever the search tree is dropped between decisions.
        /// </summary>
        private double raveFactorReduction = 0.5;
        /// <summary>
        /// True by default, so ChooseFaction answers with the heuristic choice unless
        /// pickRandomFaction is set first.
        /// </summary>
        private bool pickFactionLikeHuman = true;
        /// <summary>
        /// Indexed by tree player index, not by Guid; holds the centred result of the current
        /// simulation.
        /// </summary>
        private float[] relativeScores = new float[5];
        /// <summary>
        /// Backup closures for the current simulation. They are emptied by GameEnded or an
        /// evaluation function before the next iteration.
        /// </summary>
        private Stack<Action> evaluationActions = new Stack<Action>();

        /// <summary>
        /// Sets the budget, the thinking time and the RAVE seed from the given game. No tree is
        /// built here: tree stays null until the first nested decision call, because the root needs
        /// the legal moves of the position being searched.
        /// </summary>
        public TXMUctAI(bool testConfig, Game game, int iterations, bool useThinkingTime,
            double thinkingTimeInSeconds)
        {
            variantSetup = testConfig;
            maxIterations = iterations;
            // Set before the net loop below, which hands the same generator to each NeuralNet.
            this.rand = game.RandGenerator;
            // The RAVE arrays are indexed by player index and master action id, as
            // modifyStartingRave shows; they are built from the game passed in.
            rave = new RAVE(game);
            // The RAVE table is seeded from the starting game before any tree exists.
            modifyStartingRave(rave, game);
            // Verbose output is turned off for the simulated manager, which processes the commands
            // of every simulation.
            aiMessageManager.ToggleVerboseMode(false);
            // Evaluation-function simulations stop early and are cheaper, so the iteration budget
            // is multiplied by five.
            if (useEvalFunction)
            {
                maxIterations *= 5;
            }
            useTime = useThinkingTime;
            secondsThinkingTime = thinkingTimeInSeconds;
            // Full thinking time for a search that starts with no tree. A reused tree gets half of
            // secondsThinkingTime, computed at each decision.
            thinkingTime = TimeSpan.FromSeconds(secondsThinkingTime);
            // A single reusable copy. ValueCopy overwrites it at the start of every iteration.
            gameCopy = new Game();
            // Initialize runs only here. Later iterations rely on ValueCopy to overwrite the whole
            // state of this object.
            gameCopy.Initialize();

            if (useNN)
            {
                // The check on slot 0 alone stands for all five nets being loaded.
                if (evalNet[0] == null)
                {
                        // Five nets, one for each round index from 0 to 4, matching the index
                        // neuralEvalFunction uses.
                        for (int i = 0; i < 5; i++)
                        {
                            // Two layers: 138 neurons in the first and a single output neuron, so
                            // each evaluation yields one value.
                            int[] neuronsPerLayer = new int[] { 138, 1};
                            // One learning rate for this two-layer net.
                            float[] learningrates = new float[] { 0.0002f };
                            // Two squashing entries that are never assigned, so each holds the
                            // default value of the enum.
                            NNNeuron.SQUASHING[] squash = new NNNeuron.SQUASHING[2];
                            // The relative path is resolved from the working directory. Each round
                            // loads its weights from its own file.
                            string filename = @"..\..\..\..\..\Logic\Games\garvoVo.Logic.TXM\Assets\AI\RI" +i.ToString() +".csv";
                            // Each net receives its round's weights file and the shared generator.
                            evalNet[i] = new NeuralNet(false, 0, neuronsPerLayer, learningrates, squash, filename, this.rand);
                        }
                    
                }
            }
        }


      
        #endregion

        /// <summary>
        /// Iteration budget for one decision, growing as fewer rounds remain. With maxIterations
        /// 1000 it is 1000 in round 0, 2000 in round 3 and 6000 in round 5. Negative round indices
        /// count as 0. The multiply runs before the integer divide so precision is kept, but a
        /// RoundIndex of 6 would divide by zero.
        /// </summary>
        private int iterationLimit(Game game)
        {
            // Example: maxIterations 500 and RoundIndex 4 give 500 * 6 / 2 = 1500.
            int iterationBudget = maxIterations * 6 / (6 - Math.Max(game.RoundIndex, 0));
            // In the last round the evaluation function is never used, so simulations run to the
            // real end and cost more. The budget is cut to a third to make up for that.
            if (useEvalFunction && game.RoundIndex == 5)
            {
                iterationBudget /= 3;
            }
            return iterationBudget;

        }

        #region MCTS

        #region ChooseVulcanColor

        /// <summary>
        /// Answers a volcano colour decision. With startNewSearch set it runs the full search and
        /// answers through the real manager. Otherwise it is a nested call on gameCopy that either
        /// descends one tree level or makes a random rollout pick, and answers through
        /// aiMessageManager.
        /// </summary>
        public void ChooseVulcanColor(Game game, Player player, ITXMMessageManager messageManager)
        {
            // Colour that is finally requested; each branch below assigns it before the request.
            FieldColor activeColor = FieldColor.None;
            // First entry for a real decision. The method then calls itself on gameCopy through
            // aiMessageManager for each iteration. Those nested calls see startNewSearch == false
            // and take the tree and simulation path further down.
            if (startNewSearch)
            {
                // startTime is taken before any copying, so the time budget includes the setup
                // work of this decision.
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    // When a tree survives from an earlier decision, only half the thinking time
                    // is granted. timeZeroIterations records the visits that already exist so
                    // endEarly can count only the new ones.
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    // A fresh tree gets the full thinking time and counts new visits from zero.
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                // Stored in fields because the nested calls and the final answer need them after
                // this method has re-entered itself many times.
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                // This copy is used here only to list the legal moves; the loop copies again at
                // the start of each iteration.
                gameOriginal.ValueCopy(gameCopy);
                // The simulated manager must point back at this instance so that requests raised
                // in gameCopy reach these methods.
                aiMessageManager.Ai = this;

                // Legal colours are read from the copy, which equals the real game at this point.
                List<FieldColor> legalActions = BaseAiLogic.AllChooseVulcanColorActions(gameCopy, player);
                // With one legal option nothing is searched. The tree is still advanced past this
                // move so that later searches can reuse it.
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        // Master id of the forced colour, used to find the matching son of the
                        // reused root.
                        int action = MasterAction.MasterChooseVulcanColor(legalActions[0]);
                        // The subtree under the move is only kept when the next decision in it is
                        // again this player's. Otherwise saveOneBranch(-1) is called. A root that
                        // ends up null drops the tree, and the next decision builds a fresh one.
                        if(tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay== tree.originalPlayerIndex[evaluationPlayer])
                        {
                            // saveOneBranch makes that son's subtree the new root, and currNode
                            // has to follow it.
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // A forced move is answered on the real manager at once, with no simulation.
                    normalMessageManager.RequestCompleteChooseColor(legalActions[0], player.Id);
                    return;
                }

                // From here on, recursive calls on gameCopy take the nested path instead of
                // starting another search.
                startNewSearch = false;
                // Without time control, endEarly is not consulted before 60% of the iteration
                // budget plus one is spent. A budget of 1000 gives 601. With time control the
                // first check happens after 100 iterations.
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                // Becomes true when endEarly decides the search has done enough.
                bool endTheOptimalWay = false;
                // tree is null before the first nested call builds it, so the loop runs at least
                // once regardless of endTheOptimalWay.
                while ((tree == null) || (!endTheOptimalWay))
                {
                    // Each iteration starts in the tree phase at the root.
                    simulationPhase = false;
                    // Each iteration restarts from a fresh value copy of the real game. Simulated
                    // moves never touch gameOriginal.
                    gameOriginal.ValueCopy(gameCopy);
                    // Reassigning the parameter keeps the recursive call and the player lookup on
                    // the copy.
                    game = gameCopy;
                    // Requests raised by the nested call are applied to gameCopy through this
                    // manager.
                    aiMessageManager.Game = gameCopy;
                    // The player object must come from the copy, since the one passed in belongs
                    // to the real game.
                    player = game.Players[evaluationPlayer];
                    // The nested call issues one request and returns. The rest of the simulation
                    // happens in the queue loop below.
                    ChooseVulcanColor(gameCopy, player,aiMessageManager);

                    // Runs every command the simulated move queued, including follow-up decisions.
                    // These call back into this AI with simulationPhase set until the simulated
                    // game stops asking. The loop spins while a command is still running.
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            // Running a command can queue further ones, including new requests to
                            // this AI for any player, so the loop repeats until nothing is left.
                            aiMessageManager.RunNextQueuedCommand();
                        }

                    }
                    // The root's visit count is bumped here because the node closures never update
                    // the root itself.
                    tree.root.timesVisited++;
                    // Scores the finished simulation and unwinds evaluationActions. It must run
                    // before the next iteration copies the game again, or the closures would back
                    // up a stale score.
                    GameEnded();
                    if (useRave)
                    {
                        // Resets the once-per-simulation flags so that the next simulation can
                        // update each pair again.
                        rave.clearUpdated();
                    }
                    // Before this many root visits endEarly is not called at all.
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        // minIterationsBeforeTimeControl is passed by ref, so endEarly can move
                        // the point of its next check.
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                // Restored before answering, so the next real request starts a new search.
                startNewSearch = true;

                // Switches back to the real game for the final master id and the answer.
                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The move finally played is the root child chosen by pickFrequentChildColorMove,
                // not the one with the best current UCT value.
                activeColor = tree.pickFrequentChildColorMove();
                // The same master id is used both to locate the son and to keep its branch.
                int masterActionToDo = MasterAction.MasterChooseVulcanColor(activeColor);
                // The rule is the same as for a forced move: the branch is kept only if the next
                // node in it belongs to this player again.
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // Leaving the tree means the next search starts cold. The shared RAVE
                    // statistics are halved so they still guide the new tree but carry less weight
                    // than fresh results.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The chosen colour goes to the real manager and advances the real game.
                normalMessageManager.RequestCompleteChooseColor(activeColor, player.Id);
                return;
            }



            // Built lazily on the first nested call. The root gets every legal move, mapped to
            // master action ids so that RAVE can share values across positions.
            if (tree == null)
            {
                // The tree is built with the current exploration and RAVE settings on the
                // simulated game. Its originalPlayerIndex, used below, maps player Guids to the
                // indices that relativeScores and RAVE use.
                tree = new UctTree(exploreC, raveK, useRave, game);
                // Moves are listed from the game passed in, which in the first iteration is a
                // fresh copy of the real position.
                List<FieldColor> allActs = BaseAiLogic.AllChooseVulcanColorActions(game, player);
                if (allActs.Count == 0)
                {
                    // An empty move list means the rules engine asked for a decision that has no
                    // legal answer; the search cannot continue.
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                // Parallel list: masterMoveList[i] is the id of allActs[i].
                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterChooseVulcanColor(item));
                }
                // The root stores both lists, so that a selected child carries its colour as well
                // as its id.
                tree.root.createColorList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.COLOR;
                // Descent in this same call starts from the new root.
                currNode = tree.root;
                // Records whose decision the root is; the player check further down compares
                // against it.
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            // Rollout past the tree frontier: moves are picked at random and recorded only for
            // RAVE, not as tree nodes.
            if (simulationPhase)
            {
                // Moves are listed from the simulated state that the rollout has reached so far.
                List<FieldColor> allActs = BaseAiLogic.AllChooseVulcanColorActions(game, player);

                // An empty whoMoved means this is the first decision after expansion, so currNode
                // is the new leaf. Its moves and player are filled in here so later iterations can
                // descend through it.
                if (whoMoved.Count == 0)
                {
                    // The leaf takes its player from the first decision reached below it.
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterChooseVulcanColor(item));
                    }
                    currNode.createColorList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.COLOR;

                }

                // Uniform choice among the legal colours.
                int moveIndex = rand.Next(allActs.Count);
                activeColor = allActs[moveIndex];
                // The id and the mover are recorded so that the closure below can update RAVE for
                // this move.
                masterMoveChain.Add(MasterAction.MasterChooseVulcanColor(activeColor));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                // The closure reads whoMoved.Last() and masterMoveChain.Last() when it runs, not
                // when it is created. That is only right because closures pop in reverse push
                // order and each one removes its own entry afterwards.
                evaluationActions.Push(() => { 
                    // The flag check keeps a (player, move) pair that repeats within one
                    // simulation from feeding RAVE twice.
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    // Removing both entries exposes the previous move to the next closure that
                    // runs.
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1); });

                // The request goes to the simulated manager and continues the simulation on
                // gameCopy.
                messageManager.RequestCompleteChooseColor(allActs[moveIndex], player.Id);
                return;

            }
            // The node's stored move kind must match the decision being asked. A mismatch means
            // the simulated game and the tree have gone out of step.
            if (currNode.legalReturnType != UctNode.MoveReturnType.COLOR)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            // The node records whose decision it is. A different player here means the same
            // desync.
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            // Output flag filled in by highestUctSon.
            bool newStart = false;
            // newStart is set when the chosen child has never been expanded. From that point on
            // the simulation switches to random rollout.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // The child stores the colour it was created for; that colour is the move to play.
            activeColor = currNode.colorFromFather;
            if (newStart)
            {
                simulationPhase = true;
                // Fresh lists per simulation. The RAVE closures pushed during the rollout read
                // from these lists.
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            // pickedNode pins the node chosen for this step. currNode keeps moving while the
            // simulation goes on and is reassigned again during backup, so it cannot be used
            // inside the closure.
            evaluationActions.Push(() =>
                {
                    // The node's statistics take the centred score at the player index that
                    // whoPickedMove returns, so each node is rated for its own decision maker.
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    // raveActionUpdated makes sure each (player, move) pair feeds RAVE at most
                    // once per simulation. The flags are reset by rave.clearUpdated() after every
                    // iteration.
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    // Moves the shared cursor one level up. The root guard keeps it from stepping
                    // past the root when the closures run out.
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // Plays the tree's choice in the simulated game.
            messageManager.RequestCompleteChooseColor(activeColor, player.Id);



        }

        #endregion ChooseVulcanColor

        #region PlaceHouseFreely
        /// <summary>
        /// Answers a free house placement with a field id. It has the same three roles as the other
        /// drivers, and it gives newly expanded placement nodes a prior based on the field's
        /// neighbour count.
        /// </summary>
        public void PlaceHouseFreely(Game game, Player player, ITXMMessageManager messageManager)
        {
            // Field id to request.
            int activeField = -1;
            // Same search driver as ChooseVulcanColor: a real call searches, nested calls walk the
            // tree or run a rollout.
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                // The listing flag is false here, the same value used when the root list and the
                // new leaf list are built.
                List<int> legalActions = BaseAiLogic.AllPlaceHouseFreelyActions(gameCopy, player, false);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        // Master id of the only placement, used to look up the root son before the
                        // branch is kept or dropped.
                        int action = MasterAction.MasterPlaceHouseFreely(legalActions[0]);
                        // Keep the subtree only if the next decision in it is still this player's.
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // A forced placement is answered as an integer request on the real manager.
                    normalMessageManager.RequestCompleteChooseInteger(legalActions[0], player.Id);
                    return;
                }
                startNewSearch = false;
                // Minimum iterations before endEarly may stop the search, as in ChooseVulcanColor.
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    // A fresh copy per iteration keeps simulated placements out of gameOriginal.
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Re-enters this method on the copy. startNewSearch is false now, so the call
                    // takes the tree path.
                    PlaceHouseFreely(gameCopy, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    // Root visits are what endEarly and timeZeroIterations are compared against.
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The most frequently chosen root child becomes the placement.
                activeField = tree.pickFrequentChildIntMove();
                // Converts the chosen field into its master id for the reuse check.
                int masterActionToDo = MasterAction.MasterPlaceHouseFreely(activeField);
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // The tree is abandoned after this move, so the RAVE counts are scaled by
                    // raveFactorReduction.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The final answer is the field id, sent through the real manager.
                normalMessageManager.RequestCompleteChooseInteger(activeField, player.Id);

                return;
            }



            if (tree == null)
            {
                // Root for placement decisions, built from the first nested call's position.
                tree = new UctTree(exploreC, raveK, useRave, game);
                List<int> allActs = BaseAiLogic.AllPlaceHouseFreelyActions(game, player, false);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterPlaceHouseFreely(item));
                }
                // createIntList stores the field ids, and the INT return type marks the node for
                // the check further down.
                tree.root.createIntList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.INT;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // The third argument is false while filling the new leaf and true for deeper
                // random picks, so the stored leaf list and the rollout list may differ.
                List<int> allActs = BaseAiLogic.AllPlaceHouseFreelyActions(game, player, whoMoved.Count != 0);

                if (whoMoved.Count == 0)
                {
                    // First decision after expansion: the new leaf is given this player and the
                    // list built with the flag false.
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterPlaceHouseFreely(item));
                    }
                    currNode.createIntList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.INT;

                }

                // Uniform pick; past the leaf the list comes from the call with the flag true.
                int moveIndex = rand.Next(allActs.Count);
                activeField = allActs[moveIndex];
                // The placement id is stored for RAVE, although no tree node is made for it.
                masterMoveChain.Add(MasterAction.MasterPlaceHouseFreely( activeField));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The random placement goes to the simulated manager.
                messageManager.RequestCompleteChooseInteger(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.INT)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;
            // Selection receives the exploration constant, raveK and the shared RAVE table.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // intFromFather holds the field id stored when this node was created.
            activeField = currNode.intFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
                // Prior for a newly expanded placement. Ten pseudo-visits and a bonus of 30 per
                // neighbouring field minus 170 are added to avgValue. Six neighbours give +10 and
                // four give -50, so well-connected fields start ahead.
                currNode.timesVisited += 10;
                // The neighbour count is read from the map of the simulated game.
                int fieldneighbors = game.Map.Fields[activeField].NeighborIds.Count;
                currNode.avgValue += 30 * fieldneighbors - 170;
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    // Backup step for this placement node.
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    // Steps the cursor toward the root after the update.
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The chosen placement is played on the copy.
            messageManager.RequestCompleteChooseInteger(activeField, player.Id);


        }

        #endregion PlaceHouseFreely

        #region ExchangeScroll
        /// <summary>
        /// Answers a scroll exchange with a scroll index through the integer request, using the
        /// shared search driver.
        /// </summary>
        public void ExchangeScroll(Game game, Player player, ITXMMessageManager messageManager)
        {
            // Scroll index to request.
            int activeScroll = -1;
            // Same search driver pattern. Master action ids for this decision also depend on the
            // game passed in.
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                // Legal scroll indices, read from the copy.
                List<int> legalActions = BaseAiLogic.AllExchangeScrollActions(gameCopy, player);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        // The master id is computed against the current game state, so the same
                        // scroll index can map to different ids in other states.
                        int action = MasterAction.MasterExchangeScroll(game, legalActions[0]);
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // A forced choice is answered directly.
                    normalMessageManager.RequestCompleteChooseInteger(legalActions[0], player.Id);
                    return;
                }
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Nested call on the copy for one iteration.
                    ExchangeScroll(gameCopy, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    // Root visit added after the queue is drained, when the simulation is
                    // complete.
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The chosen scroll index comes from the most frequently chosen root child.
                activeScroll = tree.pickFrequentChildIntMove();
                // Computed against gameOriginal, the state in which the scroll will really be
                // exchanged.
                int masterActionToDo = MasterAction.MasterExchangeScroll(game, activeScroll);
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // RAVE weight is reduced when the tree cannot be reused.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The scroll index is answered on the real manager.
                normalMessageManager.RequestCompleteChooseInteger(activeScroll, player.Id);

                return;
            }



            if (tree == null)
            {
                tree = new UctTree(exploreC, raveK, useRave, game);
                List<int> allActs = BaseAiLogic.AllExchangeScrollActions(game, player);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    // Ids for the root list use the game at the root, which holds the same
                    // position as gameOriginal.
                    masterMoveList.Add(MasterAction.MasterExchangeScroll(game, item));
                }
                tree.root.createIntList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.INT;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                List<int> allActs = BaseAiLogic.AllExchangeScrollActions(game, player);

                if (whoMoved.Count == 0)
                {
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        // Leaf ids are computed in the state reached at the leaf.
                        masterMoveList.Add(MasterAction.MasterExchangeScroll(game, item));
                    }
                    currNode.createIntList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.INT;

                }

                // Uniform rollout pick.
                int moveIndex = rand.Next(allActs.Count);
                activeScroll = allActs[moveIndex];
                // The id is computed from the simulated game, which matches the state the random
                // move was made in.
                masterMoveChain.Add(MasterAction.MasterExchangeScroll(game, activeScroll));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The scroll index goes to the simulated manager.
                messageManager.RequestCompleteChooseInteger(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.INT)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // intFromFather holds the scroll index of the chosen child.
            activeScroll = currNode.intFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's scroll is played on the copy.
            messageManager.RequestCompleteChooseInteger(activeScroll, player.Id);


        }

        #endregion ExchangeScroll

        #region ChoseMiracle

        /// <summary>
        /// Answers a miracle choice by index. Besides the forced-move shortcut, a fixed preference
        /// order by faction can answer without search, and nodes for indices 9 and 11 get a prior
        /// when first expanded.
        /// </summary>
        public void ChoseMiracle(Game game, Player player, ITXMMessageManager messageManager)
        {
            // Miracle index to request.
            int activeMiracle = -1;
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                // Legal miracle indices, read from the copy.
                List<int> legalActions = BaseAiLogic.AllChooseMiracleActions(gameCopy, player);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        int action = MasterAction.MasterChoseMiracle( legalActions[0]);
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // The only legal miracle is answered directly.
                    normalMessageManager.RequestCompleteChooseInteger(legalActions[0], player.Id);
                    return;
                }


                //take a preferred miracle without searching if one is available
                int preferredMiracle = -1;
                // Preferences are checked in order and the first legal index wins. The order
                // depends on the faction, and index 9 is taken only when the player is not among
                // the owners of miracle 11.
                if (player.Faction == FactionType.ChaosMagicians)
                {
                    // Longest chain: 8, then 7, 6, 11 and finally 9.
                    if (legalActions.Contains(8)) { preferredMiracle = 8; }
                    else if (legalActions.Contains(7)) { preferredMiracle = 7; }
                    else if (legalActions.Contains(6)) { preferredMiracle = 6; }
                    else if (legalActions.Contains(11)) { preferredMiracle = 11; }
                    else if (legalActions.Contains(9) && !game.AllMiracles[11].Owners.Contains(player.Id)) { preferredMiracle = 9; }
                }
                else if (player.Faction == FactionType.Yetis)
                {
                    // Shorter chain for this faction: 6, then 11 and 9 under the same ownership
                    // rule.
                    if (legalActions.Contains(6)) { preferredMiracle = 6; }
                    else if (legalActions.Contains(11)) { preferredMiracle = 11; }
                    else if (legalActions.Contains(9) && !game.AllMiracles[11].Owners.Contains(player.Id)) { preferredMiracle = 9; }
                }
                else if (legalActions.Contains(11)) { preferredMiracle = 11; }
                else if (legalActions.Contains(9) && !game.AllMiracles[11].Owners.Contains(player.Id)) { preferredMiracle = 9; }

                // A value of -1 means no preference matched, so the normal search runs.
                if (preferredMiracle != -1)
                {
                    if (tree != null)
                    {
                        // Id of the preset pick, used for the tree reuse check.
                        int action = MasterAction.MasterChoseMiracle(preferredMiracle);
                        // A preset pick may not be among the root's sons of a reused tree, so the
                        // son index is checked for -1 before it is used.
                        if ((tree.root.whichSonHadMasterMove(action) != -1) && (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer]))
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // The preset pick goes to the real manager without any simulation.
                    normalMessageManager.RequestCompleteChooseInteger(preferredMiracle, player.Id);
                    return;
                }


                // The search runs only when neither the forced nor the preset shortcut has
                // answered.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Nested call on the copy. The preference shortcut sits only in the
                    // startNewSearch branch, so nested calls choose among all legal miracles.
                    ChoseMiracle(gameCopy, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The most frequently chosen root child gives the miracle index.
                activeMiracle = tree.pickFrequentChildIntMove();
                int masterActionToDo = MasterAction.MasterChoseMiracle(activeMiracle);
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // The tree is dropped after this move, so the RAVE counts are scaled down.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The searched miracle is answered on the real manager.
                normalMessageManager.RequestCompleteChooseInteger(activeMiracle, player.Id);

                return;
            }



            if (tree == null)
            {
                tree = new UctTree(exploreC, raveK, useRave, game);
                // The root is built from all legal miracles, not only the preferred ones.
                List<int> allActs = BaseAiLogic.AllChooseMiracleActions(game, player);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterChoseMiracle(item));
                }
                tree.root.createIntList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.INT;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // Rollout picks are uniform over all legal miracles; the preference order does not
                // apply here.
                List<int> allActs = BaseAiLogic.AllChooseMiracleActions(game, player);

                if (whoMoved.Count == 0)
                {
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterChoseMiracle(item));
                    }
                    currNode.createIntList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.INT;

                }

                // Uniform index into the legal miracles.
                int moveIndex = rand.Next(allActs.Count);
                activeMiracle = allActs[moveIndex];
                masterMoveChain.Add(MasterAction.MasterChoseMiracle(activeMiracle));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                messageManager.RequestCompleteChooseInteger(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.INT)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;
            // Descends to the best child by the tree's selection rule.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            activeMiracle = currNode.intFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
                //bias towards miracles 9 and 11
                if (activeMiracle == 9) { currNode.timesVisited += 30; currNode.avgValue += 20; }
                else if (activeMiracle == 11) { currNode.timesVisited += 30; currNode.avgValue += 30; }
            }
            // For indices 9 and 11 the block above has already added 30 visits and raised avgValue
            // by 20 or 30 before the first backup, so early selection leans on that prior.
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's miracle is played on the copy.
            messageManager.RequestCompleteChooseInteger(activeMiracle, player.Id);


        }
        #endregion ChoseMiracle 

        #region PlayerTurn

        /// <summary>
        /// Answers a full player turn with an action object. It also records training rows, can
        /// stop a rollout early for an evaluation function, and uses customizedRandomPlayerTurn
        /// instead of a uniform pick in rollouts.
        /// </summary>
        public void PlayerTurn(Game game, Player player, ITXMMessageManager messageManager)
        {
            //the TXMActionBase to do
            TXMActionBase activeMove = null;

            if (startNewSearch)
            {
                //some stuff for the endearly function
                startTime = DateTime.UtcNow;
                // The timing setup matches the other drivers: a reused tree gets half of
                // secondsThinkingTime.
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }

                //inital settings in first PlayerTurn call (like the other ones)
                normalMessageManager = messageManager;
                // The real game is kept for the final master id and the dispatch of the chosen
                // action.
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;
                // Prints the real map at the start of each real turn decision.
                BaseAiLogic.PrintMap(game);

                //some stuff for the useNN features (record new states for training)
                if (trainNet && game.RoundIndex < 5)
                {
                    // One row per player in the game, not only the deciding one, all with the
                    // current round index.
                    foreach (var item in game.Players)
                    {
                        // createInputs reads map and round data from gameCopy, which ValueCopy has
                        // just matched to the real game, and resource data from the real player
                        // object.
                        historicInputs.Add(createInputs(item.Value));
                        historicRoundIndex.Add(game.RoundIndex);
                        historicPlayerGuid.Add(item.Key);
                        // Score at the time of recording.
                        historicPlayerScore.Add(item.Value.Score);
                    }
                }


                // The flag is false here, as it is for the root list.
                List<TXMActionBase> legalActions = BaseAiLogic.AllPlayerTurnActions(gameCopy, player, false);
                if (legalActions.Count == 1)
                {
                    //if youre continuing from an existing tree and this action was already done, continue in that branch
                    if (tree != null)
                    {
                        // The master id of a turn action depends on the game and the player as
                        // well as the action.
                        int action = MasterAction.MasterPlayerTurn(gameOriginal, player, legalActions[0]);
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // RequestAppropriatePlayerTurnAction picks the message type that fits the
                    // forced action.
                    BaseAiLogic.RequestAppropriatePlayerTurnAction(game, player, normalMessageManager, legalActions[0], this);
                    return;
                }
                // numSimulations counts only this search, so it is reset when a reused tree starts
                // a new decision.
                if (tree != null) { tree.numSimulations = 0;}
                // From here, recursive PlayerTurn calls on gameCopy take the nested path.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    aiMessageManager.Game = gameCopy;
                    // The deciding player is fetched from the copy in each iteration.
                    player = gameCopy.Players[evaluationPlayer];
                    // Unlike the other drivers, the local game is not reassigned before the nested
                    // call; gameCopy is passed in directly.
                    PlayerTurn(gameCopy, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    tree.root.timesVisited++;
                    // Counts the iterations of this search on the tree.
                    tree.numSimulations++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }


                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        //code that exits this loop when tree is good enough or too much time is wasted
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The action object returned comes from the root's stored list, but it is applied
                // to the real game through the real message manager.
                activeMove = tree.pickFrequentChildActionMove();
                // The id comes from the real game, which holds the same position as the copy the
                // root list was built on.
                int masterActionToDo = MasterAction.MasterPlayerTurn(gameOriginal, player, activeMove);
                //create a tree from current point (on), so you can continue to search even if its not your move next
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // Leaving the tree halves the weight of the RAVE counts.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                BaseAiLogic.RequestAppropriatePlayerTurnAction(game, player, normalMessageManager, activeMove, this);
                return;
            }



            if (tree == null)
            {
                // Root for turn decisions, with the ACTION return type.
                tree = new UctTree(exploreC, raveK, useRave, game);
                List<TXMActionBase> allActs = BaseAiLogic.AllPlayerTurnActions(game, player, false);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    // Each action's id depends on the game and the player, so it is computed per
                    // item.
                    masterMoveList.Add(MasterAction.MasterPlayerTurn(game, player, item));
                }
                // The root keeps the action objects and their ids side by side.
                tree.root.createActionList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.ACTION;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // The flag is true once past the new leaf, so rollout moves may come from a
                // different list than the stored one.
                List<TXMActionBase> allActs = BaseAiLogic.AllPlayerTurnActions(game, player, (whoMoved.Count > 0));

                if (whoMoved.Count == 0)
                {
                    // The new leaf takes the list built with the flag false.
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterPlayerTurn(game, player, item));
                    }
                    currNode.createActionList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.ACTION;
                }
                //when the evaluation Function should be used, get a value for the current state and end simulation
                //via clever tricks in the eval function
                if (useEvalFunction && game.RoundIndex < 5)
                {
                    // useNN selects the net over the handcrafted heuristic.
                    if (useNN)
                    {
                        // Scores every player with the net, backs up the closures and sets
                        // alreadyScored.
                        neuralEvalFunction();
                    }
                    else
                    {
                        // Handcrafted estimate, with the same backup and flag.
                        quickEvaluationFunction();
                    }
                    // Returning without issuing a command leaves the queue empty, which ends the
                    // simulation in the driver loop.
                    return;
                }
                else
                {
                    //in simulation phase, do a mostly random move from all legal actions for the given state
                    int moveIndex = -1;
                    //choose the move usually chosen
                    moveIndex = customizedRandomPlayerTurn(allActs, game, player);
                    // customizedRandomPlayerTurn returns an index into allActs.
                    activeMove = allActs[moveIndex];
                    // The id is computed in the simulated state where the move is made.
                    masterMoveChain.Add(MasterAction.MasterPlayerTurn(game, player, activeMove));
                    // Records which tree player made this rollout move.
                    whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                    evaluationActions.Push(() =>
                    {
                        if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                        {
                            rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                        }
                        whoMoved.RemoveAt(whoMoved.Count - 1);
                        masterMoveChain.RemoveAt(masterMoveChain.Count - 1);

                    });

                    // RequestAppropriatePlayerTurnAction chooses the message for the kind of
                    // action, since player turns have no single request type.
                    BaseAiLogic.RequestAppropriatePlayerTurnAction(game, player, messageManager, activeMove, this);
                    return;
                }
            }
            // The stored move kind must be ACTION for a turn decision.
            if (currNode.legalReturnType != UctNode.MoveReturnType.ACTION)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Descends one level; the flag reports a new node.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // actionFromFather is the action object that was stored when the root or leaf list was
            // built.
            activeMove = currNode.actionFromFather;
            if (newStart)
            {
                // Switches the rest of this simulation to rollout picks.
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    // Backup for this turn node, using its chooser's centred score.
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // Dispatches the chosen action on the simulated manager.
            BaseAiLogic.RequestAppropriatePlayerTurnAction(game, player, messageManager, activeMove, this);


        }
        #endregion PlayerTurn

        #region ChoseBuildingToUpgrade

        /// <summary>
        /// Answers which building to upgrade, by field id, for the given from and to building
        /// types.
        /// </summary>
        public void ChoseBuildingToUpgrade(BuildingType fromBuilding, BuildingType toBuilding, Game game, Player player, ITXMMessageManager messageManager)
        {
            // Field id of the building to upgrade.
            int activeField = -1;
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                // The trailing true is passed the same way in all three calls, so the root, leaf
                // and rollout lists come from the same rule.
                List<int> legalActions = BaseAiLogic.AllChooseBuildingToUpgradeActions(fromBuilding, toBuilding, gameCopy, player, true);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        // Master id of the only option, used in the reuse check.
                        int action = MasterAction.MasterChoseBuildingToUpgrade(legalActions[0]);
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // A forced choice is answered directly on the real manager.
                    normalMessageManager.RequestCompleteChooseInteger(legalActions[0], player.Id);

                    return;
                }
                // Nested calls from here on take the tree path.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // The building types stay fixed across iterations because they describe the
                    // pending upgrade.
                    ChoseBuildingToUpgrade(fromBuilding, toBuilding, game, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    // One more visit at the root for this finished simulation.
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The most frequently chosen root child gives the field.
                activeField = tree.pickFrequentChildIntMove();
                // Its id decides whether the branch is kept.
                int masterActionToDo = MasterAction.MasterChoseBuildingToUpgrade(activeField);
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // Leaving the tree scales the RAVE counts down.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The field id is answered on the real manager.
                normalMessageManager.RequestCompleteChooseInteger(activeField, player.Id);

                return;
            }



            if (tree == null)
            {
                tree = new UctTree(exploreC, raveK, useRave, game);
                // The root list is built with the same building types as the outer call.
                List<int> allActs = BaseAiLogic.AllChooseBuildingToUpgradeActions(fromBuilding, toBuilding, game, player, true);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterChoseBuildingToUpgrade(item));
                }
                // Integer node: the children store field ids.
                tree.root.createIntList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.INT;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // The leaf and the rollout use the same arguments.
                List<int> allActs = BaseAiLogic.AllChooseBuildingToUpgradeActions(fromBuilding, toBuilding, game, player, true);

                if (whoMoved.Count == 0)
                {
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterChoseBuildingToUpgrade(item));
                    }
                    currNode.createIntList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.INT;

                }

                // Uniform pick among the upgradable fields.
                int moveIndex = rand.Next(allActs.Count);
                activeField = allActs[moveIndex];
                // The upgrade id is stored for the RAVE closure.
                masterMoveChain.Add(MasterAction.MasterChoseBuildingToUpgrade(activeField));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The random field goes to the simulated manager.
                messageManager.RequestCompleteChooseInteger(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.INT)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Tree selection among the stored fields.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // The child's field id is the move.
            activeField = currNode.intFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The chosen field is played on the copy.
            messageManager.RequestCompleteChooseInteger(activeField, player.Id);


        }
        #endregion ChoseBuildingToUpgrade 

        #region Optional

        /// <summary>
        /// Answers a yes-or-no optional offer identified by locaString and locaValue. One kind of
        /// offer is accepted without search when easyAccept approves it, and rollouts apply the
        /// same rule to that offer.
        /// </summary>
        public void Optional(string locaString, int locaValue, Game game, Player player, ITXMMessageManager messageManager)
        {
            // Starts as declining until a branch assigns it.
            bool activeBool = false;

            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                //dont search, but accept if possible. 
                if (locaString == "Optional_EarnNeighboringMana")
                {
                    // Faction of the owner of field locaValue, so locaValue has to be a valid
                    // field id for this offer.
                    FactionType fac = game.Players[game.Map.Fields[locaValue].Owner].Faction;
                    // Extra mana is only counted for these two factions, and only when the round
                    // is not already granting mana.
                    bool gettingPower = !game.RoundDescription.AlreadyGettingMana && (fac == FactionType.Cultists ||fac == FactionType.Acolytes);
                    // The acceptance threshold is one above the amount in the pending action's
                    // first precondition. That precondition is cast to MinScorePrecondition, so it
                    // must be of that type.
                    int minscore = 1 + ((MinScorePrecondition)game.RoundDescription.ActionToComplete.Preconditions[0]).Amount;
                    // If easyAccept approves, true is answered at once. Otherwise the search
                    // decides, including for this kind of offer.
                    if (BaseAiLogic.easyAccept(game, player, minscore, gettingPower))
                    {
                        if (tree != null)
                        {
                            // Master id of the accepting answer, built from the offer and the real
                            // game.
                            int action = MasterAction.MasterOptional(locaString, locaValue, gameOriginal, player, true);
                            if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                            {
                                tree.saveOneBranch(action);
                                currNode = tree.root;
                            }
                            else { tree.saveOneBranch(-1); }
                            if (tree.root == null)
                            { tree = null; }
                        }
                        // Acceptance is sent to the real manager with no simulation.
                        normalMessageManager.RequestCompleteChooseBoolean(true, player.Id);

                        return;
                    }
                }
                // Reached for every other offer and for a mana offer that easyAccept rejected.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Nested call with the same offer text and value.
                    Optional(locaString, locaValue, gameCopy, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // Boolean decisions have at most two children; the more frequently chosen one
                // wins.
                activeBool = tree.pickFrequentChildBoolMove();
                // Master id of the chosen answer for the reuse check.
                int masterActionToDo = MasterAction.MasterOptional(locaString, locaValue, gameOriginal, player, activeBool);
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // Leaving the tree scales the RAVE counts down.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The chosen answer is sent to the real manager.
                normalMessageManager.RequestCompleteChooseBoolean(activeBool, player.Id);

                return;
            }



            if (tree == null)
            {
                tree = new UctTree(exploreC, raveK, useRave, game);
                // AllOptionalActions lists the possible answers; an empty list stops the search
                // with an exception.
                List<bool> allActs = BaseAiLogic.AllOptionalActions(locaString, locaValue, game, player);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    // Ids depend on the offer, the game, the player and the answer.
                    masterMoveList.Add(MasterAction.MasterOptional(locaString, locaValue, game, player, item));
                }
                // Boolean node: the children store answers.
                tree.root.createBoolList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.BOOL;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                List<bool> allActs = BaseAiLogic.AllOptionalActions(locaString, locaValue, game, player);

                if (whoMoved.Count == 0)
                {
                    // The leaf takes this player and the listed answers.
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterOptional(locaString, locaValue, game, player, item));
                    }
                    currNode.createBoolList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.BOOL;

                }
                // Repeats the easy-accept rule for this offer, so simulated players take it
                // whenever easyAccept approves.
                if (locaString == "Optional_EarnNeighboringMana")
                {
                    FactionType fac = game.Players[game.Map.Fields[locaValue].Owner].Faction;
                    bool gettingPower = !game.RoundDescription.AlreadyGettingMana && (fac == FactionType.Cultists || fac == FactionType.Acolytes);
                    // The threshold again comes from the pending action's first precondition in
                    // the simulated game.
                    int minscore = 1 + ((MinScorePrecondition)game.RoundDescription.ActionToComplete.Preconditions[0]).Amount;
                    if (BaseAiLogic.easyAccept(game, player, minscore, gettingPower))
                    {
                        // Approved: accept.
                        activeBool = true;
                    }
                    else
                    {
                        // Otherwise the choice between accepting and declining is uniform.
                        activeBool = allActs[rand.Next(allActs.Count)];
                    }
                }
                else
                {
                    // Uniform choice over the listed answers.
                    activeBool = allActs[rand.Next(allActs.Count)];
                }
                // The answer's id is stored for RAVE.
                masterMoveChain.Add(MasterAction.MasterOptional(locaString, locaValue, game, player, activeBool));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The answer goes to the simulated manager.
                messageManager.RequestCompleteChooseBoolean(activeBool, player.Id);
                return;
            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.BOOL)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Tree selection between the stored answers.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // boolFromFather is the answer stored in the chosen child.
            activeBool = currNode.boolFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's answer is played on the copy.
            messageManager.RequestCompleteChooseBoolean(activeBool, player.Id);
        }
        #endregion Optional 

        #region PlacePriestForCult

        /// <summary>
        /// Answers which cult track receives a priest; the track is given as a resource type.
        /// </summary>
        public void PlacePriestForCult(Game game, Player player, ITXMMessageManager messageManager)
        {
            // Assigned on every path before it is read.
            RessourceType activeCult;
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                // Legal tracks, read from the copy.
                List<RessourceType> legalActions = BaseAiLogic.AllPlacePriestForCultActions(gameCopy, player);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        // Master id of the only track, used in the reuse check.
                        int action = MasterAction.MasterPlacePriestForCult(legalActions[0]);
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // RequestCompleteChooseRessource carries the cult track.
                    normalMessageManager.RequestCompleteChooseRessource(legalActions[0], player.Id);

                    return;
                }
                // Nested calls now take the tree path.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Nested call on the copy.
                    PlacePriestForCult(gameCopy, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // Placing a priest is chosen per cult track, represented as a resource type.
                activeCult = tree.pickFrequentChildResourceMove();
                // The chosen track's id decides whether the branch is kept.
                int masterActionToDo = MasterAction.MasterPlacePriestForCult(activeCult);
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // The tree is abandoned, so the RAVE counts are scaled down.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The track goes to the real manager.
                normalMessageManager.RequestCompleteChooseRessource(activeCult, player.Id);

                return;
            }



            if (tree == null)
            {
                // Root built on the first nested call.
                tree = new UctTree(exploreC, raveK, useRave, game);
                List<RessourceType> allActs = BaseAiLogic.AllPlacePriestForCultActions(game, player);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterPlacePriestForCult(item));
                }
                // RESOURCE nodes store resource types, read back through resourceTypeFromFather.
                tree.root.createResourceTypeList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.RESOURCE;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // Legal tracks in the simulated state.
                List<RessourceType> allActs = BaseAiLogic.AllPlacePriestForCultActions(game, player);

                if (whoMoved.Count == 0)
                {
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterPlacePriestForCult(item));
                    }
                    currNode.createResourceTypeList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.RESOURCE;

                }

                // Uniform pick among the legal tracks.
                int moveIndex = rand.Next(allActs.Count);
                activeCult = allActs[moveIndex];
                // The track's id is stored for RAVE.
                masterMoveChain.Add(MasterAction.MasterPlacePriestForCult(activeCult));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The random track goes to the simulated manager.
                messageManager.RequestCompleteChooseRessource(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.RESOURCE)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Tree selection among the stored tracks.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // The child's track is the move.
            activeCult = currNode.resourceTypeFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's track is played on the copy.
            messageManager.RequestCompleteChooseRessource(activeCult, player.Id);


        }
        #endregion PlacePriestForCult

        #region SpendPriestForCult

        /// <summary>
        /// Same search as placing a priest, but the legal tracks come from the spend rules and the
        /// ids from MasterSpendPriestForCult.
        /// </summary>
        public void SpendPriestForCult(Game game, Player player, ITXMMessageManager messageManager)
        {
            // Assigned on every path before it is used.
            RessourceType activeCult;
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                // Legal tracks for spending, read from the copy.
                List<RessourceType> legalActions = BaseAiLogic.AllSpendPriestForCultActions(gameCopy, player);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        // Master id of the only option.
                        int action = MasterAction.MasterSpendPriestForCult(legalActions[0]);
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // A forced track is answered directly.
                    normalMessageManager.RequestCompleteChooseRessource(legalActions[0], player.Id);

                    return;
                }
                // Recursive calls now take the nested path.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Nested call on the copy for one simulation.
                    SpendPriestForCult(gameCopy, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    // The root visit is counted once per iteration.
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // Same as PlacePriestForCult, but the list comes from the spend rules.
                activeCult = tree.pickFrequentChildResourceMove();
                // The spend id of the chosen track is used for the reuse check.
                int masterActionToDo = MasterAction.MasterSpendPriestForCult(activeCult);
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // The RAVE counts lose weight when the tree is dropped.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The chosen track is answered on the real manager.
                normalMessageManager.RequestCompleteChooseRessource(activeCult, player.Id);

                return;
            }



            if (tree == null)
            {
                // Root built lazily, as in the other drivers.
                tree = new UctTree(exploreC, raveK, useRave, game);
                // Root list from the spend rules.
                List<RessourceType> allActs = BaseAiLogic.AllSpendPriestForCultActions(game, player);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterSpendPriestForCult(item));
                }
                // Resource node storing the tracks.
                tree.root.createResourceTypeList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.RESOURCE;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // Leaf and rollout list in the simulated state.
                List<RessourceType> allActs = BaseAiLogic.AllSpendPriestForCultActions(game, player);

                if (whoMoved.Count == 0)
                {
                    // The new leaf takes this player.
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterSpendPriestForCult(item));
                    }
                    currNode.createResourceTypeList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.RESOURCE;

                }

                // Uniform pick.
                int moveIndex = rand.Next(allActs.Count);
                activeCult = allActs[moveIndex];
                // Spend id recorded for the RAVE closure.
                masterMoveChain.Add(MasterAction.MasterSpendPriestForCult(activeCult));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The random track goes to the simulated manager.
                messageManager.RequestCompleteChooseRessource(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.RESOURCE)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Tree selection.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // The child's stored track.
            activeCult = currNode.resourceTypeFromFather;
            if (newStart)
            {
                // From here the simulation continues with rollout picks.
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    // Backup for the chosen track's node.
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's track is played on the copy.
            messageManager.RequestCompleteChooseRessource(activeCult, player.Id);


        }
        #endregion SpendPriestForCult

        #region PlaceBridge
        /// <summary>
        /// Answers a bridge placement as a pair of integers, sent with the two-integer request.
        /// Nodes of type INT2 store the pair.
        /// </summary>
        public void PlaceBridge(Game game, Player player, ITXMMessageManager messageManager)
        {
            // (-1, -1) is only a placeholder until a bridge is chosen.
            KeyValuePair<int, int> activeInt2 = new KeyValuePair<int, int>(-1, -1);
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                // Legal pairs, read from the copy.
                List<KeyValuePair<int, int>> legalActions = BaseAiLogic.AllPlaceBridgeActions(gameCopy, player);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        int action = MasterAction.MasterPlaceBridge(legalActions[0].Key, legalActions[0].Value);
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            // The master id is recomputed from the same pair, so it equals action.
                            tree.saveOneBranch(MasterAction.MasterPlaceBridge(legalActions[0].Key, legalActions[0].Value));
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // A forced pair is sent as two integers.
                    normalMessageManager.RequestCompleteChooseInteger2(legalActions[0].Key, legalActions[0].Value, player.Id);
                    return;
                }
                // Nested calls now take the tree path.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Nested call on the copy.
                    PlaceBridge(gameCopy, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    // One root visit per completed simulation.
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The most chosen root child gives the pair.
                activeInt2 = tree.pickFrequentChildInt2Move();
                // Both parts of the pair go into the id.
                int masterActionToDo = MasterAction.MasterPlaceBridge(activeInt2.Key, activeInt2.Value);
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(MasterAction.MasterPlaceBridge(activeInt2.Key, activeInt2.Value));
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // Dropping the tree scales the RAVE counts down.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The pair is answered through the real manager.
                normalMessageManager.RequestCompleteChooseInteger2(activeInt2.Key, activeInt2.Value, player.Id);

                return;
            }



            if (tree == null)
            {
                // Root for bridge decisions.
                tree = new UctTree(exploreC, raveK, useRave, game);
                List<KeyValuePair<int, int>> allActs = BaseAiLogic.AllPlaceBridgeActions(game, player);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    // Each pair is folded into one id for the root list.
                    masterMoveList.Add(MasterAction.MasterPlaceBridge(item.Key, item.Value));
                }
                // createInt2List stores the pairs; int2FromFather reads them back.
                tree.root.createInt2List(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.INT2;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // Legal pairs in the simulated state.
                List<KeyValuePair<int, int>> allActs = BaseAiLogic.AllPlaceBridgeActions(game, player);

                if (whoMoved.Count == 0)
                {
                    // The new leaf takes this player and list.
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterPlaceBridge(item.Key, item.Value));
                    }
                    currNode.createInt2List(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.INT2;

                }

                // Uniform pick among the pairs.
                int moveIndex = rand.Next(allActs.Count);
                // A bridge is a pair of field ids, and both are folded into one master id.
                activeInt2 = allActs[moveIndex];
                masterMoveChain.Add(MasterAction.MasterPlaceBridge( activeInt2.Key, activeInt2.Value));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The random pair goes to the simulated manager.
                messageManager.RequestCompleteChooseInteger2(allActs[moveIndex].Key,allActs[moveIndex].Value, player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.INT2)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Tree selection among the stored pairs.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // The child's stored pair is the move.
            activeInt2 = currNode.int2FromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    // Backup for this bridge node.
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's pair is played on the copy.
            messageManager.RequestCompleteChooseInteger2(activeInt2.Key,activeInt2.Value, player.Id);


        }

        #endregion PlaceBridge

        #region ChooseTerraformField
        /// <summary>
        /// Answers which field to terraform, as a field id through the integer request.
        /// </summary>
        public void ChooseTerraformField(Game game, Player player, ITXMMessageManager messageManager, bool EndOfRound)
        {
            // Field id to request.
            int activeField = -1;
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                // EndOfRound is carried into every nested call, since the legal fields depend on
                // it.
                List<int> legalActions = BaseAiLogic.AllChooseTerraformFieldActions(gameCopy, player, EndOfRound);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        // Master id of the only field.
                        int action = MasterAction.MasterChooseTerraformField(legalActions[0]);
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // A forced field is answered directly.
                    normalMessageManager.RequestCompleteChooseInteger(legalActions[0], player.Id);

                    return;
                }
                // Recursive calls now take the nested path.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Nested call on the copy with the same EndOfRound value.
                    ChooseTerraformField(gameCopy, player,aiMessageManager, EndOfRound);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    // Root visit for this iteration.
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The most chosen root child gives the field.
                activeField = tree.pickFrequentChildIntMove();
                // Its id is used for the reuse check.
                int masterActionToDo = MasterAction.MasterChooseTerraformField(activeField);
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // Leaving the tree scales the RAVE counts down.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The field id goes to the real manager.
                normalMessageManager.RequestCompleteChooseInteger(activeField, player.Id);

                return;
            }



            if (tree == null)
            {
                tree = new UctTree(exploreC, raveK, useRave, game);
                // Root list built with EndOfRound.
                List<int> allActs = BaseAiLogic.AllChooseTerraformFieldActions(game, player, EndOfRound);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterChooseTerraformField(item));
                }
                // Integer node storing field ids.
                tree.root.createIntList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.INT;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // Leaf and rollout list, also with EndOfRound.
                List<int> allActs = BaseAiLogic.AllChooseTerraformFieldActions(game, player, EndOfRound);

                if (whoMoved.Count == 0)
                {
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterChooseTerraformField(item));
                    }
                    currNode.createIntList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.INT;

                }

                // Uniform rollout pick.
                int moveIndex = rand.Next(allActs.Count);
                activeField = allActs[moveIndex];
                // The field's id is recorded for RAVE.
                masterMoveChain.Add(MasterAction.MasterChooseTerraformField(activeField));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The random field goes to the simulated manager.
                messageManager.RequestCompleteChooseInteger(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.INT)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Tree selection among the stored fields.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // The child's field id is the move.
            activeField = currNode.intFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's field is played on the copy.
            messageManager.RequestCompleteChooseInteger(activeField, player.Id);


        }
        #endregion ChooseTerraformField

        #region ChooseTerraformColor
        /// <summary>
        /// Answers the colour to terraform into, restricted by the field id, the free shovels and
        /// the end-of-round flag.
        /// </summary>
        public void ChooseTerraformColor(Game game, Player player, ITXMMessageManager messageManager, int fieldid, int freeshovels, bool endOfRound)
        {
            // Colour to request.
            FieldColor activeColor = FieldColor.None;
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                // fieldid, freeshovels and endOfRound all restrict the colours and are passed
                // unchanged through every iteration.
                List<FieldColor> legalActions = BaseAiLogic.AllChooseTerraformColorActions(gameCopy, player, fieldid, freeshovels, endOfRound);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        // Master id of the only colour.
                        int action = MasterAction.MasterChooseTerraformColor(legalActions[0]);
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // A forced colour is answered directly.
                    normalMessageManager.RequestCompleteChooseColor(legalActions[0], player.Id);

                    return;
                }
                // Recursive calls now take the tree path.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Nested call with the same three restrictions.
                    ChooseTerraformColor(gameCopy, player,aiMessageManager, fieldid, freeshovels, endOfRound);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    // Root visit for this simulation.
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The most chosen root child gives the colour.
                activeColor = tree.pickFrequentChildColorMove();
                // Its id is used for the reuse check.
                int masterActionToDo = MasterAction.MasterChooseTerraformColor(activeColor);
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // Dropping the tree scales the RAVE counts down.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The colour goes to the real manager.
                normalMessageManager.RequestCompleteChooseColor(activeColor, player.Id);

                return;
            }



            if (tree == null)
            {
                tree = new UctTree(exploreC, raveK, useRave, game);
                // Root list under the same restrictions.
                List<FieldColor> allActs = BaseAiLogic.AllChooseTerraformColorActions(game, player, fieldid, freeshovels, endOfRound);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterChooseTerraformColor(item));
                }
                // Colour node for the return-type check.
                tree.root.createColorList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.COLOR;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // Leaf and rollout list in the simulated state.
                List<FieldColor> allActs = BaseAiLogic.AllChooseTerraformColorActions(game, player, fieldid, freeshovels, endOfRound);

                if (whoMoved.Count == 0)
                {
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterChooseTerraformColor(item));
                    }
                    currNode.createColorList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.COLOR;

                }

                // Uniform pick among the colours.
                int moveIndex = rand.Next(allActs.Count);
                activeColor = allActs[moveIndex];
                // The colour's id is recorded for RAVE.
                masterMoveChain.Add(MasterAction.MasterChooseTerraformColor(activeColor));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The random colour goes to the simulated manager.
                messageManager.RequestCompleteChooseColor(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.COLOR)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Tree selection among the stored colours.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // The child's colour is the move.
            activeColor = currNode.colorFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's colour is played on the copy.
            messageManager.RequestCompleteChooseColor(activeColor, player.Id);


        }
        #endregion ChooseTerraformColor

        #region EarnChosenCult

        /// <summary>
        /// Answers which cult track gains amount steps, as a resource type.
        /// </summary>
        public void EarnChosenCult(Game game, Player player, ITXMMessageManager messageManager, int amount)
        {
            // Assigned on every path before it is used.
            RessourceType activeCult;
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                // amount is the number of cult steps to gain. It is a parameter, so each nested
                // call receives the same value.
                List<RessourceType> legalActions = BaseAiLogic.AllEarnChosenCultActions(gameCopy, player, amount);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        // Master id of the only track.
                        int action = MasterAction.MasterEarnChosenCult(legalActions[0]);
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // A forced track is answered directly.
                    normalMessageManager.RequestCompleteChooseRessource(legalActions[0], player.Id);

                    return;
                }
                // Nested calls now take the tree path.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Nested call with the same amount.
                    EarnChosenCult(gameCopy, player,aiMessageManager, amount);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    // Root visit for this iteration.
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The most chosen root child gives the track.
                activeCult = tree.pickFrequentChildResourceMove();
                int masterActionToDo = MasterAction.MasterEarnChosenCult(activeCult);
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // Leaving the tree scales the RAVE counts down.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The track goes to the real manager.
                normalMessageManager.RequestCompleteChooseRessource(activeCult, player.Id);

                return;
            }

            if (tree == null)
            {
                tree = new UctTree(exploreC, raveK, useRave, game);
                // Root list for the given amount.
                List<RessourceType> allActs = BaseAiLogic.AllEarnChosenCultActions(game, player, amount);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterEarnChosenCult( item));
                }
                // Resource node storing the tracks.
                tree.root.createResourceTypeList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.RESOURCE;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // Leaf and rollout list for the same amount.
                List<RessourceType> allActs = BaseAiLogic.AllEarnChosenCultActions(game, player, amount);

                if (whoMoved.Count == 0)
                {
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterEarnChosenCult(item));
                    }
                    currNode.createResourceTypeList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.RESOURCE;

                }

                // Uniform pick.
                int moveIndex = rand.Next(allActs.Count);
                activeCult = allActs[moveIndex];
                // The track's id is recorded for RAVE.
                masterMoveChain.Add(MasterAction.MasterEarnChosenCult(activeCult));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The random track goes to the simulated manager.
                messageManager.RequestCompleteChooseRessource(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.RESOURCE)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Tree selection among the stored tracks.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // The child's track is the move.
            activeCult = currNode.resourceTypeFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's track is played on the copy.
            messageManager.RequestCompleteChooseRessource(activeCult, player.Id);


        }
        #endregion EarnChosenCult

        #region ChooseNewPlacementSpecialAbility

        /// <summary>
        /// Same search driver over colours.
        /// </summary>
        public void ChooseNewPlacementSpecialAbility(Game game, Player player, ITXMMessageManager messageManager)
        {
            // Colour to request.
            FieldColor activeColor = FieldColor.None;
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                // Legal colours for this ability, read from the copy.
                List<FieldColor> legalActions = BaseAiLogic.AllChooseNewPlacementSpecialAbilityActions(gameCopy, player);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        // Master id of the only colour.
                        int action = MasterAction.MasterChooseNewPlacementSpecialAbility(legalActions[0]);
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // A forced colour is answered directly.
                    normalMessageManager.RequestCompleteChooseColor(legalActions[0], player.Id);

                    return;
                }
                // Recursive calls now take the nested path.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Nested call on the copy.
                    ChooseNewPlacementSpecialAbility(gameCopy, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    // Root visit for this simulation.
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The most chosen root child gives the colour.
                activeColor = tree.pickFrequentChildColorMove();
                // Its id is used for the reuse check.
                int masterActionToDo = MasterAction.MasterChooseNewPlacementSpecialAbility(activeColor);
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // Dropping the tree scales the RAVE counts down.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The colour goes to the real manager.
                normalMessageManager.RequestCompleteChooseColor(activeColor, player.Id);

                return;
            }

            if (tree == null)
            {
                tree = new UctTree(exploreC, raveK, useRave, game);
                // Root list for the ability.
                List<FieldColor> allActs = BaseAiLogic.AllChooseNewPlacementSpecialAbilityActions(game, player);

                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterChooseNewPlacementSpecialAbility( item));
                }
                // Colour node for the return-type check.
                tree.root.createColorList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.COLOR;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // Leaf and rollout list in the simulated state.
                List<FieldColor> allActs = BaseAiLogic.AllChooseNewPlacementSpecialAbilityActions(game, player);

                if (whoMoved.Count == 0)
                {
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterChooseNewPlacementSpecialAbility(item));
                    }
                    currNode.createColorList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.COLOR;

                }

                // Uniform pick.
                int moveIndex = rand.Next(allActs.Count);
                activeColor = allActs[moveIndex];
                // The colour's id is recorded for RAVE.
                masterMoveChain.Add(MasterAction.MasterChooseNewPlacementSpecialAbility(activeColor));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The random colour goes to the simulated manager.
                messageManager.RequestCompleteChooseColor(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.COLOR)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Tree selection among the stored colours.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // The child's colour is the move.
            activeColor = currNode.colorFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's colour is played on the copy.
            messageManager.RequestCompleteChooseColor(activeColor, player.Id);


        }
        #endregion ChooseNewPlacementSpecialAbility

        #region ChooseNewHomeColor

        /// <summary>
        /// Same search driver over colours for the new home colour.
        /// </summary>
        public void ChooseNewHomeColor(Game game, Player player, ITXMMessageManager messageManager)
        {
            // Colour to request.
            FieldColor activeColor = FieldColor.None;
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                // Legal home colours, read from the copy.
                List<FieldColor> legalActions = BaseAiLogic.AllChooseNewHomeColorActions(gameCopy, player);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        // Master id of the only colour.
                        int action = MasterAction.MasterChooseNewHomeColor(legalActions[0]);
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // A forced colour is answered directly.
                    normalMessageManager.RequestCompleteChooseColor(legalActions[0], player.Id);

                    return;
                }
                // Nested calls now take the tree path.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Nested call on the copy.
                    ChooseNewHomeColor(gameCopy, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    // Root visit for this iteration.
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The most chosen root child gives the colour.
                activeColor = tree.pickFrequentChildColorMove();
                int masterActionToDo = MasterAction.MasterChooseNewHomeColor(activeColor);
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    // The id is recomputed from the same colour, so it equals masterActionToDo.
                    tree.saveOneBranch(MasterAction.MasterChooseNewHomeColor(activeColor));
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // Leaving the tree scales the RAVE counts down.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The colour goes to the real manager.
                normalMessageManager.RequestCompleteChooseColor(activeColor, player.Id);

                return;
            }

            if (tree == null)
            {
                tree = new UctTree(exploreC, raveK, useRave, game);
                // Root list of home colours.
                List<FieldColor> allActs = BaseAiLogic.AllChooseNewHomeColorActions(game, player);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterChooseNewHomeColor(item));
                }
                // Colour node for the return-type check.
                tree.root.createColorList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.COLOR;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // Leaf and rollout list in the simulated state.
                List<FieldColor> allActs = BaseAiLogic.AllChooseNewHomeColorActions(game, player);

                if (whoMoved.Count == 0)
                {
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterChooseNewHomeColor(item));
                    }
                    currNode.createColorList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.COLOR;

                }

                // Uniform pick.
                int moveIndex = rand.Next(allActs.Count);
                activeColor = allActs[moveIndex];
                // The colour's id is recorded for RAVE.
                masterMoveChain.Add(MasterAction.MasterChooseNewHomeColor(activeColor));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The random colour goes to the simulated manager.
                messageManager.RequestCompleteChooseColor(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.COLOR)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Tree selection among the stored colours.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // The child's colour is the move.
            activeColor = currNode.colorFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's colour is played on the copy.
            messageManager.RequestCompleteChooseColor(activeColor, player.Id);


        }
        #endregion ChooseNewHomeColor

        #region ChoseCityBonus
        /// <summary>
        /// Same search driver; the integer identifies the city bonus.
        /// </summary>
        public void ChoseCityBonus(Game game, Player player, ITXMMessageManager messageManager)
        {
            // Bonus index to request.
            int activeBonus = -1;
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                // Legal city bonuses, read from the copy.
                List<int> legalActions = BaseAiLogic.AllChoseCityBonusActions(gameCopy, player);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        // Master id of the only bonus.
                        int action = MasterAction.MasterChoseCityBonus(legalActions[0]);
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // A forced bonus is answered directly.
                    normalMessageManager.RequestCompleteChooseInteger(legalActions[0], player.Id);

                    return;
                }
                // Recursive calls now take the nested path.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Nested call on the copy.
                    ChoseCityBonus(gameCopy, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    // Root visit for this simulation.
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The most chosen root child gives the bonus.
                activeBonus = tree.pickFrequentChildIntMove();
                // Its id is used for the reuse check.
                int masterActionToDo = MasterAction.MasterChoseCityBonus(activeBonus);
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // Dropping the tree scales the RAVE counts down.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The bonus goes to the real manager.
                normalMessageManager.RequestCompleteChooseInteger(activeBonus, player.Id);

                return;
            }

            if (tree == null)
            {
                tree = new UctTree(exploreC, raveK, useRave, game);
                // Root list of bonuses.
                List<int> allActs = BaseAiLogic.AllChoseCityBonusActions(game, player);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterChoseCityBonus(item));
                }
                // Integer node storing the bonus values.
                tree.root.createIntList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.INT;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // Leaf and rollout list in the simulated state.
                List<int> allActs = BaseAiLogic.AllChoseCityBonusActions(game, player);

                if (whoMoved.Count == 0)
                {
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterChoseCityBonus(item));
                    }
                    currNode.createIntList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.INT;

                }

                // Uniform pick.
                int moveIndex = rand.Next(allActs.Count);
                activeBonus = allActs[moveIndex];
                // The bonus id is recorded for RAVE.
                masterMoveChain.Add(MasterAction.MasterChoseCityBonus(activeBonus));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The random bonus goes to the simulated manager.
                messageManager.RequestCompleteChooseInteger(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.INT)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Tree selection among the stored bonuses.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // The child's bonus is the move.
            activeBonus = currNode.intFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's bonus is played on the copy.
            messageManager.RequestCompleteChooseInteger(activeBonus, player.Id);


        }
        #endregion ChoseCityBonus

        #region ChooseFaction
        /// <summary>
        /// Answers the faction choice as a FactionType through RequestCompleteChooseFaction. A
        /// random or heuristic shortcut answers first, and the search runs only when both are off.
        /// </summary>
        public void ChooseFaction(Game game, Player player, ITXMMessageManager messageManager)
        {
            // Faction to request.
            FactionType activeFaction = FactionType.None;
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                //printing the map
                BaseAiLogic.PrintMap(game);

                //all choosefaction moves
                List<FactionType> allActs = BaseAiLogic.AllChooseFactionActions(gameCopy, player);
                // Factions are never searched while pickRandomFaction or pickFactionLikeHuman is
                // set. The search below only runs when both are false.
                if (pickRandomFaction)
                {
                    // Uniform draw among the legal factions, with no simulation.
                    activeFaction = allActs[rand.Next(allActs.Count)];
                    #region for the case of action return
                    if (tree != null)
                    {
                        // Master id of the drawn faction, used to keep or drop a reused branch.
                        int action = MasterAction.MasterChooseFaction(activeFaction);
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(MasterAction.MasterChooseFaction(activeFaction));
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    #endregion
                    // The drawn faction goes to the real manager.
                    normalMessageManager.RequestCompleteChooseFaction(activeFaction, player.Id);
                    return;
                }
                else if (pickFactionLikeHuman)
                {
                    // A heuristic choice stands in for search during faction selection.
                    activeFaction = BaseAiLogic.chooseFactionLikeHuman(game, player, allActs);
                    #region for the case of action return
                    if (tree != null)
                    {
                        // The same reuse check for the heuristic pick.
                        int action = MasterAction.MasterChooseFaction(activeFaction);
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(MasterAction.MasterChooseFaction(activeFaction));
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    #endregion
                    // The heuristic pick goes to the real manager.
                    normalMessageManager.RequestCompleteChooseFaction(activeFaction, player.Id);
                    return;
                }
                // The search starts only with both shortcut flags false.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Nested call on the copy.
                    ChooseFaction(gameCopy, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    // Root visit for this iteration.
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // pickFrequentChildFactionMove reads the children of the FACTION root.
                activeFaction = tree.pickFrequentChildFactionMove();
                int masterActionToDo = MasterAction.MasterChooseFaction(activeFaction);
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(MasterAction.MasterChooseFaction(activeFaction));
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // Leaving the tree scales the RAVE counts down.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The searched faction goes to the real manager.
                normalMessageManager.RequestCompleteChooseFaction(activeFaction, player.Id);

                return;
            }

            if (tree == null)
            {
                tree = new UctTree(exploreC, raveK, useRave, game);
                // Root list of factions.
                List<FactionType> allActs = BaseAiLogic.AllChooseFactionActions(game, player);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterChooseFaction(item));
                }
                // Faction node storing the faction types.
                tree.root.createFactionTypeList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.FACTION;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // Leaf and rollout list in the simulated state.
                List<FactionType> allActs = BaseAiLogic.AllChooseFactionActions(game, player);

                if (whoMoved.Count == 0)
                {
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterChooseFaction(item));
                    }
                    currNode.createFactionTypeList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.FACTION;

                }

                // Uniform pick among the factions.
                int moveIndex = rand.Next(allActs.Count);
                activeFaction = allActs[moveIndex];
                // The faction's id is recorded for RAVE.
                masterMoveChain.Add(MasterAction.MasterChooseFaction(activeFaction));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The random faction goes to the simulated manager.
                messageManager.RequestCompleteChooseFaction(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.FACTION)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Tree selection among the stored factions.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // The child's faction is the move.
            activeFaction = currNode.factionTypeFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's faction is played on the copy.
            messageManager.RequestCompleteChooseFaction(activeFaction, player.Id);


        }
        #endregion ChooseFaction

        #region Teleport
        /// <summary>
        /// Same search driver; the integer is the target field.
        /// </summary>
        public void Teleport(Game game, Player player, ITXMMessageManager messageManager)
        {
            // Target field to request.
            int activeField = -1;
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                // Legal targets, read from the copy.
                List<int> legalActions = BaseAiLogic.AllTeleportActions(gameCopy, player);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        // Master id of the only target.
                        int action = MasterAction.MasterTeleport(legalActions[0]);
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // A forced target is answered directly.
                    normalMessageManager.RequestCompleteChooseInteger(legalActions[0], player.Id);

                    return;
                }
                // Recursive calls now take the nested path.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Nested call on the copy.
                    Teleport(gameCopy, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    // Root visit for this simulation.
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The most chosen root child gives the target.
                activeField = tree.pickFrequentChildIntMove();
                // Its id is used for the reuse check.
                int masterActionToDo = MasterAction.MasterTeleport((activeField));
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // Dropping the tree scales the RAVE counts down.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The target goes to the real manager.
                normalMessageManager.RequestCompleteChooseInteger(activeField, player.Id);

                return;
            }



            if (tree == null)
            {
                tree = new UctTree(exploreC, raveK, useRave, game);
                // Root list of targets.
                List<int> allActs = BaseAiLogic.AllTeleportActions(game, player);

                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterTeleport(item));
                }
                // Integer node storing the field ids.
                tree.root.createIntList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.INT;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // Leaf and rollout list in the simulated state.
                List<int> allActs = BaseAiLogic.AllTeleportActions(game, player);

                if (whoMoved.Count == 0)
                {
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterTeleport(item));
                    }
                    currNode.createIntList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.INT;

                }

                // Uniform pick.
                int moveIndex = rand.Next(allActs.Count);
                activeField = allActs[moveIndex];
                // The target's id is recorded for RAVE.
                masterMoveChain.Add(MasterAction.MasterTeleport(activeField));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The random target goes to the simulated manager.
                messageManager.RequestCompleteChooseInteger(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.INT)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Tree selection among the stored targets.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // The child's field is the move.
            activeField = currNode.intFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's target is played on the copy.
            messageManager.RequestCompleteChooseInteger(activeField, player.Id);


        }
        #endregion Teleport

        #region MermaidCityConnection

        /// <summary>
        /// Same search driver; the integer identifies the connection chosen.
        /// </summary>
        public void MermaidCityConnection(Game game, Player player, ITXMMessageManager messageManager)
        {
            // Connection value to request.
            int activeField = -1;
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                // Legal connections, read from the copy.
                List<int> legalActions = BaseAiLogic.AllMermaidCityConnectionActions(gameCopy, player);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        // Master id of the only connection.
                        int action = MasterAction.MasterMermaidCityConnection((legalActions[0]));
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // A forced connection is answered directly.
                    normalMessageManager.RequestCompleteChooseInteger(legalActions[0], player.Id);

                    return;
                }
                // Nested calls now take the tree path.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Nested call on the copy.
                    MermaidCityConnection(gameCopy, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    // Root visit for this iteration.
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The most chosen root child gives the connection.
                activeField = tree.pickFrequentChildIntMove();
                int masterActionToDo = MasterAction.MasterMermaidCityConnection((activeField));
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    // The id is rebuilt from the same value, so it equals masterActionToDo.
                    tree.saveOneBranch(MasterAction.MasterMermaidCityConnection(activeField));
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // Leaving the tree scales the RAVE counts down.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The connection goes to the real manager.
                normalMessageManager.RequestCompleteChooseInteger((activeField), player.Id);

                return;
            }



            if (tree == null)
            {
                tree = new UctTree(exploreC, raveK, useRave, game);
                // Root list of connections.
                List<int> allActs = BaseAiLogic.AllMermaidCityConnectionActions(game, player);

                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterMermaidCityConnection(item));
                }
                // Integer node storing the connection values.
                tree.root.createIntList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.INT;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // Leaf and rollout list in the simulated state.
                List<int> allActs = BaseAiLogic.AllMermaidCityConnectionActions(game, player);

                if (whoMoved.Count == 0)
                {
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterMermaidCityConnection((item)));
                    }
                    currNode.createIntList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.INT;

                }

                // Uniform pick.
                int moveIndex = rand.Next(allActs.Count);
                activeField = allActs[moveIndex];
                // The connection's id is recorded for RAVE.
                masterMoveChain.Add(MasterAction.MasterMermaidCityConnection((activeField)));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The random connection goes to the simulated manager.
                messageManager.RequestCompleteChooseInteger(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.INT)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Tree selection among the stored connections.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // The child's value is the move.
            activeField = currNode.intFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's connection is played on the copy.
            messageManager.RequestCompleteChooseInteger((activeField), player.Id);


        }
        #endregion MermaidCityConnection

        #region PayChosenCult

        /// <summary>
        /// Answers which cult track to pay from, as a resource type; the amount comes from the
        /// pending action.
        /// </summary>
        public void PayChosenCult(Game game, Player player, ITXMMessageManager messageManager)
        {
            // The amount is read from the pending action before any copying, so it must be a
            // PayChosenCultAction. Nested calls read it again from gameCopy, which holds the same
            // pending action.
            int amount = ((PayChosenCultAction)game.RoundDescription.ActionToComplete).Amount;
            // Assigned on every path before it is used.
            RessourceType activeCult;

            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;
                // The amount restricts the legal tracks.
                List<RessourceType> legalActions = BaseAiLogic.AllPayChosenCultActions(gameCopy, player, amount);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        // Master id of the only track.
                        int action = MasterAction.MasterPayChosenCult((legalActions[0]));
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // A forced track is answered directly.
                    normalMessageManager.RequestCompleteChooseRessource(legalActions[0], player.Id);

                    return;
                }
                // Recursive calls now take the nested path.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // The nested call reads the amount again from the copy's pending action.
                    PayChosenCult(gameCopy, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    // Root visit for this simulation.
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The most chosen root child gives the track.
                activeCult = tree.pickFrequentChildResourceMove();
                int masterActionToDo = MasterAction.MasterPayChosenCult((activeCult));
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // Dropping the tree scales the RAVE counts down.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The track goes to the real manager.
                normalMessageManager.RequestCompleteChooseRessource(activeCult, player.Id);

                return;
            }



            if (tree == null)
            {
                tree = new UctTree(exploreC, raveK, useRave, game);
                // Root list for the amount.
                List<RessourceType> allActs = BaseAiLogic.AllPayChosenCultActions(game, player, amount);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterPayChosenCult((item)));
                }
                // Resource node storing the tracks.
                tree.root.createResourceTypeList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.RESOURCE;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // Leaf and rollout list in the simulated state.
                List<RessourceType> allActs = BaseAiLogic.AllPayChosenCultActions(game, player, amount);

                if (whoMoved.Count == 0)
                {
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterPayChosenCult(item));
                    }
                    currNode.createResourceTypeList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.RESOURCE;

                }

                // Uniform pick.
                int moveIndex = rand.Next(allActs.Count);
                activeCult = allActs[moveIndex];
                // The track's id is recorded for RAVE.
                masterMoveChain.Add(MasterAction.MasterPayChosenCult(activeCult));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The random track goes to the simulated manager.
                messageManager.RequestCompleteChooseRessource(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.RESOURCE)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Tree selection among the stored tracks.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // The child's track is the move.
            activeCult = currNode.resourceTypeFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's track is played on the copy.
            messageManager.RequestCompleteChooseRessource(activeCult, player.Id);


        }
        #endregion PayChosenCult

        #region RiverwalkerPlaceHouse
        /// <summary>
        /// Same search driver for placing a house with this faction ability.
        /// </summary>
        public void RiverwalkerPlaceHouse(Game game, Player player, ITXMMessageManager messageManager)
        {
            // Field id to request.
            int activeField = -1;
            if (startNewSearch)
            {
                startTime = DateTime.UtcNow;
                if (tree != null)
                {
                    endTime = startTime + TimeSpan.FromSeconds(secondsThinkingTime / 2);
                    timeZeroIterations = tree.root.timesVisited;
                }
                else
                {
                    endTime = startTime + thinkingTime;
                    timeZeroIterations = 0;
                }
                normalMessageManager = messageManager;
                gameOriginal = game;
                evaluationPlayer = player.Id;
                gameOriginal.ValueCopy(gameCopy);
                aiMessageManager.Ai = this;

                // Legal fields for this ability, read from the copy.
                List<int> legalActions = BaseAiLogic.AllRiverwalkerPlaceHouseActions(gameCopy, player);
                if (legalActions.Count == 1)
                {
                    if (tree != null)
                    {
                        // Master id of the only field.
                        int action = MasterAction.MasterRiverwalkerPlaceHouse((legalActions[0]));
                        if (tree.root.sons[tree.root.whichSonHadMasterMove(action)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                        {
                            tree.saveOneBranch(action);
                            currNode = tree.root;
                        }
                        else { tree.saveOneBranch(-1); }
                        if (tree.root == null)
                        { tree = null; }
                    }
                    // A forced field is answered directly.
                    normalMessageManager.RequestCompleteChooseInteger(legalActions[0], player.Id);
                    return;
                }
                // Nested calls now take the tree path.
                startNewSearch = false;
                int minIterationsBeforeTimeControl = (useTime) ? 100 : (int)(0.6 * iterationLimit(gameOriginal)) + 1;
                bool endTheOptimalWay = false;
                while ((tree == null) || (!endTheOptimalWay))
                {
                    simulationPhase = false;
                    gameOriginal.ValueCopy(gameCopy);
                    game = gameCopy;
                    aiMessageManager.Game = gameCopy;
                    player = game.Players[evaluationPlayer];
                    // Nested call on the copy.
                    RiverwalkerPlaceHouse(gameCopy, player,aiMessageManager);
                    while (aiMessageManager.QueuedCommands.Count > 0)
                    {
                        if (!aiMessageManager.RunningCommand)
                        {
                            aiMessageManager.RunNextQueuedCommand();
                        }
                    }
                    // Root visit for this iteration.
                    tree.root.timesVisited++;
                    GameEnded();
                    if (useRave)
                    {
                        rave.clearUpdated();
                    }
                    if (tree.root.timesVisited >= minIterationsBeforeTimeControl)
                    {
                        endTheOptimalWay = tree.endEarly(iterationLimit(gameOriginal), ref minIterationsBeforeTimeControl, useTime,
                            timeZeroIterations, startTime, endTime);
                    }
                }
                startNewSearch = true;

                game = gameOriginal;
                player = game.Players[evaluationPlayer];
                // The most chosen root child gives the field.
                activeField = tree.pickFrequentChildIntMove();
                // Its id is used for the reuse check.
                int masterActionToDo = MasterAction.MasterRiverwalkerPlaceHouse(activeField);
                if (tree.root.sons[tree.root.whichSonHadMasterMove(masterActionToDo)].toPlay == tree.originalPlayerIndex[evaluationPlayer])
                {
                    tree.saveOneBranch(masterActionToDo);
                    currNode = tree.root;
                }
                else
                {
                    tree.saveOneBranch(-1);
                    // Leaving the tree scales the RAVE counts down.
                    rave.reduceRaveCountsByFactor(raveFactorReduction);
                }
                if (tree.root == null)
                { tree = null; }
                // The field goes to the real manager.
                normalMessageManager.RequestCompleteChooseInteger(activeField, player.Id);

                return;
            }



            if (tree == null)
            {
                tree = new UctTree(exploreC, raveK, useRave, game);
                // Root list of fields.
                List<int> allActs = BaseAiLogic.AllRiverwalkerPlaceHouseActions(game, player);
                if (allActs.Count == 0)
                {
                    throw new Exception("I don't see any legal moves for me to play!");
                }

                List<int> masterMoveList = new List<int>();
                foreach (var item in allActs)
                {
                    masterMoveList.Add(MasterAction.MasterRiverwalkerPlaceHouse((item)));
                }
                // Integer node storing the field ids.
                tree.root.createIntList(allActs, masterMoveList);
                tree.root.legalReturnType = UctNode.MoveReturnType.INT;
                currNode = tree.root;
                currNode.toPlay = tree.originalPlayerIndex[player.Id];
            }
            if (simulationPhase)
            {
                // Leaf and rollout list in the simulated state.
                List<int> allActs = BaseAiLogic.AllRiverwalkerPlaceHouseActions(game, player);

                if (whoMoved.Count == 0)
                {
                    currNode.toPlay = tree.originalPlayerIndex[player.Id];
                    if (allActs.Count == 0)
                    {
                        throw new Exception("I don't see any legal moves for me to play!");
                    }

                    List<int> masterMoveList = new List<int>();
                    foreach (var item in allActs)
                    {
                        masterMoveList.Add(MasterAction.MasterRiverwalkerPlaceHouse((item)));
                    }
                    currNode.createIntList(allActs, masterMoveList);
                    currNode.legalReturnType = UctNode.MoveReturnType.INT;

                }

                // Uniform pick.
                int moveIndex = rand.Next(allActs.Count);
                activeField = allActs[moveIndex];
                // The field's id is recorded for RAVE.
                masterMoveChain.Add(MasterAction.MasterRiverwalkerPlaceHouse((activeField)));
                whoMoved.Add(tree.originalPlayerIndex[player.Id]);
                evaluationActions.Push(() =>
                {
                    if (useRave && !rave.raveActionUpdated[whoMoved.Last(), masterMoveChain.Last()])
                    {
                        rave.updateRave(whoMoved.Last(), masterMoveChain.Last(), relativeScores[whoMoved.Last()]);
                    }
                    whoMoved.RemoveAt(whoMoved.Count - 1);
                    masterMoveChain.RemoveAt(masterMoveChain.Count - 1);
                });

                // The random field goes to the simulated manager.
                messageManager.RequestCompleteChooseInteger(allActs[moveIndex], player.Id);
                return;

            }
            if (currNode.legalReturnType != UctNode.MoveReturnType.INT)
            {
                throw new Exception("Wrong return type for my legal move list");
            }
            if (currNode.toPlay != tree.originalPlayerIndex[player.Id])
            {
                throw new Exception("Wrong player trying to play!");
            }
            bool newStart = false;

            // Tree selection among the stored fields.
            currNode = currNode.highestUctSon(tree.exploreC, ref newStart, raveK, rave, tree.useRave);
            // The child's field is the move.
            activeField = currNode.intFromFather;
            if (newStart)
            {
                simulationPhase = true;
                masterMoveChain = new List<int>();
                whoMoved = new List<int>();
            }
            UctNode pickedNode = currNode;
            evaluationActions.Push(() =>
                {
                    pickedNode.updateValueTimes(relativeScores[pickedNode.whoPickedMove()]);
                    if (!rave.raveActionUpdated[pickedNode.whoPickedMove(), pickedNode.masterActionFromFather])
                    {
                        rave.updateRave(pickedNode.whoPickedMove(), pickedNode.masterActionFromFather,
                            relativeScores[pickedNode.whoPickedMove()]);
                    }
                    if (currNode != tree.root)
                    {
                        currNode = currNode.father;
                    }

                }
                );
            // The tree's field is played on the copy.
            messageManager.RequestCompleteChooseInteger((activeField), player.Id);


        }
        #endregion RiverwalkerPlaceHouse
        #endregion MCTS


        #region Evaluation Functions

        //scores a finished simulation with the real scores relative to the average, unless an evaluation function already did
        public void GameEnded()
        {
            // The evaluation functions already backed up relativeScores and emptied
            // evaluationActions for this simulation. The flag is only cleared here so the next
            // simulation is scored normally.
            if (alreadyScored)
            {
                alreadyScored = false;
                return;
            }
            // Final scores are turned into deviations from the mean of all players. Scores 100, 80
            // and 60 become +20, 0 and -20. Every player's tree and RAVE updates therefore use the
            // same scale.
            float meanScore = 0;
            // Raw totals are first written into relativeScores by tree index and summed for the
            // mean.
            foreach (var item in tree.originalPlayerIndex)
            {
                // TotalScore comes from ScoreDetail in the finished simulated game.
                relativeScores[item.Value] = gameCopy.Players[item.Key].ScoreDetail.TotalScore;
                meanScore += relativeScores[item.Value];
            }
            // Divided by the number of players in the tree's index map.
            meanScore /= tree.originalPlayerIndex.Count;
            foreach (var item in tree.originalPlayerIndex)
            {
                // Subtracting the mean makes the slots sum to zero.
                relativeScores[item.Value] -= meanScore;
            }
            // The stack is drained last-in-first-out. Random rollout moves are undone first, then
            // the tree nodes from leaf to root. Each tree closure steps currNode to its father, so
            // once the stack is empty currNode has to be back at the root.
            while (evaluationActions.Count > 0)
            {
                // Each closure updates one node or one rollout move with its mover's centred
                // score.
                evaluationActions.Pop()();
            }
            // If currNode is not at the root here, a node closure was never pushed or was run
            // twice, and the next descent would start from the wrong place.
            if (currNode != tree.root)
            {
                throw new Exception("Not at root!");
            }
        }

        //uses a hardcoded evaluation function to evaluate a given state of the game
        public void quickEvaluationFunction()
        {
            // Heuristic end-of-game estimate used instead of a full rollout. Each player's value
            // is scaled up for remaining rounds, then the current score is added, and the results
            // are mean-centred like GameEnded.
            float meanScore = 0;
            foreach (var item in tree.originalPlayerIndex)
            {
                // Read from gameCopy in the state where the rollout stopped.
                Player scoredPlayer = gameCopy.Players[item.Key];
                // The starting offset depends on faction and is offset by the later multiplication
                // with the round factor.
                float heuristicValue = scoredPlayer.Faction == FactionType.Darklings ? -58 : -68;
                //resources
                heuristicValue += 0.5f * (float)Math.Pow(scoredPlayer.Ressources[(int)RessourceType.Coin], 0.8);  //coin
                // Workers use the same 0.8 exponent as coins, with weight 1.6: 5 workers give 1.6
                // × 3.62, about 5.8. Ten coins on the line above give 0.5 × 6.31, about 3.2.
                heuristicValue += 1.6f * (float)Math.Pow(scoredPlayer.Ressources[(int)RessourceType.Worker], 0.8);  //worker
                // Priests count linearly at 2.2 each.
                heuristicValue += 2.2f * scoredPlayer.Ressources[(int)RessourceType.Priest];            //priest
                // Only mana in pools 2 and 3 is valued here, pool 3 at twice the rate of pool 2.
                heuristicValue += .38f * scoredPlayer.Ressources[(int)RessourceType.ManaPool2];
                heuristicValue += .76f * scoredPlayer.Ressources[(int)RessourceType.ManaPool3];
                // Each unit of these building resources adds a fixed weight between 15 and 30.4.
                heuristicValue += 15f * scoredPlayer.Ressources[(int)RessourceType.Houses];
                heuristicValue += 20f * scoredPlayer.Ressources[(int)RessourceType.Tradehouses];                              //trading house
                heuristicValue += 30.4f * scoredPlayer.Ressources[(int)RessourceType.Castles];                              //castle
                heuristicValue += 24.7f * scoredPlayer.Ressources[(int)RessourceType.Temples];                              //temple
                heuristicValue += 28f * scoredPlayer.Ressources[(int)RessourceType.Sanctuaries];                              //sanctuary

                heuristicValue += 0;

                // Priests are counted once more, capped at 5 together with the priests left in the supply.
                heuristicValue += 1.6f * Math.Min(5, scoredPlayer.Ressources[(int)RessourceType.Priest] + scoredPlayer.Ressources[(int)RessourceType.PriestsLeft]);
                // Each boat level adds 5.
                heuristicValue += 5f * scoredPlayer.CurrentBoat;                              //boat level


                //cheaper shovel worker cost belongs to a faction ability
                if (scoredPlayer.ShovelWorkerCost > 0)
                {
                    // A lower shovel cost adds 3 per worker saved below 3. A cost of 1 adds 6.
                    // Zero or negative costs are skipped.
                    heuristicValue += 3f * (3 - scoredPlayer.ShovelWorkerCost);
                }

                // Total mana over all three pools, used for the penalty below.
                int powerInBowls = scoredPlayer.Ressources[(int)RessourceType.ManaPool1] + scoredPlayer.Ressources[(int)RessourceType.ManaPool2] + scoredPlayer.Ressources[(int)RessourceType.ManaPool3];
                // A penalty applies only below 6; a total of 4 subtracts 1.02.
                if (powerInBowls < 6)
                {
                    heuristicValue += 0.51f * (powerInBowls - 6);
                }

                //weight of cult tracks
                for (RessourceType i = RessourceType.CultFire; i <= RessourceType.CultEarth; i++)
                {


                    // Each cult step adds 0.31. The loop walks the enum from CultFire to
                    // CultEarth.
                    heuristicValue += .31f * scoredPlayer.Ressources[(int)i];

                }

                //value endround action higher
                heuristicValue += .36f * scoredPlayer.Ressources[(int)((EarnRessourcePerRessourceAction)gameCopy.Rounds[gameCopy.RoundIndex].EndRoundAction).RessourceType];            //endround action ressources

                //value endround2 also a bit more
                heuristicValue += .24f * scoredPlayer.Ressources[(int)((EarnRessourcePerRessourceAction)gameCopy.Rounds[gameCopy.RoundIndex + 1].EndRoundAction).RessourceType];            //endround action ressources

                //unused additional actions
                foreach (TXMActionBase additionalAction in scoredPlayer.AdditionalActions)
                {
                    // Only unused additional actions add value; the type checks come before the
                    // marker check, and the first match wins.
                    if (!additionalAction.Exhausted)
                    {
                        if (additionalAction.Type == ActionType.Terraform)
                        {
                            heuristicValue += 3.5f;
                        }
                        else if (additionalAction.Type == ActionType.EarnChosenCult)
                        {
                            heuristicValue += .6f;
                        }
                        else if (additionalAction.Marker == MarkerType.FactionAction)
                        {
                            heuristicValue += .6f;
                        }
                    }
                }

                //miracles
                float[] miracleValue = new float[] { 0, 0, 0, 0, 0.5f, 1f, 1.9f, 1.6f, 2.3f, 1.5f, 2.6f, 3 };
                // Entries 0 to 3 of miracleValue are zero and not read; the loop starts at 4.
                for (int i = 4; i < 12; i++)
                {
                    if (gameCopy.AllMiracles[i].Owners.Contains(scoredPlayer.Id))
                    {
                        heuristicValue += miracleValue[i];
                    }
                }

                if (scoredPlayer.HasPassed)
                {
                    // Passing costs 1 before the round factor is applied, so the penalty is scaled
                    // as well.
                    heuristicValue -= 1f;
                }
                //network
                int closeOpenFields = 0;
                int borderDistanceOpenFields = 0;
                // Volcano homes count every reachable open field as one step away, since their
                // terrain does not convert in the usual way.
                if (scoredPlayer.Homefield != FieldColor.Volcano)
                {
                    foreach (int field in scoredPlayer.OpenFieldsInRange)
                    {
                        // Terraform steps from the home colour to the field's colour.
                        int terraformsteps = MapController.GetTerraformSteps(scoredPlayer.Homefield, gameCopy.Map.Fields[field].Color, gameCopy);
                        if (terraformsteps == 1)
                        {
                            borderDistanceOpenFields++;
                        }
                        else if (terraformsteps == 0)
                        {
                            closeOpenFields++;
                        }
                    }
                }
                else
                {
                    // Every open field in range counts at the one-step weight.
                    borderDistanceOpenFields = scoredPlayer.OpenFieldsInRange.Count;
                }
                // Weights: 0.5 per open field one step away, 4.75 per matching field and 1 per
                // upgradable neighbour as MapController counts them.
                heuristicValue += .5f * borderDistanceOpenFields;
                heuristicValue += 4.75f * closeOpenFields;
                heuristicValue += 1f * MapController.UpgradableNeighbors(gameCopy, scoredPlayer);
                // Growth for remaining rounds: in round 3 the factor is 1.2^2 = 1.44, in round 4
                // it is 1.2. Only the estimate is scaled; scoredPlayer.Score is added afterwards unscaled.
                int remainingRounds = 5 - gameCopy.RoundIndex;
                float factor = (float)Math.Pow(1.2, remainingRounds);
                // Round 0 multiplies by about 2.49, so early estimates are stretched most.
                heuristicValue *= factor;
                // The current score is added after scaling.
                heuristicValue += scoredPlayer.Score;
                //adding a round scroll value if available
                if (!scoredPlayer.HasPassed)
                {
                    // For a player who has not passed, each pass action of the current round
                    // scroll adds Amount points per unit of its resource.
                    foreach (EarnScorePerRessourceAction passAction in gameCopy.RoundScrolls[scoredPlayer.CurrentRoundScrollIndex].PassActions)
                    {
                        heuristicValue += passAction.Amount * scoredPlayer.Ressources[(int)passAction.RessourceType];
                    }
                }

                //setting up the heuristicscore, which is a rough estimation of the outcome for the player,
                //but already relativ to the others scores
                relativeScores[item.Value] = heuristicValue;
                // Summed for the mean, as in GameEnded.
                meanScore += heuristicValue;
            }
            // Divided by the player count in the tree's index map.
            meanScore /= tree.originalPlayerIndex.Count;
            foreach (var item in tree.originalPlayerIndex)
            {
                relativeScores[item.Value] -= meanScore;
            }
            while (evaluationActions.Count > 0)
            {
                // Backup with the heuristic scores, in the same order as in GameEnded.
                evaluationActions.Pop()();
            }
            if (currNode != tree.root)
            {
                // After backup the cursor must be at the root.
                throw new Exception("Not at root!");
            }
            // Tells GameEnded that this simulation has already been backed up.
            alreadyScored = true;
        }

        //sets up the known-board input vector
        private float[] createInputs(Player player)
        {
            //assure the same for all players
            float[] input = new float[137];
            //faction
            input[(int)player.Faction] = 1;
            //resources
            int start = 20;
            // Most features are centred and scaled to roughly unit range. Ten workers give 0 and
            // twenty give 1.
            input[start++] = 0.1f * (player.Ressources[(int)RessourceType.Coin] - 10);
            // Six workers give 0 and twelve give 1.
            input[start++] = 0.16667f * (player.Ressources[(int)RessourceType.Worker] - 6);
            // Two priests give 0 and four give 1.
            input[start++] = 0.5f * (player.Ressources[(int)RessourceType.Priest] - 2);
            input[start++] = 0.16667f * (player.Ressources[(int)RessourceType.ManaPool2] - 6);
            input[start++] = 0.16667f * (player.Ressources[(int)RessourceType.ManaPool3] - 6);
            input[start++] = 0.25f * (player.Ressources[(int)RessourceType.Houses] - 4);
            input[start++] = 0.5f * (player.Ressources[(int)RessourceType.Tradehouses] - 2);
            // No castle gives -1 and one castle gives 1.
            input[start++] = 2 * player.Ressources[(int)RessourceType.Castles] - 1;
            // Temples are centred on 1.5: none gives -1 and three give 1.
            input[start++] = 0.66667f * (player.Ressources[(int)RessourceType.Temples] - 1.5f);
            input[start++] = 2 * player.Ressources[(int)RessourceType.Sanctuaries] - 1;
            input[start++] = player.Ressources[(int)RessourceType.Key] - 1;
            // PriestsLeft is centred on 3.5, so seven give 1.
            input[start++] = 0.28571f * (player.Ressources[(int)RessourceType.PriestsLeft] - 3.5f);
            // Boat level 0 gives -1 and level 3 gives 1.
            input[start++] = 0.66667f * (player.CurrentBoat - 1.5f);
            // The slot stays 0 when the cost is not positive; a cost of 1 gives 1 and 2 gives 0.
            if (player.ShovelWorkerCost > 0)
            {
                input[start] = 2 - player.ShovelWorkerCost;
            }
            // start advances whether or not the slot was written, so later slots keep fixed
            // positions.
            start++;
            // Mana over all three pools.
            int powerInBowls = player.Ressources[(int)RessourceType.ManaPool1] + player.Ressources[(int)RessourceType.ManaPool2] + player.Ressources[(int)RessourceType.ManaPool3];
            // The cult total is capped at 8, so the value stays within [-1, 1].
            input[start++] = 0.25f * (Math.Min(8, powerInBowls) - 4);
            //cult positions have an actual value, rather than a bool
            for (RessourceType i = RessourceType.CultFire; i <= RessourceType.CultEarth; i++)
            {
                //since min distance is 0, i have to increment by one so the value can't be 0
                int relativeCultRanking = BaseAiLogic.relativeCultRanking(gameCopy, player, i);
                // relativeCultRanking comes from BaseAiLogic; adding one before scaling by 1/3
                // turns a ranking of 0 into 0.333.
                input[start++] = 0.33333f * (relativeCultRanking + 1);
            }

            // The resource named by this round's end action, centred on 5.
            input[start++] = 0.2f * (player.Ressources[(int)((EarnRessourcePerRessourceAction)gameCopy.Rounds[gameCopy.RoundIndex].EndRoundAction).RessourceType] - 5);
            //endround action ressources
            input[start++] = 0.2f * (player.Ressources[(int)((EarnRessourcePerRessourceAction)gameCopy.Rounds[gameCopy.RoundIndex + 1].EndRoundAction).RessourceType] - 5);

            //additional actions
            foreach (TXMActionBase additionalAction in player.AdditionalActions)
            {
                // The slots below are written by fixed index, not through start.
                if (!additionalAction.Exhausted)
                {
                    if (additionalAction.Type == ActionType.Terraform)
                    {
                        // Fixed slots 41 to 43 count unused actions of each kind, so more than one
                        // action can push a slot above 1.
                        input[41]++;
                    }
                    else if (additionalAction.Type == ActionType.EarnChosenCult)
                    {
                        input[42]++;
                    }
                    else if (additionalAction.Marker == MarkerType.FactionAction)
                    {
                        input[43]++;
                    }
                }
            }

            //miracles-interesting ones
            for (int i = 4; i < 12; i++)
            {
                // A set slot marks that this player owns the miracle.
                if (gameCopy.AllMiracles[i].Owners.Contains(player.Id))
                {
                    // Miracles 4 to 11 map to slots 44 to 51.
                    input[40 + i] = 1;
                }
            }

            //roundscroll powerright
            for (int i = 0; i < gameCopy.RoundScrolls.Count; i++)
            {
                // Ownership is read from CurrentOwner of each scroll in gameCopy.
                if (gameCopy.RoundScrolls[i].CurrentOwner == player.Id)
                {
                    // Scroll types are offset from slot 52; slot 61 is kept for the passed flag.
                    input[52 + gameCopy.RoundScrolls[i].Type] = 1;
                }
            }

            //has the player passed
            if (player.HasPassed)
            {
                // The passed flag.
                input[61] = 1;
            }

            //final extra scoring
            input[62 + (int)gameCopy.AdditionalScoringType] = 1;
            // Slot 67 holds one distance or count for the active scoring type, centred on 5 and
            // scaled by 0.2.
            switch (gameCopy.AdditionalScoringType)
            {
                case AdditionalScoringType.BiggestDistance:
                    // A distance of 10 gives 1.
                    input[67] = 0.2f * (MapController.GetBiggestDistance(gameCopy.Map, player) - 5);
                    break;
                case AdditionalScoringType.SanctuaryCastleDistance:
                    int castleDistance = MapController.GetSanctuaryCastleDistance(gameCopy.Map, player);
                    input[67] = 0.2f * (castleDistance - 5);
                    // A distance of 0 is split by whether both a sanctuary and a castle exist,
                    // using slots 68 and 69.
                    if (castleDistance == 0)
                    {
                        if (player.Ressources[(int)RessourceType.Sanctuaries] > 0 && player.Ressources[(int)RessourceType.Castles] > 0)
                        {
                            input[68] = 1;
                        }
                        else
                        {
                            input[69] = 1;
                        }
                    }
                    break;
                case AdditionalScoringType.Outposts:
                    // Ten outposts give 1.
                    input[67] = 0.2f * (MapController.GetOutposts(gameCopy.Map, player) - 5);
                    break;
                case AdditionalScoringType.Settlements:
                    // Ten settlements give 1.
                    input[67] = 0.2f * (MapController.GetSettlements(gameCopy.Map, player) - 5);
                    break;
            }

            //maxiterations (as uctSearch should work the same even with various many)
            input[70] = (float)(Math.Log(maxIterations) - 7.6) / 2.3f;

            //where the ith/jth player lands, if he is on another color
            foreach (var item in gameCopy.Players)
            {
                // Only opponents are counted; the slot depends on both home colours.
                if (player.Id != item.Key)
                {
                    // Ice and Colorless home colours are replaced by the colour the game mapped them to,
                    // and any other value of 7 or more collapses to 7. Indices stay in 0..7.
                    int me = (int)player.Homefield;
                    if (me == (int)FieldColor.Ice)
                    {
                        // Replaced by the colour that gameCopy maps to Ice.
                        me = (int)gameCopy.ColorToIce;
                    }
                    else if (me == (int)FieldColor.Colorless)
                    {
                        me = (int)gameCopy.ColorToColorless;
                    }
                    else if (me >= 7)
                    {
                        me = 7;
                    }
                    // The opponent's colour is mapped the same way.
                    int them = (int)gameCopy.Players[item.Key].Homefield;
                    if (them == (int)FieldColor.Ice)
                    {
                        them = (int)gameCopy.ColorToIce;
                    }
                    else if (them == (int)FieldColor.Colorless)
                    {
                        them = (int)gameCopy.ColorToColorless;
                    }
                    else if (them >= 7)
                    {
                        them = 7;
                    }
                    // One counter per (own colour, opponent colour) pair across slots 71 to 134.
                    // Own 2 and opponent 5 increment slot 71 + 16 + 5 = 92.
                    input[71 + 8 * me + them]++;
                }

            }
            int closeOpenFields = 0;
            int borderDistanceOpenFields = 0;
            // With a Volcano home both counts stay 0, unlike in the heuristic, which counts every
            // open field there.
            if (player.Homefield != FieldColor.Volcano)
            {
                foreach (int field in player.OpenFieldsInRange)
                {
                    int terraformsteps = MapController.GetTerraformSteps(player.Homefield, gameCopy.Map.Fields[field].Color, gameCopy);
                    if (terraformsteps == 1)
                    {
                        borderDistanceOpenFields++;
                    }
                    else if (terraformsteps == 0)
                    {
                        closeOpenFields++;
                    }
                }
            }
            // Both counts are shifted so one open field one step away gives -0.667 and one
            // matching field gives 0.
            input[135] = 0.33333f * borderDistanceOpenFields - 1;
            // No matching field gives -1 and two give 1.
            input[136] = closeOpenFields - 1;
            return input;
        }


        //uses the net to estimate the outcome of a given state
        public void neuralEvalFunction()
        {
            // Sum for centring, as in the other scorers.
            float meanScore = 0;

            foreach (var item in tree.originalPlayerIndex)
            {

                // The player is taken from gameCopy as the rollout left it.
                Player scoredPlayer = gameCopy.Players[item.Key];
                // Inputs are built from the copy's current state.
                float[] netInput = createInputs(scoredPlayer);

                // One network per round index from 0 to 4, loaded in the constructor. It is only
                // called while RoundIndex < 5.
                evalNet[gameCopy.RoundIndex].setInputs(netInput);
                // refreshAll runs after setInputs and before outputs[0] is read.
                evalNet[gameCopy.RoundIndex].refreshAll();

                //since we need vp in the end, i made the net to put out a vp value divided by 20(to make it easier)
                relativeScores[item.Value] = evalNet[gameCopy.RoundIndex].outputs[0].output * 20;
                // The net predicts the rest of the game divided by 20. A fixed 20 per remaining
                // round and the current score are added back. Output 1.5, score 40 and round 2
                // give 30 + 40 + 60 = 130 before centring.
                relativeScores[item.Value] += scoredPlayer.Score + 20 * (5 - gameCopy.RoundIndex);
                // Added to the sum for the mean.
                meanScore += relativeScores[item.Value];
            }
            // Divided by the player count in the tree's index map.
            meanScore /= tree.originalPlayerIndex.Count;
            foreach (var item in tree.originalPlayerIndex)
            {
                relativeScores[item.Value] -= meanScore;
            }

            while (evaluationActions.Count > 0)
            {
                // Backup with the net scores.
                evaluationActions.Pop()();
            }
            if (currNode != tree.root)
            {
                // The cursor must be at the root after backup.
                throw new Exception("Not at root!");
            }
            // Marks this simulation as scored, as in quickEvaluationFunction.
            alreadyScored = true;
        }

        /// <summary>
        /// Has no body and is never called here.
        /// </summary>
        private void rewardOrPunishCertainMoves(TXMActionBase selectedAct, Game game, Player player)
        {
        }

        //customized version of the random playerturn, most cases less random but roughly the same as when it would use an ai
        private int customizedRandomPlayerTurn(List<TXMActionBase> allMoves, Game game, Player player)
        {
            // Power actions 5 and 4 are always taken first when legal, in that order.
            if (allMoves.Contains(game.PowerActions[5]))
            {
                // Contains and IndexOf compare against the game's own action objects.
                return allMoves.IndexOf( game.PowerActions[5]);
            }
            if (allMoves.Contains(game.PowerActions[4]))
            {
                return allMoves.IndexOf( game.PowerActions[4]);
            }

            // For these factions the rollout favours building the castle once, then a trade house
            // if none exists yet.
            if (player.Faction == FactionType.Swarmlings || player.Faction == FactionType.Giants || player.Faction == FactionType.Alchemists || player.Faction == FactionType.Auren || player.Faction == FactionType.Yetis)
            {
                // Applies only while the player has no castle.
                if (player.Ressources[(int)RessourceType.Castles] == 0)
                {
                    // Castle first when it is legal.
                    if (allMoves.Contains(player.BuildCastleAction))
                    {
                        return allMoves.IndexOf( player.BuildCastleAction);
                    }
                    // Otherwise a trade house, but only while there is none.
                    if (player.Ressources[(int)RessourceType.Tradehouses] == 0)
                    {
                        if (allMoves.Contains(player.BuildTradeHouseAction))
                        {
                            return allMoves.IndexOf( player.BuildTradeHouseAction);
                        }
                    }
                }
            }
            else if (player.Faction == FactionType.ChaosMagicians)
            {
                // Applies only while there is no sanctuary.
                if (player.Ressources[(int)RessourceType.Sanctuaries] == 0)
                {
                    if (allMoves.Contains(player.BuildSanctuaryAction))
                    {
                        // This faction takes the sanctuary only in the two listed round types;
                        // otherwise it prefers a temple, then a trade house.
                        if (game.Rounds[game.RoundIndex].Type == MonthType.Temple_Round2 || game.Rounds[game.RoundIndex].Type == MonthType.Sanctuary_Round1)
                        {
                            return allMoves.IndexOf(player.BuildSanctuaryAction);
                        }
                    }
                    // Reached when the sanctuary was not returned: a temple if there is none yet,
                    // else a trade house while there is none.
                    if (player.Ressources[(int)RessourceType.Temples] == 0)
                    {
                        if (allMoves.Contains(player.BuildTempleAction))
                        {
                            return allMoves.IndexOf(player.BuildTempleAction);
                        }
                        if (player.Ressources[(int)RessourceType.Tradehouses] == 0)
                        {
                            if (allMoves.Contains(player.BuildTradeHouseAction))
                            {
                                return allMoves.IndexOf(player.BuildTradeHouseAction);
                            }
                        }
                    }


                }
            }
            // No preference applies, so the move is picked uniformly.
            return rand.Next(allMoves.Count);
        }

        //modifies some values of the starting rave guess to make it less random
        private void modifyStartingRave(RAVE rave, Game game)
        {
            // Seeds the RAVE table before any search with the same preferences
            // customizedRandomPlayerTurn uses. A count of 50 makes each seed weigh like 50
            // samples, so real results take a while to override it. Index l follows
            // PlayerGuidsSorted.
            for (int l = 0; l < game.Players.Count; l++)
            {
                // The player is found by sorted Guid order, so l matches the player index the RAVE
                // table uses.
                Player p = game.Players[game.PlayerGuidsSorted[l]];
                // Power action 4 starts at value 10 with a count of 50; power action 5 below
                // starts at 15.
                rave.raveActionValues[l, MasterAction.MasterPlayerTurn(game, p, game.PowerActions[4])] = 10;
                rave.raveActionCount[l, MasterAction.MasterPlayerTurn(game, p, game.PowerActions[4])] = 50;
                rave.raveActionValues[l, MasterAction.MasterPlayerTurn(game, p, game.PowerActions[5])] = 15;
                rave.raveActionCount[l, MasterAction.MasterPlayerTurn(game, p, game.PowerActions[5])] = 50;
                // Every exchange action is visited; only BurnPower is left unseeded.
                foreach (TXMActionBase item in game.ExchangeActions)
                {
                    if (item.enumerableNumber != EnumerableActions.BurnPower)
                    {
                        // Every exchange except burning power starts at -5, which discourages it
                        // in early selection.
                        rave.raveActionValues[l, MasterAction.MasterPlayerTurn(game, p, item)] = -5;
                        rave.raveActionCount[l, MasterAction.MasterPlayerTurn(game, p, item)] = 50;
                    }

                }
                // Same faction rule as the rollout policy: castle first at 15, then trade house at
                // 10 while none exists.
                if (p.Faction == FactionType.Swarmlings || p.Faction == FactionType.Giants || p.Faction == FactionType.Alchemists || p.Faction == FactionType.Auren || p.Faction == FactionType.Yetis)
                {
                    if (p.Ressources[(int)RessourceType.Castles] == 0)
                    {

                        // Castle seeded at 15 while there is none.
                        rave.raveActionValues[l, MasterAction.MasterPlayerTurn(game, p, p.BuildCastleAction)] = 15;
                        rave.raveActionCount[l, MasterAction.MasterPlayerTurn(game, p, p.BuildCastleAction)] = 50;
                        if (p.Ressources[(int)RessourceType.Tradehouses] == 0)
                        {
                            // Trade house seeded at 10 while there is neither a castle nor a trade
                            // house.
                            rave.raveActionValues[l, MasterAction.MasterPlayerTurn(game, p, p.BuildTradeHouseAction)] = 10;
                            rave.raveActionCount[l, MasterAction.MasterPlayerTurn(game, p, p.BuildTradeHouseAction)] = 50;
                        }

                    }
                }
                else if (p.Faction == FactionType.ChaosMagicians)
                {
                    // Sanctuary at 15, then temple and trade house at 10, each only while none of
                    // that building exists.
                    if (p.Ressources[(int)RessourceType.Sanctuaries] == 0)
                    {



                        // Unlike the rollout policy, the sanctuary seed does not depend on the
                        // round type.
                        rave.raveActionValues[l, MasterAction.MasterPlayerTurn(game, p, p.BuildSanctuaryAction)] = 15;
                        rave.raveActionCount[l, MasterAction.MasterPlayerTurn(game, p, p.BuildSanctuaryAction)] = 50;
                        if (p.Ressources[(int)RessourceType.Temples] == 0)
                        {
                            // The temple is seeded only while there is neither a sanctuary nor a
                            // temple.
                            rave.raveActionValues[l, MasterAction.MasterPlayerTurn(game, p, p.BuildTempleAction)] = 10;
                            rave.raveActionCount[l, MasterAction.MasterPlayerTurn(game, p, p.BuildTempleAction)] = 50;


                            if (p.Ressources[(int)RessourceType.Tradehouses] == 0)
                            {
                                // The trade house is seeded only when no sanctuary, temple or
                                // trade house exists.
                                rave.raveActionValues[l, MasterAction.MasterPlayerTurn(game, p, p.BuildTradeHouseAction)] = 10;
                                rave.raveActionCount[l, MasterAction.MasterPlayerTurn(game, p, p.BuildTradeHouseAction)] = 50;
                            }
                        }


                    }
                }
            }
        }
        #endregion Eval Functions
    }
}
