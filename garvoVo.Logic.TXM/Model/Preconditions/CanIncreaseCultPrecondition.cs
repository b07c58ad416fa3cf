using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Passes while a cult track can still be advanced.
    /// </summary>
    [Serializable]
    public class CanIncreaseCultPrecondition : PreconditionBase
    {
        public CanIncreaseCultPrecondition()
        {
            Type = PreconditionType.CanIncreaseCult;
        }
    }
}
