/*
 * Plays a burst of flying icons for experience or for gold. Each call plays a sound once, destroys
 * the active copies from earlier calls, then spawns count clones of a hidden template sprite. The
 * clones scatter around a start point and then fly to an end point. The two Set methods differ
 * only in the parent and template they use. Copies are spawned 0.05 s apart, yet all leave for the
 * end point together.
 */
using DG.Tweening;
using UnityEngine;

public class GotExpAnimWnd : BaseWindow
{
    private Transform mAnimExpParent;
    private UISprite mSpriteExpControl;
    private Transform mAnimGoldParent;
    private UISprite mSpriteGoldControl;
    private AudioClip auidoClipMoney;

    public GotExpAnimWnd()
    {
    }

    private void Awake()
    {
        mAnimExpParent = transform.Find("AnimExpParent");
        mSpriteExpControl = transform.GetComponent<UISprite>("AnimExpParent/SpriteControl");
        // The template stays inactive; the clearing loops skip inactive children, so the template
        // survives while the active clones are destroyed.
        NGUITools.SetActive(mSpriteExpControl.gameObject, false);

        mAnimGoldParent = transform.Find("AnimGoldParent");
        mSpriteGoldControl = transform.GetComponent<UISprite>("AnimGoldParent/SpriteControl");
        NGUITools.SetActive(mSpriteGoldControl.gameObject, false);

        auidoClipMoney = Resources.Load<AudioClip>("gotmoney");
    }

    public void ClossAllAnim()
    {
    }

    public void SetAnimExpPosition(Vector3 nguiPosBegin, Vector3 nguiPosEnd, int count)
    {
        Debug.Log("nguiPosBegin=" + nguiPosBegin + " nguiPosEnd=" + nguiPosEnd + " UICamera.currentCamera.WorldToScreenPoint(pos)=" + UICamera.mainCamera.WorldToScreenPoint(nguiPosBegin));

        NGUITools.PlaySound(auidoClipMoney);

        // Iterates from the last child down, removing only active children so the hidden template
        // is kept.
        for (int i = mAnimExpParent.childCount - 1; i >= 0; i--)
        {
            Transform child = mAnimExpParent.GetChild(i);
            if (child && child.gameObject.activeSelf)
            {
                NGUITools.Destroy(child.gameObject);
            }
        }

        float createTime = 0f;
        for (int i = 0; i < count; i++)
        {
            // startTime copies createTime so that each closure keeps its own offset; capturing
            // createTime directly would give every copy its final value.
            float startTime = createTime;
            DOVirtual.DelayedCall(createTime, () =>
            {
                GameObject itemControl = NGUITools.AddChild(mAnimExpParent.gameObject, mSpriteExpControl.gameObject);
                NGUITools.SetActive(itemControl, true);
                itemControl.transform.position = nguiPosBegin;
                // The scatter target is the start point moved up to 100 pixels in screen x and y;
                // integer Random.Range gives -100 to 99. The result is converted back to world
                // space.
                Vector3 toPosition = UICamera.mainCamera.ScreenToWorldPoint(UICamera.mainCamera.WorldToScreenPoint(nguiPosBegin) + new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), 0));
                UISprite sprite = itemControl.GetComponent<UISprite>();
                sprite.alpha = 0;
                DOVirtual.Float(0, 1, 0.5f, (value) =>
                {
                    sprite.alpha = value;
                    // Lerps from the current position toward toPosition and lands on it exactly
                    // when value reaches 1.
                    itemControl.transform.position = Vector3.Lerp(itemControl.transform.position, toPosition, value);
                }).OnComplete(() =>
                {
                    // Waiting 1 minus startTime lines up the departures. Copy i scatters from
                    // 0.05i s to 0.05i + 0.5 s and then waits 1 - 0.05i s, so every copy starts
                    // moving at 1.5 s.
                    DOVirtual.DelayedCall(1f - startTime, () =>
                    {
                        itemControl.transform.DOMove(nguiPosEnd, 0.5f).OnComplete(() =>
                        {
                            // The copy is hidden by alpha, not destroyed, and stays active until
                            // the next call's clearing loop removes it.
                            sprite.alpha = 0;
                        }).SetEase(Ease.OutCirc);
                    }, true);
                }).SetEase(Ease.OutCirc);
            }, true);
            createTime += 0.05f;
        }
    }

    public void SetAnimGoldPosition(Vector3 nguiPosBegin, Vector3 nguiPosEnd, int count)
    {
        // Same flow as SetAnimExpPosition, using the gold parent and the gold template.
        NGUITools.PlaySound(auidoClipMoney);

        for (int i = mAnimGoldParent.childCount - 1; i >= 0; i--)
        {
            Transform child = mAnimGoldParent.GetChild(i);
            if (child && child.gameObject.activeSelf)
            {
                NGUITools.Destroy(child.gameObject);
            }
        }

        float createTime = 0f;
        for (int i = 0; i < count; i++)
        {
            float startTime = createTime;
            DOVirtual.DelayedCall(createTime, () =>
            {
                GameObject itemControl = NGUITools.AddChild(mAnimGoldParent.gameObject, mSpriteGoldControl.gameObject);
                NGUITools.SetActive(itemControl, true);
                itemControl.transform.position = nguiPosBegin;
                Vector3 toPosition = UICamera.mainCamera.ScreenToWorldPoint(UICamera.mainCamera.WorldToScreenPoint(nguiPosBegin) + new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), 0));
                UISprite sprite = itemControl.GetComponent<UISprite>();
                sprite.alpha = 0;
                DOVirtual.Float(0, 1, 0.5f, (value) =>
                {
                    sprite.alpha = value;
                    itemControl.transform.position = Vector3.Lerp(itemControl.transform.position, toPosition, value);
                }).OnComplete(() =>
                {
                    DOVirtual.DelayedCall(1f - startTime, () =>
                    {
                        itemControl.transform.DOMove(nguiPosEnd, 0.5f).OnComplete(() =>
                        {
                            sprite.alpha = 0;
                        }).SetEase(Ease.OutCirc);
                    }, true);
                }).SetEase(Ease.OutCirc);
            }, true);
            createTime += 0.05f;
        }
    }

    private void Start()
    {

    }
}
