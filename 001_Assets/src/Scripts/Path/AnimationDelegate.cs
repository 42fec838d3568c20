public delegate void AnimationDelegate(AnimateOnRoute animator);
