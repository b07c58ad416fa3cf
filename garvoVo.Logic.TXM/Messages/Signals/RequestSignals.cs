/*
 * Each class is one kind of network signal deriving from IddNetSignal, and adds at most the
 * arguments its action needs. Empty subclasses are told apart by type alone. As in the turn-step
 * messages, each class carries its own [Serializable] attribute, since that attribute does not
 * pass down to derived types.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.TXM.Model;

namespace garvoVo.Logic.TXM.Messages.Signals
{
    // The player actions that an online game sends to the server at the end of a turn (each with the
    // game's id), one class per Request*Command.

    [Serializable]
    public class RequestTerraformSignal : IddNetSignal
    {
    }

    [Serializable]
    public class RequestPassSignal : IddNetSignal
    {
    }

    [Serializable]
    public class RequestUpgradeShovelSignal : IddNetSignal
    {
    }

    [Serializable]
    public class RequestUpgradeShipSignal : IddNetSignal
    {
    }

    [Serializable]
    public class RequestPlacePriestSignal : IddNetSignal
    {
    }

    [Serializable]
    public class RequestSpendPriestSignal : IddNetSignal
    {
    }

    [Serializable]
    public class RequestUpgradeBuildingSignal : IddNetSignal
    {
        /// <summary>
        /// The only payload of this signal. It defaults to the enum's zero value when never
        /// assigned.
        /// </summary>
        public BuildingType BuildingType { get; set; }
    }

    [Serializable]
    public class RequestPowerActionSignal : IddNetSignal
    {
        /// <summary>
        /// A plain int with no range check. The same holds for the other ActionIndex properties
        /// below.
        /// </summary>
        public int ActionIndex { get; set; }
    }

    [Serializable]
    public class RequestSpecialActionSignal : IddNetSignal
    {
        public int ActionIndex { get; set; }
    }

    [Serializable]
    public class RequestExchangeActionSignal : IddNetSignal
    {
        public int ActionIndex { get; set; }
    }

    [Serializable]
    public class RequestFactionActionSignal : IddNetSignal
    {
        public int ActionIndex { get; set; }
    }

    [Serializable]
    public class RequestSetPowerPreferencesSignal : IddNetSignal
    {
        /// <summary>
        /// Same names and types as RequestSetPowerPreferencesMessage, so values can be copied
        /// across property by property.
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
}
