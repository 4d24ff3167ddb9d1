/*
 * Contract for the player character: position, jump loop height, count display, texture, and
 * shield or magnet visibility.
 */
using UnityEngine;

public interface IPlayerControl {
	Vector3 Position{ get; set; }
	void MoveToInstant(Vector3 pos);
	float JumpLoopHeight { get; set; }
	void SetCount(int v);
	void UpdateCharacterTexture();
	void SetCharacterTexture(Texture tex);
	void ShowShield(bool v);
	void ShowMagnet(bool v);
}
