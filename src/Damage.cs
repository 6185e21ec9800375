/*
 * Holds one hit's data: an integer amount, optional knockback force and source position, hit stun,
 * a flash gradient with its duration, hurt sounds and an on-hit callback that receives a Combatant
 * and this Damage.
 */
using UnityEngine;
using System;

[Serializable]
public class Damage
{
    /// <summary>
    /// Here force, hitStun and flashTime stay 0 and position stays Vector2.zero.
    /// </summary>
    public Damage(int damage)
    {
        this.amount = damage;
    }

    public Damage(int damage, float hitForce, Vector2 sourcePosition)
    {
        this.amount = damage;
        this.force = hitForce;
        this.position = sourcePosition;
    }

    /// <summary>
    /// The hurtSounds array is shared with other rather than copied, so changing its elements
    /// affects both.
    /// </summary>
    public Damage(Damage other)
    {
        this.amount = other.amount;
        this.force = other.force;
        this.position = other.position;
        this.hitStun = other.hitStun;
        this.hurtSounds = other.hurtSounds;
        this.flash = other.flash;
        this.flashTime = other.flashTime;
        this.OnHit = other.OnHit;
    }

    public bool hasSound()
    {
        return (this.hurtSounds != null && this.hurtSounds.Length > 0);
    }

    /// <summary>
    /// Returns false without playing anything when hurtSounds is null or empty; otherwise it plays
    /// every sound on attachedTo and returns true.
    /// </summary>
    public bool playHurtSounds(Transform attachedTo)
    {
        if (this.hasSound() == false)
        {
            return false;
        }

        foreach (SoundEffect sound in this.hurtSounds)
        {
            sound.Play(attachedTo);
        }

        return true;
    }

    public int amount;
    public float force;
    public float hitStun;
    public Vector2 position
    {
        get
        {
            return this.pos;
        }

        set
        {
            this.pos = value;
        }
    }
    public delegate void OnHitEffects(Combatant c, Damage d);

    public OnHitEffects OnHit
    {
        get
        {
            return this.onHit;
        }

        set
        {
            this.onHit = value;
        }
    }
    public SoundEffect[] hurtSounds;
    public Gradient flash;
    public float flashTime;

    private Vector2 pos;
    private OnHitEffects onHit;
}
