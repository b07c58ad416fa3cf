/*
 * Builds a feed-forward network from cells joined by NNWeight links, each weight pointing to a
 * father cell and a son cell. A forward pass calls refresh, so each neuron sums weight times
 * father output over its inputWeights and applies its squashing function, while input nodes only
 * keep an output written from outside. A backward pass calls errorUpdate, each neuron gathering
 * son errors over its outputWeights and scaling them by its slope. After that, updateError on each
 * weight moves its value using son.error and father.output. Call order across cells is left to the
 * caller: fathers before sons going forward, sons before fathers going back.
 */
using System;
using garvoVo.BaseLogic.Tools;

namespace garvoVo.Logic.TXM.AI
{
    public abstract class NNCell
    {
        /// <summary>
        /// Input nodes keep whatever value is written here, because their refresh does nothing.
        /// </summary>
        public float output;
        /// <summary>
        /// Backpropagated term that weights multiply by father.output when they update.
        /// </summary>
        public float error;

        public NNWeight[] inputWeights;
        public NNWeight[] outputWeights;

        public abstract void refresh();

        public abstract void errorUpdate();
    }

    internal class NNInputNode : NNCell
	{
		public NNInputNode()
		{
            output = 0;
        }
		
		public override void refresh() { }

        public override void errorUpdate()
        {
           
        }
    }

    public class NNNeuron : NNCell 
    {
        public enum SQUASHING
        {
            LINEAR=0,		//f(x) = x
            TANH=1,		        //f(x) = tanh(x)
            FLAT_TANH=2,		//f(x) = x/(1+|x|)
            EXT_TANH=3,		    //f(x) = 1.7159*tanh(0.666667*x)
            LOGISTIC=4,		    //f(x) = 1 / (1 + exp(-x))
            LIN_RECT=5		    //f(x) = x if x>=0 and 0 otherwise
        };

        private SQUASHING squash;

        public NNNeuron(SQUASHING s)
        {
            squash = s;
        }

        private float getOutput()
        {
            return output; 
        }

        private void setOutput(float value)
        {
            output = value;
        }

        private void setError(float value)
        {
            error = value;
        }

        private bool isInput()
        { 
            return inputWeights.Length == 0; 
        }

        private bool isOutput()
        { 
            return outputWeights.Length == 0; 
        }

        /// <summary>
        /// Gives the slope of the squashing function in terms of the current output, so refresh
        /// must run first; for FLAT_TANH the slope 1/(1+|x|)² equals (1-|y|)². The curved cases are
        /// floored at 0.05, so a TANH neuron with output 0.99 uses 0.05 instead of 0.0199.
        /// </summary>
        private float derivative()
        {
            float y = this.output;
            switch (squash)
            {
                case SQUASHING.LINEAR:
                    return 1;
                case SQUASHING.TANH:
                    if ((y * y) > 0.95) return 0.05f;
                    else return (1 - y * y);
                case SQUASHING.FLAT_TANH:
                    if (y > 0) y = (1 - y)*(1 - y);
                    else y = (1 + y)*(1 + y);
                    if (y < 0.05) return 0.05f;
                    else return y;
                
                case SQUASHING.EXT_TANH:
                    // This is 1.7159·0.666667·(1 - (y/1.7159)²) folded into constants.
                    y = 1.14393f-0.3885f*y*y;
                    if (y < 0.05) return 0.05f;
                    else return y;
              
                case SQUASHING.LOGISTIC:
                    y = y * (1 - y);
                    if (y < 0.05) return 0.05f;
                    else return y;
            
                case SQUASHING.LIN_RECT:
                    if (y > 0) return 1;
                    else return 0;           
            }
            throw new Exception("Unrecognized squashing function!");
        }

        public override void refresh()
        {
            // A weighted sum of father outputs, so every father must be refreshed before this
            // neuron in a forward pass.
            float value = 0;
            for (int i = 0; i < inputWeights.Length; i++)
            {
                value = value + inputWeights[i].value * inputWeights[i].father.output;
            }
            switch (squash)
            {
                case SQUASHING.LINEAR:
                    output = value;
                    break;
                case SQUASHING.TANH:
                    // Outside ±10 the result is taken as the limit, which skips Tanh and Exp for
                    // saturated inputs.
                    if (value > 10)
                    {
                        output = 1;
                        break;
                    }
                    if (value < -10)
                    {
                        output = -1;
                        break;
                    }
                    output = (float)Math.Tanh(value);
                    break;
                case SQUASHING.FLAT_TANH:
                    output = value / (1 + Math.Abs(value));
                    break;
                case SQUASHING.EXT_TANH:
                    output = 1.7159f * (float)Math.Tanh(0.666667 * value);
                    break;
                case SQUASHING.LOGISTIC:
                    if (value > 10)
                    {
                        output = 1;
                        break;
                    }
                    if (value < -10)
                    {
                        output = 0;
                        break;
                    }
                    output = 1 / (1 + (float)Math.Exp(-value));
                    break;
                case SQUASHING.LIN_RECT:
                    if (value > 0)
                    {
                        output = value;
                        break;
                    }
                    output = 0;
                    break;
                default:
                    throw new Exception("Unrecognized squashing function!\n");

            }
        }

