// Stand-in for BitBenderGames' MobileTouchCamera asset (touch panning and zooming of the main camera). Headless
// there is no touch input; the scripts only switch it on and off.
namespace BitBenderGames
{
	public class MobileTouchCamera : UnityEngine.MonoBehaviour { }
}
