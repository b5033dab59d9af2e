/*
 * Plays game audio through two AudioSource components: one for one-shot effects and one looping
 * source for the engine. Both are created on first use. Player sets the engine clip and pitch and
 * starts or stops it, while coins and crashes play effects.
 */
using UnityEngine;

public class AudioManager : FSoundManager
{
    private static AudioSource fxSoundSource;
    private static AudioSource motorSoundSource;

    /// <summary>
    /// Creates both sources together, so a null check on either one covers both.
    /// </summary>
    static void Setup()
    {
        motorSoundSource = gameObject.AddComponent<AudioSource>();
        motorSoundSource.loop = true;

        fxSoundSource = gameObject.AddComponent<AudioSource>();
    }

    public static void PlayOneShot(AudioClip clip)
    {
        if (fxSoundSource == null)
        {
            Setup();
        }

        fxSoundSource.PlayOneShot(clip);
    }

    public static void MotorClip(AudioClip clip)
    {
        if (motorSoundSource == null)
        {
            Setup();
        }
        
        motorSoundSource.clip = clip;
    }

    public static void MotorPitch(float pitch)
    {
        if (motorSoundSource == null)
        {
            Setup();
        }

        motorSoundSource.pitch = pitch;
    }

    /// <summary>
    /// Unlike the other methods, this does not call Setup, so PlayOneShot, MotorClip or MotorPitch
    /// must have run first.
    /// </summary>
    public static void EnsurePlayMotor(bool cond)
    {
        if (cond && !motorSoundSource.isPlaying)
        {
            motorSoundSource.Play();
        }

        if (!cond && motorSoundSource.isPlaying)
        {
            motorSoundSource.Stop();
        }
    }
}
