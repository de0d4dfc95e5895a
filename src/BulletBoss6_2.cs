/*
 * Fires a brief beam: Init activates it and, on its first call only, Show starts a per-frame
 * resize of the collider and line to sizeLine; after 0.2 seconds the object hides and the callback
 * runs.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;

public class BulletBoss6_2 : MonoBehaviour
{
    public LineRenderer lineRenderer;
    public BoxCollider2D coll2D;
    public float sizeLine;

    private bool isAttack;

    private bool isInit;


    public bool IsAttack
    {
        get { return isAttack; }
        // Setting false also deactivates the object; setting true only sets the flag.
        set
        {
            if (!value)
            {
                Hide();
            }

            isAttack = value;
        }
    }



    public void Init(UnityEngine.Events.UnityAction callback)
    {
        // The isInit guard keeps repeated Init calls from adding another per-frame subscription.
        if (!isInit)
        {
            Show();
        }

        IsAttack = true;
        lineRenderer.startColor = lineRenderer.endColor = Color.white;
        sizeLine = 14f;
        this.gameObject.SetActive(true);

        Observable.Timer(System.TimeSpan.FromSeconds(0.2f)).Subscribe(_ =>
        {
            Hide();
            callback();
        });
    }




    private void Show()
    {

        Observable.EveryUpdate().Where(_ => IsAttack).Subscribe(_ =>
        {
            coll2D.size = new Vector2(sizeLine, 0.6f);
            // Offsetting by half the length makes the box span x from -sizeLine to 0, e.g. 14
            // gives -14 to 0, matching the line's second point.
            coll2D.offset = new Vector2(-sizeLine / 2f, 0f);
            lineRenderer.SetPosition(1, new Vector3(-sizeLine, 0));
        }).AddTo(this);
        isInit = true;
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
