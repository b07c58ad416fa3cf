/*
 * Each class records one kind of turn step as plain data. The base class holds the player's id,
 * and each subclass adds only the values that step needs. Every class repeats [Serializable]
 * because SerializableAttribute is not inherited, so leaving it off a subclass would exclude that
 * type from runtime serialization. All properties are public get/set auto-properties, so a record
 * can be built with its parameterless constructor and filled afterwards.
 */
using System;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Map;

namespace garvoVo.Logic.TXM.Messages.Messages
{
    // The turn steps of a stored game as the server keeps them: one message for each request of a player, in
    // the order they were made. ReloadMessageManager replays them.

    [Serializable]
    public abstract class TurnStepMessage
    {
        /// <summary>
        /// Defaults to Guid.Empty when never set. Nothing here checks it.
        /// </summary>
        public Guid PlayerId { get; set; }
    }

    [Serializable]
    public class RequestFactionActionMessage : TurnStepMessage
    {
        /// <summary>
        /// Not range-checked here. Any int, including a negative one, is stored as given.
        /// </summary>
        public int ActionIndex { get; set; }
    }

    [Serializable]
    public class RequestExchangeActionMessage : TurnStepMessage
    {
        public int ActionIndex { get; set; }
    }

    [Serializable]
    public class RequestCompleteChooseFactionMessage : TurnStepMessage
    {
        public FactionType FactionType { get; set; }
    }

    /// <summary>
    /// Carries no data of its own. The message type alone says which step was taken.
    /// </summary>
    [Serializable]
    public class RequestSpendPriestMessage : TurnStepMessage
    {
    }

    [Serializable]
    public class RequestPlacePriestMessage : TurnStepMessage
    {
    }

    [Serializable]
    public class RequestUpgradeShovelMessage : TurnStepMessage
    {
    }

    [Serializable]
    public class RequestUpgradeShipMessage : TurnStepMessage
    {
    }

    [Serializable]
    public class RequestUpgradeBuildingMessage : TurnStepMessage
    {
        public BuildingType BuildingType { get; set; }
    }

    [Serializable]
    public class RequestTerraformMessage : TurnStepMessage
    {
    }

    [Serializable]
    public class RequestSpecialActionMessage : TurnStepMessage
    {
        public int ActionIndex { get; set; }
    }

    [Serializable]
    public class RequestPowerActionMessage : TurnStepMessage
    {
        public int ActionIndex { get; set; }
    }

    [Serializable]
    public class RequestPassMessage : TurnStepMessage
    {
    }

    [Serializable]
    public class RequestCompleteChooseRessourceMessage : TurnStepMessage
    {
        public RessourceType ChosenRessource { get; set; }
    }

    [Serializable]
    public class RequestCompleteChooseInteger2Message : TurnStepMessage
    {
        /// <summary>
        /// Both values are plain ints, distinguished only by which property holds them.
        /// </summary>
        public int ChosenInteger1 { get; set; }
        public int ChosenInteger2 { get; set; }
    }

    [Serializable]
    public class RequestCompleteChooseIntegerMessage : TurnStepMessage
    {
        public int Id { get; set; }
    }

    [Serializable]
    public class RequestCompleteChooseColorMessage : TurnStepMessage
    {
        public FieldColor FieldColor { get; set; }
    }

    [Serializable]
    public class RequestCompleteChooseBooleanMessage : TurnStepMessage
    {
        public bool Boolean { get; set; }
    }

    /// <summary>
    /// Like the empty Request* messages, it holds only the inherited PlayerId.
    /// </summary>
    [Serializable]
    public class NotifyEndTurnMessage : TurnStepMessage
    {
    }

    [Serializable]
    public class RequestSetPowerPreferencesMessage : TurnStepMessage
    {
        /// <summary>
        /// Stored as given with no bounds. The flags that follow default to false when unset.
        /// </summary>
        public int Maxpower { get; set; }
        public bool Acolytes { get; set; }
        public bool Cultists { get; set; }
        public bool ManualPower { get; set; }
        public bool BlockAir { get; set; }
        public bool BlockFire { get; set; }
        public bool BlockEarth { get; set; }
        public bool BlockWater { get; set; }
    }

    /// <summary>
    /// Holds nothing beyond the player id of whoever the takeover applies to.
    /// </summary>
    [Serializable]
    public class NotifyAiTakeOverMessage : TurnStepMessage
    {
    }
}
