using System;
using System.Collections.Generic;

namespace garvoVo.Logic.TXM.Model.Map
{
	/// <summary>
	/// One hex of the map. XCoordinate and YCoordinate are column and row, with odd rows shifted
	/// half a hex to the right. NeighborIds holds every adjacent hex, rivers included; BridgesIds
	/// holds the land fields one bridge away, and Locked[id] stays true until that bridge is built.
	/// </summary>
	[Serializable]
	public class MapField
	{
		public int Id { get; set; }
		public List<int> NeighborIds { get; set; }
		public List<int> BridgesIds { get; set; }
		public Dictionary<int, bool> Locked { get; set; }
		public FieldColor Color { get; set; }

		/// <summary>
		/// Guid.Empty while nobody has built here.
		/// </summary>
		public Guid Owner { get; set; }
		public BuildingType Building { get; set; }

		/// <summary>
		/// -1 while the field belongs to no city.
		/// </summary>
		public int CityIndex { get; set; }
		public int XCoordinate { get; set; }
		public int YCoordinate { get; set; }
	}
}
