namespace garvoVo.Logic.TXM.AI
{
	/// <summary>
	/// A computer opponent for tests: it gets no game and no random generator, and always gives the
	/// first legal answer, so the same game always goes the same way.
	/// </summary>
	public class TXMTestAI : TXMRandomAI
	{
		public TXMTestAI() : base(null)
		{
		}

		protected override int Pick(int count)
		{
			return 0;
		}
	}
}
