/*
 * Runs a fire hazard on a timed cycle. After the start delay, Update alternates an active phase
 * and a cooldown phase, or stays active for good when alwaysOn is set. The hitbox, particles and
 * sound run only while the phase is active and the trap is both awake and enabled. awaken, sleep,
 * controlOn and controlOff change those flags and start or stop the effects. While the hitbox is
 * on, anything overlapping it on the allowed layers is damaged on every physics step.
 */
using UnityEngine;
using System.Collections;

public class FireTrap : MonoBehaviour, Controllable {
    public bool isEnabled;
    public bool alwaysOn;
    public Damage damage;
    public Timer startDelay;
    public Timer activeDuration, cooldown;
    public LayerMask layerMask;

    private AudioSource soundEffect;
    private bool isAwake, isActive;
    private Collider2D hitbox;
    private float soundEffectVolume;
    private ParticleSystem[] fireParticles;

    void Awake () {
        hitbox = GetComponent<Collider2D>();
        // The hitbox starts off so nothing takes damage until playParticles turns it on.
        hitbox.enabled = false;
        fireParticles = GetComponentsInChildren<ParticleSystem>();

        soundEffect = GetComponent<AudioSource>();
        // Stored so fadeSoundEffect can restore the volume after fading to zero; 1 is used when
        // there is no AudioSource.
        soundEffectVolume = soundEffect != null ? soundEffect.volume : 1.0f;

        cooldown.initialize();
        startDelay.initialize();
    }

    void Start () {
        startDelay.startTimer();
    }

    void Update () {
        if (startDelay.isActive() && startDelay.time > 0f)
        return;

        // With alwaysOn the trap enters its active phase once and then returns every frame, so it
        // never reaches cooldown.
        if (alwaysOn && !isActive)
        beginActiveDuration();
        else if (alwaysOn)
        return;

        // When the cooldown has run out a new active phase starts; when the active phase has run
        // out the cooldown starts.
        if (!isActive && !cooldown.isActive())
        beginActiveDuration();

        else if (isActive && !activeDuration.isActive())
        beginCooldown();
    }

    private void beginActiveDuration () {
        cooldown.endTimer();
        activeDuration.startTimer();
        isActive = true;

        // The phase still advances while asleep or disabled; only the effects are held back, and
        // awaken or controlOn can start them later.
        if (isAwake && isEnabled)
        playParticles();
    }

    private void beginCooldown () {
        activeDuration.endTimer();
        cooldown.startTimer();   
        isActive = false;

        stopParticles();
    }

    void OnTriggerStay2D (Collider2D incoming) {
        // Check LayerMask first
        if (!layerMask.containsLayer(incoming.gameObject.layer))
        return;

        I_Vulnerable vulnerable = incoming.GetComponent<I_Vulnerable>();

        if (vulnerable != null)
        vulnerable.takeDamage(damage, this.gameObject);
    }

    private void playParticles () {
        hitbox.enabled = true;

        foreach (ParticleSystem ps in fireParticles) {
        ps.Play();
        ps.emissionEnabled(true);
        }

        if (soundEffect != null)
        soundEffect.Play();
    }

    private void stopParticles () {
        hitbox.enabled = false;

        foreach (ParticleSystem ps in fireParticles) {
        ps.emissionEnabled(false);
        }

        if (soundEffect != null)
        StartCoroutine(fadeSoundEffect(0.5f, 0f));
    }

    /// <summary>
    /// Fades at 1/time volume units per second: time 0.5 gives a rate of 2, so volume 1 reaches 0
    /// in half a second. At zero the clip stops and the stored volume is put back for the next
    /// play.
    /// </summary>
    IEnumerator fadeSoundEffect (float time, float vol) {
        vol = Mathf.Clamp01(vol);
        float rate = 1 / time;

        while (soundEffect.volume != vol) {
            soundEffect.volume = Mathf.MoveTowards(soundEffect.volume, vol, rate * Time.deltaTime);
            yield return null;
        }

        if (soundEffect.volume == 0f) {
            soundEffect.Stop();
            soundEffect.volume = soundEffectVolume;
        }
    }

    public void awaken () {
        isAwake = true;

        if (isActive && isEnabled)
        playParticles();
    }

    public void sleep () {
        isAwake = false;
        stopParticles();
    }

    public void controlOn () {
        // This flips isEnabled rather than forcing it on, so a second call turns the trap off.
        isEnabled = !isEnabled;

        if (isEnabled && isActive)
        playParticles();
        else if (!isEnabled)
        stopParticles();
    }

    public void controlOff () {
        isEnabled = false;
        stopParticles();
    }
}
