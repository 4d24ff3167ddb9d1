using System.Collections.Generic;

/// <summary>
/// Ascending thresholds that subclasses add to values, starting at 0.
/// </summary>
class CountsForAchievementsBase : CountsForAchievements {
	protected List<SecureInt> values = new List<SecureInt>();

	public int Length {
		get { return values.Count; }
	}

	public int this[int index] {
		get { return values[index].Value; }
	}

	/// <summary>
	/// The index of the last threshold not above count.
	/// </summary>
	public int IndexOfCount(int count) {
		int index = 0;
		for(int i = 0; i < values.Count; ++i) {
			if(values[i].Value <= count) {
				index = i;
			}
		}
		return index;
	}
}
