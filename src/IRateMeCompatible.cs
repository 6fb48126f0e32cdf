/// <summary>
/// A contract for asking whether the user rated yet and stopping further rating.
/// </summary>
public interface IRateMeCompatible {
	bool DidUserRateAppYet ();
	void OnUserRatedPreventFurtherRating ();
}
