/*
 * Builds one page object from a setup and a colour pair. CreatePage clones the two prefab
 * materials and makes textured variants for the checker cells. CreateRegion then lays out four
 * border masks and one cell rectangle for every grid position except the hole. Each rectangle is a
 * front quad plus a back quad turned 180 degrees. The setup is stored in a field that
 * CreateRegion, CreatePageNum and CreateRect read, so CreatePage has to set it before they run.
 */
using UnityEngine;

public class PageBuilder : MonoBehaviour {

	public Transform pagesLink = null;
	public GameObject page1Prefab = null;
	public GameObject page2Prefab = null;
	public GameObject pageNumPrefab = null;

	public Texture2D gridTex = null;
	public Texture2D gridFilledTex = null;

	PageSetup pageSetup = null;

	Material page1Mat = null;
	Material page1bMat = null;
	Material page1cMat = null;
	Material page2Mat = null;

	// Use this for initialization
	void Start () {
	
	}
	

	public PageControl CreatePage(PageSetup pageSetup, PageMaterial pageMaterial) {

		this.pageSetup = pageSetup;

		Vector2 cellSize = pageSetup.CellSize;

		// Each page gets fresh material copies, so it keeps its own colours. CreateRect assigns
		// them as shared materials, so all quads of one page share each copy.
		page1Mat = GameObject.Instantiate(page1Prefab.renderer.sharedMaterial) as Material;
		page2Mat = GameObject.Instantiate(page2Prefab.renderer.sharedMaterial) as Material;

		// 오브젝트를 생성하고 그냥 default texture/material로 만든 후 플래그에 따라 텍스쳐를 입힌다.
		// 튜토리얼에서 격자가 1번 생성될 때 다시 다른 텍스쳐로 바뀌기 때문에 texture가 반짝거리는 것을 막기 위해
		// material 복사에 따른 비용이 발생하더라도 매번 material을 복사해서 만들어낸다.

		// set color
		page1Mat.color = pageMaterial.color1;
		page2Mat.color = pageMaterial.color2;

		// set texture
		if (pageSetup.ShowCellBox == false) {
			// material의 사본을 가지지 않고 joint로 처리한다.
			page1bMat = page1cMat = page1Mat;
		} else {
			// Each textured variant is copied after page1Mat's colour is set, so it keeps color1
			// and differs only in texture.
			page1bMat = GameObject.Instantiate(page1Mat) as Material;
			page1bMat.mainTexture = gridFilledTex;

			page1cMat = GameObject.Instantiate(page1Mat) as Material;
			page1cMat.mainTexture = gridTex;
		}

		// create page game object
		GameObject pageObject = new GameObject();

		pageObject.name = "Page";
		pageObject.transform.parent		= pagesLink;
		pageObject.transform.localPosition = Vector3.zero;
		pageObject.transform.localScale     = Vector3.one;
		// The page's layout is built in its local x-y plane, which this 90 degree turn about x
		// reorients under pagesLink.
		pageObject.transform.localRotation  = Quaternion.Euler(90, 0, 0);


		CreateRegion(pageObject.transform, cellSize, pageSetup.holex, pageSetup.holey);

		GameObject pageNum = CreatePageNum(pageObject.transform);

		PageControl pc = pageObject.AddComponent<PageControl>();
		pc.PageSetup = pageSetup;
		pc.holePosition = pageSetup.HolePos;
		pc.mat1 = page1Mat;
		pc.mat2 = page2Mat;
		pc.pageNum = pageNum;
		pc.PageMaterial = pageMaterial;
		

		return pc;
	}

	GameObject CreatePageNum(Transform gt) {
		GameObject pageNum = GameObject.Instantiate(pageNumPrefab) as GameObject;
		pageNum.transform.parent = gt;
		pageNum.transform.localRotation = Quaternion.identity;
		// The label sits 0.3 in from x = 0 and 0.5 short of y = PageSize.y, at z = -0.02, just off
		// the quads' z = 0 plane.
		pageNum.transform.localPosition = new Vector3(0.3f, pageSetup.PageSize.y-0.5f, -0.02f);

		NumberUI nui = pageNum.GetComponent<NumberUI>();
		nui.Text = string.Empty;

		return pageNum;
	}

