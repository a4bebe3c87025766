/*
 * Runs a sliding-tile puzzle minigame: InitGame cuts the quest background texture into a grid of
 * atlas sprites, makes one clickable tile per cell, and places tiles from a layout array in which
 * 0 marks the empty slot. Static helpers, reached through the shared instance, give a tile's
 * destination slot, log each move as a letter and check for a win. CheckWin saves the layout and
 * move string to PlayerPrefs so RestoreGameState can rebuild the board. A solved board fades in
 * the hidden last tile and sends the move string to the server, whose boolean reply decides the
 * result shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class GUIPuzzle15Handler : GUIQusetGameBase
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; every static helper below dereferences it, so they
	/// only work while a handler is alive.
	/// </summary>
	public static GUIPuzzle15Handler instance = null;
	
	override public EQuestGame questGame
	{
		get
		{
			return EQuestGame.jigsaw_shuffle; 
		}
	}

	public Texture texture;

	public UISlicedSprite bgWhite;
	public UITiledSprite bgPuzzles;

	/// <summary>
	/// Pixel space of an 800x480 area: it selects the texture region for each sprite, and the -400
	/// and 240- terms used below turn it into centred local coordinates with y flipped.
	/// </summary>
	public Rect puzzleRect = new Rect(0, 0, 800, 480);
	public Vector2 puzzleSize = new Vector2(4, 4);
	
	/// <summary>
	/// Cell size is rect size over grid count, e.g. 800 / 4 = 200 wide.
	/// </summary>
	internal float cellWidth, cellHeight;
	UIAtlas atlas;

	/// <summary>
	/// Indexed [x, y]; a null entry is the empty slot. puzzlesList holds tiles in creation order,
	/// so tile index n sits at n-1.
	/// </summary>
	internal GUIPuzzle15ElementHandler[,] puzzles;
	List<GUIPuzzle15ElementHandler> puzzlesList = new List<GUIPuzzle15ElementHandler>();
	/// <summary>
	/// Bottom-right tile, kept invisible and inactive until the puzzle is solved.
	/// </summary>
	GUIPuzzle15ElementHandler lastElement;
	
	/// <summary>
	/// One letter per recorded move, sent to the server on a win.
	/// </summary>
	string moves = string.Empty;

	private void Awake()
    {
        instance = this;
        canplay = true;
		Destroy(revardIcon);
    }
		
	void OnDestroy()
	{
		// The atlas GameObject is created at runtime by InitGame with no parent, so it is
		// destroyed here explicitly.
		if(atlas != null)
			Destroy(atlas.gameObject);
		instance = null;
	}
	
	#region common

	[SerializeField] private TutorPaneMinigame m_Tutor = null;

	internal void RestoreGame()
	{
		// The texture must be set before InitGame builds the atlas material from it.
		texture = questHandler.bgTexture.material.mainTexture;
		RestoreGameState();
	}

	/// <summary>
	/// Only reassigns existing tiles to slots, so it needs an earlier InitGame to have filled
	/// puzzlesList.
	/// </summary>
	protected override void RestartGame()
	{
		ClearState();
		
		moves = string.Empty;
		
		int[,] swaps = GetPuzzleArray(questMiniGame.grid);

		puzzles = new GUIPuzzle15ElementHandler[(int)puzzleSize.x, (int)puzzleSize.y];
		for(int y = 0; y < puzzleSize.y; y++)
		{
			for(int x = 0; x < puzzleSize.x; x++)
			{
				// Layout values are 1-based tile indices; 0 leaves the slot null.
				int index = swaps[x, y];
				if(index > 0)
				{
					puzzles[x, y] = puzzlesList[index-1];
					puzzles[x, y].posInArray = new Vector2(x, y);
				}
			}
		}
		
		ShowPuzzles();

		if(questMiniGame.gameWithTimer)
		{
			timer = questMiniGame.minigame_duration;
			timer = CheckTimer(timer);
			World.Instance.TimerServiceInstance.SetTimer(ETimer.minigame_timer, timer, timer, null);
			timerEnable = true;
		}	
		
		canplay = true;
		game = true;
		SaveGameState();
	}

	internal void Init()
	{
		if(questMiniGame.gameWithTimer)
		{
			timer = questMiniGame.minigame_duration;
			timer = CheckTimer(timer);
			World.Instance.TimerServiceInstance.SetTimer(ETimer.minigame_timer, timer, timer, null);
			timerEnable = true;
		}	
		
		texture = questHandler.bgTexture.material.mainTexture;
		InitGame(GetPuzzleArray(questMiniGame.grid));
	}

	void InitGame(int[,] swaps)
	{
		// A null layout closes the game, and the second check stops the build below from running.
		if(swaps == null)
			CloseGame();
		
		if(swaps == null)
			return;

		// Grid size comes from the array bounds, e.g. int[4,4] has upper bound 3, giving 4.
		puzzleSize.x = swaps.GetUpperBound(0) + 1;
		puzzleSize.y = swaps.GetUpperBound(1) + 1;

		puzzleRect = GUIQuestGameSelectorHandler.FitPuzzleRect(puzzleSize);

		GameObject atlasGO = new GameObject("PuzzleAtlas");
		atlas = atlasGO.AddComponent<UIAtlas>();
		Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
		material.mainTexture = texture;
		atlas.spriteMaterial = material;
		atlas.coordinates = UIAtlas.Coordinates.Pixels;

		cellWidth = puzzleRect.width/puzzleSize.x;
		cellHeight = puzzleRect.height/puzzleSize.y;

		puzzles = new GUIPuzzle15ElementHandler[(int)puzzleSize.x, (int)puzzleSize.y];
		
		int index = 1;
		for(int y = 0; y < puzzleSize.y; y++)
		{
			for(int x = 0; x < puzzleSize.x; x++)
			{
				UIAtlas.Sprite sprite = new UIAtlas.Sprite();
				// PadLeft gives names such as "spr001" for index 1.
				sprite.name = "spr" + index.ToString().PadLeft(3, '0');
				// Pixel coordinates into the texture, so each tile shows the part of the image
				// under its own cell.
				sprite.outer = new Rect(puzzleRect.x + cellWidth*x, puzzleRect.y + cellHeight*y, cellWidth, cellHeight);
				atlas.spriteList.Add(sprite);
				
				puzzlesList.Add(CreatePuzzleElement(x, y, sprite.name, index));
				index++;
			}
		}
		
		// Second pass: place tiles by the layout once all of them exist.
		for(int y = 0; y < puzzleSize.y; y++)
		{
			for(int x = 0; x < puzzleSize.x; x++)
			{
				int sx = swaps[x, y];
				if(sx > 0)
				{
					puzzles[x, y] = puzzlesList[sx-1];
					puzzles[x, y].posInArray = new Vector2(x, y);
				}
			}
		}
		ShowPuzzles();
		SaveGameState();


		// The tutorial shows only while its progression flag is still clear.
		bool showTutor = World.Progression.IsFlagClear( "MINIGAME_15" );

		m_Tutor.gameObject.SetActiveRecursively( showTutor );
		Vector3 offsetUp = new Vector3( cellWidth, 0, 0 );
		Vector3 offsetBtnClick = new Vector3( -cellWidth, 0, 0 );
		m_Tutor.Init( 2076, TutorialFlag.MINIGAME_15, false, OnClickTutor15, true, offsetBtnClick, offsetUp );
	}

	void OnClickTutor15( object sender, EventArgs e )
	{
		m_Tutor.gameObject.SetActiveRecursively(false);
	}
	
	GUIPuzzle15ElementHandler CreatePuzzleElement(int x, int y, string spriteName, int index)
	{
		GameObject go = new GameObject(spriteName);
		go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
		
		UISprite image = NGUITools.AddWidget<UISprite>(go);
		
		image.gameObject.isStatic = true;
		image.pivot =  UIWidget.Pivot.Center;		
		
		image.atlas = atlas;
		image.spriteName = spriteName;
		// Two units smaller than the cell, leaving a one-unit gap on each side between tiles.
		image.transform.localScale = new Vector3 (cellWidth-2, cellHeight-2, 1);
		
		UILabel label = NGUITools.AddWidget<UILabel>(go);
		label.gameObject.isStatic = true;
		label.font = World.GetFontComponent();
		label.effectStyle = UILabel.Effect.Shadow;
		
		label.pivot =  UIWidget.Pivot.TopLeft;
        label.transform.localScale = new Vector3(18, 18, 0);
        // Puts the number label near the tile's top-left corner, above the sprite at z -1.
        label.transform.localPosition = new Vector3(-(cellWidth-6) *0.5f, (cellHeight-4) *0.5f, -1);
	    label.text = index.ToString();
		
		NGUITools.AddWidgetCollider(go).isTrigger = false;
		
		GUIPuzzle15ElementHandler elementHandler = go.AddComponent<GUIPuzzle15ElementHandler>();
		elementHandler.Index = index;
		elementHandler.sprite = image;
		elementHandler.pos = new Vector2(x, y);
		
		// The last cell becomes a full-size, transparent, inactive trigger; it is still returned
		// and added to puzzlesList.
		if (y == puzzleSize.y-1 && x == puzzleSize.x-1)
        {
			lastElement = elementHandler;
			lastElement.sprite.transform.localScale = new Vector3(cellWidth, cellHeight, 1);
			lastElement.sprite.gameObject.isStatic = false;
			// Same centring formula as GetPositionByPos, e.g. cellWidth 200, x 3, rect.x 0 gives
			// -400 + 100 + 600 = 300.
			lastElement.transform.localPosition = new Vector3(-400 + puzzleRect.x + cellWidth/2 + cellWidth*x, 240-(puzzleRect.y+cellHeight/2 + cellHeight*y), 0);
			lastElement.transform.GetComponent<BoxCollider>().isTrigger = true;
			lastElement.sprite.alpha = 0;
			lastElement.gameObject.SetActiveRecursively(false);
			
			return lastElement;
		}
        else
        {
			return elementHandler;
		}
	}
	
	void ShowPuzzles()
	{
		bgPuzzles.transform.localScale = new Vector3(puzzleRect.width, puzzleRect.height, 0);
        bgPuzzles.transform.localPosition = new Vector3(-400 + puzzleRect.x, 240-puzzleRect.y, 5);
		
		// For these three decor values the white backing is sized to the board and put at z 4.5,
		// just in front of bgPuzzles at 5.
		if (World.CurrentQuest != null && (World.CurrentQuest.CostumeIDForCurrentDecor == 15 || World.CurrentQuest.CostumeIDForCurrentDecor == 5 || World.CurrentQuest.CostumeIDForCurrentDecor == 8))
		{
			bgWhite.transform.localScale = new Vector3(puzzleRect.width, puzzleRect.height, 0);
			bgWhite.transform.localPosition = new Vector3(-400 + puzzleRect.x, 240-puzzleRect.y, 4.5f);
		}
		
		for(int y = 0; y < puzzleSize.y; y++)
		{
			for(int x = 0; x < puzzleSize.x; x++)
			{
				if(puzzles[x, y] != null)
                {
					GUIPuzzle15ElementHandler go = puzzles[x, y];
					go.transform.localPosition = new Vector3(-400 + puzzleRect.x + cellWidth/2 + cellWidth*x, 240-(puzzleRect.y+cellHeight/2 + cellHeight*y), 0);
				}
			}
		}
	}

	public static Vector3 GetPositionByPos(Vector2 pos)
	{
		return new Vector3(-400 + instance.puzzleRect.x + instance.cellWidth/2 +  instance.cellWidth*pos.x, 240 - (instance.puzzleRect.y + instance.cellHeight/2 + instance.cellHeight*pos.y), 0);
	}
	
	public static Vector3 GetPositionToMove(Vector2 pos)
	{
		// Checks right, down, left, then up; the first empty neighbour is the target, and with
		// none the tile's own position is returned.
		if(pos.x < instance.puzzles.GetUpperBound(0) && instance.puzzles[(int)pos.x+1, (int)pos.y] == null)
			return GetPositionByPos(new Vector2((int)pos.x+1, (int)pos.y));
		if(pos.y < instance.puzzles.GetUpperBound(1) && instance.puzzles[(int)pos.x, (int)pos.y+1] == null)
			return GetPositionByPos(new Vector2((int)pos.x, (int)pos.y+1));
		if(pos.x > 0 && instance.puzzles[(int)pos.x-1, (int)pos.y] == null)
			return GetPositionByPos(new Vector2((int)pos.x-1, (int)pos.y));
		if(pos.y > 0 && instance.puzzles[(int)pos.x, (int)pos.y-1] == null)
			return GetPositionByPos(new Vector2((int)pos.x, (int)pos.y-1));
		return GetPositionByPos(pos);
	}

	public static void AddToHits(float dx, float dy)
	{
		// Nothing is recorded when both deltas are zero, and a diagonal delta matches neither
		// branch below.
		if(dx == 0 && dy == 0)
			return;
			
		// Vertical move: positive dy records "u", otherwise "d"; for horizontal, positive dx
		// records "l", otherwise "r".
		if(dx == 0)
			instance.AddHitToList(dy > 0 ? "u" : "d");
			
		if(dy == 0)
			instance.AddHitToList(dx > 0 ? "l" : "r");
	}
	
	void AddHitToList(string s)
	{
		moves += s;
		
		World.PlayFx("mg_puzzle_place");
	}

	//server
	void SendGameResult()
	{
		Packet packet = new MinigameResultPacket(moves);
		
		ServerHandler.QueuePacketWithCallback(packet, OnGetGameResult);
	}
	
	void OnGetGameResult(object sender, EventArgs e)
	{
		// Unity's overloaded equality makes a destroyed handler compare equal to null; sender
		// carries the server's boolean result.
		if(this == null || sender == null)
			return;
			
		ShowResult((bool)sender);		
	}
	
	protected override void OnGameFinish()
	{
		base.OnGameFinish();		
		ShowResult(false);
	}
	
	public static void CheckWin()
	{
		// Saving first means every check persists the current layout and moves.
		instance.SaveGameState();
		bool win = true;
		for(int x = 0; x < instance.puzzleSize.x; x++)
			for(int y = 0; y < instance.puzzleSize.y; y++)
				if(instance.puzzles[x,y] != null && instance.puzzles[x,y].pos != instance.puzzles[x,y].posInArray)
				{
					win = false;
					break;
				}
		if(win)
		{
			for(int x = 0; x < instance.puzzleSize.x; x++)
				for(int y = 0; y < instance.puzzleSize.y; y++)
					if(instance.puzzles[x,y] != null)
					{
						// On a win the gaps are closed and number labels destroyed so the image
						// appears whole.
						instance.puzzles[x,y].sprite.transform.localScale = new Vector3(instance.cellWidth, instance.cellHeight, 1);
						instance.puzzles[x,y].sprite.MarkAsChanged();
						UILabel label = instance.puzzles[x,y].GetComponentInChildren<UILabel>();
						if(label != null)
                        {
							Destroy(label.gameObject);
						}
					}

			instance.canplay = false;
			instance.game = false;
			// Tweens to 1 over 1.5 s, calling SetAlpha each step to fade in the last tile, then
			// OnEndWin.
			TweenValue tw = TweenValue.Begin(instance.gameObject, 1.5f, 1);
			tw.eventReceiver = instance.gameObject;
			tw.customFunction = "SetAlpha";
			tw.callWhenFinished = "OnEndWin";
			tw.target = instance.transform;
			
			if(instance.lastElement != null)
            {
				instance.lastElement.gameObject.SetActiveRecursively(true);
				instance.lastElement.sprite.transform.localScale = new Vector3(instance.cellWidth, instance.cellHeight, 1);
			}
			instance.SendGameResult();
		}
	}
	
	/// <summary>
	/// Receives the tween value and applies it to the hidden last tile's transparency.
	/// </summary>
	void SetAlpha(float newAlpha)
	{
		if(lastElement != null)
			lastElement.sprite.alpha = newAlpha;
	}
	
	/// <summary>
	/// Rows are joined by ';' and cells by ','; e.g. a 2x2 board with tiles 1, 2, 3 and the blank
	/// last saves as "1,2;3,0".
	/// </summary>
	protected override void SaveGameState()
	{
		string savePuzzle = string.Empty;
		
		for(int y = 0; y < puzzleSize.y; y++)
        {
			for(int x = 0; x < puzzleSize.x; x++)
            {
				savePuzzle += puzzles[x,y] == null ? "0," : puzzles[x,y].Index.ToString() + ",";
			}
			savePuzzle = savePuzzle.TrimEnd(new char[]{','}) + ";";
		}
		savePuzzle = savePuzzle.TrimEnd(new char[]{';'});
		
		PlayerPrefs.SetString("puzzle_15_moves", moves);
		PlayerPrefs.SetString("puzzle_15_state", savePuzzle);
		PlayerPrefs.Save();
	}
	
	protected override void RestoreGameState()
	{
		// Read before the timer check and ClearState, since ClearState deletes this key.
		string savePuzzle = PlayerPrefs.GetString("puzzle_15_state", string.Empty);
		
		// A timed game whose timer has run out is closed and not restored.
		if(questMiniGame.gameWithTimer && World.Instance.TimerServiceInstance.GetRemainingTime( ETimer.minigame_timer ) == 0)
        {
			questHandler.SetActiveWnd(true);
			ClearState();
			CloseGame();
			return;
		}
		
		moves = PlayerPrefs.GetString("puzzle_15_moves", string.Empty);
		
		// Both keys are wiped here, and InitGame writes a fresh state through SaveGameState.
		ClearState();
		
		InitGame(GetPuzzleArray(savePuzzle));
	}
	
	protected override void ClearState()
	{
		PlayerPrefs.DeleteKey("puzzle_15_state");
		PlayerPrefs.DeleteKey("puzzle_15_moves");
		PlayerPrefs.Save();
	}
	#endregion
}
