// Stand-in for the Internet Reachability Verifier asset: the online services are in-process stand-ins here,
// so the network counts as verified.
public class InternetReachabilityVerifier : UnityEngine.MonoBehaviour
{
	public enum Status { Offline, PendingVerification, Error, Mismatch, NetVerified }

	static InternetReachabilityVerifier instance;

	public static InternetReachabilityVerifier Instance
		=> instance != null ? instance : instance = new UnityEngine.GameObject("InternetReachabilityVerifier").AddComponent<InternetReachabilityVerifier>();

	public Status status { get; set; } = Status.NetVerified;
}
