/// <summary>
/// Plain value type holding two integers, holex and holey.
/// </summary>
public struct PageBuildParam {
	public int holex;
	public int holey;
}
