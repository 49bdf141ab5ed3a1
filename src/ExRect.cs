/*
 * Holds an integer size and margin pair and returns copies reoriented for a direction: vertical
 * directions keep the axes, other directions swap them, and up or non-left directions negate the
 * margins.
 */
using System;
using UnityEngine;
[System.Serializable]
public struct ExRect
{
	public int sizeW;
	public int sizeH;
	public int marginX;
	public int marginY;
	
	public ExRect(ExRect _obj)
	{
		marginX = _obj.marginX;
		marginY = _obj.marginY;
		
		sizeW = _obj.sizeW;
		sizeH = _obj.sizeH;
	}
	
	public ExRect(int _x, int _y, int _w, int _h)
	{
		marginX = _x;
		marginY = _y;
		
		sizeW = _w;
		sizeH = _h;
	}
	
	public void Set(ExRect _obj)
	{
		marginX = _obj.marginX;
		marginY = _obj.marginY;
		
		sizeW = _obj.sizeW;
		sizeH = _obj.sizeH;
	}
	
	public void Set(int _x, int _y, int _w, int _h)
	{
		marginX = _x;
		marginY = _y;
		
		sizeW = _w;
		sizeH = _h;
	}
	
	public ExRect Get()
	{
		return this;
	}
	
	//=========================================================================
	// Calculate	: 입력에 따른 값 전환
	//=========================================================================
	public ExRect Get(Vector2 _dir)
	{
		ExRect RECT = new ExRect();
		
		// Down returns an unchanged copy, while up keeps the sizes but flips the sign of both
		// margins.
		if( _dir == Vector2.down || _dir == Vector2.up)
		{
			RECT.sizeW = sizeW;
			RECT.sizeH = sizeH;
			
			if( _dir == Vector2.down )
			{
				RECT.marginX = marginX;
				RECT.marginY = marginY;
			}
			else
			{
				RECT.marginX = -marginX;
				RECT.marginY = -marginY;
			}
		}
		else
		{
			// Every direction that is neither down nor up lands here, including right and
			// Vector2.zero, so width and height swap.
			RECT.sizeW = sizeH;
			RECT.sizeH = sizeW;
			
			if( _dir == Vector2.left )
			{
				RECT.marginX = marginY;
				RECT.marginY = marginX;
			}
			else
			{
				// For margins (2,3) and size 4x5, right gives margins (-3,-2) and size 5x4.
				RECT.marginX = -marginY;
				RECT.marginY = -marginX;
			}
		}
		
		return RECT;
	}
}
