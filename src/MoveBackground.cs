/*
 * Scrolls a background mesh's texture vertically and chooses its material. Awake subscribes to a
 * per-frame update, tied to this component's lifetime, that advances the texture offset. Init(id)
 * picks the material by a 1-based level id and Init() picks one at random, and both reset the
 * offset to zero.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class MoveBackground : MonoBehaviour
{
    [SerializeField]
    Settings _settings;

    [Serializable]
    public class Settings
    {
        public Material[] ArrMaterialBackground;

        public MeshRenderer MeshRendererBackground;

        public void SetBackground(int index)
        {
            // Out-of-range indexes take the nearest material, so level id 0 becomes index -1 and
            // is clamped to 0.
            index = Mathf.Clamp(index, 0, ArrMaterialBackground.Length - 1);
            MeshRendererBackground.material = ArrMaterialBackground[index];
        }
    }

    float delta;
    private void Awake()
    {
        _settings.MeshRendererBackground.sortingOrder = -10;
        Observable.EveryUpdate().Subscribe(_ =>
        {
            // The offset grows by 0.2 per second and wraps back to 0 after about five seconds.
            delta += Time.deltaTime / 5;

            if (delta > 1)
            {
                delta = 0;
            }

            _settings.MeshRendererBackground.material.mainTextureOffset = new Vector2(0, delta);
        }).AddTo(this);

    }

    public void Init(int id)
    {
        _settings.SetBackground(id - 1);
        _settings.MeshRendererBackground.material.mainTextureOffset = new Vector2(0, 0);
    }

    public void Init()
    {  
       // int Random.Range excludes the maximum, so any valid material index can be picked.
       int  index = UnityEngine.Random.Range(0, GamePlayManager.Instance.background._settings.ArrMaterialBackground.Length);
        _settings.SetBackground(index);
        _settings.MeshRendererBackground.material.mainTextureOffset = new Vector2(0, 0);
    }
}