	void CreateRegion(Transform gt, Vector2 cellSize, int holex, int holey) {
		// 변수 설명::
		// cellSize: 정사각형 하나의 길이
		// lbBorder: 왼쪽 하단 mask 크기, y는 가로방향, x는 세로방향
		// rtBorder: 오른쪽 상단 mask 크기 y는 가로방향, x는 세로방향

		Vector2 lbBorder =  pageSetup.LbBorder;
		Vector2 rtBorder =  pageSetup.RtBorder;
		Vector2 pageSize =  pageSetup.PageSize;

		// Top mask
		CreateRect(gt, Vector2.zero, new Vector2(pageSize.x, rtBorder.y), page1Mat, page2Mat);

		// Bottom mask
		CreateRect(gt, new Vector2(0, pageSize.y-lbBorder.y), new Vector2(pageSize.x, lbBorder.y), page1Mat, page2Mat);

		// Left mask
		CreateRect(gt, new Vector2(0, rtBorder.y), new Vector2(lbBorder.x, pageSize.y-lbBorder.y-rtBorder.y), page1Mat, page2Mat);

		// Right mask
		CreateRect(gt, new Vector2(pageSize.x-rtBorder.x, rtBorder.y), new Vector2(rtBorder.x, pageSize.y-lbBorder.y-rtBorder.y), page1Mat, page2Mat);

		// Square
		Vector2 pos;

		// This shifts the checker parity by the grid's half sizes. For example, 5 rows and 4
		// columns give (2+2)%2 = 0, while 3 rows and 4 columns give (1+2)%2 = 1.
		int colStart = (pageSetup.NumRows/2 + pageSetup.NumCols/2)%2;
		for (int i=0; i<pageSetup.NumRows; i++) {
			// pos is the cell's minimum corner. Row 0 ends where the lbBorder strip begins, and
			// each later row steps cellSize.y toward y = 0. For example, with pageSize.y 10,
			// lbBorder.y 1 and cell height 2, row 0 spans 7 to 9 and row 1 spans 5 to 7.
			pos.y = pageSize.y-lbBorder.y - cellSize.y*(i + 1);
			for (int j=0; j<pageSetup.NumCols; j++) {
				// The hole cell gets no quad, which leaves the gap in the page.
				if (j != holex || i != holey) {
					pos.x = pageSetup.LbBorder.x + cellSize.x*j;


					Material m1 = page1Mat;

					// Cells that fail CheckPosition keep the plain material. Valid cells alternate
					// filled and grid textures, and all three materials are the same when
					// ShowCellBox is false.
					if (pageSetup.CheckPosition(j, i)) {
						if ((j + i + colStart)%2 == 0) {
							m1 = page1bMat;
						} else {
							m1 = page1cMat;
						}
					}

					CreateRect(gt, pos, cellSize, m1, page2Mat);
				}
				
			}
		}
	}

	/// <summary>
	/// Converts a corner and size into a centre. For example, origin (1,2) with size (2,2) gives
	/// centre (2,3).
	/// </summary>
	void CreateRect(Transform gt, Vector2 origin, Vector2 sz, Material mat1, Material mat2) {
		Vector3 pos;
		pos.z = 0;
		pos.x = origin.x + sz.x*0.5f;
		pos.y = origin.y + sz.y*0.5f;

		CreateRect(gt, pos, new Vector3(sz.x, sz.y, 1), 0, page1Prefab, mat1);
		CreateRect(gt, pos, new Vector3(sz.x, sz.y, 1), 180, page2Prefab, mat2);
	}

	GameObject CreateRect(Transform gt, Vector3 pos, Vector3 sz, float rot, GameObject prefab, Material mat) {
		GameObject rectObject = GameObject.Instantiate(prefab) as GameObject;
		rectObject.transform.parent			= gt;
		rectObject.transform.localPosition	= pos;
		// Growing each quad by 0.005 makes neighbouring quads overlap slightly.
		rectObject.transform.localScale		= sz + new Vector3(0.005f, 0.005f, 0);
		rectObject.transform.localRotation	= Quaternion.Euler(rot, 0, 0);
		rectObject.renderer.sharedMaterial = mat;


		// The grow-in lasts 15% of CreationInterval and is skipped at 0.1 s or less. An interval
		// of 0.5 gives 0.075, so there is no animation; an interval of 1 gives 0.15, which
		// animates.
		float animTime = pageSetup.CreationInterval*0.15f;
		if (animTime > 0.1f) {
			iTween.ScaleFrom(rectObject, Vector3.zero, animTime);
		}

		return rectObject;
	}


}
