/*
 * Describes the grid laid on a page. The page size, minus the left-bottom and right-top borders,
 * is split into NumCols by NumRows cells, and an optional PositionFunc masks which cells can be
 * used. It converts cell indices to cell centres. It also snaps a 3D position, read from x and z,
 * to a usable cell, searching outward in square rings when the clamped cell is masked.
 */
using System;
using UnityEngine;

public class PageSetup {
	public Vector2 PageSize;
	public int NumRows;
	public int NumCols;
	public Vector2 LbBorder;
	public Vector2 RtBorder;
	public Func<int,int,bool> PositionFunc;
	public Func<Vector3,Vector3> PositionToCellFunc;
	public bool ShowCellBox;
	public bool ShowPlayerPositions;
	public float CreationInterval;
	public int holex,holey;
	public PageMaterial? pageMaterial;

	public void ResetToDefault()
	{
		PageSize=Vector2.one*5;
		NumRows=3;
		NumCols=3;
		LbBorder=new Vector2(1.15f,1.6f);
		RtBorder=new Vector2(1.15f,0.7f);
		ShowCellBox=true;
		ShowPlayerPositions=true;
		PositionFunc=null;
		PositionToCellFunc=null;
		CreationInterval=2;
		holex=0;
		holey=0;
		pageMaterial=null;
	}

	public override string ToString ()
	{
		return string.Format ("[PageSetup: {0}x{1}, pf={2}]",NumRows,NumCols,PositionFunc!=null);
	}

	public Vector2 CellSize{ get {
		// With the defaults this gives (5-1.15-1.15)/3 = 0.9 wide and (5-1.6-0.7)/3 = 0.9 tall.
		var s=PageSize-LbBorder-RtBorder;
		return new Vector2(s.x/NumCols,s.y/NumRows);
	}}

	public Vector2 HolePos{ get { return CellPosAt(holex,holey);}}
	
	public Vector2 CellPosAt(int x,int y)
	{
		var s=CellSize;
		// The cell centre is offset by the left-bottom border. With the defaults, cell (0,0) lies
		// at (0.45+1.15, 0.45+1.6) = (1.6, 2.05).
		return new Vector2(s.x*(x+0.5f),s.y*(y+0.5f))+LbBorder;
	}

	public void ForeachCells(Action<Vector2> func)
	{
		for(int i=0;i<NumRows;i++)
		{
			for(int j=0;j<NumCols;j++)
			{
				if(CheckPosition(j,i))
				{
					var pos=CellPosAt(j,i);
					func(pos);
				}
			}
		}
	}

	public Vector2 RandomCellPos
	{ get {
			// Tries up to 20 random cells and returns Vector2.zero if none passes the mask.
			for(int i=0;i<20;i++)
			{
				int x=UnityEngine.Random.Range(0,NumCols);
				int y=UnityEngine.Random.Range(0,NumRows);
				if(!CheckPosition(x,y))
				{
					continue;
				}
				return CellPosAt(x,y);
			}
			return Vector2.zero;
		}
	}
	
	public void PositionToCell(Vector3 pos3,out int x,out int y)
	{
		var pos=new Vector2(pos3.x,pos3.z);
		var cs=CellSize;
		// The cast truncates toward zero, and the clamp puts positions outside the grid on an edge
		// cell.
		x=Mathf.Clamp((int)((pos.x-LbBorder.x)/cs.x),0,NumCols-1);
		y=Mathf.Clamp((int)((pos.y-LbBorder.y)/cs.y),0,NumRows-1);
		if(!CheckPosition(x,y)) FindValidPosition(pos,ref x,ref y);
	}

	void FindValidPosition(Vector2 pos,ref int x,ref int y)
	{
		// Tries radii 1 to 9 in turn. If none holds a usable cell, x and y keep their clamped
		// values.
		for(int i=1;i<10;i++)
		{
			if(FindValidPositionWithRadius(pos,i,ref x,ref y)) break;
		}
	}

	bool FindValidPositionWithRadius(Vector2 pos,int r,ref int x,ref int y)
	{
		int bestX=0,bestY=0;
		Vector2 bestCellPos=Vector2.zero;
		bool found=false;
		// Walks the perimeter of the square of radius r around (x,y). It starts at offset (r,0),
		// goes up, left, down and right, and stops on returning there. It keeps the usable cell
		// whose centre lies closest to pos.
		int dx=r,dy=0,ddx=0,ddy=1;
		for(;;)
		{
			int tx=x+dx;
			int ty=y+dy;
			if(CheckPosition(tx,ty))
			{
				var pos2=CellPosAt(tx,ty);
				if(!found || (pos2-pos).sqrMagnitude < (bestCellPos-pos).sqrMagnitude)
				{
					found=true;
					bestCellPos=pos2;
					bestX=tx;bestY=ty;
				}
			}
			dx+=ddx;
			dy+=ddy;
			if(Mathf.Abs(dx)>r)
			{
				ddx=0;
				ddy=dy<0 ? 1:-1;
				dx=Mathf.Clamp(dx,-r,r);
				dy+=ddy;
			}
			if(Mathf.Abs(dy)>r)
			{
				ddx=dx<0 ? 1:-1;
				ddy=0;
				dx+=ddx;
				dy=Mathf.Clamp(dy,-r,r);
			}
			if(dx==r && dy==0) break;
		}
		
		if(found)
		{
			x=bestX;
			y=bestY;
		}
		return found;
	}

	public Vector3 PositionToCell(Vector3 pos)
	{
		if(PositionToCellFunc!=null)
			return PositionToCellFunc(pos);
		int x,y;
		PositionToCell(pos,out x,out y);
		var cellSize=CellSize;
		// Only x and z are replaced, so the caller's y value is kept.
		pos.x=(x+0.5f)*cellSize.x+LbBorder.x;
		pos.z=(y+0.5f)*cellSize.y+LbBorder.y;
		return pos;
	}
	
	public bool CheckPosition(int x,int y)
	{
		// Indices outside the grid are rejected before PositionFunc is called.
		if(x<0 || y<0 || x>=NumCols || y>=NumRows) return false;
		if(PositionFunc==null) return true;
		return PositionFunc(x,y);
	}
}
