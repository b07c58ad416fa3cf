using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.EmbeddedMaps;

namespace garvoVo.Logic.TXM.Model.Map
{
	/// <summary>
	/// The map of one game, built by MapController.CreateMap. Fields is keyed by field id, and
	/// FieldIdsByColor lists the land fields of each colour (rivers have no list).
	/// </summary>
	[Serializable]
	public class TXMMap
	{
		public Dictionary<int, MapField> Fields { get; set; }
		public Dictionary<FieldColor, List<int>> FieldIdsByColor { get; set; }

		/// <summary>
		/// Each faction's starting score on this map, used when the game plays with map scores.
		/// </summary>
		public Dictionary<FactionType, int> StartScores { get; set; }
		public MapType MapType { get; set; }
	}
}
