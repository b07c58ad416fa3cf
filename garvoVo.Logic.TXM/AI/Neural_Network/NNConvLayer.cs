/*
 * Runs the forward and backward steps of one convolution layer over jagged float grids indexed by
 * x, y and channel. The constructor sets the output size from the input and filter sizes, builds
 * one weight per filter cell, input channel and filter, adds one bias per filter, and zeroes all
 * four grids. A forward step copies another layer's outputs into the input grid with
 * inputsFromOtherOutputs and then computes every output cell with refreshLayer. A backward step
 * clears both error grids, copies another layer's input error into outputError, and then
 * calculateInputErrorAndAdjustWeights fills inputError and updates the weights and biases.
 */
using System;
using System.Linq;
using garvoVo.BaseLogic.Tools;

namespace garvoVo.Logic.TXM.AI.Neural_Network
{
    /// <summary>
    /// A convolution layer with no padding and a stride of 1. Example: a 9x9 input and a 3x3 filter
    /// give a 7x7 output with one channel per filter.
    /// </summary>
    internal class NNConvLayer
    {
        /// <summary>
        /// Indexed [x][y][channel]. The forward pass reads these values, and the backward pass
        /// takes its derivative factor from them.
        /// </summary>
        float[][][] inputGridByChannel;
        /// <summary>
        /// Indexed [x][y][filter], so each filter gives one output channel. Its size is outputXY by
        /// the filter count.
        /// </summary>
        float[][][] outputGridByChannel;

        /// <summary>
        /// Has the same shape as the input grid. It collects the error sent back through the
        /// weights, and another layer reads it in pullErrorFromBelow.
        /// </summary>
        float[][][] inputError;
        /// <summary>
        /// Has the same shape as the output grid. pullErrorFromBelow fills it and
        /// calculateInputErrorAndAdjustWeights reads it.
        /// </summary>
        float[][][] outputError;

        /// <summary>
        /// Indexed [filter x][filter y][input channel][filter]. The last index picks the output
        /// channel that a weight feeds.
        /// </summary>
        NNWeight[][][][] weights; //kernel, stack, receiving channel
        NNWeight[] biasWeights; //per FILTER
        float lRate;
        /// <summary>
        /// Entries 0 and 1 are the input grid's x and y sizes, and entry 2 is its channel count.
        /// </summary>
        int[] inputDimensions = new int[3];
        /// <summary>
        /// Entries 0 and 1 are the filter's x and y sizes, and entry 2 is the number of filters,
        /// which is also the output channel count.
        /// </summary>
        int[] filterDimensions = new int[3];
        int[] outputXY;

        /// <summary>
        /// This is never assigned, so it stays at 0f. Negative sums are therefore zeroed, as in a
        /// plain rectifier.
        /// </summary>
        readonly float LEAKY; //for leaky rectifying. it's so simple too!
        /// <summary>
        /// When this is true, the forward pass uses the rectifier with LEAKY as the negative slope.
        /// When it is false, the forward pass uses tanh, and the backward pass switches its
        /// derivative to match.
        /// </summary>
        bool USE_LIN_RECT = true;

