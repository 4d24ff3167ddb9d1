/*
 * Holds the gold count behind a singleton that is set in Awake and cleared in OnDestroy. AddGold
 * and Reset change the value stored in a SecureInt, then raise onGoldCountChanged after each
 * change.
 */
using UnityEngine;
using System;

public class ScoreManager : MonoBehaviour {
	
	static ScoreManager instance = null;
	static public ScoreManager Instance {
		get {
			return instance;
		}
	}


	#region ADD_REMOVE_SCORE
	public event Action onGoldCountChanged = delegate {};

	SecureInt goldCount = SecureIntMgr.Instance.CreateSecureInt(0);

	public int GoldCount {
		get {
			return goldCount.Value;
		}
	}
	#endregion



	#region UNITY_FUNCIONS
	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		instance = null;
	}

	// Use this for initialization
	void Start() {
	}
	#endregion


	#region METHODS
	public void AddGold(int v) {
		goldCount.Value += v;
		onGoldCountChanged();
	}


	public void Reset() {
		goldCount.Value = 0;
		onGoldCountChanged();
	}
	#endregion

}
