/*
 * Fully connected feed-forward network trained by backpropagation, one sample per call. The
 * constructor builds input, hidden and output layers, with a bias cell at index 0 of the input
 * layer and of each hidden layer. It links every cell to every cell of the next layer through
 * NNWeight entries, placed in the weights table and in the cells' input and output arrays. A
 * training step sets inputs, refreshes the layers forward, sets output errors, spreads errors back
 * through the hidden layers, then updates the weights. Saving and loading walk the table in one
 * fixed order, so a file reloads only into a net of the same shape.
 */
using garvoVo.BaseLogic.Tools;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace garvoVo.Logic.TXM.AI.Neural_Network
{
    public class NeuralNet
    {
        /// <summary>
        /// Index 0 holds the bias cell, so external values start at index 1.
        /// </summary>
        NNCell[] inputs;
        public NNCell[] outputs;
        NNCell[][] hidden;
        NNWeight[][][] weights; // [x][y][z] x = from layer, y = from node, z = to node, from input layer to output layer

        float[] lRate;

        /// <summary>
        /// nodesPerL needs numHiddenLayers + 2 sizes, input first and output last, with the bias
        /// slot counted in the input and hidden sizes. types is indexed the same way, and learning
        /// needs one rate per weight layer. With initialize false, the weights are read from
        /// weightsPath after wiring.
        /// </summary>
        public NeuralNet(bool initialize, int numHiddenLayers, int[] nodesPerL, float[] learning,
            NNNeuron.SQUASHING[] types, string weightsPath, CoreClrRandom rand)
        {
            int numLayers = numHiddenLayers + 2;

            int numInputs = nodesPerL[0];
            int finalLayerIndex = numHiddenLayers + 1;
            int numOutputs = nodesPerL[finalLayerIndex];

            this.weights = new NNWeight[numLayers - 1][][];

            this.lRate = new float[numLayers - 1];

            //add in the inputs
            inputs = new NNCell[numInputs];

            for (int i = 0; i < numInputs; i++)
            {
                // The first input slot is the bias, so a net with nodesPerL[0] = 5 takes 4 real
                // inputs.
                if (i == 0)
                {
                    inputs[i] = new NNBias();
                }
                else
                {
                    inputs[i] = new NNInputNode();
                }

                inputs[i].outputWeights = new NNWeight[nodesPerL[1]];
            }

            //add in the outputs
            outputs = new NNCell[numOutputs];
            for (int i = 0; i < numOutputs; i++)
            {
                outputs[i] = new NNNeuron(types[finalLayerIndex]);

                // Outputs have no bias slot, so every output cell is a neuron fed from every cell
                // of the layer before it.
                outputs[i].inputWeights = new NNWeight[nodesPerL[numHiddenLayers]];
            }

            //add in the hidden layers
            hidden = new NNCell[numHiddenLayers][];
            for (int i = 0; i < numHiddenLayers; i++)
            {
                int numNodesThisLayer = nodesPerL[i + 1];
                hidden[i] = new NNCell[numNodesThisLayer];
                for (int j = 0; j < numNodesThisLayer; j++)
                {
                    // This bias still gets input weights in the wiring below, but its refresh
                    // ignores them.
                    if (j == 0)
                    {
                        hidden[i][j] = new NNBias();
                    }
                    else
                    {
                        hidden[i][j] = new NNNeuron(types[i + 1]);
                    }
                    hidden[i][j].inputWeights = new NNWeight[nodesPerL[i]];
                    hidden[i][j].outputWeights = new NNWeight[nodesPerL[i + 2]];
                }
            }

            //create weights and connect everything
            for (int l = 0; l < finalLayerIndex; l++)
            {
                this.lRate[l] = learning[l];

                int nextLayer = l + 1;
                this.weights[l] = new NNWeight[nodesPerL[l]][];
                for (int n1 = 0; n1 < nodesPerL[l]; n1++)
                {
                    NNCell cell1 = l == 0 ? inputs[n1] : hidden[l - 1][n1];
                    int nextLayerSize = nodesPerL[nextLayer];

                    this.weights[l][n1] = new NNWeight[nextLayerSize];

                    //fill in a wright from this to the next layer
                    for (int n2 = 0; n2 < nodesPerL[nextLayer]; n2++)
                    {
                        NNCell cell2 = nextLayer == finalLayerIndex ? outputs[n2] : hidden[nextLayer - 1][n2];

                        // Weights leaving a bias get scale 0 and others get sqrt(2 / source layer
                        // size), for example sqrt(2 / 8) = 0.5 when the source layer has 8 cells.
                        float initScale = cell1.GetType() == typeof(NNBias) ? 0 :
                            (float)Math.Sqrt(2.0 / nodesPerL[l]); //Xavier Initialization
                        this.weights[l][n1][n2] = new NNWeight(cell1, cell2, initScale, rand);
                    }

                    cell1.outputWeights = this.weights[l][n1];
                }

                // This second pass reads the table column by column, so a target cell's
                // inputWeights[n1] is entry [l][n1][n2].
                for (int n2 = 0; n2 < nodesPerL[nextLayer]; n2++)
                {
                    NNCell cell2 = nextLayer == finalLayerIndex ? outputs[n2] : hidden[nextLayer - 1][n2];

                    for (int n1 = 0; n1 < nodesPerL[l]; n1++)
                    {
                        cell2.inputWeights[n1] = this.weights[l][n1][n2];
                    }
                }
            }

            if (!initialize)
            {
                this.loadWeights(weightsPath);
            }
        }

        /// <summary>
        /// inData[i] goes to inputs[i + 1] because slot 0 is the bias, so inData may hold at most
        /// one fewer value than the input layer; slots it does not reach keep their earlier
        /// outputs.
        /// </summary>
        public void setInputs(float[] inData)
        {
            for (int i = 0; i < inData.Length; i++)
            {
                inputs[i + 1].output = inData[i];
            }
        }

        /// <summary>
        /// Refreshes hidden layers first to last and the outputs last, so each layer follows the
        /// one that feeds it.
        /// </summary>
        public void refreshAll()
        {
            for (int i = 0; i < hidden.Length; i++)
            {
                refreshLayer(hidden[i]);
            }
            this.refreshLayer(outputs);
        }

        private void refreshLayer(NNCell[] layer)
        {
            for (int i = 0; i < layer.Length; i++)
            {
                layer[i].refresh();
            }
        }

        private void errorLayer(NNCell[] layer)
        {
            for (int i = 0; i < layer.Length; i++)
            {
                layer[i].errorUpdate();
            }
        }

        /// <summary>
        /// Goes from the last hidden layer to the first, so each layer follows the one it feeds;
        /// output errors must already be set, as train does.
        /// </summary>
        public void updateHiddenErrors()
        {
            for (int i = hidden.Length - 1; i >= 0; i--)
            {
                this.errorLayer(hidden[i]);
            }
        }

        private int layerSize(int layer)
        {
            return this.getLayer(layer).Length;
        }

        /// <summary>
        /// Passes each weight its layer's learning rate, visiting the hidden.Length + 1 weight
        /// layers in source-then-target order.
        /// </summary>
        public void updateWeights()
        {
            for (int layer = 0; layer < hidden.Length + 1; layer++)
            {
                for (int n1 = 0; n1 < this.layerSize(layer); n1++)
                {
                    for (int n2 = 0; n2 < this.weights[layer][n1].Length; n2++)
                    {
                        this.weights[layer][n1][n2].updateError(this.lRate[layer]);
                    }
                }
            }

        }

        /// <summary>
        /// Writes one line per source cell, layer by layer, with its outgoing weight values
        /// comma-separated in invariant culture; 3 input cells feeding 2 hidden cells give 3 lines
        /// of 2 values first.
        /// </summary>
        public void saveWeights(string path)
        {
            StringBuilder sb = new StringBuilder();
            for (int layer = 0; layer < hidden.Length + 1; layer++)
            {
                for (int n1 = 0; n1 < this.layerSize(layer); n1++)
                {
                    for (int n2 = 0; n2 < this.weights[layer][n1].Length; n2++)
                    {
                        sb.Append(string.Format("{0},", this.weights[layer][n1][n2].value.ToString(CultureInfo.InvariantCulture)));
                    }
                    sb.Remove(sb.Length - 1, 1);
                    sb.AppendLine();
                }
            }
            File.WriteAllText(path, sb.ToString());
        }

        /// <summary>
        /// Flattens every number in file order, ignoring line breaks, and assigns them in the order
        /// saveWeights writes. An unparsable value or an empty line throws, too few values make the
        /// list index throw, and extra values are ignored.
        /// </summary>
        public void loadWeights(string path)
        {
            List<float> loadedValues = new List<float>();
            foreach (var line in File.ReadAllLines(path))
            {
                foreach (var valueText in line.Split(','))
                {
                    loadedValues.Add(float.Parse(valueText, CultureInfo.InvariantCulture));
                }
            }
            int index = 0;

            for (int layer = 0; layer < hidden.Length + 1; layer++)
            {
                for (int n1 = 0; n1 < this.layerSize(layer); n1++)
                {
                    for (int n2 = 0; n2 < this.weights[layer][n1].Length; n2++)
                    {
                        this.weights[layer][n1][n2].value = loadedValues[index++];
                    }
                }
            }
        }

        /// <summary>
        /// Layer 0 is the input layer, layers 1 to hidden.Length are hidden layers, and
        /// hidden.Length + 1 is the output layer; any other number throws.
        /// </summary>
        private NNCell[] getLayer(int layer)
        {
            if (layer == 0)
                return inputs;
            else if (layer < 0)
                throw new Exception("Error!");
            else if (layer <= hidden.Length)
                return hidden[layer - 1];
            else if (layer == hidden.Length + 1)
                return outputs;
            else
                throw new Exception("Error!");
        }

        /// <summary>
        /// Runs one backpropagation step. The returned array is targets itself, overwritten with
        /// target minus output: target 1 and output 0.25 leave 0.75.
        /// </summary>
        public float[] train(float[] inData, float[] targets)
        {
            this.setInputs(inData);
            this.refreshAll();
            float[] errors = targets;
            for (int i = 0; i < outputs.Length; i++)
            {
                errors[i] = errors[i] - outputs[i].output;
                outputs[i].error = errors[i];
            }
            this.updateHiddenErrors();
            this.updateWeights();
            return errors;
        }

        /// <summary>
        /// Runs the same steps as train, including overwriting targets with the errors.
        /// </summary>
        public float[] softTrain(float[] inData, float[] targets)
		{
            this.setInputs(inData);
            this.refreshAll();
            float[] errors = targets;
            for (int i = 0; i < outputs.Length; i++)
            {
                errors[i] = errors[i] - outputs[i].output;
                outputs[i].error = errors[i];
            }
            this.updateHiddenErrors();
            this.updateWeights();
            return errors;
        }

        /// <summary>
        /// Gives probabilities over the legal entries only; illegal entries stay 0 and add nothing
        /// to denom, and a lower temp sharpens the spread. Legal outputs 2 and 1 at temp 1 give 1
        /// and exp(-1) ≈ 0.368, so the results are 0.731 and 0.269. With no legal entry, denom is 0
        /// and every value is NaN.
        /// </summary>
        public float[] softmaxOutputs(bool[] legal, float temp)
        {
            float denom = 0;
            float[] returnVal = new float[this.outputs.Length];
            // The largest legal output is taken off every exponent, so none overflows.
            float max = float.MinValue;
            for (int i = 0; i < this.outputs.Length; i++)
            {
                if (legal[i])
                {
                    max = Math.Max(max, outputs[i].output);
                }
            }
            for (int i = 0; i < this.outputs.Length; i++)
            {
                if (legal[i])
                {
                    returnVal[i] = (float)Math.Exp((outputs[i].output - max) / temp);
                }
                denom += returnVal[i];
            }
            for (int i = 0; i < this.outputs.Length; i++)
            {
                returnVal[i] /= denom;
            }
            return returnVal;
        }
    }
}
