public delegate float AnimationModifier();
