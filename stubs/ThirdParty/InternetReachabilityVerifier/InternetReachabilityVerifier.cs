// Stand-in for the Internet Reachability Verifier asset: the online services are in-process stand-ins here,
// so the network counts as verified.
public class InternetReachabilityVerifier
{
	public enum Status { NetVerified }

	public static InternetReachabilityVerifier Instance { get; } = new InternetReachabilityVerifier();

	public Status status => Status.NetVerified;
}