        public override void errorUpdate()
        {
            // Collects son errors weighted by the connecting weight, then scales them by the
            // slope, so sons must already hold their error. With no output weights the result is
            // 0.
            error = 0;
            if (squash == SQUASHING.LIN_RECT && output < 0)
            {
                return;
            }
            for (int j = 0; j < outputWeights.Length; j++)
            {
                NNWeight eWeight = outputWeights[j];
                error = error + eWeight.value * eWeight.son.error;
            }
            error = error * derivative();
        }

        

    }

    public class NNWeight
    {
        public float value;
        public float priorChange;

        public NNCell father;
        public NNCell son;

        /// <summary>
        /// Per-weight state of the adaptive step: the averaging memory length and running means of
        /// the gradient and of its square.
        /// </summary>
        private float mem;
        private float meanGrad;
        private float meanSqGrad;

        private readonly float EPSILON = .0000000000000001f;
        private readonly float MOMENTUM = 0.9f;
        private readonly bool USE_SMORMS3 = true;
         
        
        

        public NNWeight(NNCell f, NNCell s, float stdDev, CoreClrRandom rand)
        {
            // Uniform in [-2·stdDev, 2·stdDev); stdDev 0.5 gives a start in [-1, 1).
            value = (float)(rand.NextDouble() * 4 - 2) * stdDev;
            priorChange = 0;
            father = f;
            son = s;

            mem = 1;
            meanGrad = 0;
            meanSqGrad = 0;
        }

        /// <summary>
        /// The term son.error·father.output is added, not subtracted, so son.error must already
        /// carry the sign that reduces the loss.
        /// </summary>
        public void updateError(float lRate)
        {
            float change = 0;
            if (USE_SMORMS3)
            {
                // Worked first call with mem 1 and gradient g: the rate is 0.5, meanGrad 0.5g,
                // meanSqGrad 0.5g² and the raw step 0.5. With lRate 0.01 the step becomes
                // 0.01/(0.707|g|), so change is about ±0.0141 whatever the size of g, and mem
                // becomes 1.5.
                float averagingRate = 1 / (1 + mem);
                float grad = son.error * father.output;
                meanGrad = (1 - averagingRate) * meanGrad + averagingRate * grad;
                meanSqGrad = (1 - averagingRate) * meanSqGrad + averagingRate * grad * grad;
                float stepSize = meanGrad * meanGrad / (meanSqGrad + EPSILON);
                if (stepSize > lRate)
                {
                    stepSize = lRate;
                }
                stepSize /= (float)Math.Sqrt(meanSqGrad + EPSILON);

                // Consistent gradients push the ratio toward 1 and mem toward 1, so averaging
                // follows recent values; noisy gradients shrink the ratio and lengthen the memory.
                mem = 1 + mem * (1 - meanGrad * meanGrad / (meanSqGrad + EPSILON));

                change = grad * stepSize;



            }
            else
            {
                // Plain momentum step, taken only when USE_SMORMS3 is false.
                change = son.error * lRate * father.output + MOMENTUM * priorChange;
            }
            value = value + change;
            priorChange = change;
        }


        /// <summary>
        /// Computes the same step from an explicit error and father value instead of the linked
        /// cells, and stores the result in priorChange.
        /// </summary>
        public void updateError(float lRate, float err, float fatherVal)
        {
            float change = 0;
            if (USE_SMORMS3)
            {
                float averagingRate = 1 / (1 + mem);
                float grad = err * fatherVal;
                meanGrad = (1 - averagingRate) * meanGrad + averagingRate * grad;
                meanSqGrad = (1 - averagingRate) * meanSqGrad + averagingRate * grad * grad;
                float stepSize = meanGrad * meanGrad / (meanSqGrad + EPSILON);
                if (stepSize > lRate)
                {
                    stepSize = lRate;
                }
                stepSize /= (float)Math.Sqrt(meanSqGrad + EPSILON);

                mem = 1 + mem * (1 - meanGrad * meanGrad / (meanSqGrad + EPSILON));

                change = grad * stepSize;

            }
            else
            {
                change = err * lRate * fatherVal + MOMENTUM * priorChange;
            }
            priorChange = change;
        }
    }
}
