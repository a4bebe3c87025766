/*
 * A single tile on a match-three board. It turns taps and drags into swaps with a neighbouring
 * tile, updates the shared AlchemyGameController.Board, tests the new layout for a run of three,
 * and then tweens tiles either into place or out and back. All tiles share some static state:
 * SelectedElement holds a tapped tile waiting for its partner, and counter counts tween
 * completions still due. When that count reaches zero, CompleteMessage is sent to MessageTarget.
 * While a tile tweens it is listed in activeTweenPosition, and PermissionToDrag refuses new input
 * while that list is non-empty or counter is positive.
 */
using UnityEngine;

public class AlchemyGameElement : MonoBehaviour
{
    /// <summary>
    /// Column and row of this tile in AlchemyGameController.Board; Swap keeps these and the board
    /// cells in step.
    /// </summary>
    internal int GridX;
    internal int GridY;
    
    /// <summary>
    /// HasMatch counts neighbours whose ItemKind string equals this one as part of the same run.
    /// </summary>
    internal string ItemKind = string.Empty;
    public bool isChecked = false;

    /// <summary>
    /// Shared by every tile: the first tile of a tap-tap swap, or the dragged tile during a drag
    /// swap.
    /// </summary>
    internal static AlchemyGameElement SelectedElement = null;
    /// <summary>
    /// Receives CompleteMessage once all pending tweens finish, and "AddNewItemWay" after every
    /// swap that makes a match.
    /// </summary>
    internal static GameObject MessageTarget = null;
    internal static string CompleteMessage = string.Empty;
    /// <summary>
    /// Pending tween completions: TrySwap sets it to 2, one per tile, and each OnEndTweenPosition
    /// counts it down.
    /// </summary>
    static int counter=0;

    internal bool isSwapping;

    /// <summary>
    /// Set when a drag has started a swap, so further drag and release events are ignored until the
    /// tween ends.
    /// </summary>
    bool haveDrag = false;
	/// <summary>
	/// Local position captured on press; OnDrag measures drag distance and direction from here.
	/// </summary>
	Vector3 tween_move_start_position = Vector3.zero;
    
    public static int Counter
    {
        get { return AlchemyGameElement.counter; }

    }
    /// <summary>
    /// PingPong makes the tile keep pulsing between normal size and 1.2 until ResetScale removes
    /// the TweenScale.
    /// </summary>
    internal void PlayPulse()
    {
        TweenScale.Begin(this.gameObject, 0.3f, new Vector3(1.2f, 1.2f, 1.5f)).style = UITweener.Style.PingPong;
    }

    internal void MoveTo(Vector3 to)
    {
        MoveTo(to, 0.2f);
    }

    /// <summary>
    /// Marks the tile busy for input and routes the tween end to OnEndTweenPosition. The Contains
    /// check matters when MoveTo follows MoveAndReturn, because the tile is still listed from that
    /// first tween.
    /// </summary>
    internal void MoveTo(Vector3 to, float delay)
    {
        is_select = true;
	    TweenPosition tween = TweenPosition.Begin(gameObject, delay, to);
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "OnEndTweenPosition";

        if(!AlchemyGameController.activeTweenPosition.Contains(this))
            AlchemyGameController.activeTweenPosition.Add(this);
    }


    /// <summary>
    /// Origin plus (cell size + spacing) times index on each axis; e.g. origin x 0, width 100,
    /// spacing 10, GridX 2 gives x 220. Z stays at the origin's z.
    /// </summary>
    internal Vector3 GetGridPosition()
    {
        return new Vector3(AlchemyGameController.BoardOrigin.x + (AlchemyGameController.CellWidth + AlchemyGameController.CellSpacingX) * GridX, AlchemyGameController.BoardOrigin.y + (AlchemyGameController.CellHeight + AlchemyGameController.CellSpacingY) * GridY, AlchemyGameController.BoardOrigin.z);
    }

