using UnityEngine;

/// <summary>
/// Aims an arcing shot: builds a Trajectory2D from Origin, runs guide particles along it, and marks
/// the impact point.
/// </summary>
public class TrajectoryTargeting : ProjectileTargeting
{
    //How gravity affects to projectile over time (same as Physics2D.gravity)
    public float gravity;
    //How fast the projectile moves generally, based on mouse movement
    public Limits velocityLimits;
    //How much mouse movement affects the projectile velocity.
    public float targetingPrecision;
    //The length of the projectile's travel line (Lower is more precise, but less performant).
    public float arcPrecision; 
    //How long of the projectile's collision point is cached before being recalculacted
    public Timer collisionUpdate;

	//A cache of the projectile's calculated trajectory
	private Trajectory2D theTrajectory;
    //A cache of the projectile's graphic representing its final position, found after instantiation
    private Transform endPointGraphic;

    public Trajectory2D Trajectory
    {
        get { return theTrajectory; }
    }

    protected override void Start()
    {
        base.Start();

        initializeTrajectory();
        initializeParticles();

        // Needs theTrajectory, so this must come after initializeTrajectory.
        GameObject graphic = Instantiate(targetingGraphic, theTrajectory.LastImpactPoint, Quaternion.identity);
        endPointGraphic = graphic.transform;

        collisionUpdate.startTimer();
    }

    private void initializeParticles()
    {
        float drawPoint = 0;
        for (int i = 0; i < particleSettings.count; i++)
        {
            // Spreads the particles evenly over [0,1), e.g. count 4 gives 0, 0.25, 0.5, 0.75.
            drawPoint = i / (float)particleSettings.count;
            createParticle(theTrajectory.Lerp(drawPoint), drawPoint);
        }
    }

    private void initializeTrajectory()
    {
        if (mouseControl)
        {
            // Mouse aiming starts at the top speed, otherwise at the lowest.
            theTrajectory = new Trajectory2D(this.Origin, velocityLimits.max, gravity, degToRad(45), arcPrecision, collisionLayers);
        }
        else
        {
            theTrajectory = new Trajectory2D(this.Origin, velocityLimits.min, gravity, degToRad(45), arcPrecision, collisionLayers);
        }
    }

    private void moveParticles(float speed)
    {
        //Move particles, and recalculate their position based on the new spot
        for (int i = 0; i < targetingParticles.Count; i++)
        {
            //Move particle along the line.
            targetingParticles[i].t = (targetingParticles[i].t + speed * Time.deltaTime) % 1;
            targetingParticles[i].particle.position = theTrajectory.Lerp(targetingParticles[i].t);

            //Change particle color via the Gradient.
            targetingParticles[i].setColor(particleSettings.color.Evaluate(targetingParticles[i].t));
        }
    }

    private float getMouseAngle(float velocity)
    {
        Vector2 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        float angle = theTrajectory.angleToHit(mouseWorldPos);

        return angle;
    }

    private float getMouseVelocity()
    {
        // Distance of the mouse from the screen's horizontal centre, scaled to 0 at the centre and
        // 1 at either edge.
        float xScreenDistance = Mathf.Abs(((Camera.main.ScreenToViewportPoint(Input.mousePosition).x - 0.5f) / 0.5f));

        Debug.Log(velocityLimits.Lerp(xScreenDistance));
        return velocityLimits.Lerp(xScreenDistance);
    }

    protected override void Update()
    {
        base.Update();

        // Keeps the arc attached to the moving origin every frame.
        theTrajectory.origin = this.Origin;

        if (mouseControl)
        {
            theTrajectory.velocity = getMouseVelocity();
            theTrajectory.angle = getMouseAngle(velocityLimits.max);
        }

        moveParticles(particleSettings.speed);
    }

    private void FixedUpdate()
    {
        // The impact raycast is throttled to the collisionUpdate period; the end marker only moves
        // on those refreshes.
        if(!collisionUpdate.isActive())
        {
            theTrajectory.findImpactPoint();

            endPointGraphic.position = theTrajectory.LastImpactPoint;
            collisionUpdate.startTimer();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Destroy(endPointGraphic.gameObject);
        // Turns fast falling back on for the player.
        Player.main.CanFastFall = true;
    }
}
