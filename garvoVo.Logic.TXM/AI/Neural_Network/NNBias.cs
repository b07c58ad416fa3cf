/*
 * Cell with a constant output of 1 whose refresh and error update do nothing, so it feeds a fixed
 * bias.
 */
namespace garvoVo.Logic.TXM.AI.Neural_Network
{
    public class NNBias : NNCell
    {
        public NNBias()
            : base()
        {
            this.output = 1;
        }
        override public void refresh()
        {
            return;
        }
        override public void errorUpdate()
        {
            return;
        }
    }
}
