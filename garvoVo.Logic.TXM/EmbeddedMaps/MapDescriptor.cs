using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;

namespace garvoVo.Logic.TXM.EmbeddedMaps
{
	/// <summary>
	/// A map as read from its resources, before MapController.CreateMap builds it. Each entry of
	/// Fields reads "id;neighbourIds;bridgeIds;color;x;y".
	/// </summary>
	[Serializable]
	public class MapDescriptor
	{
		public List<string> Fields { get; set; }
		public Dictionary<FactionType, int> StartScores { get; set; }
		public MapType MapType { get; set; }
	}
}
