// The guard jobs' level pieces: what a scene and its guard prefabs would hold, built in code on the
// engine stand-in. Fields a scene would fill are set through Scene.Set.
using System.Collections.Generic;
using UnityEngine;
using AIBehaviours;

public static partial class Scene
{
    /// <summary>The guard prefab's chase, lost-threat and alert settings: a chase range, a wait at the last
    /// seen spot, and the alert states (0: turn to a heard sound, 1: search the area).</summary>
    public static GuardAI Alert(this GuardAI guard, float chaseRange = 8f)
    {
        guard.threatDetectedState.Set("minChaseDistance", new Bounds(Vector3.zero, new Vector3(1f, 2f, 1f)))
            .Set("maxChaseDistance", new Bounds(Vector3.zero, new Vector3(chaseRange * 2f, 4f, 1f))).Set("startDelay", new Timer(0.2f));
        foreach (AIBehaviour_LostThreat lost in guard.GetComponents<AIBehaviour_LostThreat>())
            lost.Set("waitTime", new Timer(1f)).Set("runToDistance", 0.5f);
        var heard = guard.gameObject.AddComponent<AIBehaviour_HeardSound>();
        heard.waitTime = new Timer(1f);
        var search = guard.gameObject.AddComponent<AIBehaviour_SearchArea>();
        search.searchArea = new Bounds(Vector3.zero, new Vector3(8f, 4f, 1f));
        search.duration = new Timer(3f);
        search.singleSearch = new Timer(0.5f);
        search.searchCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        guard.alertStates = new CharacterState[] { heard, search };
        return guard;
    }

    /// <summary>A guard that holds a post (AIBehaviour_Guard), facing the given way.</summary>
    public static GuardAI PostGuard(Vector3 at, float facing)
    {
        GuardAI guard = Guard(at);
        guard.faceDirection(facing);
        guard.defaultState = guard.gameObject.AddComponent<AIBehaviour_Guard>();
        return guard.Alert();
    }

