/*
 * Moves the object between travelPoints at a fixed speed in physics steps, waiting pauseTime at
 * each node. currentTravelIndex names the target node and travelDirection (+1 or -1) the step
 * nextTravelIndex applies, with travelEndBehavior choosing what happens past either end. Controls
 * start and stop movement, and save and load keep the index and direction through
 * PackagedMovingPlatform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MovingPlatform : MonoBehaviour, Controllable, SaveableComponent
{
    public enum endPointBehavior
    {
        None,
        Loops,
        Wraps
    }

	public float speed;
	public List<Transform> travelPoints;
	public endPointBehavior travelEndBehavior = endPointBehavior.Loops;
	public AudioSource movementAudioLoop;
	public bool createFirstTravelPoint = true;
	public bool startsOn;
	
	public Timer pauseTime;

    protected bool isMoving;
    protected int currentTravelIndex;
	protected int travelDirection = 1;

    public Transform targetTravelPoint
    {
        get { return travelPoints[currentTravelIndex]; }
    }

	private void Awake()
	{
		gameObject.isStatic = false;

		// With createFirstTravelPoint on, the start position becomes node 0, so the platform can
		// return to where it began.
		GameObject firstPoint = new GameObject();
		firstPoint.transform.position = transform.position;

		if (createFirstTravelPoint)
		{
			travelPoints.Insert(0, firstPoint.transform);
		}

		// Steps the target from index 0 to 1 before the first update, since the platform begins on
		// node 0.
		nextTravelIndex();

		isMoving = startsOn;
	}
	
	private void FixedUpdate()
	{
		// With one point or none there is nowhere to travel.
		if (travelPoints.Count <= 1)
		{
			return;
		}

		if (pauseTime.isActive())
		{
			return;
		}

		// Compared as Vector2, so z is ignored; MoveTowards lands exactly on the target, making
		// the equality reachable.
		if ((Vector2)transform.position == (Vector2)targetTravelPoint.position)
		{
			OnReachNode();
		}
		
		if (isMoving)
		{
			movement();
			
			if (movementAudioLoop != null && !movementAudioLoop.isPlaying)
			{
				movementAudioLoop.Play();
			}
		}
		else if (movementAudioLoop != null && movementAudioLoop.isPlaying)
		{
			movementAudioLoop.Stop();
		}
    }

	protected void movement()
	{
		transform.position = Vector2.MoveTowards(transform.position, targetTravelPoint.position, speed * Time.fixedDeltaTime);
	}

	protected virtual void nextTravelIndex()
	{
		// Example with 4 points going forward: index 3 becomes 4, which is past the end; Loops
		// flips the direction to -1 and adds -2, giving 2, while Wraps gives 0.
		currentTravelIndex += travelDirection;

		if (currentTravelIndex >= travelPoints.Count || currentTravelIndex < 0)
		{
			switch (travelEndBehavior)
			{
			case endPointBehavior.None:
				// None switches the component off, so the platform stays at the last node.
				enabled = false;
				break;
			case endPointBehavior.Loops:
				travelDirection *= -1;
				currentTravelIndex += 2 * travelDirection;
				break;
			case endPointBehavior.Wraps:
				if (currentTravelIndex >= travelPoints.Count)
				{
					currentTravelIndex = 0;
				}
				else
				{
					currentTravelIndex = travelPoints.Count - 1;
				}
				break;
			default:
				break;
			}

			// Brings the index back into range in every case; with one point Loops gives -1, which
			// clamps to 0.
			currentTravelIndex = Mathf.Clamp(currentTravelIndex, 0, travelPoints.Count - 1);
		}
	}
	
	public virtual void OnReachNode()
	{
		nextTravelIndex();
		pauseTime.startTimer();
	}
	
	/// <summary>
	/// Each control-on flips moving and stopped; control-off goes back to the starting state.
	/// </summary>
	public virtual void controlOn()
	{
        isMoving = !isMoving;
	}
	
	public virtual void controlOff()
    {
		isMoving = startsOn;
	}

    public void setTravelIndex(int index)
    {
        // Indices outside the list are ignored and the current target stays.
        if (index < 0 || index >= travelPoints.Count)
        {
            return;
        }

        currentTravelIndex = index;
    }

    public PackagedComponent save()
    {
        return new PackagedMovingPlatform(this, currentTravelIndex, travelDirection);
    }

    public bool load(PackagedComponent p)
    {
        // A package of another type is refused with false and changes nothing.
        if (!(p is PackagedMovingPlatform))
        {
            return false;
        }

        var t = (PackagedMovingPlatform)p;

        currentTravelIndex = t.travelIndex;
        travelDirection = t.direction;

        return true;
    }
}

[Serializable]
public class PackagedMovingPlatform : PackagedComponent
{
    public int travelIndex;
    public int direction;

    public PackagedMovingPlatform(SaveableComponent c, int i, int d) : base(c)
    {
        travelIndex = i;
        direction = d;
    }
}
