/// <summary>
/// Item kinds with explicit consecutive values from 0 through 7.
/// </summary>
public enum ItemType {
	Gold1 = 0,
	Gold5 = 1,
	RedGold = 2,
	Magnet = 3,
	Star = 4,
	Shield = 5,
	Event1 = 6,
	Event2 = 7
}
