/// <summary>
/// The layer of the flying resources, with the bank they fly from.
/// </summary>
public class ResourceMover : zfMonoBehaviourSingleton<ResourceMover>
{
    public zfUGUITweener Bank;
}
