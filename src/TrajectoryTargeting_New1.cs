using UnityEngine;

/// <summary>
/// A variant that aims at the mouse: angle points straight at the cursor and speed scales with
/// horizontal distance.
/// </summary>
public class TrajectoryTargeting_New1 : ProjectileTargeting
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

    protected override void Start()
    {
        base.Start();

        initializeTrajectory();
        initializeParticles();

        GameObject graphic = Instantiate(targetingGraphic, theTrajectory.LastImpactPoint, Quaternion.identity);
        endPointGraphic = graphic.transform;

        collisionUpdate.startTimer();
    }

    private void initializeParticles()
    {
        float drawPoint = 0;
        for (int i = 0; i < particleSettings.count; i++)
        {
            drawPoint = i / (float)particleSettings.count;
            createParticle(theTrajectory.Lerp(drawPoint), drawPoint);
        }
    }

    private void initializeTrajectory()
    {
        // Fixed starting speed of 3, not taken from velocityLimits.
        theTrajectory = new Trajectory2D(this.Origin, 3, gravity, degToRad(45), arcPrecision, collisionLayers);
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

    protected override void Update()
    {
        base.Update();
        
        theTrajectory.origin = this.Origin;
        // Moved every frame to the last cached impact, which is refreshed only in FixedUpdate.
        endPointGraphic.position = theTrajectory.LastImpactPoint;
        
        if (mouseControl)
        {
            Vector2 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Atan2 gives radians, the same unit as degToRad(45) used at construction.
            theTrajectory.angle = Mathf.Atan2(mouseWorldPos.y - Origin.y, mouseWorldPos.x - Origin.x);

            // Speed grows with horizontal distance to the cursor times targetingPrecision, clamped
            // to velocityLimits.
            theTrajectory.velocity = velocityLimits.getClamped(Utils.getAbsXDist(Origin, mouseWorldPos) * targetingPrecision);
        }

        moveParticles(particleSettings.speed);
    }

    void FixedUpdate()
    {
        if (!collisionUpdate.isActive())
        {
            theTrajectory.findImpactPoint();
            collisionUpdate.startTimer();
        }
    }
}
