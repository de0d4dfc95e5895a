using UnityEngine;

/// <summary>
/// One screen of the game; GameManager keeps one active at a time and calls Init when it shows it.
/// </summary>
public class SceneGame : MonoBehaviour
{
    public StateScene _state;

    public virtual void Init()
    {
    }
}
