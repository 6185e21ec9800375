/*
 * Produces a look-at position that sweeps through scanPoints in a loop. It eases from the point
 * just left toward the next point over that next point's time, shaped by the next point's curve. A
 * queue holds the points in rotating order: its head is the target, and start is the point being
 * left. CycleCount tracks how many times the sweep leaves the first point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AIBehaviours {

    [Serializable]
    public class AI_LookScan
    {
        [Serializable]
        public class LookScanPoint {

            public Transform point;
            public float time;
            public AnimationCurve curve;



            public LookScanPoint(Transform p, float t, AnimationCurve c) {

                point = p;
                time = t;
                curve = c;
            }
        }



        public LookScanPoint[] scanPoints;

        Queue<LookScanPoint> queue;
        LookScanPoint start;

        Timer timer = new Timer(0f);
        /// <summary>
        /// This starts at -1 because the first update leaves scanPoints[0] and raises the count to
        /// 0. The next return to that point makes it 1, one full loop.
        /// </summary>
        int cycleCount = -1;




        public AI_LookScan(LookScanPoint[] points) {

            scanPoints = points;
            initialize();
        }


        public void initialize(int startIndex = 0) {

            if (scanPoints.Length > 0) {
                queue = new Queue<LookScanPoint>(scanPoints);
                // Rotated so the first update starts from scanPoints[startIndex].
                for (int i = 0; i < startIndex; i++) queue.Enqueue(queue.Dequeue());
                start = scanPoints[startIndex];
            }
            timer = new Timer(0f);
            resetCycleCount();
        }

        public void resetCycleCount() {

            cycleCount = -1;
        }


        public bool isEmpty() { return scanPoints.Length < 1; }
        
        public Vector3 UpdatePosition() {

            // With no points, the queue was never built, so the method returns zero before
            // touching it.
            if (isEmpty()) return Vector3.zero;

            if (!timer.isActive()) {

                // When the timer runs out, the head moves to the back and becomes start, and the
                // new head is the target. With p0, p1, p2, the first update eases from p0 to p1.
                start = queue.Dequeue();
                queue.Enqueue(start);

                if (start == scanPoints[0]) cycleCount++;
                
                timer.startTimer(target.time);
            }

            // A single point gives a fixed position with no blending.
            if (scanPoints.Length <= 1) return scanPoints[0].point.position;

            // The target's curve turns the timer's relative time into the blend factor between
            // start and target.
            return Vector3.Lerp(start.point.position, target.point.position, target.curve.Evaluate(timer.getRelativeTime()));
        }



        public int CycleCount { get { return cycleCount; } }
        LookScanPoint target { get { return queue.Peek(); } }
    }
}