        private NNConvLayer(bool initialize, int[] inDim, int[] filtDim, float learning, CoreClrRandom rand)
        {
            // Only the first three entries of inDim and filtDim are copied, so both arrays need at
            // least three entries.
            for (int i = 0; i < 3; i++)
            {
                this.inputDimensions[i] = inDim[i];
                this.filterDimensions[i] = filtDim[i];
            }

            // Each axis shrinks by the filter size minus one. Example: a 6x5 input with a 3x2
            // filter gives a 4x4 output. A filter larger than the input gives a negative size, and
            // the array allocations below then throw.
            this.outputXY = new int[] { inputDimensions[0] - filterDimensions[0] + 1, inputDimensions[1] - filterDimensions[1] + 1 };

            this.lRate = learning;
            // The scale is 1 / sqrt(filter area × input channels). Example: 3x3x4 gives 1/6.
            float initScale = (float)Math.Sqrt(1.0 / (this.filterDimensions[0] * this.filterDimensions[1] * this.inputDimensions[2]));//Xavier Initialization

            weights = new NNWeight[filterDimensions[0]][][][];
            biasWeights = new NNWeight[filterDimensions[2]];
            for (int i = 0; i < filterDimensions[0]; i++) //weights[x][y]
            {
                weights[i] = new NNWeight[filterDimensions[1]][][];
                for (int j = 0; j < filterDimensions[1]; j++) //weights[x][y][z]
                {
                    weights[i][j] = new NNWeight[inputDimensions[2]][];
                    for (int k = 0; k < inputDimensions[2]; k++) //weights[x][y][z][p]
                    {
                        weights[i][j][k] = new NNWeight[filterDimensions[2]];
                        for (int l = 0; l < filterDimensions[2]; l++) //weights[x][y][z][p]
                        {
                            weights[i][j][k][l] = new NNWeight(null, null, initScale, rand);
                            // The bias is created only on the first pass through the kernel loops,
                            // when i, j and k are all 0. Each filter therefore gets exactly one
                            // bias, starting at 0f.
                            if (i == 0 && j == 0 && k == 0)
                            {
                                biasWeights[l] = new NNWeight(null, null, 0f, rand);
                            }
                        }
                    }
                }
            }

            this.inputGridByChannel = new float[inputDimensions[0]][][];
            this.inputError = new float[inputDimensions[0]][][];
            for (int i = 0; i < inputDimensions[0]; i++)
            {
                this.inputGridByChannel[i] = new float[inputDimensions[1]][];
                this.inputError[i] = new float[inputDimensions[1]][];
                for (int j = 0; j < inputDimensions[1]; j++)
                {
                    this.inputGridByChannel[i][j] = new float[inputDimensions[2]];
                    this.inputError[i][j] = new float[inputDimensions[2]];
                    for (int k = 0; k < inputDimensions[2]; k++)
                    {
                        this.inputGridByChannel[i][j][k] = this.inputError[i][j][k] = 0;
                    }
                }
            }

            this.outputGridByChannel = new float[outputXY[0]][][];
            this.outputError = new float[outputXY[0]][][];
            for (int i = 0; i < outputXY[0]; i++)
            {
                this.outputGridByChannel[i] = new float[outputXY[1]][];
                this.outputError[i] = new float[outputXY[1]][];
                for (int j = 0; j < outputXY[1]; j++)
                {
                    this.outputGridByChannel[i][j] = new float[filterDimensions[2]];
                    this.outputError[i][j] = new float[filterDimensions[2]];
                    for (int k = 0; k < filterDimensions[2]; k++)
                    {
                        this.outputGridByChannel[i][j][k] = this.outputError[i][j][k] = 0;
                    }
                }
            }


        }

