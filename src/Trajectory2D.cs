using UnityEngine;

/// <summary>
/// Projectile arc sampled in steps of precision and linecast against collisionLayers to find where
/// it lands.
/// </summary>
public class Trajectory2D {

  public const float MAX_DISTANCE = 12;
  public const float DEFAULT_PRECISION = 0.2f;

  public Vector2 origin;
  public float velocity;
  public float gravity;
  public float angle;

  public LayerMask collisionLayers;

  public float precision;

  private float lastDist;
  private Vector2 lastimpactPoint;

  //constructor
  public Trajectory2D(Vector2 o, float vel, float grav, float a, float p, LayerMask layerMask) {
    origin = o;
    velocity = vel;
    gravity = grav;
    angle = a;

    precision = p;
    collisionLayers = layerMask;

    lastDist = 0;
    lastimpactPoint = Vector2.zero;

    // The impact point and LastDist are computed once when the object is built.
    lastimpactPoint = findImpactPoint();
  }

  //properties
  public float LastDist {
    get {
      return lastDist;
    }
  }

  public Vector2 LastImpactPoint {
    get {
      return lastimpactPoint;
    }
  }

  //return the angle, given a point, velocity, and gravity
  public static float angleToHit(Vector2 dist, float v, float g, float lastAngle) {
    //x component of the distance
    float a = dist.x;
    //y component of the distance
    float b = dist.y;
    //angle to hit the target
    float angle = Mathf.Atan((Mathf.Pow(v, 2) + Mathf.Sqrt(Mathf.Pow(v, 4) - g * (g * Mathf.Pow(a, 2) + 2 * b * Mathf.Pow(v, 2)))) / (g * a));
    // The square root of a negative gives NaN when the target is out of reach at speed v, and the
    // previous angle is kept then. Atan only covers -90° to 90°, so a target on the left adds PI.
    return (float.IsNaN(angle)) ? lastAngle : (a < 0) ? angle + Mathf.PI : angle;
  }

  //convinience version
  public float angleToHit(Vector2 position) {
    Vector2 dist = new Vector2((position.x - origin.x), (lastimpactPoint.y - origin.y));
    return angleToHit(dist, velocity, gravity, angle);
  }


  //trace the path of the trajectory and find the point of impact
  public float findDist(float precision) {
    this.precision = precision;
    lastimpactPoint = findImpactPoint();
    return lastDist;
  }

  public Vector2 findImpactPoint() {

    //use the default precision unless otherwise specified
    if(precision <= 0) {
      // Precision of zero or less falls back to 0.2, and this also overwrites the field.
      precision = DEFAULT_PRECISION;
    }

    lastDist = 0;

    //start at the origin and check to see if there is a collision between each "point," the last position is set as p1
    Vector2 p1, p2;
    for(float t = 0; t <= MAX_DISTANCE; ) {
      //point
      p1 = point(t);
      //increment t
      t += precision;
      p2 = point(t);

      RaycastHit2D hit = Physics2D.Linecast(p1, p2, collisionLayers.value);
      if(hit.collider != null) {
        lastimpactPoint = hit.point;
        // Adds the fraction of the last step before the hit: with precision 0.2 and a hit halfway
        // through the fourth step, lastDist is 0.6 + 0.1 = 0.7.
        lastDist += precision * Mathf.Abs(Vector2.Distance(p1, hit.point) / Vector2.Distance(p1, p2));
        return lastimpactPoint;
      }
      lastDist += precision;
    }

    // If nothing is hit within MAX_DISTANCE, the arc's end point is used.
    lastimpactPoint = point(MAX_DISTANCE);
    return lastimpactPoint;
  }

  //gets the point at lastDist*t
  public Vector2 Lerp(float t) {
    // t from 0 to 1 covers the arc up to the last impact.
    return point(LastDist * t);
  }

  //gets the trajectory's point t seconds into the flight
  public Vector2 point(float t) {
    float x = origin.x + t * (velocity * Mathf.Cos(angle));
    float y = origin.y + t * (velocity * Mathf.Abs(Mathf.Sin(angle))) - gravity * Mathf.Pow(t, 2) / 2;
    return new Vector2(x, y);
  }

}