    /// <summary>Look-scan points (a transform each) the guard eases between, one second apart.</summary>
    public static AI_LookScan LookScan(params Vector3[] points)
    {
        var scan = new AI_LookScan.LookScanPoint[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            GameObject p = Make("LookPoint" + i, points[i]);
            p.SetActive(true);
            scan[i] = new AI_LookScan.LookScanPoint(p.transform, 1f, new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
        }
        return new AI_LookScan(scan);
    }

    /// <summary>A flying guard: no gravity, patrols between points in the air.</summary>
    public static GuardAI_Flying FlyingGuard(Vector3 at, params Vector3[] patrol)
    {
        GameObject go = Body("FlyingGuard", at, "NPC", "Attack");
        go.GetComponent<Rigidbody2D>().gravityScale = 0f;
        GuardAI_Flying guard = go.AddComponent<GuardAI_Flying>();
        Character(guard, 3f, 2, Attack(1, "Attack", 1f, 1f));
        guard.dartDuration = new Timer(0.3f);
        guard.dartCooldown = new Timer(1f);
        GuardStates(guard, patrol, true);
        go.SetActive(true);
        return guard;
    }

    /// <summary>A guard that runs from the player and calls the guards around for help.</summary>
    public static GuardAI Coward(Vector3 at, params Vector3[] patrol)
    {
        GuardAI guard = Guard(at, patrol);
        var help = guard.gameObject.AddComponent<AIBehaviour_RunForHelp>();
        help.fleeDistance = 5f;
        help.callForHelpRadius = 10f;
        help.callForHelpAudio = new SoundEffect { name = "help", soundEffectClips = new[] { AudioClip.Create("help", 4410, 1, 44100, false) } };
        help.frequency = new Timer(0.5f);
        help.duration = new Timer(2f);
        help.startDelay = new Timer(0.1f);
        guard.threatDetectedState = help;
        return guard;
    }

    /// <summary>A guard that flees fleeDistance away from the player when it sees it.</summary>
    public static GuardAI Runaway(Vector3 at, float fleeDistance, params Vector3[] patrol)
    {
        GuardAI guard = Guard(at, patrol);
        var flee = guard.gameObject.AddComponent<AIBehaviour_Flee>();
        flee.fleeDistance = fleeDistance;
        flee.duration = new Timer(0f);
        guard.threatDetectedState = flee;
        return guard;
    }

    /// <summary>Makes one of a character's sounds (by SoundKit name) a noise guards can hear.</summary>
    public static SoundEffect Noisy(Character c, string sound, float radius, float level, Vector3 offset)
    {
        foreach (SoundEffect s in c.actor.GetComponent<SoundKit>().Get<SoundEffect[]>("library"))
            if (s.name == sound) { s.alertRadius = radius; s.alertLevel = level; s.offset = offset; return s; }
        return null;
    }

    /// <summary>A cloud of smoke: a trigger on the Smoke layer that blocks sight.</summary>
    public static GameObject Smoke(Vector3 at, float w, float h)
    {
        GameObject go = Make("Smoke", at, null, "Smoke");
        Box(go, w, h, true);
        go.SetActive(true);
        return go;
    }

    /// <summary>A hiding spot (bush, doorway) a stealthed character can step into.</summary>
    public static HidingSpot HidingSpot(Vector3 at, float w, float h)
    {
        GameObject go = Make("HidingSpot", at, null, "HidingSpots");
        Box(go, w, h, true);
        HidingSpot spot = go.AddComponent<HidingSpot>();
        go.SetActive(true);
        return spot;
    }

    /// <summary>A place to hide inside (barrel, closet): darkens whoever enters.</summary>
    public static HideInside HideInside(Vector3 at, float w, float h)
    {
        GameObject go = Make("HideInside", at, null, "HidingSpots");
        Box(go, w, h, true);
        HideInside hide = go.AddComponent<HideInside>();
        hide.colorFadeTime = 0.2f;
        go.SetActive(true);
        return hide;
    }

    /// <summary>Foreground (a wall with sprite tiles) that fades to alpha while the player is behind it.</summary>
    public static SeeBehind Foreground(Vector3 at, float w, float h, float alpha, bool oneShot = false)
    {
        GameObject go = Make("Foreground", at);
        Box(go, w, h, true);
        for (int i = 0; i < 2; i++) Make("Tile" + i, new Vector3(i - 0.5f, 0f, 0f), go.transform).AddComponent<SpriteRenderer>();
        SeeBehind see = go.AddComponent<SeeBehind>();
        see.alpha = alpha;
        see.fadeTime = 0.2f;
        see.oneShot = oneShot;
        go.SetActive(true);
        return see;
    }

    /// <summary>A barrier that stays until every listed guard dies (DeathPartner, a sentinel on each guard).</summary>
    public static DeathPartner Barrier(Vector3 at, params GuardAI[] guards)
    {
        GameObject go = Make("Barrier", at, null, "Ground");
        Box(go, 1f, 4f);
        var sentinels = new List<DeathSentinel>();
        foreach (GuardAI g in guards) sentinels.Add(g.gameObject.AddComponent<DeathSentinel>());
        DeathPartner partner = go.AddComponent<DeathPartner>();
        partner.sentinels = sentinels;
        go.SetActive(true);
        return partner;
    }

    /// <summary>A wall (Controllable) that disappears when the given guard dies (DeathController on the guard).</summary>
    public static DisappearingWall WallOpenedBy(GuardAI guard, Vector3 at)
    {
        GameObject go = Make("Wall", at, null, "Ground");
        Box(go, 1f, 4f);
        DisappearingWall wall = go.AddComponent<DisappearingWall>();
        go.SetActive(true);
        guard.gameObject.AddComponent<DeathController>().controlledObjects = new[] { go };
        return wall;
    }

    /// <summary>A trigger zone whose enter and exit are forwarded to the given behaviours (CollisionSentinel).</summary>
    public static CollisionSentinel Sentinel(Vector3 at, float w, float h, params MonoBehaviour[] notified)
    {
        GameObject go = Make("Sentinel", at);
        Box(go, w, h, true);
        CollisionSentinel sentinel = go.AddComponent<CollisionSentinel>();
        sentinel.notified = notified;
        sentinel.triggerCollisions = new CollisionSentinel.NotificationOptions { enabled = true, enter = true, exit = true };
        go.SetActive(true);
        return sentinel;
    }

    /// <summary>Something (a lantern, a wisp) that follows a target at its own speed on each axis.</summary>
    public static TargetSeeker Follower(Vector3 at, Transform target, Vector2 speed)
    {
        GameObject go = Make("Follower", at);
        TargetSeeker seeker = go.AddComponent<TargetSeeker>();
        seeker.target = target;
        seeker.speed = speed;
        go.SetActive(true);
        return seeker;
    }
}
