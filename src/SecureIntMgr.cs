/// <summary>
/// Hands out SecureInts, which keep their numbers masked with this manager's key.
/// </summary>
public class SecureIntMgr {
	static SecureIntMgr instance = new SecureIntMgr();

	public static SecureIntMgr Instance {
		get { return instance; }
	}

	readonly int key = new System.Random().Next();

	internal int Key {
		get { return key; }
	}

	public SecureInt CreateSecureInt(int v) {
		return new SecureInt(this, v);
	}

	public SecureInt[] CreateSecureIntArray(int n) {
		SecureInt[] arr = new SecureInt[n];
		for(int i = 0; i < n; ++i) {
			arr[i] = CreateSecureInt(0);
		}
		return arr;
	}
}
