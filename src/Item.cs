/*
 * Power-up pickups that fall down the screen and give the player a bonus on contact.
 * GamePlayManager.InitItem takes one from its pool and calls Init with a bonus id, which sets the
 * bonus type and sprite. Update moves the item down each frame and deactivates it below y -10. A
 * trigger with a Player-tagged collider plays a sound, applies the effect for the bonus type and
 * deactivates the item, and every instance also disables itself when GameManager.hideObject is
 * raised.
 */
using UnityEngine;

public enum TypeBonus
{
    Bullet1,
    Bullet2,
    Bullet3,
    Bullet4,
    Bullet5,
    MaxPower,
    Special,
    Shield,
    Upgrade,
    Pet1,
    Pet2,
}

public class Item : MonoBehaviour
{
    [System.Serializable]
    public struct Settings{
        public TypeBonus TypeBonus;

        [SerializeField]
        Sprite[] SpritesBonus;

        [SerializeField]
        SpriteRenderer SpriteRender;

        [SerializeField]
        Sprite[] SpritesSpecial;

        public void InitItem(int idBonus){
            // idBonus is cast straight to the enum and also indexes SpritesBonus, so the sprite
            // array must follow TypeBonus order.
            this.TypeBonus=(TypeBonus)idBonus;
            if(this.TypeBonus==global::TypeBonus.Special){
                SpriteRender.sprite=SpritesBonus[idBonus];
            }else{
                SpriteRender.sprite=SpritesBonus[idBonus];
            }  
        }
    }

    bool _isMove;

    public Settings _settings;

    public TypeBonus _type;

    System.Action<int> hide;

    private void Awake()
    {
        // The handler is kept in a field so OnDestroy can remove this same delegate from the
        // static event.
        hide = _ =>
        {
            gameObject.SetActive(false);
        };
        GameManager.hideObject += hide;
    }

    void OnDestroy()
    {
        GameManager.hideObject -= hide;
    }

    public virtual void Update()
    {
        // Upgrade items fall at 6 units per second and all others at 1, so at 60 fps an upgrade
        // drops 0.1 units per frame.
        transform.position += Vector3.down * Time.deltaTime * (_settings.TypeBonus == TypeBonus.Upgrade ? 6f : 1f);

        if (transform.position.y < -10)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            if(_settings.TypeBonus == TypeBonus.Upgrade)
            {
                SoundManager.instance.SoundUpgrade();
            }else
            {
                SoundManager.instance.SoundItem();
            }

            switch (_settings.TypeBonus)
            {
                case TypeBonus.Bullet1:
                case TypeBonus.Bullet2:
                case TypeBonus.Bullet3:
                case TypeBonus.Bullet4:
                case TypeBonus.Bullet5:
                    // The current attack is called with false before the new bullet type is set.
                    PlayerController.Instance.GetCharacter().Attack(false);
                    PlayerController.Instance.SetBulletBonus(_settings.TypeBonus);
                    break;
                // MaxPower only plays the pickup sound and hides the item.
                case TypeBonus.MaxPower:
                    break;
                case TypeBonus.Special:
                    PlayerController.Instance._bulletSpecial.Count++;
                    break;
                case TypeBonus.Shield:
                    PlayerController.Instance.SetShieldBonus();
                    break;
                case TypeBonus.Upgrade:
                    PlayerController.Instance._countBullet++;
                    PlayerController.Instance.SetEffectItem();
                    break;
                case TypeBonus.Pet1:
                    PlayerController.Instance.ShowPet(0);
                    break;
                case TypeBonus.Pet2:
                    PlayerController.Instance.ShowPet(1);
                    break;
                default:
                    break;
            }
            Hide();
        }
    }

    public void Init(int idBonus, Vector3 pos)
    {
        _isMove = true;
        // The position is set before activation so the item first appears at pos.
        transform.position = pos;
        gameObject.SetActive(true);

        _settings.InitItem(idBonus);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
