/*
 * Pet bullet whose speed, sprite and damage come from InfoBulletPets, looked up by pet type.
 * Setting TypePet applies the speed and sprite, and Init then sets position, damage and scale.
 * Pet2 bullets grow to three times their size over two seconds. When a Pet2 bullet hits an Enemy,
 * it also spawns the freeze effect from GamePlayManager's pool.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class BulletPet : Bullet
{
    [Serializable]
    public struct InfoBulletPet
    {
        public float Speed;
        public float Damage;
        public Sprite Sprite;
        [SerializeField]
        public TypeAttackPet TypeAttackPet;
    }
    TypePet typePet;

    public InfoBulletPet[] InfoBulletPets;

    public InfoBulletPet InfoBullet
    {
        get
        {
            // InfoBulletPets needs an entry at the integer value of every TypePet in use.
            return InfoBulletPets[(int)TypePet];
        }
    }

    public TypePet TypePet
    {
        get
        {
            return typePet;
        }
        set
        {
            typePet = value;
            _speed = InfoBullet.Speed;
            SpriteRender.sprite = InfoBullet.Sprite;
        }
    }

    public override void OnHit(Transform trn = null)
    {
        // A Pet2 bullet that hits nothing, or hits something without an Enemy component, returns
        // before base.OnHit and so keeps flying.
        if (typePet == TypePet.Pet2 && !trn)
            return;
        if (typePet == TypePet.Pet2)
        {
            if (!trn.GetComponent<Enemy>())
                return;
            GamePlayManager.Instance.poolBulletPet2.Spawn().Init(trn);
            SoundManager.instance.PlaySoundIceBlock();
        }
        
        base.OnHit();
    }

    public void Init(TypePet typeBullet, Vector3 pos)
    {
        this.transform.position = pos;
        _isEnable = true;
        TypePet = typeBullet;
        // Stops any scale tween left from the bullet's last use before the scale is reset to one.
        transform.DOKill();
        transform.localScale = Vector3.one;
        _damage = InfoBullet.Damage;
        if (typeBullet == TypePet.Pet2)
        {
            transform.DOScale(3, 2f);
        }
        gameObject.SetActive(true);
    }
   
}