    // sender of tween move
    void OnEndTweenPosition(TweenPosition sender)
    {
        // Clears any pulse left on this tile or on the selected one.
        ResetScale();

        AlchemyGameController.activeTweenPosition.Remove(this);

        counter--;
        // Reaching zero means the last pending tween has ended. Selection is cleared and the game
        // resumes before the message is sent.
        if(counter==0)
        {
            if(MessageTarget!=null && CompleteMessage!=string.Empty)
            {
                SelectedElement = null;
                AlchemyGameController.isGame = true;
                MessageTarget.SendMessage(CompleteMessage);
            }
        }
        
        // Counting starts from zero when no swap set counter, so two extra completions land here
        // and drop the selection.
        if(counter==-2)
        {
            SelectedElement = null;
        }

        is_select = false;
        collider.isTrigger = false;
        haveDrag = false;
    }

    /// <summary>
    /// Tweens toward another cell, then OnEndTweenPositionAndReturn sends the tile back, which
    /// shows a swap that was refused.
    /// </summary>
    internal void MoveAndReturn(Vector3 to)
    {
	    is_select = true;
	    TweenPosition tween = TweenPosition.Begin(gameObject, 0.2f, to);
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "OnEndTweenPositionAndReturn";

        AlchemyGameController.activeTweenPosition.Add(this);
    }

    //sender of back move
    void OnEndTweenPositionAndReturn(TweenPosition sender)
    {
        // By now TrySwap has swapped the coordinates back, so this is the tile's original cell.
        MoveTo(GetGridPosition());
    }

    /// <summary>
    /// The first tap stores and pulses this tile; a second tap on any tile tries to swap it with
    /// the stored one.
    /// </summary>
    internal void Select()
    {
        if(SelectedElement == null)
        {
            SelectedElement = this;
            PlayPulse();
        }
        else
        {
            TrySwap(SelectedElement, this);
        }
        
    }

    /// <summary>
    /// Looks on this tile first and falls back to the selected tile, so the second tile of a pair
    /// can clear the first one's pulse. Scale is reset to one because the component is destroyed
    /// mid-pulse.
    /// </summary>
    internal void ResetScale()
    {
        TweenScale components = gameObject.GetComponent<TweenScale>();
        if (components == null)
        {
            if (SelectedElement == null)
                return;

            components = SelectedElement.gameObject.GetComponent<TweenScale>();
            if (components == null)
                return;
        }

        components.enabled = false;
        components.transform.localScale = Vector3.one;
        DestroyImmediate(components);
        components = null;
    }

    /// <summary>
    /// Tiles are adjacent only when they share a column and differ by one row, or share a row and
    /// differ by one column. For example, (2,3) and (2,4) qualify but (2,3) and (3,4) do not.
    /// Non-adjacent pairs move the selection to age2.
    /// </summary>
    internal static void TrySwap(AlchemyGameElement age1, AlchemyGameElement age2)
    {
        if ((age1.GridX == age2.GridX && Mathf.Abs(age1.GridY - age2.GridY) == 1) || (age1.GridY == age2.GridY && Mathf.Abs(age1.GridX - age2.GridX) == 1))
        {

            if (age1 != null && age2 != null)
            {
                // PermissionToDrag refuses input while this is true.
                AlchemyGameController.checkProcess = true;
                // swap
                Swap(age1, age2);


                // The board is swapped first so HasMatch sees the layout after the move.
                if (!HasMatch(age1, age2))
                {
                    World.PlayFx("sfx_swap_back");
                    // With no match, the swap is undone in both the coordinates and Board, and the
                    // tiles only animate out and back.
                    Swap(age1, age2);

                    age1.MoveAndReturn(age2.GetGridPosition());
                    age2.MoveAndReturn(age1.GetGridPosition());
                    age1.ResetScale();

		            counter = 2;

                }
                else
                {
                    // Four coordinates joined as digits with no separator; e.g. (1,2) and (1,3)
                    // give "1213".
                    string reply = age1.GridX.ToString() + age1.GridY.ToString() + age2.GridX.ToString() + age2.GridY.ToString();
                    MessageTarget.SendMessage("AddNewItemWay",reply);
                    World.PlayFx("sfx_swap");
                    age1.MoveTo(age1.GetGridPosition());
                    age2.MoveTo(age2.GetGridPosition());
                    // Each tile ends one MoveTo, so two completions bring counter back to zero.
                    counter = 2;
                    age1.ResetScale();

                }

                return;
            }

        }

        age1.ResetScale();
        age2.PlayPulse();
        SelectedElement = age2;
        return;
    }

