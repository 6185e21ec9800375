/*
 * Serializable inspector data for one patrol stop: where to go, how long to wait and an optional
 * look scan.
 */
using System;
using UnityEngine;

namespace AIBehaviours
{
    [Serializable]
    public class AIPatrolPoint
    {
        
        // Inspector
        public Transform point;
        public float waitTime;
        public AI_LookScan lookScan;


        public AIPatrolPoint() { }

    }
}
