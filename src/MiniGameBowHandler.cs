/*
 * Tracks arrows left and score for the bow mini-game and shows both on two labels. Any collider
 * leaving this trigger costs one arrow, and an arrow leaving it also stops the arrow and resets
 * the bow; at zero arrows the bow can no longer shoot.
 */
using UnityEngine;

public class MiniGameBowHandler : MonoBehaviour
{
	public BowHandler bow;

	public BowArrowHandler arrow;

	public BowTargetHandler target;

	public UILabel labelArrows;

	public UILabel labelPoints;

	private int arrowCount;

	private int points;

	public MiniGameBowHandler()
	{
		this.arrowCount = 20;
	}

	private void Start()
	{
		this.UpdateLabels();
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.transform.GetComponent<BowArrowHandler>() != null)
		{
			this.arrow.Stop();
			this.bow.Reset();
		}
		this.arrowCount--;
		if (this.arrowCount <= 0)
		{
			this.arrowCount = 0;
			this.bow.canShoot = false;
		}
		this.UpdateLabels();
	}

	private void UpdateLabels()
	{
		this.labelArrows.text = "Arrows: " + this.arrowCount.ToString();
		this.labelPoints.text = "Score: " + this.points.ToString();
	}

	private void CalckScore(int _score)
	{
		this.points += _score;
		// Hits of 50 or more are free: a 60-point hit keeps the count, a 30-point hit uses one
		// arrow.
		if (_score < 50)
		{
			this.arrowCount--;
			if (this.arrowCount <= 0)
			{
				this.arrowCount = 0;
				this.bow.canShoot = false;
			}
		}
		this.UpdateLabels();
	}
}
