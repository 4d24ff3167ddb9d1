/// <summary>
/// Read-only indexed list of integers with a lookup of a value's index.
/// </summary>
internal interface CountsForAchievements {
	int Length {
		get;
	}
	
	int this[int index] {
		get;
	}
	
	int IndexOfCount(int count);
}
