/*
 * Shows one mark per valid grid cell of the current page layout and highlights the cell under the
 * first page's hole. UpdateMarks rebuilds the marks only when the grid size or position rule
 * changes, then moves and scales this object to the cell grid. The marks live in a row-major list
 * that is reused across rebuilds. A highlighted mark spins in Update until HideHighlightPosition
 * restores the prefab's colour, texture and rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerPositionMarks : MonoBehaviour {
	public GameObject prefab = null;
	public Texture highlightTexture = null;

	PageSetup pageSetup = null;
	private int numRows = 0;
	private int numCols = 0;

	private GameObject curHighlightMark = null;

	private List<GameObject> marks = new List<GameObject>();
	Color originalColor;
	public Texture originalTexture;


	// Use this for initialization
	void Start () {
		originalColor = prefab.renderer.sharedMaterial.color;
		originalTexture = prefab.renderer.sharedMaterial.mainTexture;
	}

	// Update is called once per frame
	void Update () {
		if (curHighlightMark) {
			Vector3 r = curHighlightMark.transform.localRotation.eulerAngles;
			// Spins the mark 180 degrees per second about z.
			r.z -= Time.deltaTime*180;
			curHighlightMark.transform.localRotation = Quaternion.Euler(r);
		}
	}
	
	public void UpdateMarks(PageSetup ps) {
		if (pageSetup == null || pageSetup.NumCols != ps.NumCols ||
		    pageSetup.NumRows != ps.NumRows || pageSetup.PositionFunc != ps.PositionFunc) {
			CreateMarks(ps);
		}

		pageSetup = ps;

		// Marks sit at (column, 0, row) in local units, so this origin and scale place them
		// relative to cell (0,0) in steps of CellSize.
		Vector2 t = pageSetup.CellPosAt(0,0);
		Vector2 s = pageSetup.CellSize;

		Vector3 pos = transform.localPosition;
		pos.x = t.x;
		pos.z = t.y;
		transform.localPosition = pos;

		transform.localScale = new Vector3(s.x, 1, s.y);

	}

	GameObject MarkAt(int x, int y) {
		if (x >= 0 && x < numCols && y >= 0 && y < numRows) {
			// Row-major index: with 4 columns, (x 2, y 1) gives 6.
			int i = y*numCols + x;
			if (i >= 0 && i < marks.Count) {
				return marks[i];
			}
		}
		return null;
	}

	void CreateMarks(PageSetup pageSetup) {
		HideHighlightPosition();

		numRows = pageSetup.NumRows;
		numCols = pageSetup.NumCols;

		int markCount = numRows*numCols;
		
		if (marks.Capacity < markCount) {
			marks.Capacity = markCount;
		}

		for (int i=0; i<numRows; i++) {
			for (int j=0; j<numCols; j++) {
				int markIdx = i*numCols + j;
				// Pads the list with nulls so every grid index exists, even where no mark is made.
				if (markIdx >= marks.Count) {
					marks.Add(null);
				}

				if (pageSetup.CheckPosition(j, i)) {
					GameObject m = marks[markIdx];

					if (m == null) {
						m = GameObject.Instantiate(prefab) as GameObject;
						marks[markIdx] = m;
					}

					Vector3 p = new Vector3(j, 0, i);
					m.transform.parent = this.transform;
					m.transform.localPosition = p;
					m.transform.localScale = Vector3.one*0.85f;
				} else {
					// 툴을 이용해 page_shape_master 를 변경했다면 알아서 destroy 한다.
					Destroy(marks[markIdx]);
					marks[markIdx] = null;
				}
				
			}
		}

		// Entries past the new grid size are destroyed and nulled but stay in the list to be
		// filled again later.
		for (int i=markCount; i<marks.Count; i++) {
			Destroy(marks[i]);
			marks[i] = null;
		}
	}

	public void HideHighlightPosition() {
		if (curHighlightMark != null) {
			curHighlightMark.transform.localRotation = prefab.transform.localRotation;
			curHighlightMark.renderer.material.color = originalColor;
			curHighlightMark.renderer.material.mainTexture = originalTexture;
		}
		curHighlightMark = null;
	}

	public void HighlightPosition(Color color) {
		PageControl pageControlInstance = PageManager.Instance.FirstPage;
		if (pageControlInstance == null) {
			return;
		}

		Vector3 passPos = pageControlInstance.GetPassPosition();
		int tx = -1, ty = -1;
		// When the hole falls outside the grid or on an invalid cell, MarkAt returns null, so the
		// old highlight is cleared and nothing new is lit.
		pageSetup.PositionToCell(passPos, out tx, out ty);

		GameObject mark = MarkAt(tx, ty);

		// Only a different mark is restored, so repeated calls for the same cell just recolour it.
		if (curHighlightMark != mark) {
			HideHighlightPosition();
		}

		if (mark != null) {
			mark.renderer.material.color = color;
			mark.renderer.material.mainTexture = highlightTexture;
			curHighlightMark = mark;
		}
	}



}
