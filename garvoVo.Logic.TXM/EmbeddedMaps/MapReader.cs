using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using garvoVo.Logic.TXM.Model;

namespace garvoVo.Logic.TXM.EmbeddedMaps
{
	/// <summary>
	/// Reads a map embedded in the game assembly: "&lt;name&gt;.txt" holds one field line each, and
	/// "&lt;name&gt;.json" the start score of every faction, which the caller's deserializer reads, so
	/// that this library needs no JSON package.
	/// </summary>
	public static class MapReader
	{
		public static MapDescriptor ReadMap(Assembly gameAssembly, Func<string, Dictionary<FactionType, int>> deserializeStartScores, string mapName)
		{
			return new MapDescriptor()
			{
				// The trailing empty line stays; CreateMap stops reading at it.
				Fields = ReadResource(gameAssembly, mapName + ".txt").Split('\n').ToList(),
				StartScores = deserializeStartScores(ReadResource(gameAssembly, mapName + ".json")),
				// Both maps have 13 fields on the even rows and 12 on the odd ones.
				MapType = MapType.Even
			};
		}

		static string ReadResource(Assembly gameAssembly, string fileName)
		{
			using (Stream stream = gameAssembly.GetManifestResourceStream(typeof(MapReader).Namespace + "." + fileName))
			{
				if (stream == null)
					throw new ArgumentException("Unknown map resource: " + fileName);

				using (StreamReader reader = new StreamReader(stream))
					return reader.ReadToEnd();
			}
		}
	}
}
