/*
 * Shows a death particle burst at a position, tinted with the given colour, and hides it again
 * after 1.5 seconds.
 */
using UnityEngine;
using UniRx;
using System;

public class EnemyEffectDie : MonoBehaviour
{
    public ParticleSystem particle;
    public void Init(Vector2 pos, Color _color)
    {
        transform.position = pos;
        ParticleSystem.MainModule main = particle.main;
        main.startColor = new ParticleSystem.MinMaxGradient(_color);
        gameObject.SetActive(true);
        // The timer is not bound to the object's lifetime; it deactivates the object after 1.5
        // seconds regardless.
        Observable.Timer(TimeSpan.FromSeconds(1.5f)).Subscribe(_ =>
        {
            gameObject.SetActive(false);
        });
    }
}