        void refreshLayer()
        {
            for (int i = 0; i < outputXY[0]; i++)
            {
                for (int j = 0; j < outputXY[1]; j++)
                {
                    for (int k = 0; k < filterDimensions[2]; k++)
                    {
                        // Each output cell starts from its filter's bias. It then adds every
                        // filter cell times every input channel under the window.
                        var weightedSum = biasWeights[k].value;
                        for (int m = 0; m < filterDimensions[0]; m++)
                        {
                            for (int n = 0; n < filterDimensions[1]; n++)
                            {
                                for (int p = 0; p < inputDimensions[2]; p++) //each input weight from layer a
                                {
                                    // The window's top-left corner is (i, j). The largest x
                                    // reached is outputXY[0] - 1 + filterDimensions[0] - 1, which
                                    // equals inputDimensions[0] - 1, so the index stays in range.
                                    weightedSum += this.inputGridByChannel[i + m][j + n][p] * this.weights[m][n][p][k].value;
                                }
                            }
                        }

                        if (USE_LIN_RECT)
                        {
                            // With LEAKY at 0f, a sum of -2 gives 0 and a sum of 3 gives 3.
                            this.outputGridByChannel[i][j][k] = weightedSum * (weightedSum < 0 ? LEAKY : 1);
                        }
                        else
                        {
                            this.outputGridByChannel[i][j][k] = (float)Math.Tanh(weightedSum);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This copies by the input dimensions, so the other layer's output grid must be at least
        /// this large.
        /// </summary>
        void inputsFromOtherOutputs(NNConvLayer other)
        {
            for (int i = 0; i < inputDimensions[0]; i++)
            {
                for (int j = 0; j < inputDimensions[1]; j++)
                {
                    for (int k = 0; k < inputDimensions[2]; k++)
                    {
                        // The channel index runs up to this layer's input channel count, so the
                        // other layer needs at least that many filters.
                        this.inputGridByChannel[i][j][k] = other.outputGridByChannel[i][j][k];
                    }
                }
            }
        }

        void clearError()
        {
            for (int i = 0; i < inputDimensions[0]; i++)
            {
                for (int j = 0; j < inputDimensions[1]; j++)
                {
                    for (int k = 0; k < inputDimensions[2]; k++)
                    {
                        this.inputError[i][j][k] = 0;
                    }
                }
            }
            for (int i = 0; i < outputXY[0]; i++)
            {
                for (int j = 0; j < outputXY[1]; j++)
                {
                    for (int k = 0; k < filterDimensions[2]; k++)
                    {
                        this.outputError[i][j][k] = 0;
                    }
                }
            }
        }

        void pullErrorFromBelow(NNConvLayer other)
        {
            for (int i = 0; i < outputXY[0]; i++)
            {
                for (int j = 0; j < outputXY[1]; j++)
                {
                    for (int k = 0; k < filterDimensions[2]; k++)
                    {
                        // The copy is sized by this layer's output grid and filter count, so the
                        // other layer's input error grid must be at least that large on every
                        // axis.
                        this.outputError[i][j][k] = other.inputError[i][j][k];
                    }
                }
            }
        }

        /// <summary>
        /// Input errors are added with +=, so clearError must run before each pass. Each weight is
        /// updated inside the loop, so later input errors use weights that have already been
        /// updated.
        /// </summary>
        void calculateInputErrorAndAdjustWeights() //assumes output error has already been calculated
        {
            for (int i = 0; i < outputXY[0]; i++)
            {
                for (int j = 0; j < outputXY[1]; j++)
                {
                    for (int k = 0; k < filterDimensions[2]; k++)
                    {
                        // The bias receives the output error with an input of 1f once per output
                        // position. It is therefore updated outputXY[0] times outputXY[1] times in
                        // each pass.
                        this.biasWeights[k].updateError(this.lRate, this.outputError[i][j][k], 1f);

                        for (int m = 0; m < filterDimensions[0]; m++)
                        {
                            for (int n = 0; n < filterDimensions[1]; n++)
                            {
                                for (int p = 0; p < inputDimensions[2]; p++) //each input weight from layer z
                                {
                                    // The derivative factor comes from the input value, which is
                                    // the other layer's output, and not from this layer's weighted
                                    // sum.
                                    if (USE_LIN_RECT)
                                    {
                                        this.inputError[i + m][j + n][p] += outputError[i][j][k] * this.weights[m][n][p][k].value *
                                        (this.inputGridByChannel[i + m][j + n][p] < 0 ? LEAKY : 1.0f);
                                    }
                                    else
                                    {
                                        // For tanh, 1 - z² gives the slope from the activated
                                        // value and is floored at 0.05. Example: z = 0.9 gives
                                        // 0.19, while z = 0.99 gives 0.0199, which is raised to
                                        // 0.05.
                                        float z = this.inputGridByChannel[i + m][j + n][p];
                                        this.inputError[i + m][j + n][p] += outputError[i][j][k] * this.weights[m][n][p][k].value *
                                            (float)Math.Max(0.05, 1 - z * z);
                                    }
                                    
                                    // Each weight is given its output cell's error and the same
                                    // input value it was multiplied by in refreshLayer.
                                    weights[m][n][p][k].updateError(this.lRate, this.outputError[i][j][k], this.inputGridByChannel[i + m][j + n][p]);
                                }
                            }
                        }
                    }
                }
            }
        }

    }
}
