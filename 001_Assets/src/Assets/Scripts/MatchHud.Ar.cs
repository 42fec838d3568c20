using UnityEngine;
using DG.Tweening;

public partial class MatchHud
{
  private void ArButtonClicked()															// raised when the ar button is clicked
  {
    if(!mArReady || Singleton<Match>.Instance.paused)
    {
      return;
    }
    arButton.enabled = false;
    Singleton<InputManager>.Instance.SetInputActive(false);
    DOTween.To(() => arFullTweenSprite.color, x => arFullTweenSprite.color = x, Color.white, AR_TWEEN_TIME).ChangeStartValue(Color.clear).SetEase(Ease.Linear).OnComplete(() =>
    {
      arFullTweenSprite.color = Color.clear;
      GoToAr();
    });
  }
}
