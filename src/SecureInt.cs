/// <summary>
/// A number held masked with its manager's key rather than plainly.
/// </summary>
public class SecureInt {
	SecureIntMgr mgr;
	int masked;

	public SecureInt(SecureIntMgr mgr, int v) {
		this.mgr = mgr;
		Value = v;
	}

	public int Value {
		get { return masked ^ mgr.Key; }
		set { masked = value ^ mgr.Key; }
	}

	public override string ToString() {
		return Value.ToString();
	}
}
