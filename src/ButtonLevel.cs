/*
 * Drives one level button on the map. Start binds the click handler, fetches the level's shared
 * data by map and level id, and gives that data SetSelect as its SetOpen callback. Each enable
 * replays a pop-in tween: when it starts, the button is painted locked or unlocked with its stars,
 * and when it ends, the button is reselected if its level is open. OnClick sends the chosen ids to
 * the root data and to the select screen.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ButtonLevel : MonoBehaviour
{
    public int _idMap;
    public int _idLevel;
    public bool _isBoss;
    [SerializeField]
    Image imgButton;
    [SerializeField]
    Button btn;
    [SerializeField]
    Text txtLevel;
    [SerializeField]
    Image[] Stars;
    [SerializeField]
    Transform trnStar;

    public SelectLevel.Level level;

    private void Start()
    {
        btn.onClick.AddListener(OnClick);

        level = SelectLevel.SelectLevelData.Instance.GetLevel(_idMap, _idLevel);
        // Lets the shared level data select or deselect this button, as OnEnable's completion
        // callback does with SetOpen(true).
        level.SetOpen = SetSelect;
    }

    public void SetSelect(bool isSelect)
    {
        // Clearing first kills any running pulse, so a second select does not stack two looping
        // tweens.
        SetUnSelect();
        if (!isSelect)
            return;

        level.IsOpen = true;
        // Infinite yoyo: the scale swings between 1 and 1.1 every 0.2 s until SetUnSelect kills
        // it.
        transform.DOScale(1.1f, 0.2f).SetLoops(-1, LoopType.Yoyo);
        SelectLevel.SelectLevelData.Instance.SetSelectButton(this);

    }
    public void SetUnSelect()
    {
        level.IsOpen = false;
        transform.DOKill();
        transform.localScale = Vector3.one;
    }
    private void OnEnable()
    {
        transform.DOKill();
        transform.localScale = Vector3.zero;

        transform.DOScale(1f, 0.5f).SetDelay(0.1f).OnPlay(() =>
        {
            if (level.IsOpen)
            {
                SelectLevel.SelectLevelData.Instance.MoveToSelect(this);
            }

            if (!level.Enable)
            {
                btn.interactable = false;
                trnStar.gameObject.SetActive(false);
                imgButton.sprite = SelectLevelManager.Instance.GetSprite(false);
            }
            else
            {
                trnStar.gameObject.SetActive(true);
                imgButton.sprite = SelectLevelManager.Instance.GetSprite(true);
                btn.interactable = true;
                // Lights the first level.Stars images: with three images and 2 stars, indices 0
                // and 1 get the lit sprite and index 2 the unlit one.
                for (int i = 0; i < Stars.Length; i++)
                {
                    Stars[i].sprite = SelectLevelManager.Instance.GetStar(i < level.Stars);
                }
            }
        }).OnComplete(() =>
         {
             // Reselecting only at completion means SetSelect's DOKill cannot cut the pop-in
             // short.
             if (level.IsOpen)
             {
                 SelectLevel.SelectLevelData.Instance.level = level;
                 level.SetOpen(true);
             }
         });
    }
    public void OnClick()
    {
        SoundManager.instance.PlayAudioButton();

        SelectLevel.SelectLevelData.Instance.root.SelectLevel(_idMap, _idLevel, (string highScore) =>
          {
              SelectLevelManager.Instance.txtHighScore.text = highScore;
          });

        GameManager.rootData.Challenge.current_level = _idLevel;
        SelectLevel.SelectLevelData.Instance.SelectButtonLevel(level);
    }
}
