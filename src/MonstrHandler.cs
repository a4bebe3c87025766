/*
 * Holds a flying creature's route of fly points, given to Init, along with movement settings.
 * Position, target and velocity start at zero, and speed, turn rate and height rate are set in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonstrHandler : MonoBehaviour
{
	private List<FlyPointHandler> points;
	private int currentPointIndex;
	private int nextPointIndex;
	private int previousPointIndex;
	private Vector3 position;
	private Vector3 targetPosition;
	private Vector3 velocity;
	private float speed;
	private float distance;
	private Vector3 upDirection;
	private float turnSpeed;
	private float heightSpeed;
	internal event EventHandler Killed;
	/// <summary>
	/// Stores the caller's list reference rather than a copy, so later changes to that list are
	/// seen here.
	/// </summary>
	internal void Init(List<FlyPointHandler> m_points)
	{
		points = m_points;
	}
	private void Start()
	{
	}

	private void Update()
	{
	}

	public MonstrHandler()
	{
		position = Vector3.zero;
		targetPosition = Vector3.zero;
		velocity = Vector3.zero;
		speed = 100f;
		upDirection = Vector3.up;
		turnSpeed = 5f;
		heightSpeed = 5f;
	}
}
