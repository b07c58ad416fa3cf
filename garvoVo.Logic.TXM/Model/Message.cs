namespace garvoVo.Logic.TXM.Model
{
    /// <summary>
    /// The client imports Model.Message under an alias; the rules library sends no messages of its own.
    /// </summary>
    public class Message
    {
    }
}
