/*
 * Keeps RAVE statistics for five player rows and every master action slot: a visit count, a
 * running mean of results and an updated flag. Creating it rebuilds MasterAction's static bridge
 * table for the given game's map.
 */
using System;
using garvoVo.Logic.TXM.Model;


namespace garvoVo.Logic.TXM.AI
{
	public class RAVE
	{
		public int[,] raveActionCount;
		public float[,] raveActionValues;
		public bool[,] raveActionUpdated;
		

		public RAVE(Game game)
		{
		    raveActionCount = new int[5, (int) MasterAction.MasterActionNum.NUM_MASTER_ACTIONS];
			raveActionValues = new float[5, (int)MasterAction.MasterActionNum.NUM_MASTER_ACTIONS];
			raveActionUpdated = new bool[5, (int)MasterAction.MasterActionNum.NUM_MASTER_ACTIONS];
            MasterAction.initializeBridgeIndexDict(game);
        }

		/// <summary>
		/// Resets only the flags; counts and values remain.
		/// </summary>
		public void clearUpdated()
		{
			for(int i = 0; i<raveActionUpdated.GetLength(0); i++)
			{
				for(int j=0; j<raveActionUpdated.GetLength(1); j++)
				{
					raveActionUpdated[i, j] = false;
				}
			}
		}

		public void updateRave(int player, int masterAction, float result)
		{
			// Incremental mean: a value of 0.5 over 3 visits plus a result of 1 gives (1.5 + 1) /
			// 4 = 0.625.
			raveActionValues[player, masterAction] = (raveActionValues[player, masterAction]*raveActionCount[player, masterAction] + result)/(raveActionCount[player, masterAction]+1);
		    raveActionCount[player, masterAction]++;
			raveActionUpdated[player, masterAction] = true;
        }

		public void printAllRaveStatistics()
		{
		    for (int i = 0; i < raveActionCount.GetLength(0); i++)
			{
				for(int j = 0; j< (int)MasterAction.MasterActionNum.NUM_MASTER_ACTIONS; j++)
				{
					Console.WriteLine("Master {0}, Times {1}, Score {2}", j, raveActionCount[i, j], raveActionValues[i, j]);
				}
			}
		}

		public void reduceRaveCountsByFactor(double factor)
		{
			for(int i = 0; i < raveActionCount.GetLength(0); i++)
			{
				for(int j = 0; j<raveActionCount.GetLength(1); j++)
				{
					// Truncates the counts, so factor 0.5 turns 5 into 2 while the means stay,
					// letting new results move them faster.
					raveActionCount[i, j] = (int) (raveActionCount[i, j]*factor);
				}
			}
		}
	}
}
