/*
 * Forwards position, jump height, texture and counter calls to the PlayerView on the same object,
 * and registers itself with GameManager. It makes the player jump on each page flip. It resets the
 * counter and hides the shield and magnet effects when the scene becomes Ready or Tutorial.
 */
using System.Collections;
using UnityEngine;

public class PlayerControl : MonoBehaviour, IPlayerControl {
	public GameObject barrierFx;
	public GameObject barrierOffFx;
	public GameObject magnetFx;

	public Vector3 Position{get{return View.Position;}
		set{ View.Position=value;}}
	public void MoveToInstant(Vector3 pos){ View.MoveToInstant(pos);}
	public float JumpLoopHeight{
		get{ return View.JumpLoopHeight;}
		set{ View.JumpLoopHeight=value;}
	}
	/// <summary>
	/// The component is looked up on every access rather than stored.
	/// </summary>
	PlayerView View{ get{ return GetComponent<PlayerView>();}}

	void Start()
	{
		GameManager.Instance.onSceneStateChanged+=OnSceneStateChanged;
		PageManager.Instance.onPageFlipped+=OnPageFlipped;
		GameManager.Instance.PlayerControl=this;
		UpdateCharacterTexture();
	}

	void OnSceneStateChanged()
	{
		var sceneState=GameManager.Instance.SceneState;
		// Only the Ready state also reloads the currently chosen character texture.
		if(sceneState==SceneState.Ready)
		{
			SetCount(0);
			UpdateCharacterTexture();
			ShowShield(false);
			ShowMagnet(false);
		}
		else if(sceneState==SceneState.Tutorial)
		{
			SetCount(0);
			ShowShield(false);
			ShowMagnet(false);
		}
	}

	void OnPageFlipped(PageControl pc, bool passed)
	{
		View.Jump();
	}

	public void UpdateCharacterTexture()
	{
		SetCharacterTexture(GameData.Instance.CurrentCharacter);
	}

	public void SetCharacterTexture(Texture tex)
	{
		View.SetCharacterTexture(tex);
	}

	void SetCharacterTexture(int index)
	{
		var tex=GameResources.Instance.GetTextureByCharacterIndex(index);
		SetCharacterTexture(tex);
	}

	public void SetCount(int v)
	{
		View.SetCount(v);
	}

	public void ShowMagnet(bool v)
	{
		magnetFx.SetActive(v);
	}

	public void ShowShield(bool v)
	{
		// Acting only on a change keeps repeated calls from replaying the shield-off effect.
		if(barrierFx.activeSelf!=v)
		{
			barrierFx.SetActive(v);
			if(!v)
			{
				StartCoroutine(BarrierOffRt());
			}
		}
	}

	IEnumerator BarrierOffRt()
	{
		// Shows the shield-off effect for half a second after the shield is removed.
		barrierOffFx.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		barrierOffFx.SetActive(false);
	}
}
