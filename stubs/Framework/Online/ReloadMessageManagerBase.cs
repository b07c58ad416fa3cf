// Stand-in for the maker's client framework (the replaying message manager), which this product uses but does
// not ship: only the members that the project's scripts call or override.
namespace Assets._GarvoVoSharedScripts.MessageManagerNamespace
{
	/// <summary>Replays the stored messages of a game on Game, one at a time through HandleMessage.</summary>
	public abstract class ReloadMessageManagerBase<TG>
	{
		public TG Game { get; set; }

		public abstract void HandleMessage(object concreteStreamMessage);
	}
}
