/*
 * Reply kinds, one for each RequestCompleteChoose member of the message manager; None is zero.
 */
namespace garvoVo.Logic.TXM.Model
{
	public enum ReplyType
	{
		None,
		FieldColorReply,
		IntegerReply,
		BoolReply,
		RessourceReply,
		Integer2Reply,
		FactionReply
	}
}
