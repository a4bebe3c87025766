/*
 * Lets the player drag one tile of a grid puzzle, alone or together with every tile it is already
 * correctly joined to, and then drop it. OnPress starts the move and OnDrag moves the tile; once
 * the drag is past a small threshold, PasteDragGroup collects the joined neighbours. On release,
 * CheckPuzzle swaps the tile with the one under the pointer, shifts the whole group with
 * SwitchBlock, or sends everything back to its start position. Moves write the shared
 * GUIPuzzleHandler.instance.puzzles grid and start tweens. Each tween finishes in OnEndPosition,
 * which restores the tile, resizes it through SetScale and may call CheckWin.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Puzzle element handler (script for handle one puzzle).
/// </summary>
[ExecuteInEditMode]
public class GUIPuzzleElementHandler : MonoBehaviour
{
	/// <summary>
	/// Home cell of the tile; the tile is in place when this equals posInArray, and neighbours
	/// count as joined when their home cells differ by the same offset as their grid cells.
	/// </summary>
	public Vector2 pos;
	/// <summary>
	/// Cell the tile occupies now; it must agree with where the tile is stored in the shared
	/// puzzles grid.
	/// </summary>
	public Vector2 posInArray;
	public int Index;
	public UISprite sprite;
	internal Vector3 startPosition;
	/// <summary>
	/// Pointer movement added up since the press; the tile moves only once this reaches magnitude
	/// 10.
	/// </summary>
	internal Vector2 dragDelta = Vector2.zero;

    /// <summary>
    /// Tiles with a tween still running; OnEndPosition removes each one and calls CheckWin once the
    /// list is empty.
    /// </summary>
    public List<GUIPuzzleElementHandler> movedElements = new List<GUIPuzzleElementHandler>();
	/// <summary>
	/// Joined tiles that move with this one; after PasteDragGroup it holds the companions but not
	/// this tile, and CheckPuzzle adds this tile back for the move.
	/// </summary>
	private List<GUIPuzzleElementHandler> dragGroup = new List<GUIPuzzleElementHandler>();
	private bool _pressed;
    /// <summary>
    /// Busy flag set at press and by every move, cleared in OnEndPosition; while it is set a new
    /// press is ignored.
    /// </summary>
    internal bool _dragged;
    /// <summary>
    /// Nonzero from the press until the first drag past the threshold, so the group is built only
    /// once per drag.
    /// </summary>
    private float pressTime;
	internal Vector2 maxSize;
	internal Vector2 minSize;
    internal Rect spriteRect;

	/// <summary>
	/// Needs GUIPuzzleHandler.instance and sprite set up first; minSize is the cell size less 2,
	/// and SetScale grows it back by one per joined side.
	/// </summary>
	internal void Init()
	{
		maxSize = new Vector2(GUIPuzzleHandler.instance.cellWidth, GUIPuzzleHandler.instance.cellHeight);
		minSize = maxSize;
		minSize.x-=2f;
		minSize.y-=2f;
        spriteRect = sprite.sprite.outer;
	}

    private void OnPress(bool pressed)
    {
        if (pressed)
        {
			pressTime = Time.time;
            if(!GUIPuzzleHandler.instance.canplay)
                return;
            if(_dragged)
                return;
            dragDelta = Vector3.zero;
            _dragged = true;
            // A tile with moves still pending does not start a drag, although _dragged is already
            // set.
            if (movedElements.Count>0)
                return;
            movedElements.Add(this);
			startPosition = transform.localPosition;
			
			sprite.depth = 10;

			_pressed = true;
        }
        else
        {
			// Only a press that really started a move (_pressed) is resolved on release.
			pressTime = 0;
            if(_pressed)
                if(!CheckPuzzle())
                    ReturnToOldPlace();
			_pressed = false;
        }
    }

    /// <summary>
    /// Returns true if the tile or group was moved to a new place, false if the caller must return
    /// it.
    /// </summary>
    private bool CheckPuzzle()
    {
		Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
		var raycast = Physics.RaycastAll(ray, 100000f);
		for(int i = 0; i < raycast.Length; i++)
		{
            // The first tile hit that is not this one and keeps the group inside the grid decides
            // the move.
            GUIPuzzleElementHandler p1 = raycast[i].transform.GetComponent<GUIPuzzleElementHandler>();
			if(p1 != null && p1 != this && CanInsertBlock(p1))
			{
				float dx = posInArray.x - p1.posInArray.x;
				float dy = posInArray.y - p1.posInArray.y;
				dragGroup.Add(this);
				// With no companions the two tiles just swap places; otherwise the group moves by
				// the offset from this tile to the hit tile.
				if(dragGroup.Count == 1)
				{
					GUIPuzzleHandler.SwitchPuzzles(this, p1);
					Vector3 newPos = GUIPuzzleHandler.GetPositionByPos(posInArray);
					Vector3 newPos2 = GUIPuzzleHandler.GetPositionByPos(p1.posInArray);
					GoToPlace(newPos);
					p1.GoToPlace(newPos2);
					dragGroup.Clear();
					return true;
				}
				SwitchBlock(dx, dy);
				dragGroup.Clear();
				return true;
			}
        }

        // If no tile was hit, the touch position gives an offset instead; a zero offset means no
        // move.
        Vector2 touchDelta = GUIPuzzleHandler.GetDeltaByTouch(World.GetTouchPosition(), posInArray);
        if(touchDelta == Vector2.zero)
            return false;
        dragGroup.Add(this);
        if (CanInsertBlock(touchDelta.x, touchDelta.y))
        {
            SwitchBlock(touchDelta.x, touchDelta.y);
            dragGroup.Clear();
            return true;
        }
        dragGroup.Remove(this);

        return false;
    }

	/// <summary>
	/// Determines if insert block to 'puzzle' position.
	/// </summary>
	/// <returns><c>true</c> if this instance can insert block the specified dragGroup puzzle; otherwise, <c>false</c>.</returns>
	public bool CanInsertBlock(GUIPuzzleElementHandler puzzle)
	{
		// A lone tile (empty group) may always swap.
		if(dragGroup.Count == 0)
			return true;
		float dx = posInArray.x - puzzle.posInArray.x;
		float dy = posInArray.y - puzzle.posInArray.y;

		return CanInsertBlock(dx, dy);
	}

	/// <summary>
	/// True only if every member, moved by minus (dx, dy), stays between 0 and the grid upper bound
	/// on both axes; for example, a group at x=0..1 with dx=1 would reach x=-1 and fail.
	/// </summary>
	public bool CanInsertBlock(float dx, float dy)
	{
		bool rez = true;
		dragGroup.ForEach(p => {
			if(p.posInArray.x - dx < 0 || p.posInArray.x - dx > GUIPuzzleHandler.instance.puzzles.GetUpperBound(0))
				rez = false;
			if(p.posInArray.y - dy < 0 || p.posInArray.y - dy > GUIPuzzleHandler.instance.puzzles.GetUpperBound(1))
				rez = false;
		});
		return rez;
	}

	/// <summary>
	/// Moves the group by minus (dx, dy) and puts the tiles it lands on into the cells it leaves.
	/// </summary>
	private void SwitchBlock(float dx, float dy)
	{
		if(dragGroup.Count == 0)
			return;
		// A minimum of -1 means "not set yet"; this works because grid coordinates are never
		// negative.
		float minX = -1;
		float maxX = 0;
		float minY = -1;
		float maxY = 0;
		dragGroup.ForEach(p=>{
			if(minX == -1)
				minX = p.posInArray.x;
			if(minY == -1)
				minY = p.posInArray.y;
			if(p.posInArray.x < minX)
				minX = p.posInArray.x;
			if(p.posInArray.x > maxX)
				maxX = p.posInArray.x;
			if(p.posInArray.y < minY)
				minY = p.posInArray.y;
			if(p.posInArray.y > maxY)
				maxY = p.posInArray.y;
		});
		// dragArray holds the group in local coordinates of its bounding box; dragOldArray will
		// hold the tiles displaced at the same local slots.
		int countX = (int)(maxX - minX) + 1;
		int countY = (int)(maxY - minY) + 1;
		var dragArray = new GUIPuzzleElementHandler[countX, countY];

		var dragOldArray = new GUIPuzzleElementHandler[countX, countY];
		dragGroup.ForEach(p => dragArray[(int)(p.posInArray.x - minX), (int)(p.posInArray.y - minY)] = p);
		bool needShift = false;
		// Looks at each target cell; if that cell holds a group member, or no member lands there,
		// needShift is set. Example: group at (2,0),(3,0) with dx=1 targets (1,0),(2,0); the tile
		// at (1,0) goes to slot 0 and (2,0) sets needShift.
		for(int i = (int)(minX - dx); i <= (int)(maxX - dx); i++)
		{
			for(int j = (int)(minY - dy); j <= (int)(maxY - dy); j++)
			{
				GUIPuzzleElementHandler p = GUIPuzzleHandler.instance.puzzles[i,j];
				if(!dragGroup.Contains(p) && dragArray[(int)(i - minX + dx), (int)(j - minY + dy)] != null)
				{
					dragOldArray[(int)(i - minX + dx), (int)(j - minY + dy)] = p;
				}
				else
					needShift = true;
			}
		}
		int ddx = (int)dx;
		int ddy = (int)dy;
		// Pushes displaced tiles by (dx, dy) into slots the group leaves, repeated max+1 times so
		// chains settle; in the example the tile in slot 0 moves to slot 1 and its posInArray
		// becomes (2,0).
		if(needShift)
		{
			int max = Mathf.Max(countX, countY);
		for(int repeat = 0; repeat < max + 1; repeat++)
			for(int i = 0; i < countX; i++)
			{
				for(int j = 0; j < countY; j++)
				{
					if(dragOldArray[i, j] == null)
						continue;
					int x = i + ddx;
					int y = j + ddy;
					if(x >= 0 && y >= 0 && x < countX && y < countY && dragOldArray[x, y] == null && dragArray[x, y] != null)
					{
						dragOldArray[x, y] = dragOldArray[i, j];
						Vector2 pos = dragOldArray[x, y].posInArray;
						pos.x += ddx;
						pos.y += ddy;
						
						GUIPuzzleHandler.instance.AddHitToList(dragOldArray[i, j].posInArray, dragArray[i, j].posInArray);
						dragOldArray[x, y].posInArray = pos;
						dragOldArray[i, j] = null;
					}
				}
			}
		}

		// Records every landing member paired with the tile displaced at the same slot.
		for (int i = 0; i < countX; i++)
		{
			for (int j = 0; j < countY; j++)
			{
				if (dragOldArray[i, j] != null && dragArray[i, j]!=null)
				{
					GUIPuzzleHandler.instance.AddHitToList(dragOldArray[i, j].posInArray, dragArray[i, j].posInArray);
				}
			}
		}

		// The group goes first, so the later writes to the grid for displaced tiles are not
		// overwritten; in the example the group ends at (1,0),(2,0).
		dragGroup.ForEach(p =>
		{
			Vector2 newPosInArray = p.posInArray;
			newPosInArray.x -= dx;
			newPosInArray.y -= dy;
			Vector3 newPos = GUIPuzzleHandler.GetPositionByPos(newPosInArray);
			p.GoToNewPlace(newPos, newPosInArray);
		});
		
		// Each displaced tile then moves by plus (dx, dy); in the example it goes from (2,0) to
		// (3,0).
		for(int i = 0; i < countX; i++)
			for(int j = 0; j < countY; j++)
			{
				if(dragOldArray[i, j] != null)
				{
					Vector2 pos = dragOldArray[i, j].posInArray;
					pos.x += dx;
					pos.y += dy;
					Vector3 newPos = GUIPuzzleHandler.GetPositionByPos(pos);
					dragOldArray[i, j].GoToNewPlace(newPos, pos);
				}
			}
	}
	/// <summary>
	/// Puzzle is on place or not.
	/// </summary>
	/// <returns><c>true</c> if puzzle is on the place; otherwise, <c>false</c>.</returns>
	public bool PuzzleIsOnPlace()
	{
        // Also snaps and resizes the tile through SetScale.
        SetScale();
		if(pos == posInArray)
			return true;
		return false;
	}
			
    /// <summary>
    /// Return to start position.
    /// </summary>
    private void ReturnToOldPlace()
    {
		if(dragGroup.Count > 0)
		{
			// Companions return to the positions PasteDragGroup recorded; each tween later calls
			// OnEndPosition.
			dragGroup.ForEach(p => p.GoToPlace(p.startPosition));
			dragGroup.Clear();
		}
		GoToPlace(startPosition);
    }

	/// <summary>
	/// Unlike GoToPlace, this also writes the tile into the grid cell and updates posInArray.
	/// </summary>
	public void GoToNewPlace(Vector3 newPos, Vector2 newPosInArray)
	{
		_dragged = true;
		if(!movedElements.Contains(this))
			movedElements.Add(this);

		GUIPuzzleHandler.instance.puzzles[(int)newPosInArray.x, (int)newPosInArray.y] = this;
		posInArray = newPosInArray;

		// Tween of 0.2 s that calls OnEndPosition on this object by name when it finishes.
		TweenPosition t = TweenPosition.Begin(gameObject, 0.2f, newPos);
		t.eventReceiver = gameObject;
		t.callWhenFinished = "OnEndPosition";
	}

	public void GoToPlace(Vector3 newPos)
	{
		_dragged = true;
		if(!movedElements.Contains(this))
			movedElements.Add(this);
		
		TweenPosition t = TweenPosition.Begin(gameObject, 0.2f, newPos);
		t.eventReceiver = gameObject;
		t.callWhenFinished = "OnEndPosition";
	}

    /// <summary>
    /// Ignored unless OnPress started a move; delta is scaled by UIRoot.coeff before use.
    /// </summary>
    private void OnDrag(Vector2 delta)
    {
		if(!_pressed)
			return;

        delta*=UIRoot.coeff;
        dragDelta += delta;
        // Movement below magnitude 10 only builds up; it is not applied to the tile.
        if(dragDelta.magnitude < 10)
            return;
        // First step past the threshold: the group is built only when this tile is out of place,
        // so a tile in place moves alone.
        if(pressTime != 0)
        {
            if(this.pos != posInArray)
                PasteDragGroup();
            pressTime = 0;
        }

        Vector3 pos = transform.localPosition;
        pos.x += delta.x;
        pos.y += delta.y;
        transform.localPosition = pos;

        if (dragGroup.Count>0)
            dragGroup.ForEach(p =>{
                Vector3 pos1 = p.transform.localPosition;
                pos1.x += delta.x;
                pos1.y += delta.y;
                p.transform.localPosition = pos1;
            });
    }

    /// <summary>
    /// Grows the group outward from this tile until a whole pass adds nothing, taking the connected
    /// set of correctly joined tiles.
    /// </summary>
    private void PasteDragGroup()
    {
		dragGroup.Clear();
		bool needPaste = true;
		dragGroup.Add(this);
		// Iterates over a copy because AddToDragGroup changes dragGroup.
		while(needPaste)
		{
			needPaste = false;
			List<GUIPuzzleElementHandler> dragGroup1 = new List<GUIPuzzleElementHandler>();
			dragGroup.ForEach(p1 => dragGroup1.Add(p1));
			foreach(GUIPuzzleElementHandler p in dragGroup1)
			{
				if(AddToDragGroup(p))
					needPaste = true;
			}
		}
		// Each member records its start position so that ReturnToOldPlace can put it back.
		dragGroup.ForEach(p => {p._dragged = true; p.startPosition = p.transform.localPosition; p.sprite.depth = 10;});
		dragGroup.Remove(this);
	}

	/// <summary>
	/// Adds each of the four grid neighbours of p whose home cell is offset from p's by the same
	/// step; returns true if any was new.
	/// </summary>
	private bool AddToDragGroup(GUIPuzzleElementHandler p)
	{
		bool rez = false;
		if(p.posInArray.x > 0)
			if(GUIPuzzleHandler.instance.puzzles[(int)p.posInArray.x - 1, (int)p.posInArray.y].pos == new Vector2(p.pos.x - 1, p.pos.y))
				if(!dragGroup.Contains(GUIPuzzleHandler.instance.puzzles[(int)p.posInArray.x - 1, (int)p.posInArray.y]))
				{
					dragGroup.Add(GUIPuzzleHandler.instance.puzzles[(int)p.posInArray.x - 1, (int)p.posInArray.y]);
					rez = true;
				}
		if(p.posInArray.y > 0)
			if(GUIPuzzleHandler.instance.puzzles[(int)p.posInArray.x, (int)p.posInArray.y - 1].pos == new Vector2(p.pos.x, p.pos.y - 1))
				if(!dragGroup.Contains(GUIPuzzleHandler.instance.puzzles[(int)p.posInArray.x, (int)p.posInArray.y - 1]))
				{
					dragGroup.Add(GUIPuzzleHandler.instance.puzzles[(int)p.posInArray.x, (int)p.posInArray.y - 1]);
					rez = true;
				}
		if(p.posInArray.x < GUIPuzzleHandler.instance.puzzles.GetUpperBound(0))
			if(GUIPuzzleHandler.instance.puzzles[(int)p.posInArray.x + 1, (int)p.posInArray.y].pos == new Vector2(p.pos.x + 1, p.pos.y))
				if(!dragGroup.Contains(GUIPuzzleHandler.instance.puzzles[(int)p.posInArray.x + 1, (int)p.posInArray.y]))
				{
					dragGroup.Add(GUIPuzzleHandler.instance.puzzles[(int)p.posInArray.x + 1, (int)p.posInArray.y]);
					rez = true;
				}
		if(p.posInArray.y < GUIPuzzleHandler.instance.puzzles.GetUpperBound(1))
			if(GUIPuzzleHandler.instance.puzzles[(int)p.posInArray.x, (int)p.posInArray.y + 1].pos == new Vector2(p.pos.x, p.pos.y + 1))
				if(!dragGroup.Contains(GUIPuzzleHandler.instance.puzzles[(int)p.posInArray.x, (int)p.posInArray.y + 1]))
				{
					dragGroup.Add(GUIPuzzleHandler.instance.puzzles[(int)p.posInArray.x, (int)p.posInArray.y + 1]);
					rez = true;
				}
		return rez;
	}

	/// <summary>
	/// Mark callback.
	/// </summary>
    private void OnEndPosition()
    {
        // Called by name from the tween; resizes the tile, lowers its depth and plays the place
        // sound.
        SetScale();
        _pressed = false;
		_dragged = false;
		sprite.depth = 0;
		World.PlayFx("mg_puzzle_place");
		movedElements.Remove(this);
		// Each tile checks its own movedElements list, so the win check runs once this tile has no
		// move left pending.
		if(movedElements.Count == 0)
		{
			GUIPuzzleHandler.instance.CheckWin();
		}
    }

    internal void SetScale()
    {
		// A tile in place gets the full cell size, the original sprite rectangle and the exact
		// cell position.
		if(pos == posInArray)
        {
            sprite.sprite.outer = spriteRect;
			transform.localScale = new Vector3(maxSize.x, maxSize.y, 1);
			transform.localPosition = GUIPuzzleHandler.GetPositionByPos(posInArray);
			return;
        }
		GUIPuzzleElementHandler[,] puzzles = GUIPuzzleHandler.instance.puzzles;
		// A side counts as joined when the grid neighbour on it is the tile's true neighbour.
		bool hasLeft = false;
        bool hasRight = false;
		bool hasTop = false;
        bool hasBottom = false;

        if (posInArray.x > 0)
		if(puzzles[(int)posInArray.x-1, (int)posInArray.y].pos == new Vector2(pos.x-1, pos.y))
			hasLeft = true;
		if(posInArray.y > 0)
			if(puzzles[(int)posInArray.x, (int)posInArray.y-1].pos == new Vector2(pos.x, pos.y-1))
                hasTop = true;
        if (posInArray.x < puzzles.GetUpperBound(0))
            if(puzzles[(int)posInArray.x+1, (int)posInArray.y].pos == new Vector2(pos.x+1, pos.y))
				hasRight = true;
        if (posInArray.y < puzzles.GetUpperBound(1))
            if (puzzles[(int)posInArray.x, (int)posInArray.y+1].pos == new Vector2(pos.x, pos.y+1))
				hasBottom = true;

        // Starts from a rectangle shrunk by 1 on each side and the minSize scale, which leaves a
        // gap on every side.
        Rect spriteSize = new Rect(spriteRect.x+1, spriteRect.y+1, spriteRect.width-2, spriteRect.height-2);
		Vector3 scale = new Vector3(minSize.x, minSize.y, 1);
		Vector3 startPosition = GUIPuzzleHandler.GetPositionByPos(posInArray);
		float shiftX = 0;
		float shiftY = 0;

		// Each joined side adds one to the scale and moves the centre by 0.5: -0.5 x for left,
		// +0.5 x for right, +0.5 y for the y-1 side, -0.5 y for the y+1 side. With left and right
		// both joined, the width is back to maxSize and the x shift cancels.
		if(hasLeft)
		{
			spriteSize.x-=1;
			spriteSize.width+=2;
			shiftX -= 0.5f;
			scale.x++;
		}
        if (hasTop)
        {
            spriteSize.y -= 1;
            spriteSize.height += 2;
			shiftY += 0.5f;
			scale.y++;
        }
		if(hasRight)
		{
			spriteSize.width+=1;
			shiftX += 0.5f;
			scale.x++;
		}
		if(hasBottom)
		{
			spriteSize.height+=1;
			shiftY -= 0.5f;
			scale.y++;
		}

		// Local startPosition here hides the field of the same name; the field is not changed.
		startPosition.x += shiftX;
		startPosition.y += shiftY;

        sprite.sprite.outer = spriteSize;
		transform.localScale = scale;
        transform.localPosition = startPosition;
    }
}
