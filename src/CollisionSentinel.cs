/*
 * Forwards chosen 2D physics and trigger events from this object to the behaviours listed in
 * notified. Each kind of event can be turned on or off separately, per category. The message uses
 * the same Unity event name, and its argument is the original collision or collider.
 */
using System;
using UnityEngine;

public class CollisionSentinel : MonoBehaviour
{
    public MonoBehaviour[] notified;
    public NotificationOptions triggerCollisions;
    public NotificationOptions physicsCollisions;

    [Serializable]
    public struct NotificationOptions
    {
        public bool enabled;
        public bool enter;
        public bool exit;
        public bool stay;
    }

    void OnCollisionEnter2D(Collision2D c)
    {
        // An event is forwarded only when both its category flag and its event flag are set.
        if (physicsCollisions.enabled && physicsCollisions.enter) { notifyAll("OnCollisionEnter2D",c); }
    }

    void OnCollisionExit2D(Collision2D c)
    {
        if (physicsCollisions.enabled && physicsCollisions.exit) { notifyAll("OnCollisionExit2D",c); }
    }

    void OnCollisionStay2D(Collision2D c)
    {
        if (physicsCollisions.enabled && physicsCollisions.stay) { notifyAll("OnCollisionStay2D",c); }
    }

    void OnTriggerEnter2D(Collider2D c)
    {
        if (triggerCollisions.enabled && triggerCollisions.enter) { notifyAll("OnTriggerEnter2D",c); }
    }

    void OnTriggerExit2D(Collider2D c)
    {
        if (triggerCollisions.enabled && triggerCollisions.exit) { notifyAll("OnTriggerExit2D",c); }
    }

    void OnTriggerStay2D(Collider2D c)
    {
        if (triggerCollisions.enabled && triggerCollisions.stay) { notifyAll("OnTriggerStay2D",c); }
    }

    void notifyAll(string message,object c)
    {
        foreach(MonoBehaviour m in notified){
            // SendMessage goes to every MonoBehaviour on the target's GameObject that has a method
            // with this name, not only to the listed component; by default Unity logs an error
            // when no method receives it.
            m.SendMessage(message,c);
        }
    }
}
