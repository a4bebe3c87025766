/*
 * A jigsaw swap minigame: the quest background texture is cut into a grid of cell sprites in a
 * runtime atlas, one element is created per cell, and the elements are laid out by an index grid
 * taken from the minigame data or from saved state. Elements reach the static helpers through the
 * shared instance to size themselves, find positions and swap places, and each swap is recorded as
 * a move string. CheckWin saves the layout and moves to PlayerPrefs, and once every piece is in
 * place it sends the joined moves to the server, whose callback shows the result.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[ExecuteInEditMode]
public class GUIPuzzleHandler : GUIQusetGameBase {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; the static helpers read it, and only SwitchPuzzles
	/// checks it for null.
	/// </summary>
	public static GUIPuzzleHandler instance = null;

	public override EQuestGame questGame{get{return EQuestGame.jigsaw_swap;}}

	public Texture texture;
	public UISlicedSprite bgWhite;
	public UITiledSprite bgPuzzles;
	/// <summary>
	/// Pixel area of the texture that is sliced, also used as the board's offset on screen;
	/// InitGame replaces it with FitPuzzleRect and may widen it.
	/// </summary>
	public Rect puzzleRect = new Rect(0,0,800,480);
	/// <summary>
	/// Columns and rows, overwritten from the bounds of the index grid.
	/// </summary>
	public Vector2 puzzleSize = new Vector2(5,4);
	internal float cellWidth;
	internal float cellHeight;
	UIAtlas atlas;
	/// <summary>
	/// Element currently shown at column x, row y; puzzlesList keeps creation order, so entry i has
	/// Index i+1.
	/// </summary>
	internal GUIPuzzleElementHandler[,] puzzles;
	List<GUIPuzzleElementHandler> puzzlesList = new List<GUIPuzzleElementHandler>();
	/// <summary>
	/// Each entry is "x1,y1:x2,y2" for one swap.
	/// </summary>
	List<string> moves = new List<string>();

	// Use this for initialization
	void Awake () {
		canplay = true;
		instance = this;		
		Destroy(revardIcon);
	}

	void OnDestroy(){
		// The atlas object is created at the scene root, not under this handler, so it is
		// destroyed here explicitly.
		if(atlas!=null) Destroy(atlas.gameObject);
		instance = null;
	}

	internal void Init(){
		texture = questHandler.bgTexture.material.mainTexture;
		InitGame(GetPuzzleArray(questMiniGame.grid));
		if(questMiniGame.gameWithTimer){
			timer = questMiniGame.minigame_duration;
			timer = CheckTimer(timer);
			World.Instance.TimerServiceInstance.SetTimer(ETimer.minigame_timer,timer, timer, null);
			timerEnable = true;
		}
	}

	internal void RestoreGame () {
		texture = questHandler.bgTexture.material.mainTexture;
		RestoreGameState();
	}
	
	/// <summary>
	/// Reuses the existing elements and atlas and only reassigns them to cells from a fresh grid;
	/// cells whose index is 0 or less keep their previous element.
	/// </summary>
	protected override void RestartGame(){
		ClearState();
		moves.Clear();
		int[,] tempSwaps = GetPuzzleArray(questMiniGame.grid);
		for(int y=0;y<puzzleSize.y;y++) for(int x=0;x<puzzleSize.x;x++) {
			int index = tempSwaps[x,y];
			if(index>0){
				puzzles[x,y] = puzzlesList[index-1];
				puzzles[x,y].posInArray = new Vector2(x,y);
			} 
		}
		ShowPuzzles();
		if(questMiniGame.gameWithTimer){
			timer = questMiniGame.minigame_duration;
			timer = CheckTimer(timer);
			World.Instance.TimerServiceInstance.SetTimer(ETimer.minigame_timer,timer, timer, null);
			timerEnable = true;
		}
		canplay = true;
		game = true;
		SaveGameState();
	}
	
	void InitGame(int[,] swaps){
		if(swaps==null){
			return;
		}
		// GetUpperBound returns the last index, so a 5x4 grid gives bounds 4 and 3 and a size of 5
		// by 4.
		puzzleSize.x = swaps.GetUpperBound(0) + 1;
		puzzleSize.y = swaps.GetUpperBound(1) + 1;
		puzzleRect = GUIQuestGameSelectorHandler.FitPuzzleRect(puzzleSize);
		
		GameObject go = new GameObject("PuzzleAtlas");
		atlas = go.AddComponent<UIAtlas>();
		
		Material m = new Material(Shader.Find("Unlit/Transparent Colored"));
		m.mainTexture = texture;
		atlas.spriteMaterial = m;
		atlas.coordinates = UIAtlas.Coordinates.Pixels;

		// Keeps the truncated pixel width of a cell even: 805/5 gives 161, which is odd, so the
		// width becomes 162*5 = 810; 800/5 = 160 is left as is.
		if((int)(puzzleRect.width/puzzleSize.x) % 2==1){
			int temp = (int)(puzzleRect.width/puzzleSize.x) + 1;
			puzzleRect.width = temp * puzzleSize.x;
		}
		if((int)(puzzleRect.height/puzzleSize.y) % 2==1){
			int temp = (int)(puzzleRect.height/puzzleSize.y) + 1;
			puzzleRect.height = temp * puzzleSize.y;
		}

		cellWidth = puzzleRect.width / puzzleSize.x;
		cellHeight = puzzleRect.height / puzzleSize.y;
		
		puzzles = new GUIPuzzleElementHandler[(int)puzzleSize.x, (int)puzzleSize.y];

		// Index is 1-based and row-major, index = y*columns + x + 1, so it names each piece's
		// solved cell; sprite names run "spr001", "spr002" and so on.
		int index = 1;
		for(float y=0;y<puzzleSize.y;y++) for(float x=0;x<puzzleSize.x;x++){
			UIAtlas.Sprite s = new UIAtlas.Sprite();
			s.name = "spr" + index.ToString().PadLeft(3,'0');
			s.outer = new Rect(puzzleRect.x + cellWidth*x, puzzleRect.y + cellHeight*y, cellWidth,cellHeight);
			atlas.spriteList.Add(s);

			puzzlesList.Add(CreatePuzzleElement(x,y,s.name, index));
			index++;
		}
		// swaps[x,y] holds the Index of the piece shown at that cell, hence the minus one into
		// puzzlesList.
		for(int y=0;y<puzzleSize.y;y++) for(int x=0;x<puzzleSize.x;x++){
			int puzzleIndex = swaps[x,y];
			if(puzzleIndex>0){
				puzzles[x,y] = puzzlesList[puzzleIndex-1];
				puzzles[x,y].posInArray = new Vector2(x,y);
			}
		}
		ShowPuzzles();
		SaveGameState();

		// The tutorial pane is shown only while the MINIGAME_PZ flag is clear; its two offsets are
		// one cell to the left and right.
		bool isShow = World.Progression.IsFlagClear("MINIGAME_PZ");
		m_Tutor.gameObject.SetActiveRecursively(isShow);
		Vector3 v = new Vector3(cellWidth, 0, 0);
		Vector3 v2 = new Vector3(-cellWidth, 0, 0);
		m_Tutor.Init(0x81b, TutorialFlag.MINIGAME_PZ, false, new EventHandler(this.OnClickTutorPZ), true, v2, v);
	}

	[SerializeField]
	private TutorPaneMinigame m_Tutor;

	private void OnClickTutorPZ(object sender, EventArgs e)
	{
	}
	
	/// <summary>
	/// Converts puzzleRect's top-left pixel coordinates to local space by subtracting 400 on x and
	/// taking 240 minus y, so y grows downward in the rect and upward locally. The white background
	/// is placed only for decor costume IDs 15, 5 and 8.
	/// </summary>
	void ShowPuzzles(){
		bgPuzzles.transform.localScale = new Vector3(puzzleRect.width, puzzleRect.height, 0);
		bgPuzzles.transform.localPosition = new Vector3(-400f+puzzleRect.x, 240-puzzleRect.y, 5);
		if((World.CurrentQuest!=null) && (World.CurrentQuest.CostumeIDForCurrentDecor == 15 || World.CurrentQuest.CostumeIDForCurrentDecor == 5 || World.CurrentQuest.CostumeIDForCurrentDecor == 8)){
			bgWhite.transform.localScale = new Vector3(puzzleRect.width, puzzleRect.height, 0);
			bgWhite.transform.localPosition = new Vector3(-400f+puzzleRect.x, 240-puzzleRect.y, 4.5f);	
		}
		
		for(int y=0;y<puzzleSize.y;y++) for(int x=0;x<puzzleSize.x;x++){
			GUIPuzzleElementHandler pe = puzzles[x,y];
			pe.posInArray = new Vector2(x,y);
			pe.transform.localPosition = new Vector3(-400f + puzzleRect.x + cellWidth/2f + cellWidth*x, 240 - (puzzleRect.y + cellHeight/2f + cellHeight*y),0);
			pe.SetScale();
		}
	}
	
	public static void SetBestScale(UISprite sprite){
		sprite.transform.localScale = new Vector3(instance.cellWidth,instance.cellHeight,1);
	}
	
	public static Vector3 GetPositionByPos(Vector2 pos){
		// Same cell-centre formula as ShowPuzzles: with rect origin 0 and 160x120 cells, cell
		// (0,0) maps to (-320, 180).
		return new Vector3(-400f + instance.puzzleRect.x + instance.cellWidth/2 + instance.cellWidth*pos.x, 240 - (instance.puzzleRect.y + instance.cellHeight/2 + instance.cellHeight*pos.y),0);
	}
	
	/// <summary>
	/// Subtracts the touched column and row from curPos; a touch outside the rect gives zero. With
	/// 160x120 cells, a touch at (350,130) gives column 2, row 1, so curPos (4,1) becomes (2,0).
	/// </summary>
	public static Vector2 GetDeltaByTouch(Vector2 touchPos, Vector3 curPos){
		float x = touchPos.x - instance.puzzleRect.x;	// Touch relative to Puzzle.
		float y = touchPos.y - instance.puzzleRect.y;	// Touch relative to Puzzle.
		if(x<0 || y<0 || x>instance.puzzleRect.width || y>instance.puzzleRect.height) return Vector2.zero;
		int px = Mathf.FloorToInt(x / instance.cellWidth);		// Index of Column
		int py = Mathf.FloorToInt(y / instance.cellHeight);		// Index of Row
		curPos.x -= px;
		curPos.y -= py;
		return curPos;
	}

	/// <summary>
	/// The element is parented under this handler, gets a collider, stores its solved cell in pos,
	/// and has Init called after Index, sprite and pos are set.
	/// </summary>
	private GUIPuzzleElementHandler CreatePuzzleElement(float x, float y, string spriteName, int index){
		GameObject go = new GameObject(spriteName);
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		UISprite sprite = go.AddComponent<UISprite>();
		sprite.pivot = UIWidget.Pivot.Center;
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		NGUITools.AddWidgetCollider(go).isTrigger = false;
		GUIPuzzleElementHandler peh = go.AddComponent<GUIPuzzleElementHandler>();
		peh.Index = index;
		peh.sprite = sprite;
		peh.pos = new Vector2(x,y);
		
		peh.Init();
		
		return peh;
	}
	
	/// <summary>
	/// Records the move first, then swaps the two array entries and their posInArray; transforms
	/// are not moved here.
	/// </summary>
	public static void SwitchPuzzles(GUIPuzzleElementHandler p1, GUIPuzzleElementHandler p2){
		if(instance==null) return;
		Vector2 v1 = p1.posInArray;
		Vector2 v2 = p2.posInArray;
		instance.AddHitToList((int)v1.x,(int)v1.y,(int)v2.x,(int)v2.y);
		GUIPuzzleElementHandler puzzle_e = instance.puzzles[(int)v1.x,(int)v1.y];
		puzzle_e.posInArray = v2;
		instance.puzzles[(int)v1.x,(int)v1.y] = instance.puzzles[(int)v2.x,(int)v2.y];
		instance.puzzles[(int)v1.x,(int)v1.y].posInArray = v1;
		instance.puzzles[(int)v2.x,(int)v2.y] = puzzle_e;
	}

	internal void AddHitToList(Vector2 v1, Vector2 v2){
		string move = (int)v1.x + "," +(int)v1.y +":" +(int)v2.x + "," + (int)v2.y;
		moves.Add(move);
	}
	void AddHitToList(int x1, int y1, int x2, int y2){
		string move = x1 +"," + y1 +":" + x2 +"," + y2;
		moves.Add(move);
	}

	/// <summary>
	/// Moves are joined with ';' and the trailing separator is trimmed, e.g. "0,0:1,0;2,1:3,1".
	/// </summary>
	void SendGameResult(){
		string packedResult = string.Empty;
		moves.ForEach(delegate(string mov) {
			packedResult += mov + ";";
		});
		packedResult = packedResult.TrimEnd(';');
		Packet p = new MinigameResultPacket(packedResult);
		ServerHandler.QueuePacketWithCallback(p,new EventHandler(OnGetGameResult));
	}

	void OnGetGameResult(object sender, EventArgs e){
		// sender carries the bool result; this==null catches a handler that Unity has already
		// destroyed before the callback arrives.
		if(this==null || sender==null) return;
		ShowResult((bool)sender);
	}

	protected override void OnGameFinish(){
		base.OnGameFinish();
		ShowResult(false);
	}
	
	/// <summary>
	/// The state is saved on every call; canplay and game are cleared before sending, so the result
	/// is sent at most once.
	/// </summary>
	internal void CheckWin(){
		bool result=true;
		for(int x=0;x<puzzleSize.x;x++) for(int y=0;y<puzzleSize.y;y++) {
			if(!puzzles[x,y].PuzzleIsOnPlace()){
				result = false;
			}
		}
		SaveGameState();
		if(result==true && canplay && game){
			canplay = false;
			game = false;
			SendGameResult();
		}
	}
	
	/// <summary>
	/// Rows are separated by ';' and cells by ',', e.g. a 3x2 grid in solved order saves
	/// "1,2,3;4,5,6". Moves keep a trailing ';', which restore skips as an empty entry.
	/// </summary>
	protected override void SaveGameState(){
		string saveString = string.Empty;
		for(int y=0;y<puzzleSize.y;y++){
			for(int x=0;x<puzzleSize.x;x++){
				saveString += puzzles[x,y].Index.ToString() + ",";
			}
			saveString = saveString.TrimEnd(',') + ";";
		}  
		saveString = saveString.TrimEnd(';');
		PlayerPrefs.SetString("puzzle_state",saveString);
		string moveString = string.Empty;
		moves.ForEach(delegate(string s) {
			moveString += s + ";";
		});
		PlayerPrefs.SetString("puzzle_moves",moveString);
		PlayerPrefs.Save();
	}

	protected override void RestoreGameState(){
		string loadString = PlayerPrefs.GetString("puzzle_state",string.Empty);
		// A timed game whose timer is at zero is closed and not restored.
		if(questMiniGame.gameWithTimer && World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.minigame_timer)==0){
			questHandler.SetActiveWnd(true);
			ClearState();
			CloseGame();
			return;
		}
		// If no moves were saved, the current list is kept as it is.
		string loadMoves = PlayerPrefs.GetString("puzzle_moves",string.Empty);
		if(!string.IsNullOrEmpty(loadMoves)){
			moves = new List<string>();
			string[] arrStr = loadMoves.Split(';');
			for(int i=0;i<arrStr.Length;i++){
				if(arrStr[i]!=string.Empty){
					moves.Add(arrStr[i]);
				}
			}
		}
		// The saved keys are deleted after loadString was read; InitGame then saves the rebuilt
		// state again.
		ClearState();
		InitGame(GetPuzzleArray(loadString));
	}
	
	protected override void ClearState(){
		PlayerPrefs.DeleteKey("puzzle_state");
		PlayerPrefs.DeleteKey("puzzle_moves");
		PlayerPrefs.Save();
	}
}
