using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Points of a path that waves name, read from Resources/Paths/NAME.json.
/// </summary>
public class DataPath : ScriptableObject
{
    public Vector3[] Points;
}

public static class Extensions
{
    public static bool CheckEquals(this StateGamePlay state, params StateGamePlay[] states)
    {
        return states.Contains(state);
    }

    /// <summary>
    /// isSound puts the source on the sound setting (effects), otherwise on the music setting: it
    /// starts muted as the setting is and follows SoundManager.SetAudio afterwards.
    /// </summary>
    public static AudioSource AddAudio(this GameObject go, bool loop, bool isSound)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.loop = loop;
        source.mute = !(isSound ? SoundManager.stateSound : SoundManager.stateMusic);
        UnityAction<bool> follow = value =>
        {
            if (source)
            {
                source.mute = !value;
            }
        };
        if (isSound)
        {
            SoundManager.actionSound += follow;
        }
        else
        {
            SoundManager.actionMusic += follow;
        }
        return source;
    }

    public static void PlayAudio(this AudioSource source, AudioClip clip, float volume)
    {
        source.clip = clip;
        source.volume = volume;
        source.Play();
    }

    /// <summary>
    /// True outside the visible playfield: x in [-3.5, 3.5], y in [-6, 6].
    /// </summary>
    public static bool CheckOut(this Transform transform)
    {
        Vector3 pos = transform.position;
        return pos.x < -3.5f || pos.x > 3.5f || pos.y < -6f || pos.y > 6f;
    }

    /// <summary>
    /// Puts the transform at the path's first point and moves it along the path at speed units
    /// per second.
    /// </summary>
    public static Tweener MovePath(this Transform transform, float speed, string namePath, int loops)
    {
        Vector3[] points = Resources.Load<DataPath>("Paths/" + namePath).Points;
        float length = 0;
        for (int i = 1; i < points.Length; i++)
        {
            length += Vector3.Distance(points[i - 1], points[i]);
        }
        transform.position = points[0];
        return transform.DOPath(points, length / speed).SetEase(Ease.Linear).SetLoops(loops, LoopType.Restart);
    }
}
