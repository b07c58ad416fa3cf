/*
 * Builds display text for resource costs, using one lazily created shared instance.
 * CreateCompleteCostString starts with a localized heading and adds the main cost line from
 * CreateCostString. When extra costs exist, it adds a second localized line and their cost line,
 * wrapped in a red color tag.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;

public class CostStringCreator
{
	private CostStringCreator()
	{
	}

	public static CostStringCreator Instance
	{
		get
		{
			// The instance is created on first access, and later calls return the same object.
			if (CostStringCreator.instance == null)
			{
				CostStringCreator.instance = new CostStringCreator();
			}
			return CostStringCreator.instance;
		}
	}

	public string CreateCompleteCostString(Dictionary<RessourceType, int> cost, Dictionary<RessourceType, int> additionalcosts)
	{
		string text = I2.Loc.ScriptLocalization.Get("This will cost you:") + "\n";
		text += CreateCostString(cost);
		// additionalcosts must not be null, and an empty dictionary leaves out the red section.
		if (additionalcosts.Count > 0)
		{
			text += "\n\n <color=#ff0000ff>";
			text += I2.Loc.ScriptLocalization.Get("The ressources you are missing will be paid with power:") + "\n";
			// The closing tag ends the red color opened above.
			text = text + this.CreateCostString(additionalcosts) + "</color>";
		}
		return text;
	}

	public string CreateCostString(Dictionary<RessourceType, int> cost)
	{
		string text = string.Empty;
		// Entries follow dictionary enumeration order; {Worker:5, Coin:2} gives "5[w] 2[g] ".
		foreach (KeyValuePair<RessourceType, int> keyValuePair in cost)
		{
			RessourceType key = keyValuePair.Key;
			switch (key)
			{
			case RessourceType.Worker:
				text = text + keyValuePair.Value + "[w] ";
				break;
			case RessourceType.Priest:
				text = text + keyValuePair.Value + "[p] ";
				break;
			case RessourceType.Coin:
				text = text + keyValuePair.Value + "[g] ";
				break;
			default:
				switch (key)
				{
				case RessourceType.ManaPool3:
					text = text + keyValuePair.Value + "[m3] ";
					break;
				case RessourceType.ManaPool2:
					text = text + keyValuePair.Value + "[m2] ";
					break;
				// Houses, Tradehouses and Temples add nothing to the text, whatever their value.
				case RessourceType.Houses:
				case RessourceType.Tradehouses:
				case RessourceType.Temples:
					break;
				case RessourceType.Bridge:
					text = text + keyValuePair.Value + "[b] ";
					break;
				// Any other resource type throws, so callers may pass only the types handled here.
				default:
					throw new Exception("Was not expecting " + key);
				}
				break;
			}
		}
		return text;
	}

	private static CostStringCreator instance = null;
}