    /// <summary>
    /// Runs four scans: the row and column through each tile's new cell, for that tile's kind. Each
    /// scan covers up to three cells either side, clamped to the board. It counts consecutive equal
    /// kinds, resets on a gap, and returns true at three. For example, a row A A B A where B at x=2
    /// swaps with A at x=3 becomes A A A B, and indexes 0..2 reach a count of 3.
    /// </summary>
    internal static bool HasMatch(AlchemyGameElement age1, AlchemyGameElement age2)
    {
        int min = Mathf.Clamp(age1.GridX - 3, 0, AlchemyGameController.Board.GetUpperBound(0));
        int max = Mathf.Clamp(age1.GridX + 3, 0, AlchemyGameController.Board.GetUpperBound(0));
        int sum = 0;

        for (int index = min; index <= max; index++)
        {
           if (AlchemyGameController.Board[index, age2.GridY] != null && AlchemyGameController.Board[index, age2.GridY].ItemKind == age2.ItemKind)
            {
                sum++;
            }
            else
            {
                sum = 0;
            }

            if (sum > 2)
            {
                return true;
            }
        }

        // Column scan through age2's new cell.
        min = Mathf.Clamp(age1.GridY - 3, 0, AlchemyGameController.Board.GetUpperBound(0));
        max = Mathf.Clamp(age1.GridY + 3, 0, AlchemyGameController.Board.GetUpperBound(0));
        sum = 0;

        for (int index = min; index <= max; index++)
        {
            if (AlchemyGameController.Board[age2.GridX, index] != null && AlchemyGameController.Board[age2.GridX, index].ItemKind == age2.ItemKind)
            {
                sum++;
            }
            else
            {
                sum = 0;
            }

            if (sum > 2)
            {   
                return true;
            }
        }

        // The same two scans repeated for age1's kind at its new cell.
        min = Mathf.Clamp(age2.GridX - 3, 0, AlchemyGameController.Board.GetUpperBound(0));
        max = Mathf.Clamp(age2.GridX + 3, 0, AlchemyGameController.Board.GetUpperBound(0));
        sum = 0;

        for (int index = min; index <= max; index++)
        {
            if (AlchemyGameController.Board[index, age1.GridY] != null && AlchemyGameController.Board[index, age1.GridY].ItemKind == age1.ItemKind)
            {
                sum++;
            }
            else
            {
                sum = 0;
            }

            if (sum > 2)
            {
                return true;
            }
        }

        min = Mathf.Clamp(age2.GridY - 3, 0, AlchemyGameController.Board.GetUpperBound(0));
        max = Mathf.Clamp(age2.GridY + 3, 0, AlchemyGameController.Board.GetUpperBound(0));
        sum = 0;

        for (int index = min; index <= max; index++)
        {
            if (AlchemyGameController.Board[age1.GridX, index] != null && AlchemyGameController.Board[age1.GridX, index].ItemKind == age1.ItemKind)
            {
                sum++;
            }
            else
            {
                sum = 0;
            }

            if (sum > 2)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Exchanges grid coordinates and writes both tiles into their new Board cells, so the board
    /// references follow the tiles.
    /// </summary>
    static void Swap(AlchemyGameElement age1, AlchemyGameElement age2)
    {
        int temp_x = age1.GridX;
        int temp_y = age1.GridY;

        age1.GridX = age2.GridX;
        age1.GridY = age2.GridY;

        age2.GridX = temp_x;
        age2.GridY = temp_y;

        AlchemyGameController.Board[age1.GridX, age1.GridY] = age1;
        AlchemyGameController.Board[age2.GridX, age2.GridY] = age2;
    }


    /// <summary>
    /// Together with IncrementPendingMoves, lets other code set the number of completions that
    /// OnEndTweenPosition counts down to CompleteMessage.
    /// </summary>
    internal static void ResetPendingMoves()
    {
        counter = 0;
    }

    internal static void IncrementPendingMoves()
    {
        counter++;
    }

    /// <summary>
    /// Input is refused during a drag, while a swap is being checked, after game over, or while any
    /// tween is pending or running.
    /// </summary>
    bool PermissionToDrag()
    {
        if (haveDrag || AlchemyGameController.checkProcess || AlchemyGameController.isGameOver || AlchemyGameController.gameOverByTimer || counter > 0 || AlchemyGameController.activeTweenPosition.Count>0)
            return false;
        return true;
    }
    
    /// <summary>
    /// True while this tile has a tween of its own running; OnEndTweenPosition clears it.
    /// </summary>
    bool is_select = false;
    
    /// <summary>
    /// On press, clears the pulse and records the start position. On release, it ignores checked,
    /// dragging or moving tiles and rows above 5, then selects the tile.
    /// </summary>
    void OnPress(bool pressed)
    {
        if (!PermissionToDrag())
        {
            return;
        }
        if (pressed)
        {
            ResetScale();
            tween_move_start_position = transform.localPosition;
        }
        else
        {
            if (!PermissionToDrag())
            {
                return;
            }

            if (this == null) return;
            if (isChecked) return;

            if (haveDrag) return;
            if (is_select) return;
            if (GridY > 5) {
                return;
            }
            Select();
            // If no tween started and OnDrag left the tile off its cell, it is tweened back.
            if ((!is_select) && (!haveDrag) && transform.localPosition != GetGridPosition())
                MoveTo(GetGridPosition());
            haveDrag = false;
        }
    }


    /// <summary>
    /// Moves the tile with the pointer. Once it is more than 5 units from the press position, the
    /// larger axis of travel picks the neighbour to swap with. For example, travel (8, 3) picks the
    /// right neighbour. Equal axes, or a move off the board edge, cancel the selection and snap the
    /// tile back.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if (is_select || haveDrag)
            return;
        if (GridY > 5) {
            return;
        }
        if (!PermissionToDrag())
        {
            return;
        }

        Vector3 temp = new Vector3(delta.x, delta.y, transform.localPosition.z);

        if ((tween_move_start_position - transform.localPosition).magnitude > 5)
        {
            Vector3 direction = transform.localPosition - tween_move_start_position;
            is_select = true;
            haveDrag = true;
            // Makes the dragged tile age1 in TrySwap.
            SelectedElement = this;

            if (direction.x > 0 && Mathf.Abs(direction.x) > Mathf.Abs(direction.y) && GridX < AlchemyGameController.Board.GetUpperBound(0))
            {
                TrySwap(SelectedElement, AlchemyGameController.Board[GridX + 1, GridY]);
                return;
            }
            else if (direction.x < 0 && Mathf.Abs(direction.x) > Mathf.Abs(direction.y) && GridX > 0)
            {
                TrySwap(SelectedElement, AlchemyGameController.Board[GridX - 1, GridY]);
                return;
            }
            else if (direction.y > 0 && Mathf.Abs(direction.y) > Mathf.Abs(direction.x) && GridY < AlchemyGameController.Board.GetUpperBound(0))
            {
                TrySwap(SelectedElement, AlchemyGameController.Board[GridX, GridY + 1]);
                return;
            }
            else if (direction.y < 0 && Mathf.Abs(direction.y) > Mathf.Abs(direction.x) && GridY > 0)
            {
                TrySwap(SelectedElement, AlchemyGameController.Board[GridX, GridY - 1]);
                return;
            }
            else
		    {
                SelectedElement = null;
                MoveTo(GetGridPosition());
		    }
            
        }

        transform.localPosition += temp;
        
    }

    /// <summary>
    /// Keeps a destroyed tile from leaving activeTweenPosition non-empty, which would block input
    /// for good.
    /// </summary>
    void OnDestroy()
    {
        AlchemyGameController.activeTweenPosition.Remove(this);
    }

}
