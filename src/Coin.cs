using UnityEngine;

/// <summary>
/// A coin dropped by a killed enemy: falls until the player picks it up or it leaves the
/// playfield.
/// </summary>
public class Coin : MonoBehaviour
{
    public float speed = 2f;

    System.Action<int> hide;

    void Awake()
    {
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

    public void Init(Vector3 pos)
    {
        transform.position = pos;
        gameObject.SetActive(true);
    }

    void Update()
    {
        transform.position += Vector3.down * speed * Time.deltaTime;
        if (transform.CheckOut())
            gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag != "Player")
            return;
        GamePlayManager.Instance.AddCoin(1);
        SoundManager.instance.PlaySoundCoin1();
        gameObject.SetActive(false);
    }
}
