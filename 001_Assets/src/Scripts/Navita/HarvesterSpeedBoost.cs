/*
 * Runs a pooled speed-boost area left behind by a harvester. On spawn it plays a sound, resets its
 * age and starts a polling coroutine; Update despawns it once its age reaches the harvester's wake
 * lifetime. Every 0.25 seconds the renderer is shown only while a pulsarVision collider lies
 * within one unit. Any collider whose name is a NavitaPool key gets the harvester's speed buff
 * value and duration.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class HarvesterSpeedBoost : MonoBehaviour
{
    private const float UPDATE_FREQUENCY = 0.25f;
    private float mLifespan;
    public Navita spawningHarvester;

    private void OnSpawn()
    {
        MasterAudio.PlaySound3DAtVector3("navita_6_ability_1", transform.position);
        mLifespan = 0;
        // Started by name so the name-based StopCoroutine in OnDespawn can stop it; a coroutine
        // started by IEnumerator cannot be stopped by name.
        StartCoroutine("CheckPulsarSpeedBoostOverlap");
    }

    private void Update()
    {
        if(gameObject.activeInHierarchy)
        {
            mLifespan += Time.deltaTime;
            // spawningHarvester must be assigned before the first frame, otherwise this throws a
            // null reference.
            if(mLifespan >= spawningHarvester.HarvesterQuantumWakeLifetime)
            {
                PoolManager.Pools["Projectiles"].Despawn(gameObject);
            }
        }
    }

    private IEnumerator CheckPulsarSpeedBoostOverlap()
    {
        while(true)
        {
            yield return new WaitForSeconds(UPDATE_FREQUENCY);
            if(Physics.OverlapSphere(transform.position, 1f, MatchMasks.pulsarVision).Length > 0)
            {
                gameObject.GetComponent<Renderer>().enabled = true;
            }
            else
            {
                gameObject.GetComponent<Renderer>().enabled = false;
            }
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        // Navitas are matched by their collider's GameObject name, not by component.
        if(PoolManager.NavitaPool.ContainsKey(col.name))
        {
            Navita collisionNavita = PoolManager.NavitaPool[col.name];
            collisionNavita.ApplyHarvesterSpeedBoost(spawningHarvester.HarvesterQuantumWakeSpeedBuffValue, spawningHarvester.HarvesterQuantumWakeSpeedBuffDuration);
            MasterAudio.PlaySound3DAtVector3("navita_6_ability_1", transform.position);
        }
    }

    public void ReturnToPool()
    {
        // Skips despawning an instance that is already inactive.
        if (gameObject.activeInHierarchy)
        {
            PoolManager.Pools["Projectiles"].Despawn(gameObject);
        }
    }

    private void OnDespawn()
    {
        StopCoroutine("CheckPulsarSpeedBoostOverlap");
    }
}
