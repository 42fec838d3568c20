/*
 * Proliferator timed ability. TriggerAbility starts the fire animation and subscribes to its
 * events. At the fire event, Proliferate spawns navitas chosen by rank onto this navita's route;
 * at the finish event, ProliferateFinished clears their spawning state.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class NavitaAbilityProliferatorProliferate : NavitaTimedAbility
{
    /// <summary>
    /// Holds the navitas from the latest Proliferate call so ProliferateFinished can reset them; it
    /// is replaced on every spawn.
    /// </summary>
    private List<Navita> spawnedNavitaList = new List<Navita>();

    protected override void SetData(DefNavita navitaDef)
    {
        base.SetData(navitaDef);
        mAbilityDelay = mNavita.ProliferatorSpawnNavitaCooldown;
    }

    protected override void TriggerAbility()
    {
        mNavita.actorAnimator.SetTrigger(NavitaAnimationNames.Fire);
        mNavita.animationNotifier.OnFireEvent += Proliferate;
        mNavita.animationNotifier.OnProliferateFinished += ProliferateFinished;

    }

    void Proliferate()
    {
        ProliferatorSpawnChance selectedNavita = ProliferatorSpawnChances.GetNavitaToSpawn(mNavita.currentRank);
        spawnedNavitaList.Clear();
        spawnedNavitaList = Singleton<Match>.Instance.SpawnNavitaAtLocation(selectedNavita.navitaDefId, selectedNavita.rank, transform.position);
        foreach (Navita navita in spawnedNavitaList)
        {
            var anim = navita.gameObject.GetComponent<AnimateOnRoute>();
            anim.Init(mNavita.routeAnimator);
            navita.lerpPositions = false;
            // Each spawned navita starts on this route and is moved a random 5 to 15 further along
            // it, so the spawns from one call land at different points.
            anim.Travel(Random.Range(5f, 15f));
            navita.lerpPositions = true;
            navita.SetProliferatorSpawning(true);
        }

        // The sound and effect play only if something spawned, and the effect is placed at the
        // first spawned navita.
        if (spawnedNavitaList.Count > 0)
        {
            MasterAudio.PlaySound3DAtVector3(mNavita.navitaDef.soundNameAbility1, transform.position);
            PoolManager.Pools["Particles"].Spawn(Singleton<MatchEffects>.Instance.proliferateFx, spawnedNavitaList[0].transform.position, Quaternion.identity);
        }
    }

    void ProliferateFinished()
    {
        foreach (Navita navita in spawnedNavitaList)
        {
            navita.SetProliferatorSpawning(false);
        }
    }
}
