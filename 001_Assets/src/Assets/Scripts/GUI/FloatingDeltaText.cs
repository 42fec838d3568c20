/*
 * A pooled floating label for damage, heal or AE amounts. OnSpawn starts a 2-second fade from
 * opaque to transparent and an eased 0-to-10 offset. Show methods set the text and color, and
 * Follow chooses a world point or a transform to track. Each LateUpdate moves the label over the
 * tracked point and raises it by the current offset. When the fade completes, the object goes back
 * to the "FloatingDeltaPanel" pool.
 */
using UnityEngine;
using System.Text;
using DG.Tweening;

public class FloatingDeltaText : GuiBase
{
    private enum FollowType
    {
        none,
        followPosition,
        followTransform
    }

    public tk2dTextMesh textMesh;

    private FollowType mFollowType;
    private Vector3 mWorldPositionToFollow;
    private Transform mTransformToFollow;
    private Vector3 mLocalPosition;
    private Pool mPool;

    private StringBuilder mStringBuilder = new StringBuilder(10);

    private Tween mAlphaTween;
    private Tween mPositionTween;
    
    private float mDuration = 2f;
    
    /// <summary>
    /// Written by the position tween and read in every LateUpdate.
    /// </summary>
    private float mTweenOffset {get; set;}

    public void OnSpawn()
    {
        mLocalPosition = textMesh.transform.localPosition;
        textMesh.transform.localPosition = mLocalPosition;
        textMesh.scale = new Vector3(2, 2, 2);
        mPool = PoolManager.Pools["FloatingDeltaPanel"];

        // Tweens are built on first spawn with auto-kill off, so later spawns of the same pooled
        // object restart them from the start instead of creating new ones.
        if(mAlphaTween == null)
        {
            mAlphaTween = DOTween.ToAlpha(() => textMesh.color, x => textMesh.color = x, 0f, mDuration)
                                     .ChangeStartValue(1f)
                                     .SetAutoKill(false)
                                     .OnComplete(OnTweenComplete);

            mPositionTween = DOTween.To(x => mTweenOffset = x, 0f, 10f, mDuration)
                                    .SetEase(Ease.OutQuad)
                                    .SetAutoKill(false);
        }
        else
        {
            mAlphaTween.Restart(true);
            mPositionTween.Restart(true);
        }
    }


    public void Follow(Vector3 worldPosition)
    {
        mFollowType = FollowType.followPosition;
        mWorldPositionToFollow = worldPosition;
    }

    public void Follow(Transform trans)
    {
        mFollowType = FollowType.followTransform;
        mTransformToFollow = trans;
    }

    /// <summary>
    /// Negative values are shown as their absolute value in the damage color; zero and positive
    /// values use the heal color. For example, -25 shows "25" as damage and 0 shows "0" as heal.
    /// </summary>
    public void ShowDamageAmount(int damage, bool scaleFontSizeBasedOnDamage = false)
    {
        if (damage < 0)
        {
            damage *= -1;
            SetColor(MatchColors.DamageLabel);
        }
        else
        {
            SetColor(MatchColors.HealLabel);
        }

        textMesh.text = damage.ToString();
    }

    /// <summary>
    /// A plus sign is added for values of zero and above, giving "+5" or "+0"; negatives already
    /// carry their minus from ToString, giving "-3".
    /// </summary>
    public void ShowAeAmount(int value)
    {
        SetColor(MatchColors.ReceiveAELabel);

        // Resets the reused builder instead of making a new one for each call.
        mStringBuilder.Length = 0;
        if (value >= 0)
            mStringBuilder.Append("+");

        mStringBuilder.Append(value.ToString());

        textMesh.text = mStringBuilder.ToString();
    }

    public void SetColor(Color color)
    {
        textMesh.color = color;
    }

    /// <summary>
    /// With followPosition or followTransform the position is reset over the target each frame, so
    /// the offset adds to that point. With none, the y offset is added to the previous frame's
    /// position. A null followed transform leaves the label where it was, apart from the offset.
    /// </summary>
    public void LateUpdate()
    {
        switch (mFollowType)
        {
            case FollowType.none:
                break;
            case FollowType.followPosition:
                SetFollowPosition(this, mWorldPositionToFollow);
                break;
            case FollowType.followTransform:
                if (mTransformToFollow != null)
                {
                    SetFollowPosition(this, mTransformToFollow.position);
                }

                break;
        }
        
        transform.SetLocalPositionY(transform.localPosition.y + mTweenOffset);
    }

    /// <summary>
    /// Fired by the alpha tween, so the fade length sets how long the label lives.
    /// </summary>
    private void OnTweenComplete()
    {
        mPool.Despawn(this.gameObject);
    }

    /// <summary>
    /// Tweens have auto-kill off, so they are killed here when the object is really destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mAlphaTween != null)
            mAlphaTween.Kill();

        if (mPositionTween != null)
            mPositionTween.Kill();
    }
}
