/*
 * Runs a match-three style board of NGUI icons. Start builds six column tables of six random
 * items, each with a GameElement recorded in gameElementsMatrix. Clicking two items tweens them
 * into each other's places, and OnEndTweenPosition moves each into the other's column once its
 * tween ends. Check marks runs of three or more equal icons, SetZoomOut shrinks the marked items,
 * and after the last shrink OnZoomOut destroys them and Reposition compacts the affected matrix
 * columns. swapInProgress, animationCounter and zoomOutCounter keep these steps from overlapping.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MiniGameController : MonoBehaviour
{
	private UITable table;

	public UIAtlas atlas;

	private List<string> iconNamesList;

	private GameObject tmpSender;

	private GameElement[,] gameElementsMatrix;

	private int animationCounter;

	private bool swapInProgress;

	private int zoomOutCounter;

	/// <summary>
	/// Cached delegates for the two marking passes in Check, created on first use and shared by
	/// every instance.
	/// </summary>
	private static Action<GameElement> rowMatchMarker;

	private static Action<GameElement> columnMatchMarker;

	public MiniGameController()
	{
		// The matrix is 8 by 8 while Start fills only the first 6 by 6 slots, indexed as [column,
		// row].
		this.gameElementsMatrix = new GameElement[8, 8];
	}

	private void Start()
	{
		this.iconNamesList = new List<string>
		{
			"i_agility",
			"i_attack",
			"i_br_heart",
			"i_damage_block",
			"i_defence",
			"i_exper"
		};
		this.table = base.transform.GetComponentInChildren<UITable>();
		int num = 0;
		while (num < 6)
		{
			GameObject go = new GameObject("Col_" + num);
			go.transform.parent = this.table.transform;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
			UITable uitable = go.AddComponent<UITable>();
			uitable.columns = 1;
			uitable.sorted = true;
			uitable.direction = UITable.Direction.Up;
			uitable.padding = new Vector2(10f, 5f);
			uitable.hideInactive = true;
			int num2 = 0;
			while (num2 < 6)
			{
				this.SetItem(num, num2, uitable);
				num2++;
			}
			uitable.Reposition();
			num++;
		}
	}

	private void SetItem(int idx, int idy, UITable tbl)
	{
		// Names carry zero-padded column and row, e.g. column 3 row 5 gives Item_03_05, so name
		// sorting in the column table follows row order.
		GameObject gameObject = new GameObject(string.Concat(new string[]
		{
			"Item_",
			idx.ToString().PadLeft(2, '0'),
			"_",
			idy.ToString().PadLeft(2, '0')
		}));
		gameObject.transform.parent = tbl.transform;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		UISprite uisprite = NGUITools.AddWidget<UISprite>(gameObject);
		uisprite.atlas = this.atlas;
		uisprite.spriteName = this.iconNamesList[UnityEngine.Random.Range(0, 6)];
		if (World.UseDebugLog)
		{
			Debug.LogWarning(uisprite.TextureName);
		}
		uisprite.transform.localScale = new Vector3(40f, 40f, 1f);
		NGUITools.AddWidgetCollider(gameObject);
		gameObject.collider.isTrigger = false;
		UIButtonTween uibuttonTween = gameObject.AddComponent<UIButtonTween>();
		TweenScale tweenScale = uisprite.gameObject.AddComponent<TweenScale>();
		uibuttonTween.tweenTarget = uisprite.gameObject;
		tweenScale.from = uisprite.transform.localScale;
		// Click pulse from 40 to 48 units and back, left disabled until the UIButtonTween enables
		// and plays it.
		tweenScale.to = tweenScale.from * 1.2f;
		tweenScale.duration = 0.5f;
		tweenScale.style = UITweener.Style.PingPong;
		tweenScale.enabled = false;
		uibuttonTween.playDirection = AnimationOrTween.Direction.Forward;
		uibuttonTween.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
		GameElement gameElement = gameObject.AddComponent<GameElement>();
		this.gameElementsMatrix[idx, idy] = gameElement;
		gameElement.elementName = uisprite.spriteName;
		gameElement.position = new Vector2((float)idx, (float)idy);
		UIButtonMessage uibuttonMessage = gameObject.AddComponent<UIButtonMessage>();
		uibuttonMessage.target = base.gameObject;
		uibuttonMessage.functionName = "OnElementClick";
	}

	private void OnElementClick(GameObject sender)
	{
		// Ignores clicks while a swap is animating, and a repeated click on the item already
		// selected.
		if (this.swapInProgress || sender == this.tmpSender)
		{
			return;
		}
		// The first click only selects; a second, different item starts the swap.
		if (this.tmpSender == null)
		{
			this.tmpSender = sender;
		}
		else
		{
			Vector3 localPosition = this.tmpSender.transform.localPosition;
			Vector3 localPosition2 = sender.transform.localPosition;
			// The items sit under different column parents, so each target is shifted by the
			// parents' x offset into the mover's own parent space; parents at x 0 and 50 with both
			// items at local x 0 give targets 50 and -50.
			if (this.tmpSender.transform.parent.localPosition.x != sender.transform.parent.localPosition.x)
			{
				float num = this.tmpSender.transform.parent.localPosition.x - sender.transform.parent.localPosition.x;
				localPosition.x += num;
				localPosition2.x -= num;
			}
			TweenPosition tweenPosition = TweenPosition.Begin(this.tmpSender.gameObject, 0.5f, localPosition2);
			TweenPosition tweenPosition2 = TweenPosition.Begin(sender.gameObject, 0.5f, localPosition);
			tweenPosition.callWhenFinished = (tweenPosition2.callWhenFinished = "OnEndTweenPosition");
			// Each element records the other's name, local position and column parent so
			// OnEndTweenPosition can take over that slot once the move ends.
			GameElement component = this.tmpSender.gameObject.GetComponent<GameElement>();
			GameElement component2 = sender.gameObject.GetComponent<GameElement>();
			component.newName = sender.name;
			component.newPosition = sender.transform.localPosition;
			component.newTransform = sender.transform.parent;
			component2.newName = this.tmpSender.name;
			component2.newPosition = this.tmpSender.transform.localPosition;
			component2.newTransform = this.tmpSender.transform.parent;
			Vector2 position = component.position;
			component.position = component2.position;
			component2.position = position;
			tweenPosition.eventReceiver = (tweenPosition2.eventReceiver = base.gameObject);
			this.animationCounter = 0;
			this.swapInProgress = true;
		}
	}

	private void OnEndTweenPosition(TweenPosition sender)
	{
		TweenScale componentInChildren = sender.gameObject.GetComponentInChildren<TweenScale>();
		GameElement component = sender.gameObject.GetComponent<GameElement>();
		Transform transform = sender.transform;
		if (World.UseDebugLog)
		{
			Debug.LogWarning(transform);
		}
		// Reparenting into the other column and snapping to the recorded local position makes the
		// swap permanent in the tables.
		transform.gameObject.name = component.newName;
		transform.parent = component.newTransform;
		transform.localPosition = component.newPosition;
		// Stops the click pulse and restores its starting scale so a swapped item doesn't stay
		// enlarged.
		componentInChildren.enabled = false;
		componentInChildren.transform.localScale = componentInChildren.from;
		this.animationCounter++;
		// Both tweens report here; only after the second does selection open again.
		if (this.animationCounter == 2)
		{
			this.tmpSender = null;
			this.swapInProgress = false;
		}
	}

	private void Check()
	{
		// Matches are marked in two passes, first along the second index for each first index,
		// then along the first index for each second index, both limited to the 6-by-6 board.
		MiniGameController.MatchCollector collector = new MiniGameController.MatchCollector();
		collector.matches = new List<GameElement>();
		for (int i = 0; i < 6; i++)
		{
			int num = 0;
			List<GameElement> targetList = new List<GameElement>();
			// Comparing j with j + 1 for j from 0 to 4 covers six slots; num counts adjacent equal
			// pairs in the current run.
			for (int j = 0; j < 5; j++)
			{
				if (this.gameElementsMatrix[i, j] != null && this.gameElementsMatrix[i, j + 1] != null && this.gameElementsMatrix[i, j].elementName == this.gameElementsMatrix[i, j + 1].elementName)
				{
					if (!targetList.Contains(this.gameElementsMatrix[i, j]))
					{
						targetList.Add(this.gameElementsMatrix[i, j]);
					}
					targetList.Add(this.gameElementsMatrix[i, j + 1]);
					num++;
				}
				else
				{
					// Two or more pairs mean three or more equal items: A A A B gives pairs at 0
					// and 1, so num is 2 and three elements are collected.
					if (num >= 2)
					{
						targetList.ForEach(new Action<GameElement>(collector.CollectRowRunOnBreak));
					}
					targetList.Clear();
					num = 0;
				}
			}
			// A run reaching the last slot has no break to flush it, so it is collected here.
			if (num >= 2)
			{
				targetList.ForEach(new Action<GameElement>(collector.CollectRowRunAtEnd));
			}
		}
		List<GameElement> flag = collector.matches;
		if (MiniGameController.rowMatchMarker == null)
		{
			MiniGameController.rowMatchMarker = new Action<GameElement>(MiniGameController.MarkRowMatch);
		}
		flag.ForEach(MiniGameController.rowMatchMarker);
		collector.matches = new List<GameElement>();
		for (int k = 0; k < 6; k++)
		{
			int num2 = 0;
			List<GameElement> targetList2 = new List<GameElement>();
			for (int l = 0; l < 5; l++)
			{
				if (this.gameElementsMatrix[l, k] != null && this.gameElementsMatrix[l + 1, k] != null && this.gameElementsMatrix[l, k].elementName == this.gameElementsMatrix[l + 1, k].elementName)
				{
					if (!targetList2.Contains(this.gameElementsMatrix[l, k]))
					{
						targetList2.Add(this.gameElementsMatrix[l, k]);
					}
					targetList2.Add(this.gameElementsMatrix[l + 1, k]);
					num2++;
				}
				else
				{
					if (num2 >= 2)
					{
						targetList2.ForEach(new Action<GameElement>(collector.CollectColumnRunOnBreak));
					}
					targetList2.Clear();
					num2 = 0;
				}
			}
			if (num2 >= 2)
			{
				targetList2.ForEach(new Action<GameElement>(collector.CollectColumnRunAtEnd));
			}
		}
		List<GameElement> flag2 = collector.matches;
		if (MiniGameController.columnMatchMarker == null)
		{
			MiniGameController.columnMatchMarker = new Action<GameElement>(MiniGameController.MarkColumnMatch);
		}
		flag2.ForEach(MiniGameController.columnMatchMarker);
		this.SetZoomOut();
	}

	private void SetZoomOut()
	{
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				if (this.gameElementsMatrix[i, j] != null && this.gameElementsMatrix[i, j].isChecked)
				{
					this.SetZoomOut(this.gameElementsMatrix[i, j]);
				}
			}
		}
	}

	private void SetZoomOut(GameElement ge)
	{
		TweenScale tweenScale = TweenScale.Begin(ge.gameObject, 0.5f, Vector3.zero);
		tweenScale.eventReceiver = base.gameObject;
		tweenScale.callWhenFinished = "OnZoomOut";
		tweenScale.style = UITweener.Style.Once;
		this.zoomOutCounter++;
	}

	private void OnZoomOut(TweenScale sender)
	{
		this.zoomOutCounter--;
		// Only the last shrink to finish removes the marked elements, recording each affected
		// column once.
		if (this.zoomOutCounter == 0)
		{
			List<int> colList = new List<int>();
			for (int i = 0; i < 6; i++)
			{
				for (int j = 0; j < 6; j++)
				{
					if (this.gameElementsMatrix[i, j] != null && this.gameElementsMatrix[i, j].isChecked)
					{
						if (!colList.Contains(i))
						{
							colList.Add(i);
						}
						UnityEngine.Object.Destroy(this.gameElementsMatrix[i, j].gameObject);
						this.gameElementsMatrix[i, j] = null;
					}
				}
			}
			this.Reposition(colList);
		}
	}

	private void Reposition(List<int> colList)
	{
		if (colList.Count != 0)
		{
			UITable[] componentsInChildren = this.table.transform.GetComponentsInChildren<UITable>();
			foreach (int num in colList)
			{
				List<GameElement> list = new List<GameElement>();
				// GetUpperBound(1) is 7, so all eight slots in the column are read and then
				// cleared.
				for (int k = 0; k <= this.gameElementsMatrix.GetUpperBound(1); k++)
				{
					if (this.gameElementsMatrix[num, k] != null)
					{
						list.Add(this.gameElementsMatrix[num, k]);
					}
					this.gameElementsMatrix[num, k] = null;
				}
				// Survivors go back from slot 0 upward in their old order: removing slots 1 and 4
				// of 0 to 5 moves 0, 2, 3, 5 to 0, 1, 2, 3.
				int num2 = 0;
				foreach (GameElement gameElement in list)
				{
					gameElement.setPosition(num, num2, ref this.gameElementsMatrix);
					num2++;
				}
			}
		}
	}

	private static void MarkRowMatch(GameElement ge)
	{
		ge.isChecked = true;
	}

	private static void MarkColumnMatch(GameElement ge)
	{
		ge.isChecked = true;
	}

	/// <summary>
	/// Gathers elements from the run scans in Check; its four methods all append to matches and
	/// differ only in which scan calls them.
	/// </summary>
	private sealed class MatchCollector
	{
		internal List<GameElement> matches;

		public MatchCollector()
		{
		}

		internal void CollectRowRunOnBreak(GameElement ge)
		{
			this.matches.Add(ge);
		}

		internal void CollectRowRunAtEnd(GameElement ge)
		{
			this.matches.Add(ge);
		}

		internal void CollectColumnRunOnBreak(GameElement ge)
		{
			this.matches.Add(ge);
		}

		internal void CollectColumnRunAtEnd(GameElement ge)
		{
			this.matches.Add(ge);
		}
	}
}
