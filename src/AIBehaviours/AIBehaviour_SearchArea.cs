/*
 * Searches the area around a reported point by visiting that point and nearby points of interest,
 * scanning each with the head. sendInfo must supply the starting point before OnEnter. OnEnter
 * then gathers search points: the starting point first, followed by the bounds of every collider
 * found by a box cast of searchArea offset by that point. OnFixedUpdate runs to the current point
 * and, once close enough, starts a two-point look scan lasting singleSearch. OnUpdate plays that
 * scan and, when it ends, picks a random different point. The state ends when duration expires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AIBehaviours
{
	public class AIBehaviour_SearchArea : AIStateBehaviour<GuardAI>
	{
		public Bounds searchArea;
		public Timer duration;
		public Timer singleSearch;
		public AnimationCurve searchCurve;

		private Vector3 firstSearch;
		private Transform lookScanTarget;
		private Transform scanPoint1;
		private Transform scanPoint2;
		private List<Bounds> searchPoints;
		private AI_LookScan currentSearch;
		private int searchIndex;
		private bool search;
		private int POImask = 1785856;

		private bool exitConditions()
		{
			if(!duration.isActive () || searchPoints.Count < 1) {
				AI.Brain.removeState ();
				return true;
			}
			return false;
		}

		public override void sendInfo<T> (T info)
		{
			if (info is Transform) {
				Transform t = info as Transform;
				firstSearch = t.position;
			} else if (info is GameObject) {
				GameObject g = info as GameObject;
				firstSearch = g.transform.position;
			} else if (info is Component) {
				Component c = info as Component;
				firstSearch = c.transform.position;
			} else {
				base.sendInfo<T> (info);
			}
		}
			
		public override void OnEnter ()
		{
			AI.CanDetectThreat = true;
			AI.CanBeAlerted = false;
			AI.EnGarde = false;
			AI.CheckPathing = true;
			AI.Speed = AI.RunSpeed;
			AI.resetFacing ();
			searchPoints = findSearchPoints ();
			searchIndex = 0;
			search = false;
			lookScanTarget = new GameObject ().transform;
			duration.startTimer ();
		}

		public override void OnExit ()
		{
			search = false;
			searchPoints.Clear ();
			currentSearch = null;
			AI.resetFacing ();
			if (lookScanTarget != null) {
				Destroy (lookScanTarget.gameObject);
			}
			if (scanPoint1 != null) {
				Destroy (scanPoint1.gameObject);
			}
			if (scanPoint2 != null) {
				Destroy (scanPoint2.gameObject);
			}
		}

		public override void OnUpdate ()
		{
			if(exitConditions()) {
				return;
			}
			// If finished with a look scan, go to the next one.
			if(search) {
				if (!singleSearch.isActive ()) {
					searchIndex = getNextSearch ();
					AI.resetFacing ();
					AI.faceTowards (MoveTarget);
					search = false;
				} else {
					lookScanTarget.position = currentSearch.UpdatePosition ();
					AI.lockFacingTo (lookScanTarget);
				}
			}
		}

		public override void OnFixedUpdate ()
		{
			if(!inMovementRange (MoveTarget) && AI.HasSafePath) {
				AI.moveTowards (MoveTarget);
			} else if (!search) {
				AI.standStill ();
				search = true;
				currentSearch = createLookScan (searchPoints [searchIndex]);
				singleSearch.startTimer ();
			} else {
				AI.standStill ();
			}
		}

		private bool inMovementRange(Vector3 point)
		{
			Vector3 diff = AI.transform.position - point;
			float absx = Mathf.Abs (diff.x);
			float absy = Mathf.Abs (diff.y);
			// A point counts as reached when the horizontal gap is no larger than the vertical one
			// or is within 0.125 units; a point 1 unit across and 3 up is already reached.
			return absx <= absy || absx <= 0.125f;
		}

		private int getNextSearch()
		{
			int next = 0;
			// With a single point the index stays 0, which also keeps the retry below from
			// recursing forever.
			if(searchPoints.Count <= 1) {
				return next;
			}
			// The integer Random.Range excludes its upper bound, so every valid index can come up;
			// drawing the current index again triggers a retry.
			next = UnityEngine.Random.Range (0, searchPoints.Count);	
			if(next == searchIndex) {
				return getNextSearch ();
			}
			return next;
		}

		private List<Bounds> findSearchPoints()
		{
			RaycastHit2D[] raycasts = Physics2D.BoxCastAll (firstSearch + searchArea.center, searchArea.size, 0, Vector2.zero, 0, POImask);
			List<Bounds> newSearchPoints = new List<Bounds> (raycasts.Length + 1);
			newSearchPoints.Add (new Bounds (firstSearch, Vector3.one));
			foreach (var ray in raycasts)
			{
				newSearchPoints.Add (ray.collider.bounds);
			}
			return newSearchPoints;
		}

		private AI_LookScan createLookScan(Bounds bounds)
		{
			// Earlier scan points are destroyed before new ones are made, so at most one pair
			// exists at a time.
			if (scanPoint1 != null) {
				Destroy (scanPoint1.gameObject);
			}
			if (scanPoint2 != null) {
				Destroy (scanPoint2.gameObject);
			}
			float mid = AI.actor.Head.position.y;
			// Both scan points sit on the bounds' centre x, and neither goes below head height;
			// with head y 2 and bounds from 0 to 5, the scan runs between y 5 and y 2.
			Vector2 point1 = new Vector2 (bounds.center.x, Mathf.Max(mid, bounds.max.y));
			Vector2 point2 = new Vector2 (bounds.center.x, Mathf.Max(mid, bounds.min.y));
			scanPoint1 = Utils.newTransform (point1);
			scanPoint2 = Utils.newTransform (point2);
			AI_LookScan.LookScanPoint lookScanPoint1 = new AI_LookScan.LookScanPoint (scanPoint1, singleSearch.time, searchCurve);
			AI_LookScan.LookScanPoint lookScanPoint2 = new AI_LookScan.LookScanPoint (scanPoint2, singleSearch.time, searchCurve);
			return new AI_LookScan (new AI_LookScan.LookScanPoint[] { lookScanPoint1, lookScanPoint2 });
		}

		private Vector3 MoveTarget
		{
			get { return searchPoints [searchIndex].center; }
		}
}
}
