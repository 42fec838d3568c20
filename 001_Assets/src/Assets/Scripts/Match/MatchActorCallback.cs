public delegate void MatchActorCallback(MatchActor actor);
